using System;
using System.Linq;
using ELVIFEN.GeneralPhotometry;
using ELVIFEN.GeneralPhotometry.Generators;
using ELVIFEN.GeneralPhotometry.Goniometers;
using ELVIFEN.GeneralPhotometry.Operators;
using ELVIFEN.Tools.Math.Interpolations;
using Xunit;

namespace ELVIFEN.GeneralPhotometry.Tests
{
    /// <summary>
    /// The jobs of the photometry core, through the library as its callers use it.
    /// </summary>
    public class PhotometryCoreTests
    {
        /// <summary>C-γ distribution I = 1000·cos(angle to a beam tilted by tilt° towards C0), clipped at 0.</summary>
        static IntensityDistribution Tilted(double tilt, double delta = 5)
        {
            var cg = new CGammaSystem();
            var az = new CircularAngleList(0, 360 - delta, delta);
            var pol = new AngleList(0, 180, delta);
            var beam = cg.GetVector(0, tilt);
            var values = new double[az.FullCount, pol.Count];
            for (int a = 0; a < az.FullCount; a++)
                for (int p = 0; p < pol.Count; p++)
                    values[a, p] = Math.Max(0, 1000 * cg.GetVector(az.FullAngles[a], pol[p]).DotProduct(beam));
            return new IntensityDistribution(cg, az, pol, values);
        }

        [Fact]
        public void Evaluate_LambertDistribution()
        {
            var d = LambertGenerator.GetDistribution(15, 5, 1000);

            Assert.InRange(d.TotalFlux, 990, 1010);
            Assert.Equal(1, d.DownwardFluxFraction, 2);
            Assert.Equal(0, d.UpwardFluxFraction, 2);
            Assert.Equal(1000 / Math.PI, d.Maximum, 6);
            Assert.Equal(0, d.MaxAngles.Item2, 6);
            Assert.Equal(1000 / Math.PI, d.CenterBeamIntensity, 6);
            Assert.InRange(d.PartialFluxes.Last(), 995, 1005);
            Assert.InRange(d.ZonalFluxes.Sum(), 985, 1010);
            Assert.Equal(60, d.FWHMAngles[0], 0);          // cos γ = 0.5 at ±60° ...
            Assert.Equal(120, d.FWHMAngles[4], 0);         // ... a full width of 120° in C0/C180
            Assert.InRange(d.FWTMAngles[4], 165, 170);      // cos γ = 0.1 at ±84.3°
            Assert.Equal(0, d.CentroidAngles.Item2, 6);

            // EN 13032-2 direct ratios (the default): for a Lambertian the zonal fractions up to
            // 41.4/60/75.5/90° are sin²γ = 0.4375/0.75/0.9373/1, so k = 0.6 gives
            // (43.75·943 − 75·317 + 93.73·145 − 100·27)/10⁵ = 0.284 and k = 5 gives 0.835
            var dr = d.DirectRatios;
            Assert.Equal(10, dr.Length);
            Assert.Equal(0.284, dr[0], 2);
            Assert.Equal(0.835, dr[9], 2);
            // the CIE 40 method (geometric multipliers) agrees within a few hundredths
            var cie40 = ELVIFEN.GeneralPhotometry.Standards.DirectRatios.CIE40DirectRatios(d);
            Assert.All(Enumerable.Range(0, 10), k => Assert.InRange(cie40[k] - dr[k], -0.06, 0.06));
            d.DirectRatioComputation = DirectRatioComputations.LiTG3_5_ZoneMultiplicator;
            Assert.Equal(10, d.DirectRatios.Length);
            Assert.Equal(-1, d.ROL, 6);                     // all flux goes down, none returns

            // half-maximum isoline lies on γ = 60°
            var iso = d.GetIsoline(d.Maximum / 2);
            Assert.NotEmpty(iso);
            Assert.All(iso, p => Assert.Equal(60, p.Y, 0));

            string table = d.GetTableString();
            Assert.StartsWith("C/γ\t0\t15", table);
            // reading it back finds the system by the names in the corner cell and keeps the grid
            var back = IntensityDistribution.FromTableString(table);
            Assert.IsType<CGammaSystem>(back.CoordinateSystem);
            Assert.Equal(d.TotalFlux, back.TotalFlux, 6);
        }

