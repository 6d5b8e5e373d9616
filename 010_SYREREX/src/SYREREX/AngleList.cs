/*
 * Exposes an ELVIFEN angle list to COM clients as read-only values: each property reads straight
 * through to the wrapped list, so nothing is cached here. CircularAngleList adds no members of its
 * own; it only passes the circular list to the base wrapper and adds the ICircularAngleList source
 * interface.
 */
using System.Runtime.InteropServices;
using ELVIFENConv = ELVIFEN.GeneralPhotometry;

namespace SYREREX
{
    [Guid("08B080B1-D025-4502-BCEC-D6EE7B312E35")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAngleList))]
    public class AngleList : AOBase, IAngleList
    {
        protected readonly ELVIFENConv.AngleList _angleList;

        public AngleList(ELVIFEN.GeneralPhotometry.AngleList angleList)
        {
            _angleList = angleList;
        }

        public int Count => _angleList.Count;
        public double Min => _angleList.Min;
        public double Max => _angleList.Max;
        public double Mean => _angleList.Mean;
        public bool Equidistant => _angleList.Equidistant;
        public double StepSize => _angleList.StepSize;
        /// <summary>
        /// Each read calls ToArray on the wrapped list.
        /// </summary>
        public double[] AngleArray => _angleList.ToArray();
    }

    [Guid("D79C5954-3CFC-48DC-98A9-0DCD12756508")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAngleList), typeof(ICircularAngleList))]
    public sealed class CircularAngleList : AngleList, ICircularAngleList   
    {
        public CircularAngleList(ELVIFEN.GeneralPhotometry.CircularAngleList angleList) : base(angleList)
        {
        }
    }
}
