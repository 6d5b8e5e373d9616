using System;
using System.Runtime.InteropServices;
using OpenCvSharp;
using Xunit;

namespace ELVIFEN.OpenCVSharp.Tests
{
    /// <summary>
    /// A fact that needs OpenCV's native library; it is skipped where the library cannot load
    /// (only a linux-x64 build is served, so e.g. on Arm).
    /// </summary>
    public sealed class OpenCvFactAttribute : FactAttribute
    {
        static readonly string reason = FindReason();

        public OpenCvFactAttribute()
        {
            if (reason != null) Skip = reason;
        }

        static string FindReason()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64)
                return "OpenCV's native library is served for x64 only, this is " + RuntimeInformation.ProcessArchitecture;
            try
            {
                using (var mat = new Mat(1, 1, MatType.CV_8UC1)) { }
                return null;
            }
            catch (Exception ex)
            {
                return "OpenCV's native library does not load: " + (ex.InnerException ?? ex).Message;
            }
        }
    }
}
