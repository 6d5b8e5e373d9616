using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Number parsing and line regrouping for the data part of IES files.
    /// </summary>
    public static class IESHelper
    {
        private static string[] Values(string line)
        {
            return line.Split(IES.iesdelimiters, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// All numbers of the entries from index start on; an entry may hold several numbers, empty
        /// entries are skipped.
        /// </summary>
        public static double[] ParseDoubles(string[] tokens, int start)
        {
            return tokens.Skip(start).SelectMany(Values).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Candela lines to [nVer, nHor]. With columnwise each line holds the nVer values of one
        /// horizontal angle (the LM-63 layout), otherwise the nHor values of one vertical angle.
        /// </summary>
        public static double[,] ParseDoubles2D(IEnumerable<string> lines, int nHor, int nVer, bool columnwise)
        {
            double[,] result = new double[nVer, nHor];
            int i = 0;
            foreach (string line in lines)
            {
                foreach (double d in ParseDoubles(new string[] { line }, 0))
                {
                    if (columnwise)
                        result[i % nVer, i / nVer] = d;
                    else
                        result[i / nHor, i % nHor] = d;
                    i++;
                }
            }
            return result;
        }

        /// <summary>
        /// The number of lines the TILT=INCLUDE data takes at the start of lines: the
        /// lamp-to-luminaire geometry, the pair count n, n angles and n multiplying factors.
        /// </summary>
        public static int TiltLineCount(string[] lines)
        {
            int count = 0;
            for (int taken = 0, needed = 2; taken < needed; count++)
            {
                string[] values = Values(lines[count]);
                if (taken < 2 && taken + values.Length >= 2)
                    needed += 2 * int.Parse(values[1 - taken], CultureInfo.InvariantCulture);
                taken += values.Length;
            }
            return count;
        }

        /// <summary>
        /// Regroups the two lines after TILT: 10 values on the lamp line, 3 on the electrical line.
        /// </summary>
        public static string[] CheckLineLength(string[] lines)
        {
            return CheckLineLength(CheckLineLength(lines, 10, 0), 3, 1);
        }

        /// <summary>
        /// Makes line lineindex hold exactly count values, taking values from the lines after it or
        /// moving its surplus on. With single false every following line is regrouped to count
        /// values as well; otherwise the rest stays as one line.
        /// </summary>
        public static string[] CheckLineLength(string[] lines, int count, int lineindex, bool single = true)
        {
            List<string> result = lines.Take(lineindex).ToList();
            string[] values = lines.Skip(lineindex).SelectMany(Values).ToArray();
            int taken = 0;
            do
            {
                result.Add(string.Join(" ", values.Skip(taken).Take(count)));
                taken += count;
            }
            while (!single && taken < values.Length);
            if (taken < values.Length)
            {
                result.Add(string.Join(" ", values.Skip(taken)));
            }
            return result.ToArray();
        }
    }
}
