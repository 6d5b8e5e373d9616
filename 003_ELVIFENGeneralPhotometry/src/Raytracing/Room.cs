/*
 * Base for rooms whose corner points and faces are generated by subclasses and cached on first
 * use. Reading Faces builds Points if needed, assigning Points rebuilds Faces, and assigning Faces
 * reapplies Reflectances, so geometry and reflectances stay in step. Changing Width, Length or
 * Height raises DimensionsChanged, whose built-in handler clears the caches so the next read
 * regenerates them, while a new Position regenerates Points at once. The room index k, diagonal
 * and areas are computed from the current dimensions.
 */
namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class Room
    {
        private Point _position = new Point(0, 0, 0);
        private double _width = 10;
        private double _length = 10;
        private double _height = 10;
        /// <summary>
        /// Applied by AssignReflectances whenever Faces is set; RectangularRoom reads them as
        /// ceiling, walls, floor.
        /// </summary>
        private double[] _reflectances = new double[] { 0.7, 0.5, 0.3 };

        public Room()
        {
            // Subscribed in the constructor, so it runs before any handler added later and clears
            // the cached side choice, Points and Faces on every dimension change.
            this.DimensionsChanged += Room_DimensionsChanged;
        }




        public abstract List<Point> GeneratePoints();
        public abstract List<Surface> GenerateFaces(List<Point> points);
        public Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (value != _position)
                {
                    _position = value;
                    // Regenerated rather than cleared; the Points setter also rebuilds Faces and
                    // reapplies reflectances.
                    this.Points = this.GeneratePoints();
                }
            }
        }
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    this.DimensionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public double Length
        {
            get
            {
                return _length;
            }
            set
            {
                if (value != _length)
                {
                    _length = value;
                    this.DimensionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (value != _height)
                {
                    _height = value;
                    this.DimensionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DimensionsChanged;

        private void Room_DimensionsChanged(object sender, EventArgs e)
        {
            this._yLongestSide = null;
            // Setting Points to null skips face generation, so Faces is cleared separately; both
            // regenerate on next read.
            this.Points = null;
            this.Faces = null;
        }

        public double[] Reflectances
        {
            get
            {
                return _reflectances;
            }
            set
            {
                this._reflectances = value;
                // Applied at once; this reads Faces and so may generate the geometry first.
                this.AssignReflectances(_reflectances);
            }
        }
        public abstract void AssignReflectances(double[] reflectances);
        public double Diagonal
        {
            get
            {
                // a is the longer and b the shorter side, e.g. 3 by 4 gives 5.
                return Math.Sqrt(a * a + b * b);
            }
        }
        public bool YLongestSide
        {
            get
            {
                // Cached until a dimension changes; equal sides give false, so a is then Width.
                if (!this._yLongestSide.HasValue)
                {
                    if (Width < Length)
                    {
                        _yLongestSide = true;
                    }
                    else
                    {
                        _yLongestSide = false;
                    }
                }
                return (bool)_yLongestSide;
            }
        }
        public double a
        {
            get
            {
                if (this.YLongestSide)
                {
                    return this.Length;
                }
                else
                {
                    return this.Width;
                }
            }
        }
        public double b
        {
            get
            {
                if (this.YLongestSide)
                {
                    return this.Width;
                }
                else
                {
                    return this.Length;
                }
            }
        }
        public double H
        {
            get
            {
                return this.Height;
            }
        }
        public double h
        {
            get
            {
                return this.Lph;
            }
        }

        /// <summary>
        /// Height used for the room index; by default the full room height, and derived rooms can
        /// override it.
        /// </summary>
        public virtual double Lph
        {
            get { return this.H; }
        }

        public double k
        {
            get
            {
                // E.g. the default 10 by 10 by 10 room: 100 / (10·20) = 0.5.
                var x = RoomIndex.CalculateRoomIndex(this.a, this.b, this.h);
                return x;
            }
        }

        private bool? _yLongestSide;
        private List<Point> _points;
        public List<Point> Points
        {
            get
            {
                if (_points == null)
                {
                    // Assigning through the setter also builds Faces from the new points.
                    this.Points = this.GeneratePoints();
                }
                return _points;
            }
            set
            {
                _points = value;
                if (_points != null)
                {
                    Faces = GenerateFaces(_points);
                }
            }
        }
        private List<Surface> _faces;
        public List<Surface> Faces
        {
            get
            {
                if (_faces == null)
                {
                    // Reading Points here can already set Faces through the Points setter; the
                    // faces are then generated again and assigned.
                    this.Faces = this.GenerateFaces(this.Points);
                }
                return _faces;
            }
            set
            {
                // Reflectances are reapplied only when a different list instance is assigned.
                if (this._faces != value)
                {
                    _faces = value;
                    this.AssignReflectances(this.Reflectances);
                }
            }
        }

        public Point MinPoint
        {
            get
            {
                // Componentwise minimum over all corners; MaxPoint mirrors this with maxima.
                double x = this.Points.Cast<Point>().Select(p => p.X).Min();
                double y = this.Points.Cast<Point>().Select(p => p.Y).Min();
                double z = this.Points.Cast<Point>().Select(p => p.Z).Min();
                Point p1 = new Point(x, y, z);
                return p1;
            }
        }
        public Point MaxPoint
        {
            get
            {
                double x = this.Points.Cast<Point>().Select(p => p.X).Max();
                double y = this.Points.Cast<Point>().Select(p => p.Y).Max();
                double z = this.Points.Cast<Point>().Select(p => p.Z).Max();
                Point p1 = new Point(x, y, z);
                return p1;
            }
        }
        public double WallArea
        {
            get
            {
                // Default 10 by 10 by 10 room: walls 400, floor 100, ceiling 100, total 600.
                return this.Height * (2 * this.Width + 2 * this.Length);
            }
        }
        public double FloorArea
        {
            get
            {
                return this.Width * this.Length;
            }
        }
        public double CeilingArea
        {
            get
            {
                return this.Width * this.Length;
            }
        }
        public double TotalArea
        {
            get
            {
                return this.WallArea + this.FloorArea + this.CeilingArea;
            }
        }
        public Surface this[FaceDirections direction]
        {
            get
            {
                // Relies on the face list being ordered like the FaceDirections values.
                return this.Faces[(int)direction];
            }
        }

        public static Vector[] CalcVectorToEdges(Point center, Room room)
        {
            return Vector.CalcVectors(center, room.Points);
        }

        public static Vector[] CalcVectorToEdges(Point center, List<Point> points)
        {
            return Vector.CalcVectors(center, points);
        }


        /// <summary>
        /// Checks wether a Point is inside of the room
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public abstract bool ContainsPoint(Point point);
    }
}
