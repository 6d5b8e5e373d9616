/*
 * Holds a list of angles in degrees and answers lookups on it: position of an angle, the angle at
 * a fractional position, neighbouring angles for interpolation, and the range each angle covers.
 * Constructors round the angles and assign them through the Angles setter. The setter clears every
 * cached value, checks the sort order, computes equidistance and, for irregular lists, builds an
 * angle-to-index dictionary. Min, Max, Range, StepSize and AngleRanges are filled lazily from the
 * current array. Equidistant lists are searched by arithmetic on the step size, with wrap-around
 * across the circle; irregular ones are searched by binary search or the dictionary. AngleRange
 * stores the span between the midpoints to an angle's two neighbours.
 */
using log4net;
using ELVIFEN.Tools.Math.Interpolations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// An angle list has an array of angles which is not neccessiarily sorted.
    /// The list also contains functions to deal with neighbored angles, useful for interpolations 
    ///     and also checks, if the angle is equidistant.
    /// </summary>
    public class AngleList : ICloneable
    {
        /// <summary>
        /// LINQ ToArray returns a new array, so changing the result leaves the list's angles as
        /// they are.
        /// </summary>
        public double[] ToArray() => this.Angles.ToArray(); 
        /// <summary>
        /// Number of decimal places that the constructors and CalcResolution round angles and steps
        /// to, unless a constructor is given another count.
        /// </summary>
        public const int roundlength = 5;
        /// <summary>
        /// One logger for the class; the Angles setter and GetNeighboursFAST write their warnings
        /// and errors to it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Written only by the Angles setter, through the private IsSortedAscending setter.
        /// </summary>
        private bool _isSortedAscending;
        /// <summary>
        /// True when the span Max - Min splits into a whole number of newdelta steps. Example: span
        /// 90 with delta 15 gives 6, so true; delta 20 gives 4.5, so false. A delta of 0 gives
        /// infinity or NaN, and the remainder test then returns false.
        /// </summary>
        public bool IsValidDelta(double newdelta)
        {
            // The remainder must be exactly zero in floating point; any fractional part at all
            // makes the result false.
            if((Max - Min) / newdelta % 1 == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Assigning this property is the one path that refreshes every cached value derived from
        /// the angles.
        /// </summary>
        public double[] Angles
        {
            get
            {
                return _angles;
            }
            set
            {
                // The array is stored as given, not copied, so the list shares it with the caller.
                _angles = value;

                // double.MinValue means "not computed yet" to the lazy Min, Max and Range getters,
                // which fill these fields on first read.
                _min = double.MinValue;
                _max = double.MinValue;
                _range = double.MinValue;
                // The step size, equidistance, index dictionary and angle ranges were computed for
                // the old array, so they are computed anew from the new one as well.
                _equidistant = null;
                _stepsize = -1;
                indexdict = null;
                _angleRanges = null;

                // A sorted copy is compared element by element with the stored order. The first
                // mismatch marks the list unsorted and logs one warning. Repeated values in
                // ascending order still count as sorted.
                double[] sorted = _angles.ToList().OrderBy(v => v).ToArray();
                this.IsSortedAscending = true;
                for (int i = 0; i < sorted.Length; i++)
                {
                    if (sorted[i] != _angles[i])
                    {
                        this.IsSortedAscending = false;
                        AngleList.Log.Warn("The new array of angles is NOT SORTED. This can lead to wrong interpretations in IntensityDistributionData");
                        break;
                    }
                }
                // Reading Equidistant here runs CalcResolution at once, which also fills the step
                // size and the minimum step. The dictionary is built only for irregular lists,
                // because GetIndex computes equidistant indices arithmetically.
                if (!this.Equidistant && indexdict == null)
                {
                    indexdict = new Dictionary<double, int>();
                    // GetIndex locks the same dictionary object while it reads.
                    lock (indexdict)
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            double angle = this.Angles[i];
                            // When an angle repeats, the first index it appears at is the one
                            // kept.
                            if (!indexdict.ContainsKey(angle))
                                indexdict.Add(angle, i);
                        }
                        if (this.Max == this.Min + 360 && !indexdict.ContainsKey(this.Max))
                            indexdict.Add(this.Max, 0);
                    }
                }
            }
        }
        public bool IsSortedAscending
        {
            get { return _isSortedAscending; }
            private set
            {
                _isSortedAscending = value;
            }
        }
        private double[] _angles = new double[] { };
        /// <summary>
        /// Each AngleRange's Center is the angle at the same index, so AngleRanges[k].Center equals
        /// Angles[k] and the ranges tile the span from the first angle to the last. Example for
        /// angles 0, 10, 30: [0,5] centred on 0, [5,20] centred on 10, [20,30] centred on 30.
        /// </summary>
        public virtual List<AngleRange> AngleRanges
        {
            get
            {
                // The cache is rebuilt after new angles are set and whenever the angle count differs
                // from the count used at the last build.
                if (_angleRanges == null | this.rangecalccount != this.Angles.Length)
                {
                    // This gives ranges for the interior angles only; the first and last angles
                    // get theirs on the next two lines.
                    _angleRanges = GenerateAngleRanges(this.Angles.ToArray());

                    // The first angle is passed as its own predecessor, so its range runs from the
                    // angle itself to the midpoint with the second angle. This line needs at least
                    // two angles.
                    _angleRanges.Insert(0, new AngleRange(this.Angles[0], this.Angles[0], this.Angles[1], 0, 0, 1));
                    // The last angle is passed as its own successor, so its range runs from the
                    // midpoint with the previous angle to the angle itself.
                    _angleRanges.Add(new AngleRange(this.Angles[this.Angles.Length - 1], this.Angles[this.Angles.Length - 2], this.Angles[this.Angles.Length - 1], this.Angles.Length - 1, this.Angles.Length - 2, this.Angles.Length - 1));

                    // The count is stored so that a later array of a different length triggers a
                    // rebuild.
                    rangecalccount = this.Angles.Length;
                }
                return this._angleRanges;
            }
        }

        /// <summary>
        /// Generates the angle range list from an array of sorted angles - the ranges between the angle centers
        /// </summary>
        /// <param name="values">sorted angles</param>
        public static List<AngleRange> GenerateAngleRanges(double[] values)
        {
            // Ranges are built purely by index order, so an unsorted array yields ranges that do
            // not follow the angle values.
            List<AngleRange> ranges = new List<AngleRange>();
            double lastvalue = values[0];

            // Only indices 1 to Length - 2 get a range. An array of one or two values yields an
            // empty list.
            for (int i = 1; i < values.Length - 1; i++)
            {
                AngleRange r = new AngleRange(values[i], values[i - 1], values[i + 1], i, i - 1, i + 1);
                ranges.Add(r);
            }
            return ranges;
        }

        private List<AngleRange> _angleRanges;
        /// <summary>
        /// -1 never matches a real length, so the first read of AngleRanges always builds the list.
        /// </summary>
        private int rangecalccount = -1;

        public AngleList()
        { }
        /// <summary>
        /// The caller's array is rounded in place and then kept as the list's own array.
        /// </summary>
        public AngleList(double[] angles)
        {
            for (int i = 0; i < angles.Length; i++)
            {
                angles[i] = Math.Round(angles[i], AngleList.roundlength);
            }
            this.Angles = angles;
            // This check runs after the angles are assigned. It rejects a closed span whose last
            // angle repeats the first one a full turn later, such as 0 to 360 in 15° steps.
            if (this.Angles.Last() == this.Angles.First() + 360)
                throw new ArgumentOutOfRangeException("this.Angles.Last() == this.Angles.First() + FullCircle");
        }
        /// <summary>
        /// Rounds to the given number of decimals and skips the full-circle check that the other
        /// array constructors make.
        /// </summary>
        public AngleList(double[] angles, int rounddecimals)
        {
            for (int i = 0; i < angles.Length; i++)
            {
                angles[i] = Math.Round(angles[i], rounddecimals);
            }
            this.Angles = angles;
            double precision = this.StepSize;
        }
        /// <summary>
        /// The caller's list is rounded in place; only the array copy is kept.
        /// </summary>
        public AngleList(List<double> angles)
        {
            for (int i = 0; i < angles.Count; i++)
            {
                angles[i] = Math.Round(angles[i], AngleList.roundlength);
            }
            this.Angles = angles.ToArray();
            if (this.Angles.Last() == this.Angles.First() + 360)
                throw new ArgumentOutOfRangeException("this.Angles.Last() == this.Angles.First() + FullCircle");
        }
        /// <summary>
        /// Steps from from towards to, rounding each sum, and stops before any value above to.
        /// Example: 0 to 10 with resolution 3 gives 0, 3, 6, 9, because 12 is above 10.
        /// </summary>
        public AngleList(double from, double to, double resolution, int rounddecimals = roundlength)
        {
            List<double> angles = new List<double>();
            from = Math.Round(from, rounddecimals);
            to = Math.Round(to, rounddecimals);
            double currentvalue = from;
            currentvalue = Math.Round(currentvalue, rounddecimals);
            angles.Add(currentvalue);
            // A final value exactly equal to to is included, so 0 to 90 in 15° steps gives 7
            // angles.
            while (currentvalue < to)
            {
                currentvalue += resolution;
                currentvalue = Math.Round(currentvalue, rounddecimals);
                if (currentvalue > to)
                {
                    break;
                }
                angles.Add(currentvalue);
            }

            // The full-circle check runs on the list before it is assigned, so a rejected list
            // never reaches the setter.
            if (angles.Last() == angles.First() + 360)
                throw new ArgumentOutOfRangeException("this.Angles.Last() == this.Angles.First() + FullCircle");

            this.Angles = angles.ToArray();
        }
        /// <summary>
        /// The working precision is the largest of the decimal-place counts that Rounding reports
        /// for from, to and resolution.
        /// </summary>
        public AngleList(float from, float to, float resolution, int rounddecimals = roundlength)
        {
            int fromdecimals = ELVIFEN.Tools.Math.Rounding.GetNumberOfDecimalPlaces((decimal)from);
            int todecimals = ELVIFEN.Tools.Math.Rounding.GetNumberOfDecimalPlaces((decimal)to);
            int resolutiondecimals = ELVIFEN.Tools.Math.Rounding.GetNumberOfDecimalPlaces((decimal)resolution);
            int decimals = Math.Max(Math.Max(Math.Max(fromdecimals, todecimals), resolutiondecimals), 0);

            double roundedto = Math.Round((double)to, decimals);
            double roundedresolution = Math.Round((double)resolution, decimals);
            List<double> angles = new List<double>();

            double currentvalue = from;
            currentvalue = Math.Round(currentvalue, decimals);
            angles.Add(currentvalue);
            while (currentvalue < roundedto)
            {
                currentvalue += roundedresolution;
                currentvalue = Math.Round(currentvalue, decimals);
                // A value whose remainder after dividing by 360 is already in the list is not
                // added. Example: 0 to 360 in 90° steps gives 0, 90, 180, 270, because 360 % 360 =
                // 0 is present. The closing 360 is therefore never added, so the check below does
                // not fire for this input.
                if (!angles.Contains(currentvalue % 360))
                    angles.Add(currentvalue);
            }



            if (angles.Last() == angles.First() + 360)
                throw new ArgumentOutOfRangeException("this.Angles.Last() == this.Angles.First() + FullCircle");


            // The loop can add one value past to, because it tests the bound before stepping.
            // Example: 0 to 10 in steps of 3 adds 12, which is removed here.
            if (angles.Last() > roundedto)
                angles.Remove(angles.Last());

            this.Angles = angles.ToArray();
        }
        /// <summary>
        /// Spreads count angles from from towards to. Example: 0, 90 and count 7 give a resolution
        /// of 15 and the angles 0, 15, …, 90.
        /// </summary>
        public AngleList(double from, double to, int count)
        {
            List<double> angles = new List<double>();

            double angle = from;
            ELVIFEN.Tools.Math.Rounding.RoundToDoublePrecision(ref angle);
            // count - 1 is the number of gaps between count angles.
            double resolution = (to - from) / (double)(count - 1);
            ELVIFEN.Tools.Math.Rounding.Round(ref resolution, AngleList.roundlength);
            angles.Add(angle);
            // Angles are made by adding the rounded resolution again and again, so the last angle
            // is from plus count - 1 such steps and need not equal to exactly.
            for (int i = 1; i < count; i++)
            {
                angle += resolution;
                ELVIFEN.Tools.Math.Rounding.Round(ref angle, AngleList.roundlength);
                angles.Add(angle);
            }

            if (angles.Last() == angles.First() + 360)
                throw new ArgumentOutOfRangeException("this.Angles.Last() == this.Angles.First() + FullCircle");

            this.Angles = angles.ToArray();
        }

        public object Clone()
        {
            // The clone gets a copy of the angles as they are: the array constructor would round
            // them to roundlength decimals and reject a full-circle span.
            AngleList ret = new AngleList();
            // The array is copied so that the clone and the original do not share storage; the
            // setter recomputes the clone's caches.
            ret.Angles = this.Angles.ToArray();

            return ret;
        }
        public double this[int index]
        {
            get { return this.Angles[index]; }
        }
        public int Count
        {
            get
            {
                return this.Angles.Length;
            }
        }
        private double _min = double.MinValue;
        public double Min
        {
            get
            {
                // Computed once per array; the Angles setter resets the field to the marker.
                if (this._min == double.MinValue)
                    this._min = Angles.Min();
                return this._min;
            }
        }
        private double _max = double.MinValue;
        public virtual double Max
        {
            get
            {
                if (this._max == double.MinValue)
                    this._max = Angles.Max();
                return this._max;
            }
        }
        public virtual double GetValueByIndex(double index)
        {
            // The index may be fractional. Example: 1.5 gives the value halfway between Angles[1]
            // and Angles[2]. An index below 0 or above Count - 1 returns -1.
            if (index < 0 || index > Count - 1)
                return -1;
            double ret = 0;
            // Any exception raised below is caught, and the method then returns 0.
            try
            {
                // For a whole-number index, Floor and Ceiling are equal, and both bounds refer to
                // the same stored angle.
                int itemIndex0 = (int)Math.Floor(index);
                int itemIndex1 = (int)Math.Ceiling(index);
                double t0 = this.Angles[itemIndex0];
                double t1 = this.Angles[itemIndex1];

                ret = LinearInterpolation.Interpolate(index, itemIndex0, itemIndex1, t0, t1);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return ret;
        }
        private double _range = double.MinValue;
        public double Range
        {
            get
            {
                // Filled on first read from Min and Max, then cached until new angles are set.
                if (this._range == double.MinValue)
                    this._range = (this.Max - this.Min);
                return this._range;
            }
        }
        public double Mean
        {
            // This is the midpoint of the extremes, not the average of all angles. Example: Min 0
            // and Max 90 give 45, however the angles are spaced.
            get { return (this.Max + this.Min) / 2; }
        }
        private double _stepsize = -1;
        private double _minstepsize;
        private bool? _equidistant;
        public bool Equidistant
        {
            get
            {
                // CalcResolution fills the step size and the minimum step through its out
                // parameters in the same call, so all three cached values come from one pass.
                if (!this._equidistant.HasValue)
                    this._equidistant = CalcResolution(this.Angles, out this._stepsize, out this._minstepsize);
                return this._equidistant.Value;
            }
            private set
            {
                this._equidistant = value;
            }
        }
        public double StepSize
        {
            get
            {
                // A list with a single angle keeps -1, so every read recomputes and then returns
                // -1, because such a list counts as equidistant.
                if (this._stepsize == -1)
                    this.Equidistant = CalcResolution(this.Angles, out this._stepsize, out this._minstepsize);
                // Irregular lists report NaN here; MinStepSize still gives their smallest gap.
                if (!this.Equidistant)
                    return double.NaN;
                return this._stepsize;
            }
            // Setting this overwrites the cached step, but the equidistance flag and the index
            // dictionary keep their earlier values.
            set { this._stepsize = value; }
        }
        /// <summary>
        /// Filled by CalcResolution, which the Angles setter triggers through Equidistant.
        /// </summary>
        public double MinStepSize
        {
            get { return _minstepsize; }
        }

        /// <summary>
        /// The first gap sets stepsize, and any later gap that differs marks the list as irregular.
        /// Example: 0, 10, 20, 35 give gaps 10, 10, 15, so the result is false, stepsize is 10 and
        /// minstepsize is 10.
        /// </summary>
        private static bool CalcResolution(double[] angles, out double stepsize, out double minstepsize)
        {
            bool equidistant = true;
            stepsize = -1;

            // One gap for each pair of neighbouring angles, in stored order.
            double[] stepsizes = new double[angles.Length - 1];
            for (int i = 0; i < stepsizes.Length; i++)
            {
                double angle = angles[i];
                double nextangle = angles[i + 1];
                // Each gap is rounded to roundlength decimals before comparing, so differences
                // below that precision do not break equidistance.
                double newstepsize = Math.Round(nextangle - angle, AngleList.roundlength);
                stepsizes[i] = newstepsize;
                if (i == 0)
                {
                    stepsize = stepsizes[i];
                }
                else
                {
                    double size = stepsizes[i];
                    // Since only equal gaps reach the else branch, stepsize keeps the value of the
                    // first gap.
                    if (stepsize != size)
                    {
                        equidistant = false;
                    }
                    else
                        stepsize = Math.Min(stepsize, stepsizes[i]);
                }
            }
            // This is the smallest step over all gaps, including negative gaps in an unsorted
            // list. A single angle has no gap; its step stays -1.
            minstepsize = stepsizes.Length > 0 ? stepsizes.Min() : stepsize;
            return equidistant;
        }
        /// <summary>
        /// gets the angle and its index shifted around angle a
        /// </summary>
        /// <param name="angle">angle</param>
        /// <param name="count">amount of angles before and after a</param>
        /// <returns></returns>
        public virtual Tuple<double, int>[] GetNeighbourAngles(double angle, int count = 2)
        {
            // For count 1 or 2 the result holds the left neighbour first. For other counts it
            // holds count entries in ascending angle order; each entry is an angle value paired
            // with a stored index.
            Tuple<double, int>[] neighbours = null;
            // Equidistant lists take the arithmetic path, which can wrap around the circle. The
            // path below works only on sorted irregular lists.
            if (this.Equidistant)
            {
                neighbours = AngleList.GetNeighboursFAST(angle, count, this.Angles, this.StepSize, this.Min, this.Max, this.Range);
                return neighbours;
            }
            // Irregular lists give no neighbours outside their own span.
            if (angle < Min || angle > Max)
                return null;
            int index = 0;

            // GetLeftIndex gives the index of the largest stored angle at or below angle, using a
            // binary search that needs ascending order.
            index = GetLeftIndex(this.Angles, angle);
            // An angle equal to Max lands on the last index. Stepping back one keeps index + 1
            // inside the list, so Max is bracketed by the last two angles.
            if (index >= this.Count - 1)
                index--;

            // For a single neighbour, only the left bracketing angle is returned.
            if (count == 1)
            {
                neighbours = new Tuple<double, int>[] { new Tuple<double, int>(this.AngleRanges[index].Center, index) };
            }
            else if (count == 2)
            {
                if (index >= this.Count - 1)
                    neighbours = new Tuple<double, int>[] { new Tuple<double, int>(this.AngleRanges[index].Center, index), new Tuple<double, int>(this.AngleRanges[0].Center + 360, 0) };
                else
                    neighbours = new Tuple<double, int>[] { new Tuple<double, int>(this.AngleRanges[index].Center, index), new Tuple<double, int>(this.AngleRanges[index + 1].Center, index + 1) };
            }
            else
            {
                // Neighbours are added alternately after and before the left index. Example for
                // count 4: index + 1, then index - 1, then index + 2, which gives [index-1, index,
                // index+1, index+2].
                List<Tuple<double, int>> angles = new List<Tuple<double, int>>();
                angles.Add(new Tuple<double, int>(this.AngleRanges[index].Center, index));

                // starti grows by one after each pair of additions, one after and one before, so
                // the block widens evenly around the left index.
                bool evenpassed = true;
                bool nextiseven = true;
                int starti = 1;
                for (int j = 1; j < count; j++)
                {
                    int nextindex = index - starti;
                    if (nextiseven)
                        nextindex = index + starti;

                    // The list is open: an index past either end takes that end's data, placed one
                    // end gap further out per index so that the values keep increasing.
                    double center = 0;
                    if (nextindex < 0)
                    {
                        // Example: angles 0, 10, 30 with nextindex -1 give 0 + (-1) × 10 = -10,
                        // paired with index 0.
                        center = this.Angles[0] + nextindex * (this.Angles[1] - this.Angles[0]);
                        nextindex = 0;
                    }
                    else if (nextindex >= this.Angles.Length)
                    {
                        // Example: angles 0, 10, 30 with nextindex 3 give 30 + 1 × 20 = 50, paired
                        // with index 2.
                        center = this.Angles[this.Count - 1] + (nextindex - this.Count + 1) * (this.Angles[this.Count - 1] - this.Angles[this.Count - 2]);
                        nextindex = this.Count - 1;
                    }
                    else
                        center = this.AngleRanges[nextindex].Center;

                    // Right-hand neighbours are appended and left-hand ones are put in front,
                    // which keeps the list in ascending order.
                    if (nextiseven)
                        angles.Add(new Tuple<double, int>(center, nextindex));
                    else
                        angles.Insert(0, new Tuple<double, int>(center, nextindex));

                    nextiseven = !nextiseven;
                    if (nextiseven == evenpassed)
                        starti++;
                }
                return angles.ToArray();
            }
            return neighbours;
        }

        /// <summary>
        /// Finds neighbours by arithmetic. The raw position of angle is (angle - min) / stepsize,
        /// and count 1 to 5 picks fixed offsets around the rounded index. Indices past either end
        /// are wrapped and their angles shifted. The min, max and range passed in may reach past
        /// the stored angles, such as a max of 360 for stored angles 0 to 345, which makes the list
        /// behave as a closed circle.
        /// </summary>
        public static Tuple<double, int>[] GetNeighboursFAST(double angle, int count, double[] angles, double stepsize, double min, double max, double range)
        {
            if (angle > max || angle < min)
            {
                return null;
            }



            // False when the max passed in lies beyond every stored angle; the count-2 cases then
            // pair the last angle with the first one.
            bool maxequalsmax = (angles.Max() >= max);
            Tuple<double, int>[] neighbours = new Tuple<double, int>[count];

            // Example: step 15 from min 0 and angle 40 give a raw index of about 2.67.
            // roundedindexint is the integer form of Rounding.Floor's result for it.
            double roundedindex = (angle - min) / stepsize;
            double roundedindex2 = ELVIFEN.Tools.Math.Rounding.Floor(roundedindex, 0);
            int roundedindexint = (int)roundedindex2;

            // Set only when the rounded index lies past the raw index; the count-2 and count-4
            // cases then shift their offsets one place to the left.
            bool above = roundedindex2 > roundedindex;
            try
            {
                int[] neighbourindices = new int[count];
                // If the offsets from the index are written k: count 1 gives {0}, count 3 gives
                // {-1, 0, 1} and count 5 gives {-2, …, 2}. Count 4 leans to one side according to
                // above, and count 2 chooses its pair case by case below.
                switch (count)
                {
                    case 1:
                        neighbourindices[0] = roundedindexint;
                        break;
                    // If the rounded index is 2, for example, the pair is indices 2 and 3, or 1
                    // and 2 when above is set.
                    case 2:
                        if (roundedindexint > 0 && roundedindexint < angles.Length - 1)
                        {
                            if (!above)
                            {
                                neighbourindices[0] = roundedindexint;
                                neighbourindices[1] = roundedindexint + 1;
                            }
                            else
                            {
                                neighbourindices[0] = roundedindexint - 1;
                                neighbourindices[1] = roundedindexint;
                            }
                        }
                        else if (roundedindexint == 0)
                        {
                            neighbourindices[0] = roundedindexint;
                            neighbourindices[1] = roundedindexint + 1;
                        }
                        else if (roundedindexint == angles.Length - 1)
                        {
                            // At the last stored index, a max beyond the stored angles wraps the
                            // pair onto index 0; otherwise the last two angles are used.
                            if (!maxequalsmax)
                            {
                                neighbourindices[0] = roundedindexint;
                                neighbourindices[1] = 0;
                            }
                            else
                            {
                                neighbourindices[0] = roundedindexint - 1;
                                neighbourindices[1] = roundedindexint;
                            }
                        }
                        else if (roundedindexint > angles.Length - 1 && !maxequalsmax)
                        {
                            // The closing angle of a full circle (360 for 0..345) lies between the
                            // last angle and the first one, as a wrapped pair.
                            neighbourindices[0] = angles.Length - 1;
                            neighbourindices[1] = 0;
                        }
                        else if (roundedindexint > angles.Length - 1)
                        {
                            // As a fallback, the index is logged and the last two stored angles
                            // are returned.
                            Log.Error($"roundedindex({roundedindexint}) > angles.Length ({angles.Length}) - 1");
                            neighbourindices[0] = angles.Length - 2;
                            neighbourindices[1] = angles.Length - 1;
                        }
                        else
                        {
                            Log.Error($"case not defined: roundindex={roundedindexint}, angles.Length={angles.Length}");
                        }
                        break;
                    case 3:
                        neighbourindices[0] = roundedindexint - 1;
                        neighbourindices[1] = roundedindexint;
                        neighbourindices[2] = roundedindexint + 1;
                        break;
                    case 4:
                        if (above)
                        {
                            neighbourindices[0] = roundedindexint - 2;
                            neighbourindices[1] = roundedindexint - 1;
                            neighbourindices[2] = roundedindexint;
                            neighbourindices[3] = roundedindexint + 1;
                        }
                        else
                        {
                            neighbourindices[0] = roundedindexint - 1;
                            neighbourindices[1] = roundedindexint;
                            neighbourindices[2] = roundedindexint + 1;
                            neighbourindices[3] = roundedindexint + 2;
                        }
                        break;
                    case 5:
                        neighbourindices[0] = roundedindexint - 2;
                        neighbourindices[1] = roundedindexint - 1;
                        neighbourindices[2] = roundedindexint;
                        neighbourindices[3] = roundedindexint + 1;
                        neighbourindices[4] = roundedindexint + 2;
                        break;
                    // This exception is caught by the outer handler below. The caller then gets an
                    // array of count null entries.
                    default:
                        throw new NotImplementedException("Getting more than 5 neighbours is NOT IMPLEMENTED");
                }


                List<int> fromindices = new List<int>();
                List<int> toindices = new List<int>();
                for (int i = 0; i < neighbourindices.Length; i++)
                {
                    // Indices outside 0..Length-1 are wrapped back into range and noted, so that
                    // their angles can be shifted below.
                    if (neighbourindices[i] < 0)
                    {
                        // Example: -1 becomes Length - 1, the last stored angle.
                        neighbourindices[i] += angles.Length;
                        fromindices.Add(i);
                    }
                    if(neighbourindices[i] >= angles.Length)
                    {
                        neighbourindices[i] -= angles.Length;
                        toindices.Add(i);
                    }
                }
                double first = angles[neighbourindices.First()];
                double last = angles[neighbourindices.Last()];


                bool exceedsmaxvalue = false;
                // True when the max passed in is not a stored angle, which marks the list as
                // closed. Wrapped neighbours are then shifted by range; otherwise the end angles
                // are extended outward.
                if (max != angles.Max())
                    exceedsmaxvalue = true;
                for (int i = 0; i < count; i++)
                {
                    // If one neighbour fails, its entry stays null and the loop goes on with the
                    // others.
                    try
                    {
                        // A wrapped neighbour gets an angle value shifted by the full circle, so the
                        // sequence of values keeps increasing. An open list has no data past its
                        // ends: there the end angle's data stands a step further out per index.
                        if (fromindices.Contains(i))
                        {
                            // Closed case, for example stored angles 0 to 345, max 360, range 360:
                            // index -1 wraps to 23 and gives 345 - 360 = -15, paired with index
                            // 23.
                            if (exceedsmaxvalue)
                                neighbours[i] = new Tuple<double, int>(angles[neighbourindices[i]] - range, neighbourindices[i]);
                            else
                                neighbours[i] = new Tuple<double, int>(angles[0] - (angles.Length - neighbourindices[i]) * stepsize, 0);
                        }
                        else if (toindices.Contains(i))
                        {
                            if (exceedsmaxvalue)
                            {
                                // Closed case: index 24 of a 24-angle circle wraps to 0 and gives
                                // 0 + 360 = 360, paired with index 0.
                                neighbours[i] = new Tuple<double, int>(angles[neighbourindices[i]] + range, neighbourindices[i]);
                            }
                            else
                            {
                                // Open case with 7 angles: index 7 wraps to 0 and gives 90 + (0 +
                                // 1) × 15 = 105, paired with the last index, 6.
                                neighbours[i] = new Tuple<double, int>(angles[angles.Length - 1] + (neighbourindices[i] + 1) * stepsize, angles.Length - 1);
                            }
                        }
                        else
                        {
                            neighbours[i] = new Tuple<double, int>(angles[neighbourindices[i]], neighbourindices[i]);
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                }
                
            }


            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return neighbours;
        }

        /// <summary>
        /// Needs an ascending array. On a miss, BinarySearch returns the complement of the
        /// insertion point, and one less than that is the left neighbour. The result is clamped to
        /// 0..Length-1. Example for [0,10,20]: t=15 gives 1, t=-5 gives 0, t=25 gives 2.
        /// </summary>
        public static int LeftSegmentIndex(double[] array, double t)
        {
            int index = Array.BinarySearch(array, t);
            if (index < 0)
            {
                index = ~index;
                index = index - 1;
            }
            return Math.Min(Math.Max(index, 0), array.Length - 1);
        }
        /// <summary>
        /// Works without a sorted array. It finds the stored value nearest to t (an exact match if
        /// there is one) and steps one index down when t lies below it. A tie in distance chooses
        /// the value above t.
        /// </summary>
        public static int FindLeftIndex(double[] array, double t)
        {
            double[] data = array;
            double nearest_above = 0;
            double nearest_below = 0;
            double nearest;
            // An exact match is used directly, with no nearest-neighbour search.
            if (data.Any(d => d == t))
            {
                nearest = data.FirstOrDefault(i => i == t);
            }
            else
            {
                if (data.Any(d => d > t))
                {
                    nearest_above = data.Where(i => i > t).Min();
                }
                if (data.Any(d => d < t))
                {
                    nearest_below = data.Where(i => i < t).Max();
                }
                // 0 stands for "none found" in both nearest_above and nearest_below, so a
                // neighbour whose value is exactly 0 counts as missing. Example: data [0,10] with
                // t=3 takes 10 as nearest and returns its index minus 1.
                if (nearest_below == 0)
                {
                    nearest = nearest_above;
                }
                else if (nearest_above == 0)
                {
                    nearest = nearest_below;
                }
                else if (t - nearest_below < nearest_above - t)
                {
                    nearest = nearest_below;
                }
                else
                {
                    nearest = nearest_above;
                }
            }
            // The position of the chosen value comes from Arrays.GetIndex.
            int index = ELVIFEN.Tools.Data.Arrays.GetIndex(array, nearest);
            if (t < nearest)
                return index - 1;
            // else: t >= nearest
            return index;
        }

        /// <summary>
        /// Returns the index of left angle
        /// if the angle is above the last value, the index of the last value is returned
        /// </summary>
        /// <param name="array"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int GetLeftIndex(double[] array, double t)
        {
            int ind = 0;
            try
            {
                // Needs an ascending array. On a miss, ~i is the index of the first larger
                // element, which is used as the nearest value. Example for [0,10,20]: t=15 finds
                // 20 at index 2, and since t < 20 the result is 1; t=10 gives 1 directly.
                int i = Array.BinarySearch(array, t);
                double nearest = i < 0 ? array[~i] : array[i];
                ind = ELVIFEN.Tools.Data.Arrays.GetIndex(array, nearest);
                if (t < nearest)
                    ind--;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return ind;
        }


        public virtual int GetIndex(double angle)
        {
            // The angle is first reduced by GetDataAngle, so values beyond one full turn are
            // folded back before the range checks.
            angle = this.GetDataAngle(angle);

            if (angle < this.Min)
                return -1;
            if (angle > this.Max)
                return -1;

            // Equidistant lists give the index of the nearest angle, even when angle itself is not
            // stored. Irregular lists need an exact stored value.
            if (this.Equidistant)
            {
                // Math.Round rounds halves to even. Example with step 15 from 0: angle 44 gives
                // 2.93 and so index 3, while 37.5 gives 2.5 and so index 2.
                int index = (int)Math.Round((angle - this.Min) / this.StepSize, 0);

                return index;
            }
            else
            {
                // This is the dictionary built by the Angles setter, which exists only for
                // irregular lists; a value that is not stored returns -1.
                int ind = 0;
                lock (indexdict)
                {
                    if (!indexdict.ContainsKey(angle))
                        return -1;
                    ind = indexdict[angle];
                }
                return ind;
            }
        }
        /// <summary>
        /// Reduces by 360 only when the magnitude exceeds one full turn. Examples: 400 becomes 40,
        /// 720 becomes 0, and -400 becomes -40 because % keeps the sign; 360 and -360 stay as they
        /// are.
        /// </summary>
        public virtual double GetDataAngle(double angle)
        {
            // After one % the magnitude is below 360, so the loop runs at most once.
            while (Math.Abs(angle / 360) > 1)
            {
                angle %= 360;
            }
            return angle;
        }
        /// <summary>
        /// Maps each stored angle to its first index. It is built by the Angles setter only for
        /// irregular lists and read by GetIndex only on that path.
        /// </summary>
        Dictionary<double, int> indexdict;
        /// <summary>
        /// Folds each angle into 0..180 after an optional mirror, then builds a new list through
        /// the List constructor, which rounds the angles again.
        /// </summary>
        internal AngleList Flip(FlipTypes flipaxis, bool sort = true)
        {
            List<double> newangles = new List<double>();

            for (int i = 0; i < this.Angles.Length; i++)
            {
                double angle = this.Angles[i];
                
                // UpDown mirrors about 180. Example: 30 becomes 150, and 200 becomes -20, which
                // the folding below turns into 160.
                if(flipaxis == FlipTypes.UpDown)
                {
                    angle = 180 - angle;
                }

                // Other flip types only fold. Example: 270 becomes 90, while 180 stays 180 because
                // the test is strictly greater.
                while (angle > 180)
                {
                    angle -= 180;
                }
                while (angle < 0)
                {
                    angle += 180;
                }

                newangles.Add(angle);
            }
            // Without sorting, the result keeps the source order, and the new list's setter may
            // log it as unsorted.
            if (sort)
                newangles.Sort();
            return new AngleList(newangles);
        }

        /// <summary>
        /// Reading Equidistant and StepSize here can fill those caches as a side effect.
        /// </summary>
        public override string ToString()
        {
            if (Equidistant)
                return string.Format("Equidistant from {0}° to {1}° in {2} {3}° steps", Min, Max, Count, StepSize);
            return string.Format("Irregular from {0}° to {1}° in {2} steps", Min, Max, Count);
        }
    }
    /// <summary>
    /// The span one angle covers between the midpoints to its neighbours, with the angle as Center
    /// and the three list indices involved.
    /// </summary>
    public class AngleRange
    {
        public double From { get; private set; }
        public double To { get; private set; }
        public double Center { get; private set; }

        public double Width
        {
            get { return this.To - this.From; }
        }
        public int FromIndex { get; }
        public int ToIndex { get; }
        public int CenterIndex { get; }

        public AngleRange()
        {
            this.FromIndex = 0;
            this.ToIndex = 0;
            this.CenterIndex = 0;
            From = 0;
            To = 0;
            Center = 0;
        }
        /// <summary>
        /// From and To first take the neighbour values, and SetFromTo then replaces them with the
        /// midpoints. Example: current 10, preceding 0 and succeeding 30 give From 5, To 20 and
        /// Center 10.
        /// </summary>
        public AngleRange(double currentvalue, double precedingvalue, double succeedingvalue)
        {
            this.FromIndex = 0;
            this.ToIndex = 0;
            this.CenterIndex = 0;

            this.From = precedingvalue;
            this.To = succeedingvalue;
            this.Center = currentvalue;
            // Passing the current value as its own neighbour gives a one-sided range, as the first
            // and last entries of AngleList.AngleRanges do.
            this.SetFromTo((precedingvalue + currentvalue) / 2, (currentvalue + succeedingvalue) / 2);
        }
        /// <summary>
        /// The value constructor runs first; this one only adds the three indices.
        /// </summary>
        public AngleRange(double currentvalue, double precedingvalue, double succeedingvalue, int currentindex, int precedingindex, int succeedingindex)
            : this(currentvalue, precedingvalue, succeedingvalue)
        {
            this.FromIndex = precedingindex;
            this.ToIndex = succeedingindex;
            this.CenterIndex = currentindex;
        }

        /// <summary>
        /// Orders the two bounds, so From is never above To even when the neighbours arrive in
        /// descending order.
        /// </summary>
        private void SetFromTo(double from, double to)
        {
            if (from < to)
            {
                this.From = from;
                this.To = to;
            }
            else
            {
                this.From = to;
                this.To = from;
            }
        }
        /// <summary>
        /// Excludes both ends by default. Example for [5,20]: 5 is in range only with inclusive
        /// set.
        /// </summary>
        public bool IsInRange(double value, bool inclusive = false)
        {
            if (inclusive)
            {
                if (value <= this.To && value >= this.From)
                    return true;
            }
            else
            {
                if (value < this.To && value > this.From)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the portion of the given value within the range - if it is out of range 0 or 1 will be returned
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetPortion(double value)
        {
            double ret = 0;
            // Inside the range the result is the fraction (value - From) / Width. Example: [5,20]
            // with value 8 gives 0.2. The ends give 0 or 1, and any value outside gives -1. A
            // range of zero width never takes the division branch.
            if (this.IsInRange(value))
            {
                ret = (value - this.From) / this.Width;
            }
            else if (value == this.To)
                ret = 1;
            else if (value == this.From)
                ret = 0;
            else
                ret = -1;
            return ret;
        }
        /// <summary>
        /// Ranges that only touch at an edge do not overlap. Example: [5,20] and [20,30] give false
        /// at the second check.
        /// </summary>
        public bool IsOverlapping(AngleRange value)
        {
            if (value.To <= this.From)
                return false;
            if (value.From >= this.To)
                return false;

            // Past the edge checks an equal or enclosing range overlaps too, though neither of its
            // ends lies strictly inside this one: then this range starts inside it.
            bool a = this.IsInRange(value.From) || value.IsInRange(this.From, true);
            bool b = this.IsInRange(value.To);
            // Either flag on its own is enough, so both branches return true.
            if (a && b)
                return true;
            else if (a || b)
                return true;
            return false;
        }

        /// <summary>
        /// A shared all-zero range with no indices; its setters are private, so callers cannot
        /// change its values.
        /// </summary>
        public static AngleRange NullRange = new AngleRange();
        public override string ToString()
        {
            return this.From.ToString() + " - " + this.To.ToString();
        }
    }
}
