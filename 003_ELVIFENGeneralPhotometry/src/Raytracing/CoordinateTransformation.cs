#nullable enable

namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;

    public static class CoordinateTransformation
    {
        /// <summary>
        /// Transforms the raytraces vector to localize the vector (v) to its luminaire coordinate system
        /// </summary>
        /// <param name="v"></param>
        /// <param name="mappingcoordinatesystem"></param>
        /// <returns></returns>
        public static Vector Transform(this Vector v, double[,] mappingcoordinatesystem)
        {
            var coord = v.Direction;
            var result = new double[3];
            // result has three entries, so a matrix with more than three columns overflows it.
            // Entry term is the dot product of row term of the matrix with the direction, that is
            // M·v.
            for (int term = 0; term < mappingcoordinatesystem.GetLength(1); term++)
            {
                result[term] = 0.0;
                for (int k = 0; k < mappingcoordinatesystem.GetLength(0); k++)
                {
                    result[term] = result[term] + v.Direction[k] * mappingcoordinatesystem[term, k];
                }
            }

            return new Vector(result);
        }

        /// <summary>
        /// Transform a raytrace vector from LCS to objectspace.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="mappingcoordinatesystem"></param>
        /// <returns></returns>
        public static MathNet.Numerics.LinearAlgebra.Vector<double> Transform(this MathNet.Numerics.LinearAlgebra.Vector<double> v, double[,] mappingcoordinatesystem)
        {
            double[] coord = v.ToArray();
            var result = new double[3];
            for (int term = 0; term < mappingcoordinatesystem.GetLength(1); term++)
            {
                result[term] = 0.0;
                for (int k = 0; k < mappingcoordinatesystem.GetLength(0); k++)
                {
                    result[term] = result[term] + coord[k] * mappingcoordinatesystem[term, k];
                }
            }

            return new MathNet.Numerics.LinearAlgebra.Double.DenseVector(result);
        }
    }
}
