/*
 * Computes indoor lighting quantities for rectangular rooms: utilances, direct ratios, geometric
 * multipliers for the direct flux a luminaire sends onto the working plane, exchange-coefficient
 * matrices between room surfaces, and illuminances. ComputeUtilances combines flux ratios from
 * ComputeNs, a direct ratio from ComputeDirectRatio and the matrix ExchangeCoefficients.ComputeRM.
 * The direct ratio comes from placing luminaires with LuminairePositioning.CIE52Arrangement and
 * passing the scene to ComputeWorkingPlaneFlux. That method sums per-luminaire geometric
 * multipliers from GetGeometricMultipliers, which either evaluates GeometricMultiplier.Compute or
 * looks up and interpolates the GMs table. The D, S and SI matrices are static and built lazily on
 * first access. Several methods catch exceptions and return zeroed or partly filled results.
 */
using ELVIFEN.GeneralPhotometry.Raytracing;
using ELVIFEN.Mathnet.Numerics;
using ELVIFEN.Tools.Data;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Linq;
using static ELVIFEN.GeneralPhotometry.Standards.CIE40;

namespace ELVIFEN.GeneralPhotometry.Standards
{
	public partial class CIE40
	{
		/// <summary>
		/// Returns element 2 of ComputeUtilances, which is s_vls.
		/// </summary>
		public static double ComputeUtilance(ScaledIntensityDistribution intensityDistribution, double a, double b, double h, double shr, double[] reflections)
		{
			return ComputeUtilances(intensityDistribution, a, b, h, shr, reflections)[2];
		}
		/// <summary>
		/// Returns six values: s_hls, s_sls and s_vls, each scaled by ns[TL], then k_hs, k_ss and
		/// k_vs without that factor. Rows 0, 1 and 2 of RM feed the hls, sls and vls entries in
		/// that order.
		/// </summary>
		public static double[] ComputeUtilances(ScaledIntensityDistribution intensityDistribution, double a, double b, double h, double shr, double[] reflections)
		{
			double[] ns = ComputeNs(intensityDistribution);
			double direct_ratio = ComputeDirectRatio(intensityDistribution, a, b, h, shr);
			// The room index is derived from a, b and h here, so RM and the direct ratio both
			// describe the same a × b × h room.
			Matrix<double> rm = ExchangeCoefficients.ComputeRM(RoomIndex.CalculateRoomIndex(a, b, h), a, b, h, reflections);
			double s_hls = 0;
			double s_sls = 0;
			double s_vls = 0;
			double k_hs = 0;
			double k_ss = 0;
			double k_vs = 0;
			double r_v0 = rm[2, 0]; double r_w0 = rm[2, 1]; double r_f0 = rm[2, 2];
			// Example: r_v0 = 0.2, r_w0 = 0.3, r_f0 = 0.4, direct_ratio = 0.5 and ns[TL] = 0.8
			// give 0.2 + (0.3 + 0.2) · 0.8 = 0.6.
			s_vls = r_v0 + (r_w0 + r_f0 * direct_ratio) * ns[(int)IlluminanceType.TL];
			double r_v1 = rm[1, 0]; double r_w1 = rm[1, 1]; double r_f1 = rm[1, 2];
			s_sls = r_v1 + (r_w1 + r_f1 * direct_ratio) * ns[(int)IlluminanceType.TL];
			double r_v2 = rm[0, 0]; double r_w2 = rm[0, 1]; double r_f2 = rm[0, 2];
			s_hls = r_v2 + (r_w2 + r_f2 * direct_ratio) * ns[(int)IlluminanceType.TL];

			// The same row combinations without the ns[TL] factor. With the numbers above, the
			// value would be 0.2 + 0.5 = 0.7.
			k_hs = r_v2 + (r_w2 + r_f2 * direct_ratio);
			k_ss = r_v1 + (r_w1 + r_f1 * direct_ratio);
			k_vs = r_v0 + (r_w0 + r_f0 * direct_ratio);
			return new double[] { s_hls, s_sls, s_vls, k_hs, k_ss, k_vs };
		}
		/// <summary>
		/// Turns each character into digit / 10, so "753" gives [0.7, 0.5, 0.3]. A character that
		/// is not a digit leaves 0 in its slot, and the array always has one slot per character.
		/// </summary>
		public static double[] NumberCodeToReflectance(string numbercodestring)
		{
			double[] reflections = new double[numbercodestring.Length];
			for (int i = 0; i < reflections.Length; i++)
			{
				int d = 0;
				if (int.TryParse(numbercodestring[i].ToString(), out d))
				{
					reflections[i] = d / 10.0;
				}
			}
			return reflections;
		}
		/// <summary>
		/// Goes through the integer's decimal text. Leading zeros are lost, so 075 gives two
		/// values, and a minus sign yields a leading 0.
		/// </summary>
		public static double[] NumberCodeToReflectance(int numbercode)
		{
			return NumberCodeToReflectance(numbercode.ToString());
		}


