/*
 * Holds a float Min and Max for COM clients; the public constructor leaves both at 0, and the
 * internal one sets both.
 */
using System.Runtime.InteropServices;

namespace SYREREX
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IRange), typeof(IAOBase))]
    [Guid("A767A7B9-F621-47A9-A820-4451328B5E4D")]
    public class Range : AOBase, IRange
    {
        public Range() {}
        internal Range(float min, float max)
        {
            Min = min;
            Max = max;
        }
        public float Min { get; set; }
        public float Max { get; set; }
    }
}
