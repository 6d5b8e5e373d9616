using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SYREREXSystemHost
{
    /// <summary>
    /// Does a script's part: creates the system object by its ProgId name, as CreateObject would
    /// (COM is not available under Mono, so the class is found in the loaded SYREREX assembly by its
    /// ProgId attribute), and calls a few of its members late-bound.
    /// </summary>
    static class Program
    {
        static object CreateObject(string progId)
        {
            var type = Assembly.Load("SYREREX").GetTypes().First(t =>
                (Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute)) as ProgIdAttribute)?.Value == progId || t.FullName == progId);
            return Activator.CreateInstance(type);
        }

        static int Main(string[] args)
        {
            dynamic AOSystem = CreateObject("SYREREX.SYREREXSystem");
            Console.WriteLine($"Product:     {AOSystem.Product}");
            Console.WriteLine($"VersionStr:  {AOSystem.VersionStr}");
            Console.WriteLine($"AOFolder:    {AOSystem.AOFolder}");
            object[] values = { 3.14159, "lm" };
            Console.WriteLine($"Format:      {AOSystem.Format("{0:F2} {1}", ref values, System.Globalization.CultureInfo.InvariantCulture)}");
            dynamic range = AOSystem.Range(-90f, 90f);
            Console.WriteLine($"Range:       {range.Min} .. {range.Max}");
            string secret = AOSystem.Encrypt("light", "key");
            Console.WriteLine($"Encrypt:     {secret} -> Decrypt: {AOSystem.Decrypt(secret, "key")}");
            string[] devices = AOSystem.SupportedDevices;
            Console.WriteLine($"Devices:     {devices.Length} ({string.Join(", ", devices.Take(5))}, ...)");
            Console.WriteLine($"BELVEDEX:    {(AOSystem.BELVEDEX_Available ? "available" : "not available")}");
            return 0;
        }
    }
}
