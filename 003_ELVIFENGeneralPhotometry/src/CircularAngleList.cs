/*
 * Holds a list of angles on the 0–360° circle, built from a start, end and step, from a start, end
 * and count, or taken from an array, with values rounded to a limited number of decimals. A stored
 * list may cover only the part of the circle a symmetry keeps: one plane, 0–90, 0–180 or 90–270.
 * Symmetry detects or records which part it is, and FullAngles lazily expands the stored angles to
 * the whole circle through ManageSymmetry. AngleRanges, IsFullCircle, Max and FullCount read that
 * expanded list and cache what they derive, and the Symmetry setter is the point that refreshes
 * the expansion. SimplifyAngles and FromFullAngleList go the other way, reducing a full list to
 * the part its symmetry keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELVIFEN.Tools.Math;
using ELVIFEN.Tools.Math.Interpolations;

namespace ELVIFEN.GeneralPhotometry
{
    public class CircularAngleList : ELVIFEN.GeneralPhotometry.AngleList
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Covers the circle from 0: a resolution of 15 reaches the float constructor as 0, 345 and
        /// 15 and yields the 24 angles 0, 15, …, 345.
        /// </summary>
        public CircularAngleList(double resolution)
            : this(0, (float)resolution)
        {
            
        }
        /// <summary>
        /// Stops one step short of 360 so the closing direction is not stored twice; from 0 with 30
        /// gives 0 to 330.
        /// </summary>
        public CircularAngleList(float from, float resolution)
            : this(from, 360 - resolution, resolution,5)
        {

        }

        /// <summary>
        /// Sets only StepSize; no angles are generated here.
        /// </summary>
        public CircularAngleList(double stepsize, Symmetries symmetry)
        {
            StepSize = stepsize;
        }

        /// <summary>
        /// Creates a circular angle list from a start angle to an end angle in the given resolution
        /// </summary>
        public CircularAngleList(float from, float to, float res, int rounddecimals = 5)
        {
            // The rounding precision is the most decimal places found in from, to and res, capped
            // at rounddecimals; with a step of 0.1 every sum is rounded to tenths, so 0.1 + 0.1 +
            // 0.1 is stored as 0.3 and not as 0.30000000000000004.
            int fromdecs = Rounding.GetNumberOfDecimalPlaces((decimal)from);
            int todecs = Rounding.GetNumberOfDecimalPlaces((decimal)to);
            int resdecs = Rounding.GetNumberOfDecimalPlaces((decimal)res);

            //first determine the number of decimal places
            int decimals = Math.Max(Math.Max(Math.Max(fromdecs, todecs), resdecs),0);
            decimals = Math.Min(decimals, rounddecimals);

            Log.Debug($"rounddecimals determined to be {decimals}");
            double to2 = Math.Round((double)to, decimals);
            double res2 = Math.Round((double)res, decimals);


            // The first angle is always stored, then the loop steps until phi reaches the rounded
            // end, so the last angle can pass to by less than one step: from 0 to 340 in 15° steps
            // ends at 345.
            List<double> angles = new List<double>();
            double phi = from;
            phi = Math.Round(phi, decimals);
            angles.Add(phi);
            while (phi < to2)
            {
                phi += res2;
                phi = Math.Round(phi, decimals);
                // A step whose value modulo 360 is already stored is skipped: from 0 to 350 in 15°
                // steps reaches 360, whose remainder 0 is present, so 360 is not added and the
                // loop then ends.
                if ((!angles.Contains(phi % 360)))
                    angles.Add(phi);
            }
            Angles = angles.ToArray();
        }
        /// <summary>
        /// Creates a circular angle list from a start angle to an end angle in the given resolution
        /// </summary>
        public CircularAngleList(double from, double to, double resolution, int rounddecimals = 5)
        {
            // Same algorithm as the float overload, taking doubles directly so no float conversion
            // comes before the rounding.
            int fromdecs = Rounding.GetNumberOfDecimalPlaces((decimal)from);
            int todecs = Rounding.GetNumberOfDecimalPlaces((decimal)to);
            int resdecs = Rounding.GetNumberOfDecimalPlaces((decimal)resolution);

            //first determine the number of decimal places
            int decimals = Math.Max(Math.Max(Math.Max(fromdecs, todecs), resdecs), 0);
            decimals = Math.Min(decimals, rounddecimals);
            Log.Debug($"rounddecimals determined to be {decimals}");
            double to2 = Math.Round(to, decimals);
            double res2 = Math.Round(resolution, decimals);

            List<double> angles = new List<double>();
            double phi = from;
            phi = Math.Round(phi, decimals);
            angles.Add(phi);
            while (phi < to2)
            {
                phi += res2;
                phi = Math.Round(phi, decimals);
                if ((!angles.Contains(phi % 360)))
                    angles.Add(phi);
            }
            Angles = angles.ToArray();
        }

        /// <summary>
        /// Spreads count angles evenly with both ends included: from 0 to 345 with count 24 gives a
        /// step of 15 and the angles 0 to 345.
        /// </summary>
        public CircularAngleList(double from, double to, int count)
        {
            List<double> angles = new List<double>();
            var angle = from;
            Rounding.Round(ref angle, 5);
            angles.Add(angle);
            var stepsize = (to - from) / (count - 1); //this will include both borders
            Rounding.RoundToDoublePrecision(ref stepsize);
            for (int i = 0; i < count - 1; i++)
            {
                angle += stepsize;
                Rounding.RoundToDoublePrecision(ref angle);
                angles.Add(angle);
            }

            // A list whose last angle equals the first plus 360, such as 0 to 360 with count 25,
            // would hold the same direction twice, so it is rejected.
            if (angles.Last() == angles.First() + 360)
            {
                throw new ArgumentOutOfRangeException($"this.Angles.Last() == this.Angles.First() + FullCircle");
            }
            Angles = angles.ToArray();
        }

        /// <summary>
        /// Rounds the caller's array in place to 5 decimals and then assigns it to Angles; without
        /// analyzesymmetry the symmetry is derived on the first read of Symmetry.
        /// </summary>
        public CircularAngleList(double[] angles, bool analyzesymmetry = true)
        {
            for (int i = 0; i < angles.Length; i++)
            {
                angles[i] = Math.Round(angles[i], 5);
            }


            Angles = angles;
            if (analyzesymmetry)
                Symmetry = AnalyzeSymmetry(angles);

            double step = this.StepSize;
            // A single angle has no neighbour to measure a step from, so it takes
            // rotationalcirculardelta, 15 unless changed, as its step.
            if (angles.Length == 1 && Equidistant) StepSize = rotationalcirculardelta;
        }
        /// <summary>
        /// Like the constructor above but with the rounding precision chosen by the caller, and
        /// without the single-angle step adjustment.
        /// </summary>
        public CircularAngleList(double[] angles, int rounddecimals, bool analyzesymmetry = true)
        {
            for (int i = 0; i < angles.Length; i++)
            {
                angles[i] = Math.Round(angles[i], rounddecimals);
            }
            Angles = angles;
            if (analyzesymmetry)
                Symmetry = AnalyzeSymmetry(angles);

            double step = this.StepSize;
        }
        /// <summary>
        /// Hands the angles to the base constructor without rounding; the symmetry is still
        /// analyzed from the end points when requested.
        /// </summary>
        public CircularAngleList(List<double> angles, bool analyzesymmetry = true)
            : base(angles.ToArray())
        {
            if (analyzesymmetry)
                Symmetry = AnalyzeSymmetry(angles.ToArray());
        }
        /// <summary>
        /// Accepts a reduced or a full list. When the given symmetry differs from the one the end
        /// points suggest, the list is treated as full: 0 to 345 in 15° steps with C0_C180 is
        /// detected as NoSymmetry and reduced to 0 to 180.
        /// </summary>
        public CircularAngleList(double[] angles, Symmetries symmetry, bool analyzesymmetry = true)
            : base(angles)
        {
            if (analyzesymmetry)
            {
                Symmetries detectedsymmetry = AnalyzeSymmetry(angles);
                if (symmetry != detectedsymmetry)
                {
                    // The full list's step is saved before reducing, because a Rotational
                    // reduction leaves only 0 and ManageSymmetry later needs this delta to rebuild
                    // 0 to 345.
                    this.rotationalcirculardelta = StepSize;
                    double[] newangles = SimplifyAngles(angles, symmetry);
                    // Angles is replaced before Symmetry is assigned, since the setter rebuilds
                    // FullAngles from whatever Angles holds at that moment.
                    Angles = newangles;
                }
                Symmetry = symmetry;
            }
            else Symmetry = symmetry;
            // A single plane, given (IES: one horizontal angle) or left by the reduction to rotational
            // symmetry, steps by the rotational delta its full list is built with; reading
            // Equidistant first fills the step cache it replaces.
            if (Angles.Length == 1 && Equidistant) StepSize = rotationalcirculardelta;
        }

        /// <summary>
        /// Step used to expand a Rotational list back to a full circle and as the step of a
        /// single-plane list; 15 degrees until the symmetry constructor overwrites it.
        /// </summary>
        private double rotationalcirculardelta = 15;

        /// <summary>
        /// Null means not determined yet; the getter then derives it from the angle end points.
        /// </summary>
        private Symmetries? _symmetry = null;
        /// <summary>
        /// The current symmetry of the list
        /// </summary>
        public Symmetries Symmetry
        {
            get
            {
                // _symmetry is assigned before ManageSymmetry runs, because ManageSymmetry reads
                // Symmetry itself and would otherwise re-enter this branch.
                if (_symmetry == null)
                {
                    _symmetry = AnalyzeSymmetry(this.Angles.ToArray());
                    FullAngles = ManageSymmetry(Angles.ToList(), Symmetry, rotationalcirculardelta).ToArray();
                }
                return (Symmetries)_symmetry;
            }
            set
            {
                // FullAngles is rebuilt only on a real change; assigning the current value keeps
                // the cached expansion even if Angles was replaced in between.
                if (_symmetry != value)
                {
                    _symmetry = value;
                    FullAngles = ManageSymmetry(Angles.ToList(), Symmetry, rotationalcirculardelta).ToArray();
                }
            }
        }

        private double[] _fullAngles = null;

        /// <summary>
        /// Contains all angles with applied symmetry
        /// </summary>
        public double[] FullAngles
        {
            // Built on the first read if no Symmetry assignment has filled it yet, then cached
            // until Symmetry changes.
            get
            {
                if (_fullAngles == null)
                {
                    _fullAngles = ManageSymmetry(this.Angles.ToList(), this.Symmetry, rotationalcirculardelta).ToArray();
                }
                return _fullAngles;
            }
            private set
            {
                _fullAngles = value;
            }
        }
        public int FullCount
        {
            get
            {
                return FullAngles.Length;
            }
        }

        private List<AngleRange> _angleRanges = null;
        private int rangecalccount = -1;
        /// <summary>
        /// Ranges come from GenerateAngleRanges over the expanded angles, plus one range inserted
        /// before the first and one appended after the last. They are rebuilt whenever the expanded
        /// count differs from the count they were built for; rangecalccount starts at -1 so the
        /// first read always builds them.
        /// </summary>
        public override List<AngleRange> AngleRanges
        {
            get
            {
                if (_angleRanges == null | rangecalccount != FullAngles.Length)
                {
                    _angleRanges = GenerateAngleRanges(FullAngles.ToArray());
                    AngleRange start = null;
                    AngleRange end = null;
                    // On a full circle the outer entries wrap: for 0 to 345 in 15° steps the first
                    // entry gets 0 with 345 - 360 = -15 and 15, and index FullCount - 1 besides 1;
                    // the last gets 345 with 330 and 0 + 360 = 360.
                    if (this.IsFullCircle)
                    {
                        start = new AngleRange(FullAngles.First(), FullAngles.Last() - 360, FullAngles[1], 0, FullCount - 1, 1);
                        end = new AngleRange(FullAngles.Last(), FullAngles[FullCount - 2], FullAngles.First() + 360, FullCount - 1, FullCount - 2, 0);

                    }
                    else
                    {
                        // On an open list the outer entries reach outwards by the width of the
                        // first and last generated range, with their indices held inside the list.
                        start = new AngleRange(FullAngles.First(), FullAngles.First() - _angleRanges.First().Width, _angleRanges.First().From, 0, 0, 1);
                        end = new AngleRange(FullAngles.Last(), FullAngles.Last() + _angleRanges.Last().Width, _angleRanges.Last().To, FullCount - 1, FullCount - 2, 0);
                    }
                    _angleRanges.Insert(0, start);
                    _angleRanges.Add(end);
                    rangecalccount = FullAngles.Length;
                }
                return _angleRanges;
            }
        }

        /// <summary>
        /// Tests the expanded angles with exact comparisons: an equidistant 0 to 345 in 15° steps
        /// gives 345 - 0 + 15 = 360, and a list repeating its start, 0 to 360, matches the second
        /// test.
        /// </summary>
        public bool IsFullCircle
        {
            get
            {
                if (this.Equidistant)
                {
                    if (FullAngles.Last() - FullAngles.First() + StepSize == 360)
                        return true;
                    else if (FullAngles.Last() - FullAngles.First() == 360)
                        return true;
                    else
                        return false;
                }
                else //assume it to be incomplete if the range is less than 180° and to be complete if it reaches 360°
                {
                    // Spans between 180 and 360 degrees, measured with the smallest step added,
                    // are logged and reported as not full.
                    if (FullAngles.Last() - FullAngles.First() + MinStepSize < 180)
                        return false;
                    else if (FullAngles.Last() - FullAngles.First() + MinStepSize >= 360)
                        return true;
                    else
                        Log.Debug($"IsFullCircle is not sure! Because distribution is not equidistant.");
                    return false;
                }
            }
        }

       

        /// <summary>
        /// Judges only the first and last angle, with exact comparisons: 0 to 90 means quadrant
        /// symmetry, 0 to 180 and 90 to 270 the two half-plane symmetries, one angle rotational,
        /// and anything else, such as 0 to 345, none. An empty array fails in First with an
        /// InvalidOperationException.
        /// </summary>
        public static Symmetries AnalyzeSymmetry(double[] angles)
        {
            var sym = Symmetries.NoSymmetry;
            if (angles.Length == 1)
            {
                sym = Symmetries.Rotational;
            }
            else if (angles.First() == 0 && angles.Last() == 90)
            {
                sym = Symmetries.C0_C180_AND_C90_C270;
            }
            else if (angles.First() == 0 && angles.Last() == 180)
            {
                sym = Symmetries.C0_C180;
            }
            else if (angles.First() == 90 && angles.Last() == 270)
            {
                sym = Symmetries.C90_C270;
            }
            else
            {
                sym = Symmetries.NoSymmetry;
            }

            return sym;
        }
        /// <summary>
        /// Rebuilds the whole circle from a reduced list. Decimal arithmetic keeps repeated
        /// additions of the step exact, so a loop stepping by 0.1 lands on 360 exactly and stops
        /// there. Every case except Rotational and NoSymmetry takes its step from the first two
        /// angles and needs at least two.
        /// </summary>
        public List<double> ManageSymmetry(List<double> angles, Symmetries symmetry, double rotationalcirculardelta)
        {
            List<double> full = new List<double>();

            decimal step = 1;
            decimal a = 0;

            // The case is chosen by this list's Symmetry property; the callers in this class pass
            // that same value as the argument.
            switch (Symmetry)
            {
                // Copies the stored angles in order and stops at the first one of 360 or more, so
                // a closing 360 is dropped.
                case Symmetries.NoSymmetry:
                    int i = 0;
                    var begin = angles[i++];
                    while (begin < 360)
                    {
                        full.Add(begin);
                        if (i >= angles.Count)
                            break;
                        begin = angles[i++];
                    }
                    break;
                // Only the last stored angle is read: with Angles = [0] and a delta of 15 this
                // yields 0, 15, …, 345, 24 angles.
                case Symmetries.Rotational:
                    step = Convert.ToDecimal(rotationalcirculardelta);
                    full.Add(0);
                    a = Convert.ToDecimal(angles.Last()) + step;
                    while (a < 360)
                    {
                        full.Add(Convert.ToDouble(a));
                        a += step;
                    }
                    break;
                // Keeps the stored 0 to 180 and continues with the first step below 360; 0 to 180
                // in 30° steps becomes 0 to 330.
                case Symmetries.C0_C180:
                    step = Convert.ToDecimal(angles[1] - angles[0]);
                    full.AddRange(angles);
                    a = Convert.ToDecimal(angles.Last()) + step;
                    while (a < 360)
                    {
                        full.Add(Convert.ToDouble(a));
                        a += step;
                    }
                    break;
                // Fills from 0 up to the first stored angle, then adds the stored angles and
                // continues: 90 to 270 in 30° steps gives 0, 30, 60, 90, …, 270, 300, 330.
                case Symmetries.C90_C270:
                    step = Convert.ToDecimal(angles[1] - angles[0]);
                    a = 0;
                    while (a < Convert.ToDecimal(angles[0]))
                    {
                        full.Add(Convert.ToDouble(a));
                        a += step;
                    }
                    full.AddRange(angles);
                    a = Convert.ToDecimal(angles.Last()) + step;
                    while (a < 360)
                    {
                        full.Add(Convert.ToDouble(a));
                        a += step;
                    }
                    break;
                // Same extension as C0_C180 starting from 0 to 90: 0 to 90 in 45° steps gives 0,
                // 45, …, 315.
                case Symmetries.C0_C180_AND_C90_C270:
                    step = Convert.ToDecimal(angles[1] - angles[0]);
                    full.AddRange(angles);
                    a = Convert.ToDecimal(angles.Last()) + step;
                    while (a < 360)
                    {
                        full.Add(Convert.ToDouble(a));
                        a += step;
                    }
                    break;
            }
            return full;
        }

        /// <summary>
        /// double.MinValue marks a maximum not yet computed.
        /// </summary>
        private double _max = double.MinValue;
        public override double Max
        {
            get
            {
                // A full circle returns the minimum plus 360 (0 to 345 gives 360) and recomputes
                // it on every read; an open list caches its largest expanded angle and keeps that
                // value from then on.
                if (_max == double.MinValue)
                {
                    if (IsFullCircle)
                    {
                        return Min + 360;
                    }

                    _max = FullAngles.Max();
                }
                return _max;
            }
        }

        /// <summary>
        /// Mirrors the stored angles, not the expanded ones, and wraps each into 0 up to below 360:
        /// about C0-C180, 60 becomes 300 and 0 becomes 360, then 0; about C90-C270, 60 becomes 120
        /// and 270 becomes -90, then 270. Any other flip type leaves the angles unchanged, and the
        /// new list analyzes its symmetry afresh.
        /// </summary>
        internal CircularAngleList Flip(FlipTypes flipaxis, bool sort = true)
        {
            List<double> negAngles = new List<double>();
            for (int i = 0; i < Angles.Length; i++)
            {
                double angle = Angles[i];

                if (flipaxis == FlipTypes.C0_C180)
                {
                    //z.B. wird 60 zu 360 - 60 = 300
                    // 60 -> 300
                    // 90 -> 270
                    angle = 360 - Angles[i];
                }
                else if (flipaxis == FlipTypes.C90_C270)
                {
                    angle = 180 - Angles[i];
                }
                while (angle >= 360)
                    angle -= 360;
                while (angle < 0)
                    angle += 360;
                negAngles.Add(angle);
            }
            // Unsorted, the mirrored angles keep the source order, which a C0_C180 flip turns
            // descending, and the end-point analysis sees them in that order.
            if (sort)
            {
                negAngles.Sort();
            }
            return new CircularAngleList(negAngles);
        }

        /// <summary>
        /// Returns neighbours as pairs of angle and index, or null when the angle lies outside Min
        /// to Max; exceptions are logged and whatever was built so far, possibly null, is returned.
        /// </summary>
        public override Tuple<double, int>[] GetNeighbourAngles(double angle, int count = 2)
        {
            Tuple<double, int>[] ret = null;

            try
            {
                // Even spacing lets GetNeighboursFAST work on the expanded angles with the step,
                // bounds and range.
                if (this.Equidistant)
                {
                    ret = GetNeighboursFAST(angle, count, FullAngles, this.StepSize, Min, Max, Range);
                    return ret;
                }
                else
                {
                    if (angle < Min | angle > Max)
                        return null;
                    int Leftindex = 0;
                    // An angle past the last stored angle that, moved down a full turn, is not
                    // above the first lies in the gap that closes the circle, so its left
                    // neighbour is the last angle.
                    if (angle > Angles.Last() && angle - 360 <= Angles.First())
                    {
                        Leftindex = Angles.Length - 1;
                    }
                    else
                    {
                        Leftindex = GetLeftIndex(this.Angles, angle);
                        // Outside that gap an angle at or after the last stored angle moves one
                        // index left so a right neighbour exists; afterwards only the gap case
                        // reaches Count - 1.
                        if (Leftindex >= Count - 1)
                            Leftindex -= 1;
                    }
                    if (count == 1)
                    {
                        ret = new Tuple<double, int>[1] { new Tuple<double, int>(AngleRanges[Leftindex].Center, Leftindex) };
                    }
                    else if (count == 2)
                    {
                        // In the gap the right neighbour is the first entry one turn up, so the
                        // pair still increases.
                        if (Leftindex >= Count - 1)
                        {
                            ret = new Tuple<double, int>[2] { new Tuple<double, int>(AngleRanges[Leftindex].Center, Leftindex), new Tuple<double, int>(AngleRanges[0].Center + 360, 0) };
                        }
                        else
                        {
                            ret = new Tuple<double, int>[2] { new Tuple<double, int>(AngleRanges[Leftindex].Center, Leftindex), new Tuple<double, int>(AngleRanges[Leftindex + 1].Center, Leftindex + 1) };
                        }
                    }
                    else
                    {
                        List<Tuple<double, int>> newret = new List<Tuple<double, int>>();
                        newret.Add(new Tuple<double, int>(AngleRanges[Leftindex].Center, Leftindex));
                        bool first = true;
                        bool left = true;
                        int width = 1;
                        // Neighbours are added alternately right and left of Leftindex, widening
                        // after each pair: count 4 gives indices L-1, L, L+1, L+2, with right ones
                        // appended and left ones inserted at the front.
                        for (int i = 1; i < count; i++)
                        {
                            int otherindex = Leftindex - width;
                            if (left)
                            {
                                otherindex = Leftindex + width;
                            }
                            // A wrapped neighbour lies a full turn below or above its stored angle,
                            // so the values keep increasing.
                            double turn = 360 * Math.Floor((double)otherindex / Angles.Length);
                            // With 24 stored angles, index -1 gets a turn of -360 and becomes 23,
                            // and index 25 gets +360 and becomes 1; the turn is taken before the
                            // index is wrapped.
                            while (otherindex < 0)
                            {
                                otherindex += Angles.Length;
                            }
                            otherindex %= Angles.Length;


                            if (left)
                                newret.Add(new Tuple<double, int>(AngleRanges[otherindex].Center + turn, otherindex));
                            else
                                newret.Insert(0, new Tuple<double, int>(AngleRanges[otherindex].Center + turn, otherindex));
                            left = !left;
                            if (left == first)
                            {
                                width++;
                            }
                        }
                        // This path returns at once and skips the logging check below.
                        return newret.ToArray();
                    }
                    // A result that does not enclose the angle is only logged; it is still
                    // returned.
                    if (angle < ret.First().Item1 || angle > ret.Last().Item1)
                    {
                        Log.Debug($"Neighbour angles not found for {angle}° as the source reaches from {ret.First().Item1} to {ret.Last().Item1}");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
            }


            return ret;
        }

        /// <summary>
        /// Reads an angle at a fractional position: index 1.5 passes indices 1 and 2 with their
        /// stored angles to LinearInterpolation.Interpolate, while an integer index gives equal
        /// bounds. Positions outside 0 to Length - 1 return -1.
        /// </summary>
        public override double GetValueByIndex(double index)
        {
            if (index >= 0 && index <= Angles.Length - 1)
            {
                int leftIndex = (int)Math.Floor(index);
                int rightIndex = (int)Math.Ceiling(index);
                double left = Angles[leftIndex];
                double right = Angles[rightIndex];


                return LinearInterpolation.Interpolate(index, leftIndex, rightIndex, left, right);
            }
            return -1;
        }

        /// <summary>
        /// Reduces a list to the part a symmetry keeps, generating it from 0, or from 90, with the
        /// difference of the first two angles; the later input values are not read. Any exception
        /// is swallowed and null is returned.
        /// </summary>
        private static double[] SimplifyAngles(double[] angles, Symmetries symmetry)
        {
            double[] retAngles = null;
            decimal baseincrement = 0;
            if (angles.Length == 1)
            {
                baseincrement = 0;
            }
            else
            {
                baseincrement = Convert.ToDecimal(angles[1]) - Convert.ToDecimal(angles[0]);
            }
            try
            {
                List<double> ret = new List<double>();

                decimal loopcounter = 0;
                // With a zero step, from one angle or two equal leading angles, nothing can be
                // generated, so the input comes back unchanged unless the symmetry is Rotational,
                // which needs no step.
                if (baseincrement == 0 && symmetry != Symmetries.Rotational)
                    return angles;
                switch (symmetry)
                {
                    // NoSymmetry stops below 360 while the half-plane and quadrant cases include
                    // their end angle: a 15° step gives 24, 13, 13 and 7 angles.
                    case Symmetries.NoSymmetry:
                        while (loopcounter < Convert.ToDecimal(360))
                        {
                            ret.Add(Convert.ToDouble(loopcounter));
                            loopcounter += baseincrement;
                        }
                        break;
                    case Symmetries.Rotational:
                        ret.Add(0);
                        break;
                    case Symmetries.C0_C180:
                        while (loopcounter <= Convert.ToDecimal(180))
                        {
                            ret.Add(Convert.ToDouble(loopcounter));
                            loopcounter += baseincrement;
                        }
                        break;
                    case Symmetries.C90_C270:
                        loopcounter = 90;
                        while (loopcounter <= Convert.ToDecimal(270))
                        {
                            ret.Add(Convert.ToDouble(loopcounter));
                            loopcounter += baseincrement;
                        }
                        break;
                    case Symmetries.C0_C180_AND_C90_C270:
                        while (loopcounter <= Convert.ToDecimal(90))
                        {
                            ret.Add(Convert.ToDouble(loopcounter));
                            loopcounter += baseincrement;
                        }
                        break;
                }
                retAngles = ret.ToArray();
            }
            catch (Exception e)
            {
                var a = e.Message;
            }

            return retAngles;
        }

        /// <summary>
        /// Builds a reduced list from a full one. When the reduction leaves one angle, the full
        /// angles are passed instead, so the constructor records their step in
        /// rotationalcirculardelta before reducing; otherwise the simplified angles go in. Failures
        /// are swallowed and return null.
        /// </summary>
        public static CircularAngleList FromFullAngleList(double[] angles, Symmetries symmetry)
        {
            CircularAngleList lst = null;
            try
            {
                CircularAngleList al = new CircularAngleList(angles);
                double[] newangles = SimplifyAngles(angles, symmetry);
                if (newangles.Length == 1)
                {
                    lst = new CircularAngleList(angles, symmetry);
                }
                else
                {
                    lst = new CircularAngleList(newangles, symmetry);
                }
            }
            catch (Exception e)
            {
                var a = e.Message;
            }
            return lst;
        }

        /// <summary>
        /// The copy holds the expanded angles and analyzes them anew, so a reduced 0 to 180 list in
        /// 15° steps clones as a full 0 to 345 list with no symmetry.
        /// </summary>
        public object Clone()
        {
            return new CircularAngleList(FullAngles.ToArray());
        }

        /// <summary>
        /// Max here is the Max property, so a full circle reports Min + 360; the step size appears
        /// only for equidistant lists.
        /// </summary>
        public override string ToString()
        {
            if (this.Equidistant)
            {
                return $"Equidistant circular from {Min}° to {Max}° in {FullCount} {this.StepSize}° steps. Sym={this.Symmetry}";
            }
            else
            {
                return $"Irregular circular from {Min}° to {Max}° in {FullCount} steps. Sym={this.Symmetry}";
            }
        }
    }
}