		/// <summary>
		/// Adds GM1 to GM4 of every element into slots indexed by the IlluminanceType values. A
		/// null or empty list gives all zeros. X_H and Y_H of the result are 0, because FromArray
		/// does not set them.
		/// </summary>
		public static GeometricMultiplier ComputeSum(List<GeometricMultiplier> gms)
		{
			double[] sums = new double[4];
			try
			{
				if (gms != null && gms.Count() > 0)
				{
					for (int i = 0; i < gms.Count(); i++)
					{
						sums[(int)IlluminanceType.HL] += gms[i].GM1;
						sums[(int)IlluminanceType.SL] += gms[i].GM2;
						sums[(int)IlluminanceType.VL] += gms[i].GM3;
						sums[(int)IlluminanceType.TL] += gms[i].GM4;
					}
				}
			}
			catch (Exception e)
			{
				string error = e.Message;
			}
			return GeometricMultiplier.FromArray(sums);
		}

		/// <summary>
		/// Returns five ratios: FCs of HL, SL and VL over FCs of TL, then FCs of TL over TotalFlux,
		/// then TotalFlux over LampFlux. A zero denominator yields infinity or NaN rather than an
		/// exception.
		/// </summary>
		public static double[] ComputeNs(ScaledIntensityDistribution intensityDistribution)
		{
			return new double[] 
			{ 
				intensityDistribution.FCs[(int)IlluminanceType.HL] / intensityDistribution.FCs[(int)IlluminanceType.TL], 
				intensityDistribution.FCs[(int)IlluminanceType.SL] / intensityDistribution.FCs[(int)IlluminanceType.TL], 
				intensityDistribution.FCs[(int)IlluminanceType.VL] / intensityDistribution.FCs[(int)IlluminanceType.TL], 
				intensityDistribution.FCs[(int)IlluminanceType.TL] / intensityDistribution.TotalFlux, 
				intensityDistribution.TotalFlux / intensityDistribution.LampFlux 
			};
		}

		/// <summary>
		/// Fills one direct ratio per room index in ks, using the room GetRoom builds for it. The
		/// array has ten slots, and slots past ks.Length stay 0.
		/// </summary>
		public static double[] ComputeDirectRatios(IntensityDistribution intensityDistribution, double shr)
		{
			double[] direct_ratios = new double[10];
			for (int j = 0; j < ks.Length; j++)
			{
				double k = ks[j];
				direct_ratios[j] = ComputeDirectRatio(intensityDistribution, k, shr);
			}
			return direct_ratios;
		}

		/// <summary>
		/// Builds a room of height 2 with sides in ratio 1 : 1.6 that matches room index k. The
		/// luminaires are arranged at spacing-to-height ratio shr with mounting height room.h. The
		/// direct ratio is the working-plane flux divided by the distribution's TotalFlux.
		/// </summary>
		public static double ComputeDirectRatio(IntensityDistribution intensityDistribution, double k, double shr)
		{
			Room room = GetRoom(k);
			List<Luminaire> luminaires = LuminairePositioning.CIE52Arrangement(room, new Luminaire(intensityDistribution), shr, room.h);
			return ComputeWorkingPlaneFlux(new Scene(room, luminaires)) / (intensityDistribution.TotalFlux);
		}

		/// <summary>
		/// The width is solved from the room index for the given height and a length-to-width ratio
		/// of 1.6, and the length is then 1.6 × width.
		/// </summary>
		private static Room GetRoom(double roomindex, double height = 2)
		{
			double width_rect = RoomIndex.CalculateRectangularWidth(roomindex, height, 1.6);
			double length_rect = width_rect * 1.6;
			Room room = new RectangularRoom(width_rect, length_rect, height);
			return room;
		}

		/// <summary>
		/// Same as the room-index overload, but for the actual a × b × h room.
		/// </summary>
		public static double ComputeDirectRatio(IntensityDistribution intensityDistribution, double a, double b, double h, double shr)
		{
			Room room = new RectangularRoom(a, b, h);
			List<Luminaire> luminaires = LuminairePositioning.CIE52Arrangement(room, new Luminaire(intensityDistribution), shr, room.h);
			return ComputeWorkingPlaneFlux(new Scene(room, luminaires)) / (intensityDistribution.TotalFlux);
		}

