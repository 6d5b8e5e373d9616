using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELVIFEN.GeneralPhotometry.IO;

namespace PhotometricFileConvert
{
    /// <summary>
    /// Reads a photometric file (ldt, eld, ies, csv, krs), prints its luminous flux and writes the
    /// distribution in the format of the output file's extension.
    /// Usage: PhotometricFileConvert.exe input.ldt output.ies
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: PhotometricFileConvert <input file> <output file>");
                return 2;
            }
            IIntensityFile input = IIntensityFileHelper.FromFile(args[0]);
            if (input == null || input.IntensityDistribution == null)
            {
                Console.Error.WriteLine("cannot read " + args[0]);
                return 1;
            }
            Console.WriteLine("{0}: {1} system, luminous flux {2:F1} lm", Path.GetFileName(args[0]), input.IntensityDistribution.CoordinateSystem.Name, input.IntensityDistribution.TotalFlux);

            // The first format class that takes the distribution writes it; for .ies the newer
            // LM-63-2002 class (registered after the 1995 one) is tried first.
            var types = IIntensityFileHelper.GetMatchingTypes(Path.GetExtension(args[1]).ToLower()) ?? new List<Type>();
            foreach (Type type in Enumerable.Reverse(types))
            {
                IIntensityFile output = (IIntensityFile)Activator.CreateInstance(type);
                if (!output.SetIntensityDistribution(input.IntensityDistribution))
                    continue;
                using (FileStream stream = new FileStream(args[1], FileMode.Create))
                {
                    if (output.WriteFile(args[1], stream))
                    {
                        Console.WriteLine("written as {0}: {1}", type.Name, args[1]);
                        return 0;
                    }
                }
            }
            Console.Error.WriteLine("cannot write " + args[1]);
            return 1;
        }
    }
}
