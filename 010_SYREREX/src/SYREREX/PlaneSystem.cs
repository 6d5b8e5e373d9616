/*
 * Hands out one shared PlaneSystem per PlaneSystemId, each wrapping the matching ELVIFEN system of
 * planes, so conversions in IntensityDistribution get the same instance for the same id. Instances
 * are built lazily on first request, and the constructor is private, so GetSystemOfPlanes is the
 * only way to obtain one.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ELVIFENConv = ELVIFEN.GeneralPhotometry;

namespace SYREREX
{
    [Guid("E981D1C6-2995-41D6-B384-C786320D3E5F")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlaneSystem))]
    public sealed class PlaneSystem : AOBase, IPlaneSystem
    {
        internal readonly ELVIFENConv.ISystemOfPlanes ELVIFENConversionSystemOfPlanes;
        
        private PlaneSystem(ELVIFENConv.ISystemOfPlanes system)
        {
            Logger.Log.Debug("Create PlaneSystem(" + system.GetType().Name + ")");
            ELVIFENConversionSystemOfPlanes = system;
        }

        /// <summary>
        /// Pre-seeded with the four supported ids mapped to null; a null entry means the system has
        /// not been built yet.
        /// </summary>
        private static Dictionary<PlaneSystemId, PlaneSystem> _PlaneSystems = new Dictionary<PlaneSystemId, PlaneSystem> {
            {PlaneSystemId.AAlpha, null},
            {PlaneSystemId.BBeta, null},
            {PlaneSystemId.CGamma, null},
            {PlaneSystemId.LV, null},
        };

        internal static PlaneSystem GetSystemOfPlanes(PlaneSystemId plane)
        {
            // An id missing from the dictionary makes this indexer throw KeyNotFoundException
            // before the switch is reached.
            if (_PlaneSystems[plane] == null)
                switch (plane)
                {
                    case PlaneSystemId.AAlpha:
                        _PlaneSystems[plane] = new PlaneSystem(new ELVIFENConv.AAlphaSystem()); break;
                    case PlaneSystemId.BBeta:
                        _PlaneSystems[plane] = new PlaneSystem(new ELVIFENConv.BBetaSystem()); break;
                    case PlaneSystemId.CGamma:
                        _PlaneSystems[plane] = new PlaneSystem(new ELVIFENConv.CGammaSystem()); break;
                    case PlaneSystemId.LV:
                        _PlaneSystems[plane] = new PlaneSystem(new ELVIFENConv.LVSystem()); break;
                }
            
            return _PlaneSystems[plane];
        }

        public bool CanDoRawConvert(PlaneSystem targetSystem)
        {
            // Delegates to the wrapped systems; a null targetSystem throws NullReferenceException
            // here.
            return ELVIFENConversionSystemOfPlanes.CanDoRawConvert(targetSystem.ELVIFENConversionSystemOfPlanes);
        }
    }
}