		/// <summary>
		/// For each luminaire, splits the floor plan into four rectangles that meet at the
		/// luminaire's position. It then sums the multipliers of those four corners, so the result
		/// has one entry per luminaire. When compute is true the formula is used; otherwise the
		/// values come from table lookup. Both paths round.
		/// </summary>
		public static List<GeometricMultiplier> GetGeometricMultipliers(Scene scene, bool compute = true)
		{
			List<GeometricMultiplier> s_gm_sums = new List<GeometricMultiplier>();
			for (int i = 0; i < scene.Luminaires.Count; i++)
			{
				Luminaire luminaire = scene.Luminaires[i];
				List<Tuple<double, double>> xs = new List<Tuple<double, double>>();
				// Sides are measured from the luminaire to each wall and divided by room height.
				// Example: a 4 × 6 room of height 2 with a luminaire at (1, 2) gives (0.5, 1),
				// (1.5, 1), (0.5, 2) and (1.5, 2).
				xs.Add(new Tuple<double, double>(luminaire.Position.GetX() / scene.Room.Height, luminaire.Position.GetY() / scene.Room.Height));
				xs.Add(new Tuple<double, double>((scene.Room.Width - luminaire.Position.GetX()) / scene.Room.Height, luminaire.Position.GetY() / scene.Room.Height));
				xs.Add(new Tuple<double, double>(luminaire.Position.GetX() / scene.Room.Height, (scene.Room.Length - luminaire.Position.GetY()) / scene.Room.Height));
				xs.Add(new Tuple<double, double>((scene.Room.Width - luminaire.Position.GetX()) / scene.Room.Height, (scene.Room.Length - luminaire.Position.GetY()) / scene.Room.Height));
				List<GeometricMultiplier> gms = new List<GeometricMultiplier>();
				for (int j = 0; j < xs.Count; j++)
				{
					GeometricMultiplier gm = new GeometricMultiplier();
					if (compute)
					{
						gm = GeometricMultiplier.Compute(xs[j], true);
					}
					else
					{
						gm = GetGeometricMultiplier(xs[j], true);
					}
					gms.Add(gm);
				}
				s_gm_sums.Add(ComputeSum(gms));
			}
			return s_gm_sums;
		}
		public static GeometricMultiplier GetGeometricMultiplier(Tuple<double, double> xh_yh, bool round = true)
		{
			return GetGeometricMultiplier(xh_yh.Item1, xh_yh.Item2, round);
		}
		public static GeometricMultiplier ComputeGeometricMultiplier(Tuple<double, double> xh_yh, bool round = true)
		{
			return GeometricMultiplier.Compute(xh_yh, round);
		}
		/// <summary>
		/// Looks up the multiplier in GMs, whose values are stored in thousandths. When the pair is
		/// not on the grid, it interpolates bilinearly between the neighbouring grid pairs. If an
		/// exception is raised, a zeroed struct is returned.
		/// </summary>
		public static GeometricMultiplier GetGeometricMultiplier(double x_H, double y_H, bool round = true)
		{
			GeometricMultiplier gmresult = new GeometricMultiplier();
			try
			{
				// normalizing the xH and yH to make sure that xH < yH
				if (x_H > y_H)
				{
					double t = x_H;
					x_H = y_H;
					y_H = t;
				}

				IEnumerable<GeometricMultiplier> matches = GMs.Cast<GeometricMultiplier>().Where(gm => gm.X_H == x_H).Where(gm => gm.Y_H == y_H);
				// Exactly one table row matches, so it is returned converted from thousandths.
				if (matches != null && matches.Count() == 1)
				{
					return GeometricMultiplier.FromThousands(matches.First());
				}
				else
				{
					List<double> xhs = GMs.Select((gm) => { return gm.X_H; }).Distinct().ToList();
					List<double> yhs = GMs.Select((gm) => { return gm.Y_H; }).Distinct().ToList();
					// Interpolation runs only when at least one coordinate is off the grid. When
					// both lie on the grid but the pair has no row, gmresult stays zeroed.
					if (!xhs.Contains(x_H) || !yhs.Contains(y_H))
					{
						// Takes the first grid value at or above the target and the last at or
						// below it, in the order GMs lists them. The values are then sorted so the
						// corner order is ascending.
						List<double> xs = (new List<double>() { xhs.FirstOrDefault(x => x >= x_H), xhs.LastOrDefault(x => x <= x_H) });
						xs.Sort();
						List<double> ys = (new List<double>() { yhs.FirstOrDefault(y => y >= y_H), yhs.LastOrDefault(y => y <= y_H) });
						ys.Sort();
						GeometricMultiplier[,] gm_array = new GeometricMultiplier[xs.Count, ys.Count];
						double[,] gm1s = new double[xs.Count, ys.Count];
						double[,] gm2s = new double[xs.Count, ys.Count];
						double[,] gm3s = new double[xs.Count, ys.Count];
						double[,] gm4s = new double[xs.Count, ys.Count];
						for (int i = 0; i < gm_array.GetLength(0); i++)
						{
							for (int j = 0; j < gm_array.GetLength(1); j++)
							{
								double x = xs[i];
								double y = ys[j];
								// Each corner is swapped to x ≤ y before lookup, because the table
								// is searched only in that orientation.
								if (x > y)
								{
									y = xs[i];
									x = ys[j];
								}
								IEnumerable<GeometricMultiplier> matches2 = GMs.Cast<GeometricMultiplier>().Where(gm => gm.X_H == x).Where(gm => gm.Y_H == y);
								// A corner without a single matching row leaves 0 in all four
								// grids at that position.
								if (matches2 != null && matches2.Count() == 1)
								{
									gm_array[i, j] = matches2.First();
									gm1s[i, j] = gm_array[i, j].GM1;
									gm2s[i, j] = gm_array[i, j].GM2;
									gm3s[i, j] = gm_array[i, j].GM3;
									gm4s[i, j] = gm_array[i, j].GM4;
								}
							}
						}
						double ip_gm1 = SpatialInterpolation.Bilinear(xs.ToArray(), ys.ToArray(), gm1s, x_H, y_H);
						double ip_gm2 = SpatialInterpolation.Bilinear(xs.ToArray(), ys.ToArray(), gm2s, x_H, y_H);
						double ip_gm3 = SpatialInterpolation.Bilinear(xs.ToArray(), ys.ToArray(), gm3s, x_H, y_H);
						double ip_gm4 = SpatialInterpolation.Bilinear(xs.ToArray(), ys.ToArray(), gm4s, x_H, y_H);
						// Rounding works on thousandths: for example, 123.6 becomes 124, and
						// dividing by 1000 below gives 0.124.
						if (round)
						{
							ip_gm1 = Math.Round(ip_gm1);
							ip_gm2 = Math.Round(ip_gm2);
							ip_gm3 = Math.Round(ip_gm3);
							ip_gm4 = Math.Round(ip_gm4);
						}
						gmresult = new GeometricMultiplier()
						{
							GM1 = ip_gm1 / 1000.0,
							GM2 = ip_gm2 / 1000.0,
							GM3 = ip_gm3 / 1000.0,
							GM4 = ip_gm4 / 1000.0,
							X_H = x_H,
							Y_H = y_H
						};
					}
				}
				if (matches.Count() > 0)
				{
					gmresult = matches.First();
				}
			}
			catch (Exception e)
			{
				string error = e.Message;
			}
			return gmresult;
		}

