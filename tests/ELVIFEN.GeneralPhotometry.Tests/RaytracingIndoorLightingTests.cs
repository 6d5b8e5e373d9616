using System;
using System.Collections.Generic;
using System.Linq;
using ELVIFEN.GeneralPhotometry.Generators;
using ELVIFEN.GeneralPhotometry.Raytracing;
using ELVIFEN.GeneralPhotometry.Standards;
using Xunit;
using DenseMatrix = MathNet.Numerics.LinearAlgebra.Double.DenseMatrix;
using DenseVector = MathNet.Numerics.LinearAlgebra.Double.DenseVector;
using Vector = ELVIFEN.GeneralPhotometry.Raytracing.Vector;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// Indoor lighting: rooms, luminaire arrangements, scenes, rasters, CIE 40 and LiTG 3.5.
    /// </summary>
    public class RaytracingIndoorLightingTests
    {
        static readonly IntensityDistribution Lambert = LambertGenerator.GetDistribution(15, 5, 1000);   // I = 1000/π·cos γ

        static double[][] Positions(List<Luminaire> luminaires)
        {
            return luminaires.Select(l => l.Position.ToArray().Select(v => Math.Round(v, 6)).ToArray()).ToArray();
        }

        [Fact]
        public void RoomLuminairesSceneRasterRoomIndex()
        {
            var room = new RectangularRoom(4, 6, 3);
            var luminaire = new Luminaire(Lambert);

            Assert.Equal(0.8, room.k, 9);                                  // 4·6 / (3·(4+6))
            Assert.Equal(0.8, RoomIndex.CalculateRoomIndex(6, 4, 3), 9);
            Assert.Equal(3.9, RoomIndex.CalculateRectangularWidth(0.8, 3), 9);

            var litg = LuminairePositioning.LiTGArrangement(room, 3, luminaire, 2, 3);
            Assert.Equal(new[] { new[] { 1.0, 1, 3 }, new[] { 1.0, 3, 3 }, new[] { 1.0, 5, 3 }, new[] { 3.0, 1, 3 }, new[] { 3.0, 3, 3 }, new[] { 3.0, 5, 3 } }, Positions(litg));
            Assert.Equal(new[] { new[] { 2.0, 1.5, 3 }, new[] { 2.0, 4.5, 3 } }, Positions(LuminairePositioning.CIE52Arrangement(room, luminaire, 1.0, 3)));
            Assert.Equal(16, LuminairePositioning.TM5DefaultArrangement(luminaire, 1.5).Count);
            Assert.Equal(new[] { new[] { 2.0, 1.5, 3 }, new[] { 2.0, 4.5, 3 } }, Positions(LuminairePositioning.CIE40Arrangement(room, luminaire, 1.0)));   // spacing shr·h = 3 m
            Assert.Equal(new[] { 1.0, 1, 2 }, Positions(LuminairePositioning.CIE190Arrangement(2, 2, luminaire))[0]);

            var scene = new Scene(room, litg);
            Assert.Equal(6 * Lambert.TotalFlux, scene.TotalFlux, 6);
            Assert.Equal(6, scene.RasterPoints.Length);
            var floor = scene.RasterPoints[(int)FaceDirections.Bottom];
            Assert.Equal(96, floor.Length);
            Assert.All(floor.Cast<Point>(), p => Assert.True(room.ContainsPoint(p) && p.Z == 0));

            var bottom = room[FaceDirections.Bottom];
            Assert.Equal(new[] { 9, 8 }, new[] { bottom.DIN12464Raster.GetLength(0), bottom.DIN12464Raster.GetLength(1) });
            Assert.Equal(new[] { 0.25, 3.75, 1 / 3.0, 17 / 3.0, 0, 0 }.Select(v => Math.Round(v, 9)), bottom.DIN12464RasterLimits.Select(v => Math.Round(v, 9)));

            // mean work-plane illuminance: the CIE 40 working-plane flux per luminaire, all luminaires, over the floor
            double e = 6 * CIE40.ComputeWorkingPlaneFlux(scene) / (4 * 6);
            Assert.InRange(e, 50, 6 * Lambert.TotalFlux / 24);
        }

        [Fact]
        public void Cie40Utilances()
        {
            var scaled = new ScaledIntensityDistribution(Lambert, 1000);

            double[] dark = CIE40.ComputeUtilances(scaled, 4, 6, 3, 1, new double[] { 0, 0, 0 });
            double[] bright = CIE40.ComputeUtilances(scaled, 4, 6, 3, 1, new double[] { 0.7, 0.5, 0.2 });

            Assert.Equal(6, dark.Length);
            // black room: the work plane gets only the direct flux, the ceiling nothing
            Assert.Equal(CIE40.ComputeDirectRatio(scaled, 4, 6, 3, 1), dark[2], 2);
            Assert.Equal(0, dark[0], 2);
            // reflecting surfaces add to it
            Assert.InRange(bright[2], dark[2] + 0.1, 1);
            Assert.Equal(bright[2], CIE40.ComputeUtilance(scaled, 4, 6, 3, 1, new double[] { 0.7, 0.5, 0.2 }));
        }

        [Fact]
        public void LiTG35DirectRatios()
        {
            double[] dr = LiTG3_5.ComputeDirectRatios_ZoneMultiplicator(Lambert, 1);

            Assert.Equal(DirectRatios.ks, LiTG3_5.Ks);
            Assert.Equal(10, dr.Length);
            Assert.True(dr.Zip(dr.Skip(1), (a, b) => b > a).All(x => x));   // larger rooms catch more direct flux
            Assert.InRange(dr[0], 0.1, 0.5);
            Assert.InRange(dr[9], 0.7, 1);
        }

        [Fact]
        public void Physics_LambertianLuminaireOverTheFloor()
        {
            double h = 3, i0 = 1000 / Math.PI;
            var luminaire = new Luminaire(new DenseVector(new double[] { 3, 3, h }), 0.6, 0.6, 0.1, Lambert) { LuminaireSurface = new Surface(new Point(3, 3, h), 0.6, 0.6) };
            var scene = new Scene(new RectangularRoom(6, 6, h), luminaire);
            var toLuminaire = DenseMatrix.OfArray(Luminaire.WorldToLuminaireCoordinateSystem);

            // E = I(θ)·cos θ / r² = I(θ)·cos³θ / h² at every raster point of the floor
            foreach (Point p in scene.RasterPoints[(int)FaceDirections.Bottom])
            {
                var v = new Vector(new Point(3, 3, h), p);
                double theta = luminaire.GetPolarAngleToPoint(p);
                double e = BasicComputations.ComputeIlluminance(Lambert, new Vector((toLuminaire * v.DenseVector).ToArray()), v.Length, theta);
                double cos = h / v.Length;
                Assert.Equal(Math.Acos(cos) * 180 / Math.PI, theta, 6);
                Assert.InRange(e, 0.998 * i0 * cos * cos * cos * cos / (h * h), 1.002 * i0 * cos * cos * cos * cos / (h * h));
            }

            // flux on the 6 m x 6 m floor: four corner rectangles of view factor
            // F(x, y) = [x/√(1+x²)·atan(y/√(1+x²)) + y/√(1+y²)·atan(x/√(1+y²))] / 2π at x = y = 3/3
            double f = 2 * (1 / Math.Sqrt(2)) * Math.Atan(1 / Math.Sqrt(2)) / (2 * Math.PI);
            Assert.InRange(CIE40.ComputeWorkingPlaneFlux(scene), 4 * f * Lambert.TotalFlux * 0.995, 4 * f * Lambert.TotalFlux * 1.005);
        }

        [Fact]
        public void FaultPaths_RaysAndRooms()
        {
            var room = new RectangularRoom(4, 6, 3);

            // a ray from the room centre straight down meets the floor below it; one parallel to
            // the floor never meets its plane
            var down = new Ray(new Point(2, 3, 1.5), new Vector(0, 0, -1));
            Assert.Equal(new Point(2, 3, 0), down.IntersectsWith(room[FaceDirections.Bottom]));
            Assert.Equal(Point.Infinity, new Ray(new Point(2, 3, 1.5), new Vector(1, 0, 0)).IntersectsWith(room[FaceDirections.Bottom], false));

            // containment is inclusive on every face and false beyond any one of them
            Assert.True(room.ContainsPoint(new Point(4, 6, 3)));
            Assert.False(room.ContainsPoint(new Point(2, 3, 3.01)));
            Assert.False(room.ContainsPoint(new Point(-0.01, 3, 1)));
        }

        [Fact]
        public void IntersectionRays_MissHitAndStartOnTheFace()
        {
            var room = new RectangularRoom(4, 6, 3);

            // a ray outside the room pointing away from it meets no face: a null-direction ray comes back
            Assert.Equal(Vector.Null, new Ray(new Point(10, 10, 10), new Vector(1, 0, 0)).IntersectionRay(room).Direction);

            // both overloads point from the origin to the floor below it
            var down = new Ray(new Point(2, 3, 1.5), new Vector(0, 0, -1));
            Point hit;
            Surface face;
            Assert.Equal(new Vector(0, 0, -1.5), down.IntersectionRay(room).Direction);
            Assert.Equal(new Vector(0, 0, -1.5), down.IntersectionRay(room, out hit, out face).Direction);

            // a ray starting on the ceiling along its normal meets it where it starts
            var top = room[FaceDirections.Top];
            Assert.Equal(new Point(1, 1, 3), new Ray(new Point(1, 1, 3), top.Normal).IntersectsWith(top));
        }

        [Fact]
        public void UVOfPointsInObliqueFaces()
        {
            var origin = new Point(1, 2, 3);
            foreach (var v in new[] { new Vector(2, 1, 1), new Vector(0, 0, 2) })
            {
                var u = new Vector(1, 2, 3);
                var face = new Surface(origin, u, v);
                double[] uv = face.GetUVfromPointInFace((Point)((Vector)origin + 0.3 * u + 0.6 * v));
                Assert.Equal(0.3, uv[0], 9);
                Assert.Equal(0.6, uv[1], 9);
            }
        }

        [Fact]
        public void SurfaceFromANormal_RaisesWhatItCannotBuild()
        {
            // an oblique normal gives no edge vectors: that is raised, not a surface without points
            Assert.ThrowsAny<Exception>(() => new Surface(new Vector(1, 2, 3), new Vector(1, 1, 1)));
            Assert.ThrowsAny<Exception>(() => new Surface(new Vector(1, 2, 3), new Vector(1, 1, 1), 2, 3));
        }

        [Fact]
        public void ArrangementsScenesAndRasters_SingleRowsNewListsLongFaces()
        {
            var room = new RectangularRoom(4, 6, 3);
            var luminaire = new Luminaire(Lambert);

            // one fixture across the width with wall offsets: it stands at the offset
            Assert.Equal(new[] { new[] { 0.5, 1, 3 }, new[] { 0.5, 3, 3 }, new[] { 0.5, 5, 3 } }, Positions(LuminairePositioning.LiTGArrangement(room, 3, luminaire, 1, 3, 0.5, 1)));

            // replacing the luminaire list recomputes the flux sums
            var scene = new Scene(room, LuminairePositioning.LiTGArrangement(room, 3, luminaire, 2, 3));
            Assert.Equal(6 * Lambert.TotalFlux, scene.TotalFlux, 6);
            scene.Luminaires = LuminairePositioning.LiTGArrangement(room, 3, luminaire, 1, 1);
            Assert.Equal(Lambert.TotalFlux, scene.TotalFlux, 6);

            // a 2 m x 6 m floor: the grid spacing p = 0.2·5^log10(2) comes from the short side,
            // the point counts from each side's own length
            var floor = new RectangularRoom(2, 6, 3)[FaceDirections.Bottom];
            Assert.Equal(new[] { 18, 6 }, new[] { floor.DIN12464Raster.GetLength(0), floor.DIN12464Raster.GetLength(1) });
        }

        [Fact]
        public void Din12464Raster_LiesOnTheFace()
        {
            // a 6 m x 4 m work plane at desk height, its corner at (1, 2): the points lie on it
            var desk = new Surface(new Point(1, 2, 0.8), 6, 4);
            Assert.Equal(new[] { 4 / 3.0, 20 / 3.0, 2.25, 5.75, 0.8, 0.8 }.Select(v => Math.Round(v, 9)), desk.DIN12464RasterLimits.Select(v => Math.Round(v, 9)));
            // turned by 90°, 4 m along X and 6 m along Y: the long raster side follows Y
            desk = new Surface(new Point(1, 2, 0.8), 4, 6);
            Assert.Equal(new[] { 1.25, 4.75, 7 / 3.0, 23 / 3.0, 0.8, 0.8 }.Select(v => Math.Round(v, 9)), desk.DIN12464RasterLimits.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void SubLuminaires_SpreadOverTheFixtureLength()
        {
            // a 1.2 m fixture cut in three: the parts' centres are 0.4 m apart along Y
            var luminaire = new Luminaire(new DenseVector(new double[] { 2, 3, 3 }), 0.2, 1.2, 0.1, Lambert);
            var split = typeof(Luminaire).GetMethod("BuildSubLuminaires", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var parts = (List<Luminaire>)split.Invoke(luminaire, new object[] { 3 });
            Assert.Equal(new[] { new[] { 2.0, 2.6, 3 }, new[] { 2.0, 3, 3 }, new[] { 2.0, 3.4, 3 } }, Positions(parts));
            Assert.All(parts, p => Assert.Equal(0.4, p.Length, 9));
            // cut in two, the halves sit either side of the centre
            Assert.Equal(new[] { new[] { 2.0, 2.7, 3 }, new[] { 2.0, 3.3, 3 } }, Positions((List<Luminaire>)split.Invoke(luminaire, new object[] { 2 })));
            // a fixture without a position or a distribution can't be split: that is raised, not an empty list
            Assert.ThrowsAny<Exception>(() => split.Invoke(new Luminaire(Lambert), new object[] { 2 }));
            Assert.ThrowsAny<Exception>(() => split.Invoke(new Luminaire(new DenseVector(new double[] { 2, 3, 3 }), 0.2, 1.2, 0.1, null), new object[] { 2 }));
        }
    }
}
