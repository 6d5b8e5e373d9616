/*
 * Xunit facts that each build a small distribution, IES file or room with values known in advance
 * and check what the public photometry calls return for it. They cover HV to DS resampling, IES
 * writing and reading, interpolation across the azimuth wrap and mirrored planes, illuminance
 * grids, CIE 40 room illuminances, cropping, data-range folding, symmetrising, ellipse fitting and
 * the cached state of angle lists. Tests share no state. Each temporary file gets a fresh GUID
 * name and is deleted in a finally block, so concurrent runs never meet the same file.
 */
using System;
using System.IO;
using System.Linq;
using ELVIFEN.GeneralPhotometry.Generators;
using ELVIFEN.GeneralPhotometry.IO;
using ELVIFEN.GeneralPhotometry.IO.IES;
using ELVIFEN.GeneralPhotometry.Operators;
using ELVIFEN.GeneralPhotometry.Raytracing;
using ELVIFEN.GeneralPhotometry.Standards;
using ELVIFEN.Tools.Math.Interpolations;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// Faults reported in the photometry core and seen to give wrong results, each through the
    /// path a caller uses.
    /// </summary>
    public class SeenFaultsTests
    {
        /// <summary>
        /// Both fields hold a constant 100 on axes swapped between the two systems: planes -20..20
        /// and polar angles -10..10 against the reverse. Equal DS grids show that the A-α input is
        /// resampled with the same geometry as the V/H one.
        /// </summary>
        [Fact]
        public void HVtoDS_AnAAlphaFieldResamplesLikeTheSameVHField()
        {
            // All six geometry values are cast to float for the DS calls; only u and r also feed
            // the nominal angle below.
            double a = 2.75, b = 0.8, c = 0.5, d = 25, u = -14.29, r = 25;
            // A-α (A = H as planes, α = V) and V/H (V as planes, H) hold the same uniform field
            var aa = ConstantGenerator.GenerateIntensityDistribution(new AAlphaSystem(), -20, 20, 1, -10, 10, 1, 100);
            var vh = ConstantGenerator.GenerateIntensityDistribution(new VHSystem(), -10, 10, 1, -20, 20, 1, 100);

            var dsaa = DSSystem.InterpolateRegularHVtoRegularDS(aa, (float)a, (float)b, (float)c, (float)d, (float)u, (float)r, false);
            var dsvh = DSSystem.InterpolateRegularHVtoRegularDS(vh, (float)a, (float)b, (float)c, (float)d, (float)u, (float)r, false);
            // Rounding to six places absorbs float error. Requiring at least one sample of 100
            // rules out two all-zero grids passing the equality check below.
            Assert.Contains(100.0, dsaa.DIntensities.Cast<double>().Select(x => Math.Round(x, 6)));
            Assert.Equal(dsvh.DIntensities, dsaa.DIntensities);

            // the offset variant builds its A-α result the same way
            double nominal = Math.Asin(u / r) * 180 / Math.PI;
            // The nominal angle is asin(u/r) in degrees, about -34.9° for -14.29/25, and both
            // trailing offsets are zero.
            var oaa = DSSystem.InterpolateRegularHVtoRegularDSWithOffsets(aa, (float)a, (float)b, (float)c, (float)d, (float)u, (float)r, nominal, 0, 0, false);
            var ovh = DSSystem.InterpolateRegularHVtoRegularDSWithOffsets(vh, (float)a, (float)b, (float)c, (float)d, (float)u, (float)r, nominal, 0, 0, false);
            Assert.Equal(ovh.DIntensities, oaa.DIntensities);
        }

        [Fact]
        public void Ies1995_KeywordsAndIdentifierSurviveWriteAndRead()
        {
            // The GUID keeps test runs from writing to the same temporary file.
            string path = Path.Combine(Path.GetTempPath(), "SeenFaults_" + Guid.NewGuid().ToString("N") + ".ies");
            var ies = new IES1995() { Test = "T-9", Testlab = "Lab X", Manufacturer = "Lab" };
            // The identifier line comes from the IES1995 type itself, whatever keyword fields are
            // set.
            Assert.Equal("IESNA:LM-63-1995", ies.IdentifierLine);
            ies.SetIntensityDistribution(LambertGenerator.GetDistribution(15, 5, 1000));
            try
            {
                // The stream is disposed before reading back, so the content is flushed and the
                // file is no longer held open when FromFile reads it.
                using (var fs = new FileStream(path, FileMode.Create))
                    Assert.True(ies.WriteFile(path, fs));
                // FromFile has to choose the 1995 reader from the file content; IsType fails on
                // any other returned type.
                var back = Assert.IsType<IES1995>(IIntensityFileHelper.FromFile(path));
                Assert.Equal("T-9", back.Test);
                Assert.Equal("Lab X", back.Testlab);
                Assert.Equal("Lab", back.Manufacturer);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void SingleAzimuthAngle_InterpolatesTheStoredPlaneAllRound()
        {
            // IES type C with one horizontal angle: a rotationally symmetric distribution
            string path = Path.Combine(Path.GetTempPath(), "SeenFaults_" + Guid.NewGuid().ToString("N") + ".ies");
            // Per LM-63, the photometric line gives 3 vertical angles, 1 horizontal angle,
            // photometric type 1 (type C) and lumens per lamp -1, which means absolute photometry.
            // Candela values of 100, 80 and 0 follow for γ = 0, 45 and 90.
            File.WriteAllText(path, string.Join("\r\n", "IESNA:LM-63-2002", "[TEST] T-1", "[MANUFAC] Lab", "[ISSUEDATE] 20240201", "TILT=NONE",
                "1 -1 1 3 1 1 2 0.5 0.6 0.1", "1 1 20", "0 45 90", "0", "100 80 0") + "\r\n");
            IntensityDistribution ies;
            // The file is deleted as soon as it is parsed; only the in-memory distribution is used
            // afterwards.
            try { ies = IIntensityFileHelper.FromFile(path).IntensityDistribution; }
            finally { File.Delete(path); }
            // the same single plane given through the double[] constructor
            var one = new IntensityDistribution(new CGammaSystem(), new double[] { 0 }, new double[] { 0, 45, 90 }, new double[,] { { 100, 80, 0 } });

            foreach (var id in new[] { ies, one })
            {
                // With one stored plane, every azimuth reads that plane, so C0 and C90 both give
                // 80 at γ = 45.
                Assert.Equal(80, id.InterpolateDirect(Tuple.Create(0.0, 45.0)), 6);
                Assert.Equal(80, id.InterpolateDirect(Tuple.Create(90.0, 45.0)), 6);
                // γ = 60 lies a third of the way from 45 to 90: 80 + (0 − 80)/3 = 160/3 ≈ 53.33,
                // which is linear along γ.
                Assert.Equal(160.0 / 3, id.InterpolateDirect(Tuple.Create(0.0, 60.0)), 6);
            }
            // Equal flux shows that the file path and the double[] constructor build the same
            // distribution.
            Assert.Equal(ies.TotalFlux, one.TotalFlux, 6);

            // an exact azimuth past the stored half of a C0-C180 distribution takes its mirrored plane
            var half = new double[13, 3];
            // Plane i holds 100 at γ = 0, 50 + i at γ = 45 and 0 at γ = 90, so the γ = 45 value
            // shows which plane was read. C90 is index 6, which gives 56.
            for (int i = 0; i < 13; i++) { half[i, 0] = 100; half[i, 1] = 50 + i; }
            var sym = new IntensityDistribution(new CGammaSystem(), new CircularAngleList(0, 180, 15f), new AngleList(new double[] { 0, 45, 90 }), half);
            Assert.Equal(56, sym.InterpolateDirect(Tuple.Create(270.0, 45.0)), 6);   // C270 mirrors C90
        }

        [Fact]
        public void QuaternionConstructor_KeepsTheMirroredPlanes()
        {
            var cg = new CGammaSystem();
            var pol = new double[] { 0, 45, 90 };
            var values = new double[13, 3];
            var q = new Quaternion[13, 3];
            for (int i = 0; i < 13; i++)
                for (int j = 0; j < 3; j++)
                {
                    values[i, j] = j == 2 ? 0 : 100 - 20 * j + i;
                    // Each sample is turned into a quaternion from its azimuth i·15, its polar
                    // angle and its value, so both constructors receive identical data.
                    q[i, j] = cg.GetQuaternion(i * 15, pol[j], values[i, j], 1);
                }
            var fromdoubles = new IntensityDistribution(cg, new CircularAngleList(0, 180, 15f), new AngleList(pol.ToArray()), values);
            var fromquaternions = new IntensityDistribution(cg, new CircularAngleList(0, 180, 15f), new AngleList(pol.ToArray()), q);

            // At γ = 45, plane i holds 100 − 20 + i = 80 + i; C90 is index 6, so 86.
            Assert.Equal(86, fromquaternions[270.0, 45.0], 6);                   // C270 mirrors C90
            // Equal flux means the quaternion path kept the same planes, mirrored half included,
            // as the double path.
            Assert.Equal(fromdoubles.TotalFlux, fromquaternions.TotalFlux, 6);
        }

        [Fact]
        public void BeamAngleCosine_IsTheFullAngleOfTheFit()
        {
            // The exponent is derived from a 20° half-width, so the beam angle reported for the
            // fit must be the full width of 40°.
            double n = CosineGenerator.GetCosineExponentFromHWAngle(20);
            var spot = CosineGenerator.GenerateIntensityDistribution(15, 1, n, n, 1000);
            Assert.Equal(40, IntensityDistribution.ComputeBeamAngleCosine(spot), 1);
        }

        [Fact]
        public void GridIlluminance_ReadsTheCGammaDirectionBelowTheLuminaire()
        {
            var uniform = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 0, 360, 15, 0, 180, 5, 100);
            // Directly below the luminaire at height 3 m, γ = 0, so E = I/h² = 100/9.
            Assert.Equal(100 / 9.0, BasicComputations.ComputeIlluminance(0, 0, 3, uniform), 6);
            // A point 3 m aside at height 3 m lies at γ = 45° with r² = 18, so E = I·cos 45°/r².
            Assert.Equal(100 * Math.Cos(Math.PI / 4) / 18, BasicComputations.ComputeIlluminance(3, 0, 3, uniform), 6);
            // The overload with the extra float argument, here 0, reaches the same distance along
            // the other axis and must agree with the first case.
            Assert.Equal(100 * Math.Cos(Math.PI / 4) / 18, BasicComputations.ComputeIlluminance(0, 3, 3, 0f, uniform), 6);
            // a grid's cells read one distribution from parallel threads, the first of them on its empty memory
            var cells = Enumerable.Range(0, 8).Select(c => c * 0.5).ToArray();
            // Each round uses a new distribution, so every grid starts from memory that is not yet
            // filled. Many rounds give concurrent first reads many chances to disagree.
            for (int i = 0; i < 3000; i++)
            {
                var fresh = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 0, 360, 15, 0, 180, 5, 100);
                var grid = BasicComputations.ComputeIlluminances(cells, cells, 3, fresh);
                Assert.Equal(100 / 9.0, grid[0, 0], 6);
                // Index 6 on the first axis is 6·0.5 = 3 m from the luminaire, the 45° case
                // checked above.
                Assert.Equal(100 * Math.Cos(Math.PI / 4) / 18, grid[6, 0], 6);
            }
        }

        [Fact]
        public void Cie40SceneIlluminances_AddTheInterreflectedFlux()
        {
            var room = new RectangularRoom(4, 6, 3);
            var scene = new Scene(room, LuminairePositioning.LiTGArrangement(room, 3, new Luminaire(LambertGenerator.GetDistribution(15, 5, 1000)), 2, 3));
            // Mean direct illuminance: the working-plane flux of six luminaires over the 4 m × 6 m
            // = 24 m² floor.
            double direct = 6 * CIE40.ComputeWorkingPlaneFlux(scene) / 24;

            // a black room: the work plane gets the direct flux, the walls the rest of the downward flux
            room.Reflectances = new double[] { 0, 0, 0 };
            // The scene holds this room, so changing its reflectances before each call changes the
            // result without rebuilding the scene.
            double[] black = CIE40.ComputeIlluminances(scene);
            Assert.Equal(direct, black[(int)CIE40.IlluminanceType.VL], 6);
            // Six luminaires of 1000 lm each: what misses the floor (6000 − 24·direct) is spread
            // over the 2·(4+6)·3 = 60 m² of wall.
            Assert.Equal((6 * 1000 - 24 * direct) / 60, black[(int)CIE40.IlluminanceType.SL], 6);

            room.Reflectances = new double[] { 0.7, 0.5, 0.2 };
            double[] lit = CIE40.ComputeIlluminances(scene);
            // The upper bound of 250 lx is all 6000 lm landing on the 24 m² floor.
            Assert.InRange(lit[(int)CIE40.IlluminanceType.VL], direct + 10, 6 * 1000 / 24.0);
            Assert.InRange(lit[(int)CIE40.IlluminanceType.SL], black[(int)CIE40.IlluminanceType.SL] + 10, 1000);
            Assert.InRange(lit[(int)CIE40.IlluminanceType.HL], 10, 1000);
        }

        [Fact]
        public void CropWithZeroFill_CopiesEveryMeasuredAngleUpToTheBounds()
        {
            var uniform = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 30, 10, 100);
            // an upper polar bound between 40 and 50 takes the measured 50 row, not a zero one
            var polar = CropOperators.CropAzimuthAndPolar(uniform, 0, 60, 0, 44, true);
            // Zero fill is on, yet every copied value stays 100, so the 50 row holds measured data
            // rather than fill.
            Assert.Equal(new double[] { 0, 10, 20, 30, 40, 50 }, polar.PolarAngles.Angles);
            Assert.All(polar.DIntensities.Cast<double>(), v => Assert.Equal(100, v));
            // the same for an upper azimuth bound between C30 and C60
            var azimuth = CropOperators.CropAzimuthAndPolar(uniform, 0, 40, 0, 30, true);
            // A bound of 40 on the 30° grid keeps C0, C30 and C60, C60 being the first plane at or
            // above the bound.
            Assert.Equal(new double[] { 0, 30, 60 }, azimuth.AzimuthAngles.FullAngles);
            Assert.All(azimuth.DIntensities.Cast<double>(), v => Assert.Equal(100, v));
            // a 0.1 step: (0.7 - 0) / 0.1 lies just under 7, and the 0.7 row is still copied
            var fine = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 30, 0.1, 100, 0, 1);
            var cropped = CropOperators.CropAzimuthAndPolar(fine, 0, 60, 0, 0.7, true);
            // 0, 0.1, …, 0.7 is eight rows. Truncating the quotient of 6.999… to 6 would drop the
            // last row and leave seven.
            Assert.Equal(8, cropped.PolarAngles.Count);
            Assert.All(cropped.DIntensities.Cast<double>(), v => Assert.Equal(100, v));
        }

        [Fact]
        public void CorrectDataRange_StoresTheSamplesFoldedOntoC0()
        {
            // C-180..C165 folds onto C0..C345; the measured C0 plane must survive
            var az = Enumerable.Range(0, 24).Select(i => -180 + 15.0 * i).ToArray();
            var pol = Enumerable.Range(0, 13).Select(j => 15.0 * j).ToArray();
            var values = new double[24, 13];
            // Every plane carries the same 100 + j profile, so however the planes are reordered or
            // folded, each polar column must still read 100 + j.
            for (int i = 0; i < 24; i++)
                for (int j = 0; j < 13; j++)
                    values[i, j] = 100 + j;
            Assert.True(DataRangeOperators.CorrectDataRange(az, pol, values, new CGammaSystem(), out var newaz, out var newpol, out var newvalues));
            // A first angle of 0 shows the planes were shifted to start at C0.
            Assert.Equal(0, newaz[0]);
            for (int i = 0; i < newvalues.GetLength(0); i++)
                for (int j = 0; j < newvalues.GetLength(1); j++)
                    Assert.Equal(100 + j, newvalues[i, j], 6);
        }

        [Fact]
        public void AngleList_ReportsWhetherItsAnglesAreSorted()
        {
            Assert.True(new AngleList(0, 180, 5.0).IsSortedAscending);
            Assert.True(new CircularAngleList(0, 345, 15.0).IsSortedAscending);
            Assert.False(new AngleList(new double[] { 0, 10, 5 }).IsSortedAscending);
        }

        [Fact]
        public void Symmetrize_RaisesItsFailureInsteadOfAnEmptyResult()
        {
            // a grid one polar column short of its angle list
            var az = new CircularAngleList(0, 345, 15.0);
            var pol = new AngleList(0, 180, 5.0);
            // The value grid has pol.Count − 1 = 36 columns against 37 polar angles.
            var shortgrid = new IntensityDistribution(new CGammaSystem(), az, pol, new double[24, pol.Count - 1], false);
            Assert.ThrowsAny<Exception>(() => SymmetryOperators.Symmetrize(shortgrid, Symmetries.C0_C180));
            // C90-C270 symmetry of a 20° grid, which has no C90 plane, gave planes of zeros
            var grid20 = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 20, 5, 100);
            // A 20° grid holds C0, C20, …, C340; 90 is not a multiple of 20, so there is no C90
            // plane to mirror about.
            Assert.ThrowsAny<Exception>(() => SymmetryOperators.Symmetrize(grid20, Symmetries.C90_C270));
        }

        [Fact]
        public void EllipseFitDegreesRot_FindsTheRotation()
        {
            var angles = Enumerable.Range(0, 24).Select(i => 15.0 * i).ToArray();
            // The radii are sampled from the model function itself at 24 angles 15° apart, so the
            // fit can be checked against the exact parameters 30, 10 and 40; the returned diffs go
            // unchecked.
            var radii = angles.Select(x => EllipseFitOperator.Functionrot_deg(30, 10, 40, x)).ToArray();
            var fit = EllipseFitOperator.EllipseFitDegreesRot(angles, radii, out var diffs);
            Assert.Equal(30, fit[0], 1);
            Assert.Equal(10, fit[1], 1);
            Assert.Equal(40, fit[2], 1);
        }

        [Fact]
        public void AngleRange_OverlapsAnEqualOrEnclosingRange()
        {
            var range = new AngleRange(10, 0, 20);
            Assert.True(range.IsOverlapping(new AngleRange(10, 0, 20)));
            Assert.True(range.IsOverlapping(new AngleRange(10, -10, 30)));
            // Equal and enclosing ranges overlap, but the range with every argument raised by 10
            // must not.
            Assert.False(range.IsOverlapping(new AngleRange(20, 10, 30)));
        }

        [Fact]
        public void AngleList_NewAnglesReplaceTheCachedStepIndexAndRanges()
        {
            var list = new AngleList(new double[] { 0, 10, 20 });
            Assert.Equal(10, list.StepSize);
            Assert.Equal(10, list.AngleRanges[1].Center);
            // Assigning Angles must rebuild the cached step, ranges and index lookup. Steps of 5
            // and 15 make the list non-equidistant, and range 1 now centres on 5.
            list.Angles = new double[] { 0, 5, 20 };
            Assert.False(list.Equidistant);
            Assert.Equal(5, list.AngleRanges[1].Center);
            Assert.Equal(2, list.GetIndex(20));
            // {0, 20, 40} is equidistant again with step 20, and GetIndex(40) gives 2 only if the
            // lookup was rebuilt.
            list.Angles = new double[] { 0, 20, 40 };
            Assert.Equal(20, list.StepSize);
            Assert.Equal(2, list.GetIndex(40));
            // a full circle reduced to one rotational plane keeps its measured step
            var full = Enumerable.Range(0, 24).Select(i => 15.0 * i).ToArray();
            // Rotational symmetry leaves a single plane, with no neighbour to measure a step from,
            // so the 15° of the input has to be kept.
            Assert.Equal(15, CircularAngleList.FromFullAngleList(full, Symmetries.Rotational).StepSize);
        }

        [Fact]
        public void AngleListClone_KeepsTheAnglesOfTheRoundingDecimalsList()
        {
            // The second argument is the decimal count. The clone must reproduce seven-decimal
            // angles exactly and keep 360 next to 0 in the five-decimal list.
            var fine = new AngleList(new double[] { 0, 0.1234567, 0.2469134 }, 7);
            Assert.Equal(fine.Angles, ((AngleList)fine.Clone()).Angles);
            var circle = new AngleList(new double[] { 0, 90, 180, 270, 360 }, 5);
            Assert.Equal(circle.Angles, ((AngleList)circle.Clone()).Angles);
        }

        [Fact]
        public void BicubicNeighbours_AtTheGridEndsStayInAscendingOrder()
        {
            // 2.5 on 0..180 needs a neighbour below 0: the angle −5 is extended to keep ascending
            // order but reads index 0.
            var polar = new AngleList(0, 180, 5.0).GetNeighbourAngles(2.5, 4);
            Assert.Equal(new double[] { -5, 0, 5, 10 }, polar.Select(x => x.Item1));
            Assert.Equal(new[] { 0, 0, 1, 2 }, polar.Select(x => x.Item2));
            // Around 350 the neighbours run on past 360 (360, 375) rather than jumping back to 0,
            // while their indices wrap to 0 and 1.
            var azimuth = new CircularAngleList(0, 345, 15.0).GetNeighbourAngles(350, 4);
            Assert.Equal(new double[] { 330, 345, 360, 375 }, azimuth.Select(x => x.Item1));
            Assert.Equal(new[] { 22, 23, 0, 1 }, azimuth.Select(x => x.Item2));
            Assert.Equal(new double[] { -15, 0, 15 }, new CircularAngleList(0, 345, 15.0).GetNeighbourAngles(5, 3).Select(x => x.Item1));
            // the same on irregular grids
            Assert.Equal(new double[] { -2, 0, 2, 5 }, new AngleList(new double[] { 0, 2, 5, 10, 90 }).GetNeighbourAngles(1, 4).Select(x => x.Item1));
            // On an irregular circle, neighbours past the end are 0 + 360 and 10 + 360, keeping
            // the sequence ascending.
            Assert.Equal(new double[] { 300, 350, 360, 370 }, new CircularAngleList(new double[] { 0, 10, 90, 180, 300, 350 }).GetNeighbourAngles(355, 4).Select(x => x.Item1));

            // I = 100 + γ + 10 cos C, bicubic between the last and first azimuth and next to γ = 0
            double I(double c, double g) => 100 + g + 10 * Math.Cos(c * Math.PI / 180);
            var values = new double[24, 37];
            for (int i = 0; i < 24; i++)
                for (int j = 0; j < 37; j++)
                    values[i, j] = I(15 * i, 5 * j);
            var id = new IntensityDistribution(new CGammaSystem(), new CircularAngleList(0, 345, 15.0), new AngleList(0, 180, 5.0), values, false);
            foreach (var method in new[] { InterpolationMethods.BicubicHermite, InterpolationMethods.BicubicLagrange })
            {
                id.Interpolation = method;
                // C350 lies between the last stored plane, C345, and the wrapped C360, so the
                // interpolation has to reach across the wrap.
                Assert.Equal(I(350, 90), id.InterpolateDirect(Tuple.Create(350.0, 90.0)), 2);
                // I(7.5, 2.5) = 100 + 2.5 + 10·cos 7.5° ≈ 112.41. The half-unit band allows for
                // cubic approximation next to γ = 0, where neighbours are extended below the grid.
                Assert.InRange(id.InterpolateDirect(Tuple.Create(7.5, 2.5)), I(7.5, 2.5) - 0.5, I(7.5, 2.5) + 0.5);
            }
        }

        [Fact]
        public void BilinearAtC360_ReadsTheC0Plane()
        {
            // Only plane C0 is set to 500; every other plane stays 0.
            var values = new double[24, 37];
            for (int j = 0; j < 37; j++)
                values[0, j] = 500;
            var id = new IntensityDistribution(new CGammaSystem(), new CircularAngleList(0, 345, 15.0), new AngleList(0, 180, 5.0), values, false);
            // C360 has to read the C0 plane, so the value is 500, not 0.
            Assert.Equal(500, id.InterpolateDirect(Tuple.Create(360.0, 47.5)), 6);
            // 352.5 is halfway between C345 (0) and C360, which reads C0 (500), giving 250 by
            // linear blending.
            Assert.Equal(250, id.InterpolateDirect(Tuple.Create(352.5, 47.5)), 6);
        }
    }
}
