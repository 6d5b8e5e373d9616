/*
 * Has no members besides an empty public parameterless constructor.
 */
using Tools.Lighting;
using Tools.Lighting.Colorimetry;

namespace TELRALIO {
	public class Foundation {
		public Foundation() {
		}
	}
}
