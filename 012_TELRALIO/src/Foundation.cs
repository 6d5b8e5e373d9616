using Tools.Lighting;
using Tools.Lighting.Colorimetry;
using Tools.Lighting.IO;

namespace TELRALIO {
	/// <summary>
	/// No members.
	/// </summary>
	public class Foundation {
		public Foundation() {
		}
	}
}