        [Fact]
        public void Convert_LambertKeepsItsFluxInEverySystem()
        {
            var lambert = LambertGenerator.GetDistribution(5, 5, 1000);

            foreach (ISystemOfPlanes target in new ISystemOfPlanes[] { new AAlphaSystem(), new BBetaSystem(), new LVSystem() })
            {
                var converted = lambert.ConvertTo(target, false);
                Assert.Same(target, converted.CoordinateSystem);
                Assert.Equal(lambert.TotalFlux, converted.TotalFlux, 0);   // within 0.5 lm of 1000
                // nadir is the pole α = -90° (A-α) / β... the maximum stays at the nadir direction
                var nadir = target.GetVector(converted.MaxAngles.Item1, converted.MaxAngles.Item2);
                Assert.Equal(-1, nadir[1], 6);
            }

            // SYREREX's static entry points
            var cg = new CGammaSystem();
            double[,] aa = IntensityDistribution.Convert(lambert.DIntensities, cg, lambert.AzimuthAngles.ToArray(), lambert.PolarAngles.ToArray(), new AAlphaSystem(), 5, 5, true);
            Assert.Equal(72, aa.GetLength(0));
            Assert.Equal(37, aa.GetLength(1));
            var lv = IntensityDistribution.RawConvertIntensityDistribution(lambert.DIntensities, cg, lambert.AzimuthAngles.ToArray(), lambert.PolarAngles.ToArray(), new LVSystem());
            Assert.IsType<LVSystem>(lv.CoordinateSystem);
            Assert.Equal(lambert.DIntensities.Cast<double>(), lv.DIntensities.Cast<double>(), (x, y) => Math.Abs(x - y) < 1e-9);
        }

        [Fact]
        public void Operators_ChangeTheDistributionAsExpected()
        {
            var tilted = Tilted(20);
            double flux = tilted.TotalFlux;

            // rotation: turning the C-planes by 90° moves the beam from C0 to C90; RotateCIE70 tilts
            // by the polar delta towards the given C-plane, so -20° brings the beam back to the nadir
            var rotated = RotationOperators.RotateC(tilted, 90);
            Assert.Equal(90, rotated.MaxAngles.Item1, 0);
            var upright = RotationOperators.RotateCIE70(tilted, 0, -20);
            Assert.Equal(0, upright.MaxAngles.Item2, 0);
            Assert.InRange(upright.TotalFlux, 0.95 * flux, 1.05 * flux);

            // flip about C90-C270 sends C0 to C180
            var flipped = FlipOperators.Flip(tilted, FlipTypes.C90_C270);
            Assert.Equal(180, flipped.MaxAngles.Item1, 0);

            // symmetrize C0-C180 keeps half of the planes, unsymmetrize restores the grid
            var sym = SymmetryOperators.Symmetrize(tilted, Symmetries.C0_C180);
            Assert.Equal(Symmetries.C0_C180, sym.Symmetry);
            Assert.Equal(tilted.DIntensities.GetLength(0), SymmetryOperators.Unsymmetrize(sym).DIntensities.GetLength(0));

            // crop to γ ≤ 90 keeps the downward flux
            var cropped = CropOperators.CropPolar(tilted, 90);
            Assert.Equal(90, cropped.PolarAngles.Max);

            // smoothing keeps the flux
            var smooth = SmoothingOperators.Smooth(tilted, 3);
            Assert.InRange(smooth.TotalFlux, 0.95 * flux, 1.05 * flux);

            // merging a lower (0…100°) and an upper (80…180°) half of a uniform source gives the whole sphere
            var uniform = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 15, 5, 100);
            var merged = MergeOperators.MergeIntensityDistributions(CropOperators.CropPolar(uniform, 0, 100), CropOperators.CropPolar(uniform, 80, 180));
            Assert.Equal(180, merged.PolarAngles.Max);
            Assert.Equal(uniform.TotalFlux, merged.TotalFlux, 3);

