// Stand-in for the LID (intensity distribution document) types of the LucidShape interop
// assembly: plain data holders with the members the BELVEDEX plug-in (001) uses.
namespace Tools.LucidInterop.LID
{
    public enum LidAngleType
    {
        Horizontal,
        Horizontal90,
        Special,
    }

    public class LidParameterRange
    {
        public float UMin { get; set; }
        public float UMax { get; set; }
        public float VMin { get; set; }
        public float VMax { get; set; }
    }

    public class LidSizes
    {
        public int USize { get; set; }
        public int VSize { get; set; }
    }

    public class LidIntensityMatrix
    {
        private readonly float[,,] values;

        public LidIntensityMatrix(int uSize, int vSize, int channels)
        {
            values = new float[uSize, vSize, channels];
        }

        public void SetValue(float value, int u, int v, int n) => values[u, v, n] = value;

        public float GetValue(int u, int v, int n) => values[u, v, n];
    }

    public class LidDocument
    {
        public LidAngleType AngleType { get; set; }
        public LidParameterRange ParameterRange { get; set; }
        public LidIntensityMatrix IntensityMatrix { get; set; }
        public LidSizes Sizes { get; set; }
    }
}
