/*
 * Copies the nine outer and luminous-area dimensions, including the four per-plane luminous
 * heights, from source onto target, overwriting target's values and leaving source unchanged.
 */
namespace ELVIFEN.GeneralPhotometry.IO
{
	public class GeometryHelper
	{
		public static void CopyGeometry(IGeometry source, IGeometry target)
		{
			target.LengthDiameter = source.LengthDiameter;
			target.Width = source.Width;
			target.Height = source.Height;
			target.LengthDiameter_Lum = source.LengthDiameter_Lum;
			target.Width_Lum = source.Width_Lum;
			target.Height_LumC0 = source.Height_LumC0;
			target.Height_LumC90 = source.Height_LumC90;
			target.Height_LumC180 = source.Height_LumC180;
			target.Height_LumC270 = source.Height_LumC270;
		}
	}
}