            // data-range change onto C0…355/γ0…90
            var ranged = DataRangeOperators.GetNewDataRange(tilted, 0, 355, 0, 90);
            Assert.Equal(90, ranged.PolarAngles.Max);

            // C-plane correction: planes whose nadir values differ by 1 % are scaled to their mean
            var az = new CircularAngleList(0, 270, 90.0);
            var pol = new AngleList(0, 90, 45.0);
            var raw = new double[,] { { 101, 80, 10 }, { 99, 80, 10 }, { 100, 80, 10 }, { 100, 80, 10 } };
            var corrected = CPlaneCorrectionOperators.CorrectCPlanes(new IntensityDistribution(new CGammaSystem(), az, pol, raw, false));
            Assert.All(Enumerable.Range(0, 4), a => Assert.Equal(100, corrected.DIntensities[a, 0], 9));

            // arithmetic
            Assert.Equal(2 * flux, (tilted * 2).TotalFlux, 3);
            Assert.Equal(flux / 4, (tilted / 4).TotalFlux, 3);
            var two = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 15, 5, 2);
            Assert.All((8 / two).DIntensities.Cast<double>(), i => Assert.Equal(4, i, 9));   // 8 / 2 cd in every direction
            Assert.Equal(2 * flux, (tilted + tilted).TotalFlux, 3);
            Assert.Equal(0, (tilted - tilted).DIntensities.Cast<double>().Max(), 9);

