/*
 * Models a ray as Origin + λ·Direction and finds where it meets planar faces and rooms. The
 * Surface intersection solves the face's plane equation for λ. The Room intersection runs that
 * test on every face with negative λ rejected, keeps only points the face contains, and returns
 * the nearest one. IntersectionRay wraps the result as a new ray from the same origin whose
 * direction reaches the hit point at λ = 1. The plane test marks a miss with Point.Infinity, while
 * the room-level methods report a miss with null or false.
 */
namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;

    public class Ray
    {
        private Point _origin=new Point(0,0,0);
        private Vector _direction=new Vector(1,1,1);
        /// <summary>
        /// Null after the parameterless constructor; the two-argument constructors set it to the
        /// point reached at λ = 1.
        /// </summary>
        private Point _target;
        public Point Origin
        {
            get
            {
                return this._origin;
            }
            set
            {
                if (this._origin != value)
                {
                    this._origin = value;
                }
            }
        }
        public Vector Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                if (this._direction != value)
                {
                    this._direction = value;
                }
            }
        }
        public Point Target
        {
            get
            {
                return this._target;
            }
            set
            {
                if (this._target != value)
                {
                    this._target = value;
                }
            }
        }


        public Ray()
        {
        }

        public Ray(Point origin, Vector direction)
        {
            this._origin = origin;
            this._direction = direction;
            this._target = origin + direction;
        }

        public Ray(Point origin, Point target)
        {
            this._origin = origin;
            // Direction is not normalized, so GetPoint(1) equals target; e.g. origin (1,0,0) and
            // target (3,2,0) give direction (2,2,0).
            this._direction = target - origin;
            this._target = target;
        }


        public Point GetPoint(double lambda)
        {
            return this.Origin + lambda * this.Direction;
        }

        public Vector GetVector(double lambda)
        {
            return lambda * this.Direction;
        }

        public Point GetPointAbsX(double x)
        {
            Point p = new Point();
            // Solves Origin.X + λ·Direction.X = x for λ; e.g. origin (0,0,0), direction (2,1,0)
            // and x = 4 give λ = 2 and point (4,2,0). A zero Direction.X makes λ infinite or NaN
            // under double division.
            double lambda = (x - this.Origin.X) / this.Direction.X;
            p = this.GetPoint(lambda);
            return p;
        }
        public Point GetPointAbsY(double y)
        {
            Point p = new Point();
            double lambda = (y - this.Origin.Y) / this.Direction.Y;
            p = this.GetPoint(lambda);
            return p;
        }
        public Point GetPointAbsZ(double z)
        {
            Point p = new Point();
            double lambda = (z - this.Origin.Z) / this.Direction.Z;
            p = this.GetPoint(lambda);
            return p;
        }

        public Point IntersectsWith(Room room)
        {
            Surface face;
            Point intersectionpoint;
            this.IntersectsWith(room, out intersectionpoint, out face);
            return intersectionpoint;
        }
        public bool IntersectsWith(Room room, out Point intersectionpoint, out Surface intersectionsurface)
        {
            bool success = false;
            intersectionpoint = null;
            intersectionsurface = null;
            try
            {
                System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>();
                System.Collections.Generic.List<Surface> surfaces = new System.Collections.Generic.List<Surface>();
                System.Collections.Generic.List<double> distances = new System.Collections.Generic.List<double>();
                foreach (var face in room.Faces)
                {
                    // Passing false drops hits behind Origin; the plane test ignores face
                    // boundaries, so Contains then checks that the point lies on the face itself.
                    Point p = this.IntersectsWith(face, false);
                    if ((p != Point.Infinity) && (face.Contains(p)))
                    {
                        points.Add(p);
                        // Faces are ranked by the r value of the vector from Origin to the hit
                        // point.
                        double dist = new Vector(this.Origin, p).r;
                        distances.Add(dist);
                        surfaces.Add(face);
                    }
                }
                if (distances.Count == 0)
                {
                    success = false;
                }
                else
                {
                    // The three lists share indices; IndexOf returns the first match, so on equal
                    // distances the face earliest in room.Faces wins.
                    int idx = distances.IndexOf(System.Linq.Enumerable.Min(distances));
                    intersectionpoint = points[idx];
                    intersectionsurface = surfaces[idx];
                    success = true;
                }

            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                // An exception is reported as false with both outputs left null.
                success = false;
            }
            return success;
        }

        public Ray IntersectionRay(Room room)
        {
            Point p = this.IntersectsWith(room);
            // IntersectsWith(Room) yields null when no face is hit, so both null and Infinity
            // count as a miss.
            if (((object)p != null) && (p != Point.Infinity))
            {
                return new Ray(this.Origin, p);
            }
            else
            {
                // A miss is signalled by a ray from the same origin with Vector.Null as direction.
                return new Ray(this.Origin, Vector.Null);
            }
        }
        public Ray IntersectionRay(Room room, out Point intersectionpoint, out Surface intersectionsurface)
        {
            bool s = this.IntersectsWith(room, out intersectionpoint, out intersectionsurface);
            if (s)
            {
                return new Ray(this.Origin, intersectionpoint);
            }
            else
            {
                return new Ray(this.Origin, Vector.Null);
            }
        }


        public Point IntersectsWith(Surface face, bool allownegativelambda = true)
        {
            Point p = new Point(0, 0, 0);
            try
            {
                // CoordinateForm is read as [nx, ny, nz, d] for the plane n·X = d; substituting X
                // = Origin + λ·Direction gives λ = a / b. E.g. plane z = 3 as [0,0,1,3], origin
                // (0,0,0), direction (0,0,2): a = 3, b = 2, λ = 1.5, point (0,0,3).
                double[] coords = face.CoordinateForm;
                var normalvector = new Vector(coords[0], coords[1], coords[2]);
                double oX = this.Origin.X;
                double nX = normalvector.X;
                double oY = this.Origin.Y;
                double nY = normalvector.Y;
                double oZ = this.Origin.Z;
                double nZ = normalvector.Z;
                double a = coords[3] - (oX * nX + oY * nY + oZ * nZ);
                double b = this.Direction.X * nX + this.Direction.Y * nY + this.Direction.Z * nZ;
                // b = 0 means Direction is parallel to the plane; a = 0 means Origin lies on it.
                if ((a == 0) | (b == 0))
                {
                    if ((a == 0) && (b == 0))
                    { //Ebene
                        // With both zero the ray lies in the plane, and the face's own origin is
                        // returned as its point.
                        return (Point)face.Origin;
                    }
                    // With only one of a, b zero, a point is returned only when Direction equals
                    // the face normal and shares a nonzero component with it.
                    if (face.Normal == this.Direction)
                    {
                        var v = face.Normal;
                        var d = this.Direction;
                        bool x = (v.X == d.X) && (d.X != 0);
                        bool y = (v.Y == d.Y) && (d.Y != 0);
                        bool z = (v.Z == d.Z) && (d.Z != 0);
                        if (x | y | z)
                        {
                            double l = a / b;
                            p = this.GetPoint(l);
                            return p;
                        }
                    }
                    return Point.Infinity; //keine Schnittmengen zwischen Ebene und Strahl

                }
                else
                {   //normal case
                    double lambda = a / (b);
                    if (allownegativelambda)
                    {
                        p = this.GetPoint(lambda);
                    }
                    else
                    {
                        // Hits behind Origin become Point.Infinity when negative λ is not allowed.
                        if (lambda < 0)
                        {
                            p = Point.Infinity;
                        }
                        else
                        {
                            p = this.GetPoint(lambda);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // If anything throws, the initial (0,0,0) is returned.
                string s = ex.Message;
            }
            return p;
        }

        public Point IntersectWith(Surface face, out double lambda, bool allownegativelambda = true)
        {
            // λ stays 0 when there is no hit.
            lambda = 0;
            Point p = this.IntersectsWith(face, allownegativelambda);
            if (p == Point.Infinity)
            {
                return p;
            }
            Vector v = p - this.Origin;
            // λ comes from the first axis whose division is not NaN; e.g. direction (0,0,2) with
            // offset (0,0,3) gives NaN, NaN, then 1.5.
            lambda = v[0] / this.Direction[0];
            if (double.IsNaN(lambda))
            {
                lambda = v[1] / this.Direction[1];
            }
            if (double.IsNaN(lambda))
            {
                lambda = v[2] / this.Direction[2];
            }

            return p;
        }
    }
}
