using MathNet.Numerics.LinearAlgebra;

namespace ELVIFEN.GeneralPhotometry
{
    /// <summary>
    /// B-β system: B-planes turn about the lateral axis (B = vertical angle, positive upwards),
    /// β is the lateral angle in the plane (poles at ±90°, +90° = +x); B0/β0 points forward (+z).
    /// </summary>
    public class BBetaSystem : BaseSystem
    {
        public override string Name => "B/β";
        public override string SimpleName => "B beta";
        public override string PlaneAngleName => "B";
        public override string PolarAngleName => "β";
        public override CoordinateSystems CoordinateSystem => CoordinateSystems.BBeta;
        public override double AzimuthAngleMinimum => -180;
        public override double AzimuthAngleMaximum => 180;
        public override double PolarAngleMinimum => -90;
        public override double PolarAngleMaximum => 90;
        public override bool AzimuthX => false;
        public override bool YInverted => true;
        public override Vector<double> AzimuthVector => V(-1, 0, 0);
        public override Vector<double> ZeroPolarVector => V(0, 0, 1);
        public override Vector<double> NinetyPolarVector => V(1, 0, 0);
    }
}