		public static GeometricMultiplier ComputeGeometricMultiplier(double x_H, double y_H, bool round = true)
		{
			return GeometricMultiplier.Compute(x_H, y_H, round);
		}

		/// <summary>
		/// Uses the first luminaire's FCs for every luminaire. The per-luminaire multiplier sums
		/// are averaged, and the flux is the sum of FCs[HL]·GM1, FCs[SL]·GM2, FCs[VL]·GM3 and
		/// FCs[TL]·GM4. The result is therefore the direct flux of one average luminaire.
		/// </summary>
		public static double ComputeWorkingPlaneFlux(Scene s, bool compute = true)
		{
			double[] intensities = s.Luminaires.First().IntensityDistribution.FCs;
			List<GeometricMultiplier> gms = GetGeometricMultipliers(s, compute);
			GeometricMultiplier gm = ComputeSum(gms) / gms.Count;
			return intensities[(int)IlluminanceType.HL] * gm.GM1 + intensities[(int)IlluminanceType.SL] * gm.GM2 + intensities[(int)IlluminanceType.VL] * gm.GM3 + intensities[(int)IlluminanceType.TL] * gm.GM4;
		}
		public static double[] ComputeIlluminances(Scene scene, bool compute = true)
		{
			double[] illuminances = new double[4];

			// The scene's room supplies the room index, the sides a and b, the height Lph and the
			// reflectances for the exchange matrix.
			Matrix<double> rm = ExchangeCoefficients.ComputeRM(scene.Room.k, scene.Room.a, scene.Room.b, scene.Room.Lph, scene.Room.Reflectances);
			// N rows and M columns of luminaires, each with the first one's distribution; the
			// direct flux on the working plane is that of all N·M luminaires.
			Luminaire luminaire = scene.Luminaires.First();
			// Counting distinct x and distinct y positions gives the grid size. Luminaires at x ∈
			// {1, 3, 5} and y ∈ {2, 4} give n = 3, m = 2, hence 6 luminaires.
			int n = scene.Luminaires.Select(l => l.Position.GetX()).Distinct().Count();
			int m = scene.Luminaires.Select(l => l.Position.GetY()).Distinct().Count();
			illuminances = ComputeIlluminances(rm, scene.Room.a * scene.Room.b, n, m, luminaire.TotalLampFlux,
				luminaire.IntensityDistribution.FCs[(int)IlluminanceType.TL], n * m * ComputeWorkingPlaneFlux(scene, compute));
			return illuminances;
		}

		/// <summary>
		/// Returns the frieze share of the combined height. Example: frieze 0.5 and luminaire
		/// height 1.5 give 0.5 / 2 = 0.25, the same form as Ks = H2 / (H2 + H3) below.
		/// </summary>
		public static double ComputeSuspensionFactor(double luminaireheight, double friezeheight)
		{
			return friezeheight / (friezeheight + luminaireheight);
		}

