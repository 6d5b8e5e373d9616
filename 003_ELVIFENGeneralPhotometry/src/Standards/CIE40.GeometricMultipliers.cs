using System;
using System.Collections.Generic;

namespace ELVIFEN.GeneralPhotometry.Standards
{
	public partial class CIE40
	{
		/// <summary>
		/// The four zones of the CIE 40 method, in the order of the cumulative zonal fluxes FCs.
		/// </summary>
		public enum IlluminanceType
		{
			HL,
			SL,
			VL,
			TL
		}

		/// <summary>
		/// The ten standard room indices 0.6 ... 5.
		/// </summary>
		public static double[] ks = DirectRatios.ks;

		/// <summary>
		/// x/h and y/h values of the geometric-multiplier table.
		/// </summary>
		static readonly double[] gm_grid = { 0, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1, 1.2, 1.4, 1.6, 1.8, 2, 2.5, 3, 3.5, 4, 5, 6, 8, 10, 15, 20, 50, 100 };

		/// <summary>
		/// Geometric multipliers in thousandths for every grid pair x/h &lt;= y/h, computed from their
		/// closed form (GeometricMultiplier.Compute), x/h ascending, then y/h ascending.
		/// </summary>
		public static readonly List<GeometricMultiplier> GMs = BuildGMs();

		static List<GeometricMultiplier> BuildGMs()
		{
			List<GeometricMultiplier> gms = new List<GeometricMultiplier>();
			for (int i = 0; i < gm_grid.Length; i++)
			{
				for (int j = i; j < gm_grid.Length; j++)
				{
					GeometricMultiplier gm = GeometricMultiplier.Compute(gm_grid[i], gm_grid[j], true);
					gms.Add(new GeometricMultiplier() { X_H = gm.X_H, Y_H = gm.Y_H, GM1 = Math.Round(gm.GM1 * 1000), GM2 = Math.Round(gm.GM2 * 1000), GM3 = Math.Round(gm.GM3 * 1000), GM4 = Math.Round(gm.GM4 * 1000) });
				}
			}
			return gms;
		}
	}
}
