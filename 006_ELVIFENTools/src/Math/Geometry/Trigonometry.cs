/*
 * Converts between degrees and radians, returns a point's polar angle in degrees, and computes the
 * Euclidean distance between two vectors.
 */
using System;

namespace ELVIFEN.Tools.Math.Geometry
{
   public static class Trigonometry
    {
       public const double FullCircle = 360;
       public const double HalfCircle = 180;
       public const double QuarterCircle = 90;

       /// <summary>
       /// degree is 180/π and rad is π/180, so Radian(180) gives π and Degree(π) gives 180.
       /// </summary>
       public const double degree = 57.29577951308232; //360 durch zweimal pi
       public const double rad = 0.017453292519943295; // 2×pi /360°

       public static double Radian(double degree)
       {
           return degree*rad;
       }

       public static double Degree(double radian)
       {
           return radian * degree;
       }

       /// <summary>
       /// Takes x before y, while Atan2 takes y first. The result lies in (−180, 180]; for example,
       /// (0, 1) gives 90.
       /// </summary>
       public static double GetAngle(double x, double y)
        {
            return degree* System.Math.Atan2(y, x);
        }

	    /// <summary>
		/// Berechnet den Abstand zweier Vektoren
		/// </summary>
		/// <param name="vector1"></param>
		/// <param name="vector2"></param>
		/// <returns></returns>
		public static double Distance(double[] vector1, double[] vector2)
		{
			double sum = 0;
			// Only vector1's length is walked; a shorter vector2 throws, and extra elements in
			// vector2 are ignored.
			for (int i = 0; i < vector1.Length; i++)
			{
				sum = sum + System.Math.Pow((vector1[i] - vector2[i]), 2);
			}

			double distance = System.Math.Sqrt(sum);
			return distance;
		}
    }
}
