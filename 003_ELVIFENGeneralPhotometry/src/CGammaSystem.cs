using MathNet.Numerics.LinearAlgebra;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// C-γ system (CIE): C-planes turn about the vertical axis, γ = 0° points down (nadir),
    /// C0/γ90 points forward (+z), C90/γ90 to +x.
    /// </summary>
    public class CGammaSystem : BaseSystem
    {
        public override string Name => "C/γ";
        public override string SimpleName => "C gamma";
        public override string PlaneAngleName => "C";
        public override string PolarAngleName => "γ";
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.CGamma;
        public override double AzimuthAngleMinimum => 0;
        public override double AzimuthAngleMaximum => 360;
        public override double PolarAngleMinimum => 0;
        public override double PolarAngleMaximum => 180;
        public override Vector<double> AzimuthVector => V(0, 1, 0);
        public override Vector<double> ZeroPolarVector => V(0, -1, 0);
        public override Vector<double> NinetyPolarVector => V(0, 0, 1);
    }
}
