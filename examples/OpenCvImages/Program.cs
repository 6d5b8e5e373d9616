using System;
using System.IO;
using ELVIFEN.GeneralPhotometry.Spatial;
using ELVIFEN.OpenCVSharp;
using OpenCvSharp;

// Builds a luminance image of a round spot and saves it as a false-colour PNG
// (and as a grey PNG beside it). Usage: OpenCvImages.exe [target.png]
static class Program
{
    static void Main(string[] args)
    {
        string target = Path.GetFullPath(args.Length > 0 ? args[0] : "spot.png");
        var values = new double[160, 120];
        for (int x = 0; x < 160; x++)
            for (int y = 0; y < 120; y++)
                values[x, y] = 1000 * Math.Exp(-((x - 80) * (x - 80) + (y - 60) * (y - 60)) / 800.0);
        var image = new LuminanceImage(values);

        using (Mat mat = image.LuminanceImage2Mat())
        using (Mat falsecolour = mat.ToColormapColorByteImage(ColormapTypes.Jet))
        {
            falsecolour.SaveColorImage(target);
            mat.SaveColorImage(Path.ChangeExtension(target, ".grey.png"));
            Console.WriteLine($"{image.Width} x {image.Height} px, max {image.Max:F0} cd/m² -> {target}");
        }
    }
}