		/// <summary>
		/// RM needs at least four rows for TL, because the TL line reads row 3; the 3 × 3 exchange
		/// matrices of ExchangeCoefficients leave TL at 0. If any index is out of range, the
		/// exception is swallowed and the array is returned with only the entries set before the
		/// failure.
		/// </summary>
		public static double[] ComputeIlluminances(Matrix<double> RM, double AB, int N, int M, double F, double FC4, double F4)
		{
			double[] illuminances = null;
			try
			{
				double NM = N * M;
				illuminances = new double[4];
				// Each row r is (RM[r,0]·NM·F + RM[r,1]·NM·FC4 + RM[r,2]·F4) / AB. F4 is not
				// multiplied by NM here, because the Scene overload passes it already multiplied.
				illuminances[(int)IlluminanceType.HL] = (RM[0, 0] * NM * F + RM[0, 1] * NM * FC4 + RM[0, 2] * F4) / AB;
				illuminances[(int)IlluminanceType.SL] = (RM[1, 0] * NM * F + RM[1, 1] * NM * FC4 + RM[1, 2] * F4) / AB;
				illuminances[(int)IlluminanceType.VL] = (RM[2, 0] * NM * F + RM[2, 1] * NM * FC4 + RM[2, 2] * F4) / AB;
				illuminances[(int)IlluminanceType.TL] = (RM[3, 0] * NM * F + RM[3, 1] * NM * FC4 + RM[3, 2] * F4) / AB;
			}
			catch (Exception e)
			{
				string error = e.Message;
			}
			return illuminances;
		}
		/// <summary>
		/// X_H and Y_H are rectangle sides divided by height. GM1 to GM4 are the four multipliers,
		/// kept in that order by ToArray and FromArray. The default value has every field at 0.
		/// </summary>
		public struct GeometricMultiplier
		{
			public double X_H { get; set; }
			public double Y_H { get; set; }
			public Tuple<double, double> xh_yh { get { return new Tuple<double, double>(X_H, Y_H); } }
			public double GM1 { get; set; }
			public double GM2 { get; set; }
			public double GM3 { get; set; }
			public double GM4 { get; set; }
			public override string ToString()
			{
				return string.Format("GM @ {0}|{1}: [{2}, {3}, {4}, {5}]", X_H, Y_H, GM1, GM2, GM3, GM4);
			}
			public double[] ToArray()
			{
				return new double[] { GM1, GM2, GM3, GM4 };
			}

			/// <summary>
			/// DenseMatrix fills its storage column by column, so each listed row of numbers
			/// becomes a column of D.
			/// </summary>
			private static Matrix<double> _d; public static Matrix<double> D
			{
				get
				{
					if (_d == null)
					{
						_d = new DenseMatrix(4, 4, new double[]{
				 1,   0,    0,    0,
				 2,  -2,    0,    0,
				 3,  -6,    3,    0,
				 4, -12,   12,   -4
				 });
						// The whole matrix is then divided by 2π once, on first access, and
						// cached.
						_d = _d / (2 * Math.PI);
					}
					return _d;
				}
			}
			private static Matrix<double> _s; public static Matrix<double> S
			{
				get
				{
					if (_s == null)
					{
						// Filled column by column, so column j holds the (j+1)-th powers of 0.25,
						// 0.5, 0.75 and 1.
						_s = new DenseMatrix(4, 4, new double[]{
				 0.25,   0.5,    0.75,  1,
				 0.0625,  0.25,    0.5625,  1,
				 0.015625,  0.125,    0.421875,  1,
				 0.00390625,  0.0625,   0.31640625,   1
				 });
					}
					return _s;
				}
			}
			private static Matrix<double> _si; public static Matrix<double> SI
			{
				get
				{
					if (_si == null)
					{
						// Cached inverse of S, computed on first access.
						_si = S.Inverse();
					}
					return _si;
				}
			}

			public static GeometricMultiplier Compute(double X, double Y, double H, bool round = true)
			{
				return Compute(X / H, Y / H, round);
			}

			public static GeometricMultiplier Compute(Tuple<double, double> xh_yh, bool round = true)
			{
				return Compute(xh_yh.Item1, xh_yh.Item2, round);
			}

