/*
 * Writes a grid of values as an inline gnuplot data block, followed by a caller-supplied script,
 * into a plot file, then starts the gnuplot Windows binary on it without waiting. Plot3d_CG
 * derives the axis limits from the data; Plot3d_CG_manualMax does the writing and launching.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace TELRALIO {
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid(GUIDs.COMC_GnuPlot)]
	public sealed class GnuPlot : Base {
		private string winBinary = String.Empty;
		private string pltOutFile = String.Empty;
		private string pltScript = String.Empty;
		private string terminal = "wxt";

		public GnuPlot() {
			Microsoft.Win32.RegistryKey uninstallKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
			// Takes the first installed gnuplot 5 entry whose install path can be read; if none
			// qualifies, winBinary stays empty and a later plot fails when starting the process.
			foreach (Microsoft.Win32.RegistryKey subKey in WinRegistry.FindByDisplayName(uninstallKey, @"^gnuplot 5.*")) {
				try {
					winBinary = System.IO.Path.Combine(subKey.GetValue("Inno Setup: App Path").ToString(), "bin", "wgnuplot.exe");
				} catch {
					continue;
				}
				break;
			}
		}

		public string WinBinary {
			get { return winBinary; }
			set { winBinary = value; }
		}

		public string PltOutFile {
			get {
				// Each read while unset makes a new temp file name, so Plot3d_CG_manualMax reads
				// it only once per plot.
				return String.IsNullOrEmpty(pltOutFile) ? System.IO.Path.Combine(ZALDEDEX.Util.SpecialFolder.Temp, "LMTgp_" + Guid.NewGuid().ToString() + ".plt") : pltOutFile;
			}
			set { pltOutFile = value; }
		}

		public string Terminal {
			get { return terminal; }
			set { terminal = value; }
		}

		public string PltScript {
			get { return pltScript; }
			set { pltScript = value; }
		}

		public void Plot3d_CG(string Title, ref float[] C, ref float[] G, ref float[,] Values) {
			float maxG = 0;
			float maxV = 0;
			for (int ai = 0; ai < C.Length; ai++) {
				for (int gi = 0; gi < G.Length; gi++) {
					maxG = Math.Max(maxG, G[gi]);
					maxV = Math.Max(maxV, Values[ai, gi]);
				}
			}

			// maxG and maxV start at 0, so negative data leave them at 0. VMax rounds maxV up to a
			// multiple of 100, e.g. 237.4 gives 300; GMax is 0 when no G exceeds 90, else -maxV.
			Plot3d_CG_manualMax(Title, ref C, ref G, ref Values, maxG <= 90 ? 0 : -maxV ,(float)Math.Ceiling(maxV / 100d) * 100);
		}

		public void Plot3d_CG_manualMax(string Title, ref float[] C, ref float[] G, ref float[,] Values, float GMax, float VMax) {
			string outFile = PltOutFile;

			try {
				using (System.IO.StreamWriter file = new System.IO.StreamWriter(outFile)) {
					file.WriteLine("$DATA << EOD");
					for (int ai = 0; ai < C.Length; ai++) {
						for (int gi = 0; gi < G.Length; gi++) {
							file.WriteLine("{0} {1} {2}", C[ai].ToString(System.Globalization.CultureInfo.InvariantCulture),
									G[gi].ToString(System.Globalization.CultureInfo.InvariantCulture),
									Values[ai, gi].ToString(System.Globalization.CultureInfo.InvariantCulture));
						}
						file.WriteLine();
					}

					// Repeats the first C row under C = 360 after the last block; with an empty C
					// and a non-empty G this index is out of range and ends up as a FileIO error.
					for (int gi = 0; gi < G.Length; gi++) {
						file.WriteLine("{0} {1} {2}", "360",
						G[gi].ToString(System.Globalization.CultureInfo.InvariantCulture),
						Values[0, gi].ToString(System.Globalization.CultureInfo.InvariantCulture));
					}

					file.WriteLine("EOD");

					file.WriteLine("set terminal {0}", terminal);

					// PltScript is a format string: {0} is Title, {1} VMax and {2} GMax, so
					// literal braces in it must be doubled.
					file.WriteLine(this.PltScript, Title,
						VMax.ToString(System.Globalization.CultureInfo.InvariantCulture),
						GMax.ToString(System.Globalization.CultureInfo.InvariantCulture)
						);
				}
			} catch (Exception e) {
				this.ThrowException(e.Message, ErrCode.FileIO);
			}

			try {
				ProcessStartInfo plotInfo = new ProcessStartInfo(winBinary);
				plotInfo.Arguments = "-p \"" + outFile + "\"";
				Process.Start(plotInfo);
			} catch (Exception e) {
				this.ThrowException(e.Message, ErrCode.Arg);
			}

			// A manually set file name serves one plot only.
			this.pltOutFile = String.Empty;
		}
	}
}
