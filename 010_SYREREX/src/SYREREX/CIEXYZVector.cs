/*
 * Holds a CIE XYZ tristimulus value for COM clients and forwards CCT calculation to it. Unlike the
 * other wrappers it keeps the library object in its own readonly field rather than the base
 * m_WrappedObject, so the field cannot be reassigned after construction.
 */
using System.Runtime.InteropServices;

using Tools.Lighting.Colorimetry.ColorSpaces;

namespace SYREREX
{
    [Guid("ED488354-5DA8-44C5-B92B-8E7EA3E136AB")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ICIEXYZVector))]

    public sealed class CIEXYZVector : AOBase, ICIEXYZVector
    {
        internal readonly Tools.Lighting.Colorimetry.ColorSpaces.CIEXYZ _ciexyz_vector;

        /// <summary>
        /// The public parameterless constructor lets COM clients create instances; it wraps a
        /// default-constructed CIEXYZ.
        /// </summary>
        public CIEXYZVector()
        {
            _ciexyz_vector = new CIEXYZ();
        }

        internal CIEXYZVector(double cieX, double cieY, double cieZ)
        {
            _ciexyz_vector = new CIEXYZ(cieX, cieY, cieZ);
        }

        internal CIEXYZVector(CIEXYZ ciexyz)
        {
            _ciexyz_vector = ciexyz;
        }

        public double CIEX => _ciexyz_vector.CIEX;
        public double CIEY => _ciexyz_vector.CIEY;
        public double CIEZ => _ciexyz_vector.CIEZ;

        /// <summary>
        /// Passes the temperature search range straight to the library; no range check is made
        /// here.
        /// </summary>
        public double CalculateCCT(int startTemperature, int endTemperature)
        {
            return _ciexyz_vector.CalculateCCT(startTemperature, endTemperature);
        }
    }
}