			/// <summary>
			/// Evaluates four closed-form terms in x = x_h and y = y_h, multiplies them as a row
			/// vector by D and the inverse of S, then scales to thousandths. When round is set, the
			/// values pass through PointwiseRound before being scaled back. Any exception leaves a
			/// zeroed struct.
			/// </summary>
			public static GeometricMultiplier Compute(double x_h, double y_h, bool round = true)
			{
				GeometricMultiplier g = new GeometricMultiplier();
				try
				{
					double x = x_h;
					double y = y_h;

					double x2 = x * x;
					double y2 = y * y;
					// twoplusx2, twoplusy2 and twoplusx2y2 hold 1 + x², 1 + y² and 1 + x² + y².
					double twoplusx2 = 1 + x2;
					double twoplusy2 = 1 + y2;
					double twoplusx2y2 = 1 + x2 + y2;
					double twoplusx2y2sqrt = Math.Sqrt(twoplusx2y2);
					double twoplusx2sqrt = Math.Sqrt(twoplusx2);
					double twoplusy2sqrt = Math.Sqrt(twoplusy2);
					double f1 = Math.Atan(x * y / twoplusx2y2sqrt);
					double f2 = 0.5 * (x / twoplusx2sqrt * Math.Atan(y / twoplusx2sqrt) + y / twoplusy2sqrt * Math.Atan(x / twoplusy2sqrt));
					double f3 = 1.0 / 3.0 * (f1 + ((1.0 / (twoplusx2sqrt * twoplusx2sqrt) + 1.0 / (twoplusy2sqrt * twoplusy2sqrt)) * (x * y / twoplusx2y2sqrt)));
					double f4 = 2.0 * f2;
					double f5 = x / (2 * Math.Pow(1 + x2, 1.5)) * Math.Atan(y / twoplusx2sqrt);
					double f6 = y / (2 * Math.Pow(1 + y2, 1.5)) * Math.Atan(x / twoplusy2sqrt);
					double f7 = 1 / (1 + x2) + 1 / (1 + y2);
					double f8 = x * y / (1 + x2 + y2);
					double f9 = 0.5 * f7 * f8;
					double f10 = 0.25 * (f4 + f5 + f6 + f9);
					// A vector multiplied by a matrix on its right is treated as a row vector, so
					// the result is fᵀ · D · S⁻¹.
					Vector<double> f = new DenseVector(new double[] { f1, f2, f3, f10 }) * D * S.Inverse();
					f *= 1000.0;
					if (round)
					{
						f = f.PointwiseRound();
					}
					g = new GeometricMultiplier() { GM1 = f[0] / 1000.0, GM2 = f[1] / 1000.0, GM3 = f[2] / 1000.0, GM4 = f[3] / 1000.0, X_H = x_h, Y_H = y_h };
				}
				catch (Exception e)
				{
					string error = e.Message;
				}
				return g;
			}

			/// <summary>
			/// Keeps X_H and Y_H and divides the four multipliers by 1000.
			/// </summary>
			public static GeometricMultiplier FromThousands(GeometricMultiplier geometricMultiplier)
			{
				return new GeometricMultiplier() { X_H = geometricMultiplier.X_H, Y_H = geometricMultiplier.Y_H, GM1 = geometricMultiplier.GM1 / 1000.0, GM2 = geometricMultiplier.GM2 / 1000.0, GM3 = geometricMultiplier.GM3 / 1000.0, GM4 = geometricMultiplier.GM4 / 1000.0 };
			}
			/// <summary>
			/// Averages the four multipliers over the list. An empty list gives 0 / 0, which is NaN
			/// in each slot.
			/// </summary>
			public static GeometricMultiplier Mean(List<GeometricMultiplier> gms)
			{
				double[] means = new double[4];
				for (int i = 0; i < gms.Count; i++)
				{
					double[] g = gms[i].ToArray();
					for (int j = 0; j < means.Length; j++)
					{
						means[j] += g[j];
					}
				}
				for (int j = 0; j < means.Length; j++)
				{
					means[j] /= gms.Count;
				}
				return FromArray(means);
			}

			/// <summary>
			/// Needs at least four entries. X_H and Y_H are left at 0, so the * and / operators
			/// also drop them.
			/// </summary>
			public static GeometricMultiplier FromArray(double[] gm_array)
			{
				return new GeometricMultiplier() { GM1 = gm_array[0], GM2 = gm_array[1], GM3 = gm_array[2], GM4 = gm_array[3] };
			}
			public static GeometricMultiplier operator *(GeometricMultiplier gm, double factor)
			{
				double[] farray = gm.ToArray();
				double[] fsarray = new double[farray.Length];
				for (int i = 0; i < farray.Length; i++)
				{
					fsarray[i] = farray[i] * factor;
				}
				return FromArray(fsarray);
			}
			/// <summary>
			/// Multiplies by 1 / factor, so a zero factor yields infinities.
			/// </summary>
			public static GeometricMultiplier operator /(GeometricMultiplier gm, double factor)
			{
				double fraction = 1.0 / factor;
				return gm * fraction;
			}
		}

		public class ExchangeCoefficients
		{
			/// <summary>
			/// Exchange coefficient between two parallel rectangles of size A x B at distance H.
			/// </summary>
			/// <param name="i">index of rectangle 1</param>
			/// <param name="j">index of rectangle 2</param>
			/// <param name="k">room index</param>
			public static double ComputeG(int i, int j, double k, double A, double B, double H)
			{
				// For rectangles i, j in positions p = [NW,SE,SW,NE], where i != j, the exchange coefficient Gij is calculated with:
				double s1 = 2 * A * B / Math.PI;
				double s2 = Math.Sqrt(B * B + H * H) / B;
				double s3 = Math.Atan(A / Math.Sqrt(B * B + H * H));
				double s4 = s2 * s3;
				double s5 = Math.Sqrt(A * A + H * H) / A;
				double s6 = Math.Atan(B / Math.Sqrt(A * A + H * H));
				double s7 = s5 * s6;
				double s8 = H / B * Math.Atan(A / H);
				double s9 = H / A * Math.Atan(B / H);
				double s10 = (H * H) / (2 * A * B);
				double s11 = (A * A + H * H) * (B * B + H * H);
				double s12 = (A * A + B * B + H * H) * (H * H);
				double s13 = s10 * Math.Log(s11 / s12);
				return s1 * (s4 + s7 - s8 - s9 + s13);
			}

