/*
 * Converts an intensity distribution into a LID document and opens it in a LucidShape application
 * that is created on first use and then reused. The plane system picks the LID angle type. The
 * polar and azimuth angle arrays are checked for even spacing and supply the u and v parameter
 * ranges. Intensities are then copied into a matrix with polar as u and azimuth as v. The
 * application sits in a static field shared by every Extension, and it is rebuilt once if showing
 * it fails.
 */
using log4net;
using System;
using System.Reflection;
using Tools.LucidInterop;
using Tools.LucidInterop.LID;

namespace SYREREX.BELVEDEX
{
    /// <summary>
    /// Connector to Lucidshape
    /// </summary>
    public sealed class Extension : IBELVEDEXExtension
    {

        /// <summary>
        /// creates and caches LucidShapeApplication - throws exception if can't do
        /// </summary>
        private static LucidShapeApplication _LucidShapeApplication;
        private static LucidShapeApplication LucidShapeApplication
        {
            get
            {
                if (_LucidShapeApplication == null)
                {
                    try
                    {
                        _LucidShapeApplication = new LucidShapeApplication();
                        _LucidShapeApplication.Init(null);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Can't initialize LucidShapeApplication: " + e.Message + (e.InnerException != null ? "(" + e.InnerException.Message + ")" : string.Empty));
                        throw e;
                    }
                }
                return _LucidShapeApplication;
            }
        }

        /// <summary>
        /// Min is the first element and max the last, each rounded to two decimals. The step
        /// between the first two values must repeat for every later pair; for 0, 2.5, 5, 7.5 the
        /// step is 2.5 and the check passes, while 0, 5, 15 throws at index 2. A single value gives
        /// min equal to max and skips the check; an empty array throws on values[0].
        /// </summary>
        private static void CheckAngles(string arrayName, double[] values, out float min, out float max)
        {
            min = (float)System.Math.Round(values[0], 2);
            max = (float)System.Math.Round(values[values.Length - 1], 2);
            if (values.Length > 1)
            {
                float diff = (float)System.Math.Round(values[1] - min, 2); // ensure distribution is equidistant
                for (int i = 2; i < values.Length; i++)
                {
                    if ((float)System.Math.Round(values[i] - values[i - 1], 2) != diff) // ensure distribution is equidistant
                    {
                        Log.Error(string.Format("{0} not equidistant at index {1}.", arrayName, i) + string.Format(" min={0} max={1} diff={2} vaules[{3}]={4} vaules[{5}]={6} ", min, max, diff, i, values[i], i - 1, values[i - 1]));
                        throw new ArgumentException(string.Format("{0} not equidistant at index {1}", arrayName, i));
                    }
                }
            }
        }

        /// <summary>
        /// Reading this builds the application, so a failed initialization throws here instead of
        /// returning false.
        /// </summary>
        public bool Avaliable
        {
            get { return LucidShapeApplication != null; }
        }

        /// <inheritdoc/>
        public void BELVEDEX(IntensityDistribution dist, string title)
        {
            //Lid specifies dist of form I(u,v) where u->y and v->x
            LidDocument doc = new LidDocument();
            // An unsupported plane system is logged and the method returns without opening
            // anything.
            switch (dist.SystemId)
            {
                // NEMA (floodlight) = B-beta, Eulumdat C-planes = C-gamma, CIE = A-alpha
                case PlaneSystemId.BBeta:
                    doc.AngleType = LidAngleType.Horizontal90;
                    break;
                case PlaneSystemId.CGamma:
                    doc.AngleType = LidAngleType.Horizontal;
                    break;
                case PlaneSystemId.AAlpha:
                    doc.AngleType = LidAngleType.Special;
                    break;
                default:
                    Log.Error(string.Format("Unsupported AngleType/PlaneSystem {0}", dist.SystemId));
                    return;
            }

            LidParameterRange range = new LidParameterRange();
            float min, max;
            CheckAngles("AnglesPolar", dist.AnglesPolar.AngleArray, out min, out max);
            range.UMin = min;
            range.UMax = max;
            CheckAngles("AnglesAzimuth", dist.AnglesAzimuth.AngleArray, out min, out max);
            range.VMin = min;
            range.VMax = max;
            doc.ParameterRange = range;
            // The third dimension is 1, matching the index 0 passed to SetValue below.
            LidIntensityMatrix mtx = new LidIntensityMatrix(dist.AnglesPolar.Count, dist.AnglesAzimuth.Count, 1);
            try
            {
                for (int u = 0; u < dist.AnglesPolar.Count; u++)
                    for (int v = 0; v < dist.AnglesAzimuth.Count; v++)
                    {
                        // DIntensities is indexed azimuth first, so reading [v, u] transposes it
                        // into the polar-by-azimuth layout of the LID matrix.
                        mtx.SetValue((float)dist.DIntensities[v, u], u, v, 0);
                    }
            }
            catch (Exception e)
            {
                // Any failure while filling the matrix is logged, and the document is dropped.
                Log.Error(e.GetType().Name + " (" + e.Message + ") in LidIntensityMatrix.SetValue");
                return;
            }
            doc.IntensityMatrix = mtx;
            doc.Sizes = new LidSizes() { USize = dist.AnglesPolar.Count, VSize = dist.AnglesAzimuth.Count };
            try
            {
                // If Show fails, clearing the cache makes the getter create and initialize a new
                // instance; a second failure propagates to the caller.
                LucidShapeApplication.Show();
            }
            catch (Exception)
            {
                _LucidShapeApplication = null;
                LucidShapeApplication.Show();
            }
            LucidShapeApplication.OpenLid(doc, null);
        }
        /// <summary>
        /// The logger is named after the declaring type, Extension.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
