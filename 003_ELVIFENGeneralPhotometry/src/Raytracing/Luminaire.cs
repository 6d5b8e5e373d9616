/*
 * Models a luminaire as a position vector, an optional emitting surface, an intensity distribution
 * and box dimensions, and derives flux figures and angle queries from them. Flux properties read
 * the distribution and return 0 when none is set. The optical axis comes from the surface normal
 * and is the zero vector when no surface is set. Setting Position also moves an existing surface.
 * BuildSubLuminaires splits one luminaire into equal parts along world Y, and Clone rebuilds a
 * luminaire from its position, size and distribution without the surface.
 */
#nullable enable

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;
    using System.Collections.Generic;
    using ELVIFEN.Mathnet.Numerics;

    public class Luminaire
    {
        /// <summary>
        /// Applied as matrix times column vector, as the Transform extensions do (result[row] = sum
        /// over k of v[k]*M[row,k]), this maps world (x, y, z) to (-y, z, -x). It is a signed
        /// permutation, so its transpose is its inverse.
        /// </summary>
        public static double[,] WorldToLuminaireCoordinateSystem = new Double[,]{ { 0,-1, 0 },
                                                                                 { 0, 0, 1 },
                                                                                 { -1,0, 0 } };

        /// <summary>
        /// Transpose of the world-to-luminaire matrix: applied to (-y, z, -x) it gives back (x, y,
        /// z).
        /// </summary>
        public static double[,] LuminaireToWorldCoordinateSystem = new Double[,]{ { 0, 0,-1 },
                                                                                 { -1,0, 0 },
                                                                                 { 0, 1, 0 } };

        private MathNet.Numerics.LinearAlgebra.Vector<Double> _position;

        private Surface _luminaireSurface;

        private IntensityDistribution _intensityDistribution;

        private double _width = 0;

        private double _length = 0;

        private double _height = 0;

        public MathNet.Numerics.LinearAlgebra.Vector<Double> Position
        {
            get
            {
                return _position;
            }

            // Only a changed value is stored. When a surface exists, it is replaced by a new
            // Surface at the new point that keeps the old u and v vectors, so the surface follows
            // the luminaire. The constructors never set a surface, so during construction this
            // setter only stores the vector.
            set
            {
                // ok, update position Ort unter LuminaireSurface
                if (value != this._position)
                {
                    _position = value;

                    // ok, it not null so update it
                    if (LuminaireSurface != null)
                    {
                        Point p = (Point)LuminaireSurface.Origin;

                        Vector v1 = LuminaireSurface.u;
                        Vector v2 = LuminaireSurface.v;

                        LuminaireSurface = new Surface(new Point(_position.GetX(), _position.GetY(), _position.GetZ()), v1, v2);
                    }
                }
            }
        }

        public Surface LuminaireSurface
        {
            get
            {
                return this._luminaireSurface;
            }

            set
            {
                this._luminaireSurface = value;
            }
        }

        public MathNet.Numerics.LinearAlgebra.Vector<double> OpticalAxis
        {
            get
            {
                // The axis points opposite the surface normal because it is computed as the zero
                // vector minus Normal.
                if (this.LuminaireSurface != null)
                    return (Vector.Null - this.LuminaireSurface.Normal).DenseVector;

                return Vector.Null.DenseVector;
            }
        }

        public IntensityDistribution IntensityDistribution
        {
            get
            {
                return this._intensityDistribution;
            }

            set
            {
                this._intensityDistribution = value;
            }
        }

        public double Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public double Length
        {
            get { return this._length; }
            set { this._length = value; }
        }

        public double Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        public double TotalLuminousFlux
        {
            get
            {
                if (this.IntensityDistribution != null)
                    return this.IntensityDistribution.TotalFlux;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Reports the same TotalFlux as TotalLuminousFlux.
        /// </summary>
        public double TotalLampFlux
        {
            get
            {
                if (this.IntensityDistribution != null)
                    return this.IntensityDistribution.TotalFlux;
                else
                    return 0;
            }
        }

        public double DownwardFlux
        {
            get
            {
                if (this.IntensityDistribution != null)
                    return this.IntensityDistribution.DownwardFlux;
                else
                    return 0;
            }
        }

        public double DLOR
        {
            get
            {
                return this.DownwardFlux;
            }
        }

        public double UpwardFlux
        {
            get
            {
                if (this.IntensityDistribution != null)
                    return this.IntensityDistribution.UpwardFlux;
                else
                    return 0;
            }
        }

        public double DLUR
        {
            get
            {
                return this.UpwardFlux;
            }
        }

        /// <summary>
        /// Both IntensityDistribution and Position must be set, or this throws
        /// NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return this.IntensityDistribution.ToString() + " @ " + Position.ToString();
        }

        /// <summary>
        /// The copy receives the same Position vector and IntensityDistribution instances, not
        /// copies of them, and no surface. If construction throws, the exception is swallowed and
        /// null is returned.
        /// </summary>
        internal Luminaire Clone()
        {
            Luminaire result = null;

            try
            {
                result = new Luminaire(Position, Width, Length, Height, IntensityDistribution);
            }
            catch (Exception ex)
            {
                string m = ex.Message;
            }

            return result;
        }

        public Luminaire()
        {
        }

        public Luminaire(IntensityDistribution distribution)
            : this()
        {
            this.IntensityDistribution = distribution;
        }

        public Luminaire(MathNet.Numerics.LinearAlgebra.Vector<double> position, double width, double length, double height, IntensityDistribution distribution)
            : this()
        {
            this.Position = position;
            this.Width = width;
            this.Length = length;
            this.Height = height;
            this.IntensityDistribution = distribution;
        }

        /// <summary>
        /// Position must be set and have the same size as the point, or the subtraction fails.
        /// </summary>
        public MathNet.Numerics.LinearAlgebra.Vector<double> GetVectorToPoint(MathNet.Numerics.LinearAlgebra.Vector<double> point)
        {
            return point - this.Position;
        }

        public double GetPolarAngleToPoint(MathNet.Numerics.LinearAlgebra.Vector<double> target)
        {
            var v = GetVectorToPoint(target);

            return this.OpticalAxis.AngleTo(v);
        }

        public double GetPolarAngleToPoint(Point p)
        {
            return this.GetPolarAngleToPoint(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { p.X, p.Y, p.Z }));
        }

        /// <summary>
        /// A divisor of 1 returns a list holding this same instance. Otherwise every part shares
        /// one distribution object, this distribution divided by divisor, and keeps Width and
        /// Height. If the division succeeds, a zero or negative divisor gives no loop passes.
        /// </summary>
        internal List<Luminaire> BuildSubLuminaires(int divisor)
        {
            List<Luminaire> list = new List<Luminaire>();

            try
            {
                if (divisor == 1)
                {
                    list.Add(this);
                }
                else
                {
                    var intdist = this.IntensityDistribution / divisor;
                    var sublength = this.Length / divisor;
                    var subpos = new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { 0, 1, 0 });
                    // mod is the centre index: (divisor-1)/2. For divisor 3, mod is 1 and the
                    // offsets are -1/3, 0 and 1/3 of Length; for divisor 2, mod is 1/2 and the
                    // offsets are -1/4 and 1/4 of Length.
                    double mod = (double)(divisor - 1) / 2;

                    for (int i = 0; i < divisor; i++)
                    {
                        // Offsets are along world Y in units of the part length Length/divisor.
                        var x = (i - mod) * sublength;
                        // Example: Position (2, 5, 3), Length 1.2, divisor 3 gives parts 0.4 long
                        // centred at Y 4.6, 5.0 and 5.4, which together cover the original length.
                        Luminaire lumi = new Luminaire(this.Position + x * subpos, this.Width, this.Length / divisor, this.Height, intdist);

                        list.Add(lumi);
                    }
                }
            }
            catch (Exception ex)
            {
                string m = ex.Message;
                // A bare throw keeps the original stack trace.
                throw;
            }

            return list;
        }
    }
}