			/// <summary>
			/// Builds a 4 × 4 exchange matrix for surfaces 0 to 3. c, d and e are opposed-rectangle
			/// exchanges at distances H3, H2 and H2 + H3. Rows 0 and 3 each sum to A·B; for
			/// example, row 0 is 0 + (AB − d) + (d − e) + e.
			/// </summary>
			public static double[,] ComputeGsSuspended(double k, double A, double B, double H2, double H3)
			{
				double Ks = H2 / (H2 + H3);

				double c = ComputeG(4, 5, k, A, B, H3);
				double d = ComputeG(1, 5, k, A, B, H2);
				double e = ComputeG(1, 4, k, A, B, H2 + H3);
				double g = e;

				double h = 0;
				double i = 0;

				double j = A * B - d;
				double m = d - e;

				// Ks / (1 − Ks) equals H2 / H3. If k is AB / (H3(A + B)), then 2·AB·H2 / (H3·k) is
				// the area of the H2-high walls, and o is that area minus what those walls pass to
				// surfaces 0 and 2.
				double o = 2 * (Ks / ((1 - Ks) * k) * A * B - A * B + d);
				double p = A * B + e - d - c;
				double q = p;
				double r = c - g;

				double s = r;
				double t = 2 * (A * B / k - A * B + c);
				double u = A * B - c;

				double aa = u;

				// The matrix is symmetric, because p = q, g = e and r = s. Row-major and
				// column-major flattening therefore give the same GS.
				double[,] gs = new double[,]{
				{ h, j, m, g },
				{ j, o, q, s },
				{ m, p, t, aa },
				{ e, r, aa, i }
				};

				return gs;
			}

			public static double[] ComputeGs1DSuspended(double k, double A, double B, double H2, double H3)
			{
				double[,] gs = ComputeGsSuspended(k, A, B, H2, H3);
				double[] d1darray = Arrays.Flatten2D(gs, true);
				return d1darray;
			}
			public static double[] ComputeGs1D(double k, double H)
			{
				return Arrays.Flatten2D(ComputeGs(k, H), true);
			}
			public static double[] ComputeGs1D(double k, double A, double B, double H)
			{
				return Arrays.Flatten2D(ComputeGs(k, A, B, H), true);
			}
			/// <summary>
			/// Derives a 1 : 1.6 rectangle of height H that matches room index k.
			/// </summary>
			public static double[,] ComputeGs(double k, double H)
			{
				double Width_Rect = RoomIndex.CalculateRectangularWidth(k, H, 1.6);
				double Length_Rect = Width_Rect * 1.6;
				return ComputeGs(k, Width_Rect, Length_Rect, H);
			}

			//this is the case when the room is without suspension
			public static double[,] ComputeGs(double k, double A, double B, double H)
			{
				// H is the height between ceiling and floor of room
				double d = ComputeG(1, 4, k, A, B, H);
				// d is the exchange between the two opposed A × B surfaces.
				double a = d;
				double b = 0;
				double c = a;

				// Each A × B surface passes whatever does not reach the opposite surface, A·B − d,
				// to the walls.
				double g = A * B - d;
				double f = g;
				double e = g;
				double h = g;

				// If k is AB / (H(A + B)), then 2AB / k is the wall area. Taking away the 2(AB −
				// d) the walls send to both horizontal surfaces leaves i, the wall-to-wall
				// exchange. Each row then sums to its surface's area.
				double i = 2 * (A * B / k - A * B + d);

				// Rows are [0, AB − d, d], [AB − d, i, AB − d] and [d, AB − d, 0]. This is
				// symmetric, so the flattening order does not change the 3 × 3 matrix.
				double[,] gs2 = new double[,]{
				{ b, f, c},
				{ g, i, e},
				{ a, h, b} };
				return gs2;
			}
			/// <summary>
			/// Uses reflections[0..2] on the diagonal of RHO. MR = SIGMA · (diag(1, 2/k, 1) −
			/// GS·RHO / (A·B)), where 2/k is wall area over A·B under the room-index relation
			/// above.
			/// </summary>
			public static Matrix<double> ComputeMR(double k, double A, double B, double H, double[] reflections)
			{
				double[] d1darray = ComputeGs1D(k, A, B, H);
				Matrix<double> GS = new DenseMatrix(3, 3, d1darray);
				double rho_hl = reflections[0];
				double rho_sl = reflections[1];
				double rho_vl = reflections[2];
				Matrix<double> RHO = new DenseMatrix(3, 3, new double[] { rho_hl, 0, 0, 0, rho_sl, 0, 0, 0, rho_vl });
				Matrix<double> SIGMA = null;
				// Filled column by column, SIGMA has rows (1,1,1), (0,1,1) and (0,0,1), so row r
				// sums bracket rows r through 2.
				SIGMA = new DenseMatrix(3, 3, new double[] { 1, 0, 0, 1, 1, 0, 1, 1, 1 });
				Matrix<double> other = new DenseMatrix(3, 3, new double[] { 1, 0, 0, 0, 2 / k, 0, 0, 0, 1 });
				return SIGMA * (other - GS * RHO / (A * B));
			}
			/// <summary>
			/// GS grows with the square of the lengths and A·B does too, so MR depends only on
			/// proportions. A unit height with a 1 : 1.6 plan is therefore enough.
			/// </summary>
			public static Matrix<double> ComputeMR(double k, double[] reflections)
			{
				double h = 1;
				double A = RoomIndex.CalculateRectangularWidth(k, h, 1.6);
				double B = A * 1.6;
				return ComputeMR(k, A, B, h, reflections);
			}
			/// <summary>
			/// The inverse of MR. ComputeUtilances reads rows 0 to 2 of it.
			/// </summary>
			public static Matrix<double> ComputeRM(double k, double A, double B, double H, double[] reflections)
			{
				return ComputeMR(k, A, B, H, reflections).Inverse();
			}
			public static Matrix<double> ComputeRM(double k, double[] reflections)
			{
				double h = 1;
				double A = RoomIndex.CalculateRectangularWidth(k, h, 1.6);
				double B = A * 1.6;
				return ComputeRM(k, A, B, h, reflections);
			}

