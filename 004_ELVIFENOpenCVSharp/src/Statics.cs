/*
 * Three public static fields that any code in the process can read and overwrite.
 */
namespace ELVIFEN.OpenCVSharp
{
    public static class Statics
    {
        public static float lastresolutionf;
        public static double lastresolutiond;
        public static int lastdigits;
    }
}
