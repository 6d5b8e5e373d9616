using ELVIFEN.Mathnet.Numerics;
using ELVIFEN.Tools.Data;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Spatial.Euclidean;
using System;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    /// <summary>
    /// Static operators that turn an intensity distribution by resampling: each output grid point
    /// is mapped into the source frame and the source is interpolated there, so the output keeps a
    /// regular grid.
    /// </summary>
    public class RotationOperators : OperatorBase
    {
        /// <summary>
        /// https://ciecommunity.org/assets/documents/public/Current-Standards-goc-publ-27TC2-93-shareable-v1-0-Rotation-of-luminous-intensity-distributions-(v1-0_March_2020).pdf
        /// </summary>
        /// <param name="unsymmetric_distribution"></param>
        /// <param name="azimuthrotationplane"></param>
        /// <param name="polardelta"></param>
        /// <returns></returns>
        public static IntensityDistribution RotateCIE70(IntensityDistribution unsymmetric_distribution, double azimuthrotationplane = 0, double polardelta = 0)
        {
            // Stays null when any step throws, because the catch below swallows the exception;
            // callers must check for null.
            IntensityDistribution norm_I_dist = null;
            try
            {
                IntensityDistribution dist = unsymmetric_distribution;
                ISystemOfPlanes cSys = dist.CoordinateSystem;
                // The output is always built in a fresh C-Gamma system, whatever coordinate system
                // the input used.
                CGammaSystem cgSys = new CGammaSystem();
                double rotCPlaneAngle_ypsilon = azimuthrotationplane;
                double rotGammaPlaneAngle_delta = polardelta;
                BBetaSystem bbSys = new BBetaSystem();
                double[,] dIntensities = dist.DIntensities;
                // One source angle pair per output grid point, same shape as the input intensity
                // array.
                Tuple<double, double>[,] anglesPrime = new Tuple<double, double>[dIntensities.GetLength(0), dIntensities.GetLength(1)];
                double[,] newIntensities = new double[dIntensities.GetLength(0), dIntensities.GetLength(1)];
                // c is the C-plane rotation angle and g the polar rotation angle; both are in
                // degrees, as the sampled angles are.
                double c = rotCPlaneAngle_ypsilon;
                double g = rotGammaPlaneAngle_delta;
                for (int i = 0; i < dIntensities.GetLength(0); i++)
                {
                    // FullAngles covers all azimuth rows of DIntensities, so row i and angle i
                    // stay aligned.
                    double C = dist.AzimuthAngles.FullAngles[i];
                    for (int j = 0; j < dIntensities.GetLength(1); j++)
                    {
                        double Gamma = dist.PolarAngles[j];

                      //1: Set rotational function of the new coordinate system like in the C, Gamma system, but with C' and Gamma'.
                      //c'=c-c0-
                      double cPrime = C - c;
                                                    //We know C' γ' and b is 1.
                      var vecCGamma = cSys.GetVector(cPrime, Gamma, 1.0, 1.0);
                      //After the first rotation the coordinate system is a typical CGamma system.
                      //Therefor we want to know the x,y and z components of the input angles.
                      //Theese are used as input for B,β system.
                      var vecBBeta = bbSys.GetAngles(vecCGamma);

                                           //only alpha and beta and beta are used as input for the second roation
                                           //2: Set rotational function of the new coordinate system like in the B,bbSys,
                                           //so that Gamma equals the rotational angle. 
                                           //γ'=γ-γ0
                      double bPrime = vecBBeta.Item1 - g;
                                                                              //alpha and beta do not change here. We want to know
                                                                              //the corresponding b, alpha and beta tuple in the new b',alpha',beta' system
                      var vecCGammaStrichPrime = bbSys.GetVector(bPrime, vecBBeta.Item2, 1.0, 1.0);
                      //input is now c',gamma',b' or c' gamma' and b
                      //like in the first step, we use an intermediat xyz vector to compute c,gamma and beta in an angle system
                      //which is now the target angle system.
                      var vecCGammaStrich = cgSys.GetAngles(vecCGammaStrichPrime);
                      //3: Angles divergence is corrected.
                      //ci=c'+c0
                      double ci = vecCGammaStrich.Item1 + c;
                      // The angles leaving the back transformation can fall outside the grid's
                      // range, for example C below 0 or above 360, so EnsureRange folds them back
                      // before lookup.
                      double gammai = vecCGammaStrich.Item2;
                      cgSys.EnsureRange(ref ci, ref gammai);
                      anglesPrime[i, j] = new Tuple<double, double>(ci, gammai);
                    }
                }

                for (int i = 0; i < newIntensities.GetLength(0); i++)
                {
                    for (int j = 0; j < newIntensities.GetLength(1); j++)
                    {
                      //Using the original point I(Cx,Gx), we get the intensity value from the corresponding
                      //point at I'(Ci,Gi). The value of I' is the same as the value of I' after the rotation.
                      double v = dist.Interpolate(anglesPrime[i, j], false);
                        // Interpolation between grid points can overshoot below zero; negative
                        // intensities are clamped to 0.
                        if (v < 0) v = 0;
                        newIntensities[i, j] = v;
                    }
                }
                // The flux ratio is computed but not applied, so the result is not renormalised to
                // the input flux.
                double oI = dist.TotalFlux;
                // The output reuses the input's azimuth and polar angles, so both grids have the
                // same size and the fresh arrays line up.
                CircularAngleList angles = new CircularAngleList(dist.AzimuthAngles.FullAngles.ToArray(),true);
                AngleList angles2 = new AngleList(dist.PolarAngles.ToArray());
                norm_I_dist = new IntensityDistribution(cgSys, angles, angles2, newIntensities, true);
                double nI = norm_I_dist.TotalFlux;
                double factor = nI / oI;
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return norm_I_dist;
        }


        /// <summary>
        /// Rotates a symmetric luminous intensity distribution by azimuthal angle delta.
        /// This is useful e.g. if a symmetric distribution shows intensity profiles from C90 to C180
        /// and it shal be reproduced from C0 to C90.
        /// </summary>
        /// <param name="unsymmetric_distribution"></param>
        /// <param name="azimuthdelta"></param>
        /// <returns></returns>
        public static IntensityDistribution RotateC(IntensityDistribution unsymmetric_distribution, double azimuthdelta)
        {
            // Stays null when an exception is swallowed below.
            IntensityDistribution transformed_distribution = null;
            try
            {
                // Only the azimuth is shifted here; polar angles pass through unchanged apart from
                // the range fold.
                IntensityDistribution dist = unsymmetric_distribution;
                ISystemOfPlanes cSys = dist.CoordinateSystem;

                double[,] dIntensities = dist.DIntensities;
                Tuple<double, double>[,] anglesPrime = new Tuple<double, double>[dIntensities.GetLength(0), dIntensities.GetLength(1)];
                double[,] newIntensities = new double[dIntensities.GetLength(0), dIntensities.GetLength(1)];
                for (int i = 0; i < dIntensities.GetLength(0); i++)
                {
                    double C = dist.AzimuthAngles.FullAngles[i];
                    for (int j = 0; j < dIntensities.GetLength(1); j++)
                    {
                      //Ci= Cx + (Cx2-Cx1)
                      double Ci = (C - azimuthdelta);
                      // g is passed by ref with Ci so that EnsureRange can adjust the pair
                      // together.
                      double g = dist.PolarAngles[j];
                      // Shifting C by azimuthdelta can leave 0..360, for example 30 - 90 = -60,
                      // which has to be folded back before lookup.
                      cSys.EnsureRange(ref Ci, ref g);
                      anglesPrime[i, j] = new Tuple<double, double>(Ci, g);
                    }
                }

                for (int i = 0; i < newIntensities.GetLength(0); i++)
                {
                    for (int j = 0; j < newIntensities.GetLength(1); j++)
                    {
                      //Using the origninal point I(Cx,Gx), we get the intensity value from the corresponding
                      //point at I'(Ci,Gi). The value of I' is the same as the value of I' after the rotation.
                      double d = dist.Interpolate(anglesPrime[i, j], false);
                      // Negative interpolation results are clamped to zero, as in RotateCIE70.
                      if (d < 0) d = 0;
                      newIntensities[i, j] = d;
                    }
                }
                // The flux ratio is computed but not applied to the result.
                double oI = dist.TotalFlux;
                CircularAngleList angles = new CircularAngleList(dist.AzimuthAngles.FullAngles.ToArray(),true);
                AngleList angles2 = new AngleList(dist.PolarAngles.ToArray());
                transformed_distribution = new IntensityDistribution(cSys, angles, angles2, newIntensities, true);
                double nI = transformed_distribution.TotalFlux;
                double factor = nI / oI;
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return transformed_distribution;
        }


        /// <summary>
        /// Rotates about one axis at a time: azimuth only or polar only. When both deltas are
        /// non-zero, or both are zero, the input object itself is returned.
        /// </summary>
        public static IntensityDistribution Rotate(IntensityDistribution unsymmetricdistribution, Rotations rotationtype, double manualazimuthdelta = 0, double manualpolardelta = 0)
        {
            // Stays null when an exception is swallowed; the name is set only on success.
            IntensityDistribution intensitydistribution = null;
            // cSys is null if the coordinate system is not a BaseSystem; the first member access
            // then throws and is caught, giving null.
            BaseSystem cSys = unsymmetricdistribution.CoordinateSystem as BaseSystem;
            string newName = unsymmetricdistribution.Name + " rotated";
            try
            {
                //https://forroler.com/en/vector-rotation-calculator/
                //https://forroler.com/en/rotation-of-a-vector-in-space-around-an-arbitrary-axis/
                double azimuthDeltaAngle_clockwise_positive = 0;//clockwsie is positiv
                // Only RotateCustom sets a polar delta; the fixed presets turn the azimuth only.
                double polarDeltaAngle_rearwards_clockwise_positive = 0; //rearwards clockwise is positiv
                if (rotationtype == Rotations.Rotate180)
                {
                  azimuthDeltaAngle_clockwise_positive = 180;
                  newName = unsymmetricdistribution.Name + " rotated ΔC=180°";
                }
                else if (rotationtype == Rotations.Rotate90)
                {
                  azimuthDeltaAngle_clockwise_positive = 90;
                  newName = unsymmetricdistribution.Name + " rotated ΔC=90°";
                }
                else if (rotationtype == Rotations.RotateMinus90)
                {
                  azimuthDeltaAngle_clockwise_positive = -90;
                  newName = unsymmetricdistribution.Name + " rotated ΔC=-90°";
                }
                else if (rotationtype == Rotations.RotateCustom)
                {
                  newName = string.Format("{0} rotated ΔC={1}°, Δγ={2}°", unsymmetricdistribution.Name, manualazimuthdelta, manualpolardelta);
                  azimuthDeltaAngle_clockwise_positive = manualazimuthdelta;
                  polarDeltaAngle_rearwards_clockwise_positive = manualpolardelta;
                }
                // These quaternions are computed but never feed into R, which alone drives the
                // resampling.
                Quaternion identityRotation = Quaternion.LookRotation(new DenseVector(new double[] { 0, 0, 1 }), new DenseVector(new double[] { 0, 1, 0 }));
                Quaternion rotationAt90azimuth = Quaternion.LookRotation(new DenseVector(new double[] { 1, 0, 0 }), new DenseVector(new double[] { 0, 1, 0 }));
                rotationAt90azimuth = Quaternion.LookRotation(new DenseVector(new double[] { -0.5, 0, 0.5 }).Normalize(2), new DenseVector(new double[] { 0, 1, 0 }));
                Quaternion rotation90180 = Quaternion.RotateTowards(identityRotation, rotationAt90azimuth, double.MaxValue);
                Quaternion rotation = Quaternion.FromVectors(new DenseVector(new double[] { 1, 0, 0 }), new DenseVector(new double[] { 0, 1, 0 }));
                double[,] R = null;
                // Azimuth turn: the axis is the system's azimuth vector.
                if (polarDeltaAngle_rearwards_clockwise_positive == 0 && azimuthDeltaAngle_clockwise_positive != 0.0)
                {
                  // rotation around the ZERO/Gamma plane Y-axis
                  var vZeroPlane = cSys.ZeroPolarVector;
                  var vNinetyPlane = cSys.NinetyPolarVector;
                  var vRotAxis = cSys.AzimuthVector;
                  Vector<double> vNinetyNew = vNinetyPlane.Rotate(vRotAxis, azimuthDeltaAngle_clockwise_positive);
                  Quaternion rotation90180_elvifen = Quaternion.FromVectors(vZeroPlane, vNinetyNew);
                  // R uses the negated angle so that each output point is mapped back to where it
                  // came from in the source.
                  double[,] Rpositive = vRotAxis.BuildFreeRad(Conversions.Deg2Rad * azimuthDeltaAngle_clockwise_positive);
                  R = vRotAxis.BuildFreeRad(Conversions.Deg2Rad * -azimuthDeltaAngle_clockwise_positive);
                  // Rpositive is thresholded but not used afterwards.
                  Tools.Data.Arrays.ThresholdToZero(Rpositive, 0.000000000001, 0);
                  // Entries below 1e-12 are set to zero so that values such as cos 90° produce
                  // exact zeros, not tiny residues, in the matrix.
                  R = Tools.Data.Arrays.ThresholdToZero(R, 0.000000000001, 0);
                }
                else if (polarDeltaAngle_rearwards_clockwise_positive != 0 && azimuthDeltaAngle_clockwise_positive == 0.0)
                {
                  // rotation around the NINETY/C plane X-axis
                  var vZeroPlane = cSys.ZeroPolarVector;
                  var vNinetyPlane = cSys.NinetyPolarVector;
                  // Polar turn: the axis is perpendicular to the zero and ninety polar vectors.
                  var vRotAxis = vZeroPlane.CrossProduct(vNinetyPlane);
                  Vector<double> vNinetyNew = vZeroPlane.Rotate(vRotAxis, polarDeltaAngle_rearwards_clockwise_positive);
                  Quaternion rotation90180_m = Quaternion.FromVectors(vZeroPlane, vNinetyNew);
                  double[,] Rpositive = vRotAxis.BuildFreeRad(Conversions.Deg2Rad * polarDeltaAngle_rearwards_clockwise_positive);
                  R = vRotAxis.BuildFreeRad(Conversions.Deg2Rad * -polarDeltaAngle_rearwards_clockwise_positive);
                  Tools.Data.Arrays.ThresholdToZero(Rpositive, 0.000000000001, 0);
                  R = Tools.Data.Arrays.ThresholdToZero(R, 0.000000000001, 0);
                }
                else
                {
                  // The input object itself is returned, not a copy, with its name unchanged.
                  return unsymmetricdistribution;
                }
                var iQ = unsymmetricdistribution.QIntensities;
                var b = unsymmetricdistribution.AzimuthAngles.Equidistant;
                var b2 = unsymmetricdistribution.PolarAngles.Equidistant;
                // calculate new grid - use azimuthal phi
                CircularAngleList Cfoil = new CircularAngleList(unsymmetricdistribution.AzimuthAngles.StepSize);
                // The polar grid spans the system's full polar range at the input step, not the
                // input's own limits.
                AngleList Gamfoil = new AngleList(cSys.PolarAngleMinimum, cSys.PolarAngleMaximum, unsymmetricdistribution.PolarAngles.StepSize, 5);
                Tuple<double, double>[,] tuplesnew = new Tuple<double, double>[Cfoil.FullCount, Gamfoil.Count];
                double[,] newInts = new double[Cfoil.FullCount, Gamfoil.Count];
                Tuple<double, double>[,] tuplesnewPrime = new Tuple<double, double>[Cfoil.FullCount, Gamfoil.Count];
                for (int i = 0; i < tuplesnew.GetLength(0); i++)
                {
                  for (int j = 0; j < tuplesnew.GetLength(1); j++)
                  {
                    Tuple<double, double> cgnew = new Tuple<double, double>(Cfoil[i], Gamfoil[j]);
                    Vector<double> vnew2 = cSys.GetVector(cgnew.Item1, cgnew.Item2, 1, 1);
                    // The inverse rotation maps each target direction to its source direction.
                    Vector<double> vnewPrime = vnew2.Rotate(R);
                    Tuple<double, double> cgn3 = cSys.GetAngles(vnewPrime);
                    tuplesnewPrime[i, j] = cgn3;
                  }
                }
                for (int i = 0; i < tuplesnew.GetLength(0); i++)
                {
                  for (int j = 0; j < tuplesnew.GetLength(1); j++)
                  {
                    // No clamping of negatives here, unlike RotateC and RotateCIE70.
                    double v2 = unsymmetricdistribution.Interpolate(tuplesnewPrime[i, j], false);
                    newInts[i, j] = v2;
                  }
                }

                intensitydistribution = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, Cfoil, Gamfoil, newInts, true);
                intensitydistribution.Name = newName;
            }
            catch (Exception e)
            {
                string msg = e.Message;
            }
            return intensitydistribution;
        }
    }
}