			/// <summary>
			/// Needs four reflections. other's second diagonal entry, 2·Ks / ((1 − Ks)·k), equals
			/// 2·H2 / (H3·k), the H2-wall counterpart of 2/k.
			/// </summary>
			public static Matrix<double> ComputeMRSuspended(double k, double A, double B, double H2, double H3, double[] reflections)
			{
				double Ks = H2 / (H2 + H3);

				double[] d1darray = ComputeGs1DSuspended(k, A, B, H2, H3);
				Matrix<double> GS = new DenseMatrix(4, 4, d1darray);
				double rho_hl = reflections[0];
				double rho_sl = reflections[1];
				double rho_vl = reflections[2];
				double rho_tl = reflections[3];
				Matrix<double> RHO = new DenseMatrix(4, 4, new double[] { rho_hl, 0, 0, 0, 0, rho_sl, 0, 0, 0, 0, rho_vl, 0, 0, 0, 0, rho_tl });
				Matrix<double> SIGMA = null;
				// Filled column by column, SIGMA has rows (1,1,1,1), (0,0,1,1) and (0,0,0,1),
				// turning four surface rows into three sums.
				SIGMA = new DenseMatrix(3, 4, new double[] { 1, 0, 0, 1, 0, 0, 1, 1, 0, 1, 1, 1 });
				Matrix<double> other = new DenseMatrix(4, 4, new double[] { 1, 0, 0, 0,
				0, 2 * (Ks / ((1 - Ks) * k)), 0, 0,
				0, 0, 2 / k, 0,
				0, 0, 0, 1 });
				// Filled column by column, T has columns (1,1,0,0), (0,0,1,0) and (0,0,0,1).
				// Surfaces 0 and 1 share the first of three unknowns, so the product is 3 × 3.
				Matrix<double> T = new DenseMatrix(4, 3, new double[] {
				1, 1, 0,
				0, 0, 0,
				1, 0, 0,
				0, 0, 1 });
				return SIGMA * (other - GS * RHO / (A * B)) * T;
			}
			/// <summary>
			/// With H3 = 1, H2 = J / (1 − J) inverts J = H2 / (H2 + H3). For example, J = 0.25
			/// gives H2 = 1/3, and (1/3) / (4/3) = 0.25.
			/// </summary>
			public static Matrix<double> ComputeMRSuspended(double k, double J, double[] reflections)
			{
				double H = 1;
				double H2 = H / ((1 / J) - 1);
				double A = RoomIndex.CalculateRectangularWidth(k, H, 1.6);
				double B = A * 1.6;
				return ComputeMRSuspended(k, A, B, H2, H, reflections);
			}
			public static Matrix<double> ComputeRMSuspended(double k, double A, double B, double H2, double H3, double[] reflections)
			{
				return ComputeMRSuspended(k, A, B, H2, H3, reflections).Inverse();
			}
			/// <summary>
			/// Inverts the matrix ComputeMRSuspended builds from the same unit-height room and J.
			/// </summary>
			public static Matrix<double> ComputeRMSuspended(double k, double J, double[] reflections)
			{
				double H = 1;
				double H2 = H / ((1 / J) - 1);
				double A = RoomIndex.CalculateRectangularWidth(k, H, 1.6);
				double B = A * 1.6;
				return ComputeRMSuspended(k, A, B, H2, H, reflections);
			}
		}
	}
}