            // fits: a cos^1 plane, an ellipse with semi-axes 30/10
            var lambert = LambertGenerator.GetDistribution(15, 5, 1000);
            var fits = CPlaneCosineFitOperator.CPlaneCosineFit(lambert);
            Assert.Equal(1, fits[0].Item2, 2);
            Assert.Equal(120, fits[0].Item3, 0);
            double[] angles = Enumerable.Range(0, 24).Select(i => i * 15.0).ToArray();
            double[] radii = angles.Select(x => EllipseFitOperator.Function_deg(30, 10, x)).ToArray();
            var ellipse = EllipseFitOperator.EllipseFitDegrees(angles, radii, out var diffs);
            Assert.Equal(30, Math.Max(ellipse[0], ellipse[1]), 3);
            Assert.Equal(10, Math.Min(ellipse[0], ellipse[1]), 3);
        }

        [Fact]
        public void AllFWHMAngles_UseTheAskedMaximum()
        {
            // beam tilted 20° towards C0: maximum 1000 cd, centre beam 1000·cos 20° = 940 cd
            var tilted = Tilted(20);
            int c180 = tilted.AzimuthAngles.GetIndex(180);
            // half of the beam maximum lies 60° off the beam: γ = 80° in C0, 40° in C180
            Assert.Equal(80, tilted.AllFWHMAngles()[0], 1);
            Assert.Equal(40, tilted.AllFWHMAngles(MaximumDefinition.BeamMaximum)[c180], 1);
            // half of the centre beam intensity lies further out, 62° off the beam
            Assert.Equal(82, tilted.AllFWHMAngles(MaximumDefinition.CenterBeamIntensity)[0], 0);
            // a tenth of the beam maximum lies 84.3° off the beam
            Assert.Equal(104.3, tilted.AllFWTMAngles()[0], 0);
            Assert.Equal(64.3, tilted.AllFWTMAngles()[c180], 0);
        }

        [Fact]
        public void FluxFractions_OfAZeroDistributionAreNaN()
        {
            // 0 lm in total: the downward fraction 0/0 is NaN, and so no direction threshold is passed
            var zero = new IntensityDistribution(new CGammaSystem(), new CircularAngleList(0, 345, 15.0), new AngleList(0, 180, 5.0), new double[24, 37]);
            Assert.True(double.IsNaN(zero.DownwardFluxFraction));
            Assert.True(double.IsNaN(zero.UpwardFluxFraction));
            Assert.Equal(LVKDirections.UpDn, zero.Direction);
        }

        [Fact]
        public void Generators_BuildTheirDistributions()
        {
            var constant = ConstantGenerator.GenerateIntensityDistribution(new CGammaSystem(), 15, 5, 100);
            Assert.Equal(400 * Math.PI, constant.TotalFlux, 6);      // 100 cd over 4π sr

            var cosine = CosineGenerator.GenerateIntensityDistribution(15, 5, 1, 1, 1000);
            Assert.Equal(1000, cosine.Maximum, 6);

            var linear = LinearGenerator.GenerateIntensityDistribution(15, 5, 100, 0, 0, 90);
            Assert.Equal(50, linear.PolarAngles.Angles.Zip(linear.GetAllPolarIntensities(0), (p, i) => p == 45 ? i : double.NaN).First(x => !double.IsNaN(x)), 6);

            var lambert = LambertGenerator.GetDistribution(15, 5, 2000);
            Assert.Equal(2000 / Math.PI, lambert.Maximum, 6);

            var grid = GridGenerator.GetDistribution(new AAlphaSystem(), 5, 5, 15, 15, 0, 1000);
            Assert.Equal(1000, grid[grid.AzimuthAngles.GetIndex(-180), grid.PolarAngles.GetIndex(10)], 6);
            Assert.Equal(0, grid[grid.AzimuthAngles.GetIndex(-175), grid.PolarAngles.GetIndex(10)], 6);
        }

        [Fact]
        public void DSGoniometer_ComputesHVAndBack()
        {
            double a = 2.75, b = 0.8, c = 0.5, d = 25, u = -14.29, r = 25;
            var hv = DSSystem.ComputeHVFromDS(10, 3, d, a, b, c, u, r, 0, 0, out double angle, out double distance);
            Assert.False(double.IsNaN(hv.Item1) || double.IsNaN(hv.Item2));
            Assert.True(distance > 0);
            var ds = DSSystem.ComputeDSFromHV(hv.Item1, hv.Item2, d, a, b, c, u, r, 0, 0);
            Assert.Equal(10, ds.Item1, 6);
            Assert.Equal(3, ds.Item2, 6);
            // with the photometer placed at its nominal angle asin(u/r) and no offsets, the offset variant agrees
            var hvo = DSSystem.ComputeHVFromDSWithOffsets(10, 3, d, a, b, c, u, r, Math.Asin(u / r) * 180 / Math.PI, 0, 0, 0, 0);
            Assert.Equal(hv.Item1, hvo.Item1, 6);
            Assert.Equal(hv.Item2, hvo.Item2, 6);

            // resampling a uniform V/H field (V -10…10 as planes, H -20…20) onto the D/S grid keeps its value
            var hvfield = ConstantGenerator.GenerateIntensityDistribution(new VHSystem(), -10, 10, 1, -20, 20, 1, 100);
            var dsfield = DSSystem.InterpolateRegularHVtoRegularDS(hvfield, (float)a, (float)b, (float)c, (float)d, (float)u, (float)r, false);
            Assert.NotSame(hvfield, dsfield);
            Assert.Contains(100.0, dsfield.DIntensities.Cast<double>().Select(x => Math.Round(x, 6)));

            var gonio = new VeLASGoniometer();
            gonio.SetDS(10, 3);
            Assert.False(double.IsNaN(gonio.H) || double.IsNaN(gonio.V));

            // TypeA: with H = V = 0 the object's optical axis (z) lies along the world y axis
            var typeA = new TypeA();
            var axis = typeA.OpticalAxisVector;
            Assert.Equal(1, Math.Abs(axis.Y), 9);
            typeA.H = 90;
            Assert.Equal(1, Math.Abs(typeA.OpticalAxisVector.X), 9);
        }

        [Fact]
        public void DSGoniometer_OffsetMappingRoundTrips()
        {
            double a = 2.75, b = 0.8, c = 0.5, d = 25, u = -14.29, r = 25;
            double photometerD = Math.Asin(u / r) * 180 / Math.PI;
            // photometer at its nominal angle, with a height offset and a vehicle yaw
            var hv = DSSystem.ComputeHVFromDSWithOffsets(10, 3, d, a, b, c, u, r, photometerD, 0.2, 1.5, 0, 0);
            var ds = DSSystem.ComputeDSFromHVWithOffsets(hv.Item1, hv.Item2, d, a, b, c, u, r, photometerD, 0.2, 1.5, 0, 0);
            Assert.Equal(10, ds.Item1, 6);
            Assert.Equal(3, ds.Item2, 6);
        }

        [Fact]
        public void IlluminanceGrid_FollowsTheTilt()
        {
            var lambert = LambertGenerator.GetDistribution(15, 5, 1000);
            double[] xs = { -1, 0, 1 }, ys = { -1, 0, 1 };
            var grid = BasicComputations.ComputeIlluminances(xs, ys, 2, 20f, lambert);
            for (int x = 0; x < xs.Length; x++)
                for (int y = 0; y < ys.Length; y++)
                    Assert.Equal(BasicComputations.ComputeIlluminance(xs[x], ys[y], 2, 20f, lambert), grid[x, y], 9);
        }

        [Fact]
        public void ScaledDistribution_CloneOfARelativeSourceKeepsItsScale()
        {
            var relative = new RelativeIntensityDistribution(LambertGenerator.GetDistribution(15, 5, 500), 500);
            var scaled = new ScaledIntensityDistribution(relative, 2000);
            var clone = (ScaledIntensityDistribution)scaled.Clone();
            Assert.Equal(scaled.DIntensities, clone.DIntensities);
            Assert.Equal(scaled.TotalFlux, clone.TotalFlux, 6);
            Assert.Equal(scaled.LightOutputRatio, clone.LightOutputRatio, 6);
        }

        [Fact]
        public void Bilinear_SinglePolarSampleAndRepeatedCalls()
        {
            // one polar sample: the 1x1 and 2x1 grids the checks accept
            Assert.Equal(7, SpatialInterpolation.Bilinear(new[] { 10.0 }, new[] { 20.0 }, new double[,] { { 7 } }, 10, 20), 9);
            Assert.Equal(15, SpatialInterpolation.Bilinear(new[] { 0.0, 10.0 }, new[] { 20.0 }, new double[,] { { 10 }, { 20 } }, 5, 20), 9);

            // a target past the upper angle wraps it for the call only, not in the caller's array
            double[] azimuths = { 350, 10 };
            var grid = new double[,] { { 0, 0 }, { 20, 20 } };
            Assert.Equal(5, SpatialInterpolation.Bilinear(azimuths, new[] { 0.0, 10.0 }, grid, 355, 5), 9);
            Assert.Equal(10, azimuths[1]);
        }

        [Theory]
        [InlineData(InterpolationMethods.BicubicLagrange)]
        [InlineData(InterpolationMethods.BicubicHermite)]
        public void Bicubic_AtTheGridEndsAndAtGridIndices(InterpolationMethods method)
        {
            // I = 100 + C + γ, off the poles (whose values are the mean over all C-planes)
            var az = new CircularAngleList(0, 355, 5.0);
            var pol = new AngleList(0, 180, 5.0);
            var values = new double[az.FullCount, pol.Count];
            for (int a = 0; a < az.FullCount; a++)
                for (int p = 0; p < pol.Count; p++)
                    values[a, p] = 100 + az.FullAngles[a] + pol[p];
            var d = new IntensityDistribution(new CGammaSystem(), az, pol, values) { Interpolation = method };
            Assert.Equal(112.5, d.InterpolateDirect(Tuple.Create(0.0, 12.5)), 9);
            Assert.Equal(467.5, d.InterpolateDirect(Tuple.Create(355.0, 12.5)), 9);
            Assert.Equal(470, d.InterpolateDirect(Tuple.Create(355.0, 15.0)), 9);
            Assert.Equal(367.5, d.InterpolateDirect(Tuple.Create(92.5, 175.0)), 9);
            Assert.Equal(100 + 177.5, d.InterpolateDirect(Tuple.Create(92.5, 0.0)), 9);
            Assert.Equal(100 + 177.5 + 180, d.InterpolateDirect(Tuple.Create(92.5, 180.0)), 9);
            // a C0-C180 symmetric distribution stores only C0…180, but the grid holds all C-planes
            var sym = SymmetryOperators.Symmetrize(d, Symmetries.C0_C180);
            sym.Interpolation = method;
            Assert.Equal(sym.DIntensities[sym.AzimuthAngles.GetIndex(270), 3], sym.InterpolateDirect(Tuple.Create(270.0, 15.0)), 9);
            // interpolation at fractional grid indices is bilinear whatever the scheme: C 12.5°, γ 17.5°
            Assert.Equal(130, d.BilinearInterpolateIndizes(2.5, 3.5), 9);
        }

        [Fact]
        public void VeLASGoniometer_GeometryChangeMovesThePose()
        {
            var changed = new VeLASGoniometer();
            changed.SetDS(10, 3);
            changed.u = -10;
            changed.a = 3;
            var fresh = new VeLASGoniometer();
            fresh.u = -10;
            fresh.a = 3;
            fresh.SetDS(10, 3);
            Assert.Equal(fresh.H, changed.H, 9);
            Assert.Equal(fresh.V, changed.V, 9);
            Assert.Equal(fresh.PhotometerAngle, changed.PhotometerAngle, 9);
            Assert.Equal(fresh.Deff, changed.Deff, 9);

            // a luminaire at the platform origin stays at the nominal distance r at every D
            var centred = new VeLASGoniometer() { a = 0, b = 0, c = 0 };
            centred.SetDS(0, 0);
            Assert.Equal(1, centred.DistanceCorrectionFactor, 9);
            centred.SetDS(30, 0);
            Assert.Equal(1, centred.DistanceCorrectionFactor, 9);
        }

        [Fact]
        public void Faults_ConversionAndRanges()
        {
            var lambert = LambertGenerator.GetDistribution(5, 5, 1000);
            var cg = new CGammaSystem();

            // a raw conversion across families is refused (null), within a family allowed
            Assert.Null(IntensityDistribution.RawConvert(lambert.DIntensities, cg, lambert.AzimuthAngles.ToArray(), lambert.PolarAngles.ToArray(), new AAlphaSystem()));
            Assert.True(new VHSystem().CanDoRawConvert(new BBetaSystem()));
            Assert.False(new XYSystem().CanDoRawConvert(new VHSystem()));

            // flux correction restores the source flux (it used to scale the wrong way round)
            var coarse = lambert.ConvertTo(new AAlphaSystem(), 15f, 15f, true);
            Assert.Equal(lambert.TotalFlux, coarse.TotalFlux, 6);

            // angles beyond a pole fold back; azimuth wraps into the system's range
            double az = 370, pol = -30;
            cg.EnsureRange(ref az, ref pol);
            Assert.Equal(190, az, 9);
            Assert.Equal(30, pol, 9);
            double A = 100, alpha = 120;
            new AAlphaSystem().EnsureRange(ref A, ref alpha);
            Assert.Equal(-80, A, 9);
            Assert.Equal(60, alpha, 9);

            // deltas that do not divide the range are invalid
            Assert.True(cg.IsValidDelta(15, 5, true));
            Assert.False(cg.IsValidDelta(7, 5));
            Assert.False(cg.IsValidDelta(15, 40, true));

            // a table whose corner names no system is read as C-γ
            var t = IntensityDistribution.FromTableString(lambert.GetTableString().Replace("C/γ", "??"));
            Assert.IsType<CGammaSystem>(t.CoordinateSystem);

            // a raw azimuth thinning needs a whole multiple of the step
            Assert.False(ResolutionOperators.CanChangeRawAzimuthResolution(lambert, 7.5));
            Assert.Throws<ArgumentException>(() => ResolutionOperators.ChangeRawAzimuthResolution(lambert, 7.5, false));
            Assert.Equal(24, ResolutionOperators.ChangeRawAzimuthResolution(lambert, 15, false).AzimuthAngles.FullCount);
        }
    }
}
