using MathNet.Numerics.LinearAlgebra;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// A-α system: A-planes turn about the vertical axis (A = horizontal angle, positive to +x),
    /// α is the elevation in the plane (poles at ±90°); A0/α0 points forward (+z).
    /// </summary>
    public class AAlphaSystem : BaseSystem
    {
        public override string Name => "A/α";
        public override string SimpleName => "A alpha";
        public override string PlaneAngleName => "A";
        public override string PolarAngleName => "α";
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.AAlpha;
        public override double AzimuthAngleMinimum => -180;
        public override double AzimuthAngleMaximum => 180;
        public override double PolarAngleMinimum => -90;
        public override double PolarAngleMaximum => 90;
        public override bool YInverted => true;
        public override Vector<double> AzimuthVector => V(0, 1, 0);
        public override Vector<double> ZeroPolarVector => V(0, 0, 1);
        public override Vector<double> NinetyPolarVector => V(0, 1, 0);
    }
}
