// Stand-in for the standard-data tables inside the maker's Tools.Lighting library (not in the repo).
// The tables are not copied into the project: they are read at run time from Debian's colord-data
// (/usr/share/colord): CIE 1931 2° and CIE 1964 10° colour-matching functions (360-830 nm, 5 nm),
// the CIE daylight components S0, S1, S2 (300-830 nm, 5 nm) and the CIE 13.3 test-colour samples
// TCS01..TCS15 (360-830 nm, 5 nm). colord-data has no 1 nm tables and no scotopic V'(λ).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Tools.Lighting.Colorimetry
{
    internal static class StandardData
    {
        internal const string ColordFolder = "/usr/share/colord";

        /// <summary>Wavelength grid (nm) and rows of one colord spectral file.</summary>
        internal sealed class Table
        {
            public double[] Wavelength;
            public List<double[]> Rows = new List<double[]>();
        }

        static Table cmf1931, cmf1964, daylight, tcs;

        internal static Table Cmf1931 => cmf1931 ?? (cmf1931 = Read(Path.Combine(ColordFolder, "cmf", "CIE1931-2deg-XYZ.cmf")));
        internal static Table Cmf1964 => cmf1964 ?? (cmf1964 = Read(Path.Combine(ColordFolder, "cmf", "CIE1964-10deg-XYZ.cmf")));
        internal static Table Daylight => daylight ?? (daylight = Read(Path.Combine(ColordFolder, "ref", "CIE-1986-daylight-SPD.cmf")));
        internal static Table TestColourSamples => tcs ?? (tcs = Read(Path.Combine(ColordFolder, "ref", "CIE-TCS.sp")));

        /// <summary>
        /// Reads the CGATS-like text of colord: SPECTRAL_START_NM, SPECTRAL_END_NM, SPECTRAL_BANDS
        /// and the numbers between BEGIN_DATA and END_DATA (a leading sample name is skipped).
        /// </summary>
        static Table Read(string path)
        {
            double start = 0, end = 0;
            int bands = 0;
            bool inData = false;
            var table = new Table();
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                if (parts[0] == "BEGIN_DATA") { inData = true; continue; }
                if (parts[0] == "END_DATA") { inData = false; continue; }
                if (!inData)
                {
                    if (parts[0] == "SPECTRAL_START_NM") start = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    if (parts[0] == "SPECTRAL_END_NM") end = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    if (parts[0] == "SPECTRAL_BANDS") bands = int.Parse(parts[1], CultureInfo.InvariantCulture);
                    continue;
                }
                int first = double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 0 : 1;
                var row = new double[parts.Length - first];
                for (int i = first; i < parts.Length; i++)
                    row[i - first] = double.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                table.Rows.Add(row);
            }
            table.Wavelength = new double[bands];
            for (int i = 0; i < bands; i++)
                table.Wavelength[i] = start + i * (end - start) / (bands - 1);
            return table;
        }
    }
}
