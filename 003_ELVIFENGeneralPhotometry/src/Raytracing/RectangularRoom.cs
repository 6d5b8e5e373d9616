/*
 * Box-shaped room aligned with the axes: eight corners offset from Position, six quadrilateral
 * faces built from them, a containment test against the bounding corners, and reflectances split
 * into ceiling, walls and floor. The Room base class caches and regenerates this geometry when
 * dimensions change.
 */
namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;
    using System.Collections.Generic;

    public class RectangularRoom : Room
    {

        public RectangularRoom() : base()

        {

        }

        /// <summary>
        /// Square floor with room index k: width = 2·k·height, e.g. k = 1.25 and height 2.8 give a
        /// 7 by 7 floor.
        /// </summary>
        public RectangularRoom(double k, double height) : this()
        {
            this.Height = height;
            this.Width = RoomIndex.CalculateSquareWidth(k, height);
            this.Length = this.Width;
        }
        public RectangularRoom(double width, double length, double height) : this()
        {
            this.Width = width;
            this.Length = length;
            this.Height = height;
        }
        public RectangularRoom(double width, double length, double height, Point position) : this(width, length, height)
        {
            this.Position = position;
        }

        /// <summary>
        /// Indices 0–3 are the floor corners (0,0), (W,0), (W,L), (0,L) at z = 0 and 4–7 the same
        /// corners at Height; GenerateFaces depends on this order.
        /// </summary>
        public override List<Point> GeneratePoints()
        {
            List<Point> points = new List<Point>();
            points.Add(this.Position + new double[] { 0, 0, 0 });
            points.Add(this.Position + new double[] { this.Width, 0, 0});
            points.Add(this.Position + new double[] { this.Width, this.Length, 0});
            points.Add(this.Position + new double[] { 0, this.Length, 0});
            points.Add(this.Position + new double[] { 0, 0, this.Height});
            points.Add(this.Position + new double[] { this.Width, 0, this.Height});
            points.Add(this.Position + new double[] { this.Width, this.Length, this.Height});
            points.Add(this.Position + new double[] { 0, this.Length, this.Height});
            return points;
        }

        /// <summary>
        /// Faces 0–3 are the walls at y = 0, x = W, y = L and x = 0, face 4 the floor and face 5
        /// the ceiling. Each name is the FaceDirections value equal to the face's index, which the
        /// Room indexer also relies on.
        /// </summary>
        public override List<Surface> GenerateFaces(List<Point> points)
        {
            List<Surface> faces = new List<Surface>();
            faces.Add(new Surface(points[0], points[4], points[5], points[1], ((FaceDirections)faces.Count).ToString()));
            faces.Add(new Surface(points[1], points[5], points[6], points[2], ((FaceDirections)faces.Count).ToString()));
            faces.Add(new Surface(points[2], points[6], points[7], points[3], ((FaceDirections)faces.Count).ToString()));
            faces.Add(new Surface(points[3], points[7], points[4], points[0], ((FaceDirections)faces.Count).ToString()));
            faces.Add(new Surface(points[3], points[0], points[1], points[2], ((FaceDirections)faces.Count).ToString()));
            faces.Add(new Surface(points[4], points[7], points[6], points[5], ((FaceDirections)faces.Count).ToString()));
            return faces;
        }

        public override bool ContainsPoint(Point point)
        {
            bool contains = false;
            // Compares with Point's >= and <= operators against the corners from MinPoint and
            // MaxPoint.
            if ((point >= this.MinPoint) && (point <= this.MaxPoint))
            {
                contains = true;
            }
            return contains;
        }

        public override void AssignReflectances(double[] reflectances)
        {
            int l = reflectances.Length;
            // Needs at least three reflectances; with the defaults {0.7, 0.5, 0.3} the ceiling
            // (face 5) gets 0.7, the four walls 0.5 and the floor (face 4) 0.3.
            if(Faces.Count == 6)
            {
                Faces[5].Reflectance = reflectances[0];
                for(int i=0;i<4;i++)
                {
                    Faces[i].Reflectance = reflectances[1];
                }
                Faces[4].Reflectance = reflectances[2];
            }

        }
    }
}
