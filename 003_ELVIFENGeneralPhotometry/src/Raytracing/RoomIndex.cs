/*
 * Converts between room index and room dimensions: k = L·W / (H·(L + W)), with inversions for a
 * square floor or for a floor with a fixed length-to-width ratio r.
 */
namespace ELVIFEN.GeneralPhotometry.Raytracing
{
    using System;

    public class RoomIndex
    {
        /// <summary>
        /// Golden ratio, about 1.618; the parameter defaults use the constant 1.6 instead.
        /// </summary>
        public static double default_length_to_width_computed = (1 + Math.Sqrt(5)) / 2;
        public const double default_length_to_width = 1.6;

        /// <summary>
        /// Computes the Room Index by given dimensions length, with (m), width, (m) and height, (m).
        /// Other Computations can be found <see cref="https://en.wikipedia.org/wiki/Daylighting"/>
        /// </summary>
        /// <param name="length"> (m)</param>
        /// <param name="width"> (m)</param>
        /// <param name= "height"> (m)</param >
        /// <returns>Room Index</returns>
        public static double CalculateRoomIndex(double length, double width, double height)
        {
            // E.g. 4 by 4 by 2: 16 / (2·8) = 1.
            double roomIndex = (length * width) / (height * (length + width));
            return roomIndex;
        }
        public static double CalculateSquareRoomIndex(double width, double height)
        {
            // Same formula with length equal to width: W² / (H·2W) = W / (2H).
            double roomIndex = width / (2 * height);
            return roomIndex;
        }

        public static double CalculateSquareWidth(double roomindex, double height)
        {
            return roomindex * 2 * height;
        }

        public static double CalculateRectangularWidth(double roomindex, double height, double length_to_width = default_length_to_width)
        {
            // With L = r·W, k = r·W / (H·(1 + r)), so W = k·H·(1 + r) / r; e.g. k = 1, H = 2, r =
            // 1.6 give W = 3.25 and L = 5.2.
            var x = roomindex * height;
            var y = CalculateWidth(x, length_to_width);
            return y;
        }
        public static double CalculateRectangularLength(double roomindex, double height, double length_to_width = default_length_to_width)
        {
            var x = CalculateRectangularWidth(roomindex, height, length_to_width);
            var y = x * length_to_width;
            return y;
        }

        public static double CalculateLength(double roomindex_times_height, double length_to_width = default_length_to_width)
        {
            // Equals r·W from the relation above, i.e. the length for the given ratio.
            var x = roomindex_times_height * (1 + length_to_width);
            return x;
        }
        public static double CalculateWidth(double roomindex_times_height, double length_to_width= default_length_to_width)
        {
            var x = roomindex_times_height * (1 + length_to_width);
            var y = x / (length_to_width);
            return y;
        }


    }
}
