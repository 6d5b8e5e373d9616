using System;
using OpenCvSharp;

namespace ELVIFEN.OpenCVSharp
{
    /// <summary>
    /// OpenCvSharp线段极坐标扩 LineSegmentPolar
    /// </summary>
    public static class LineSegmentPointExtensions
    {  // 将LineSegmentPoint转换为LineSegmentPolar
        public static LineSegmentPolar ToLineSegmentPolar(this LineSegmentPoint lsp)
        {
            // 计算线段的长度和角度
            double deltaX = lsp.P2.X - lsp.P1.X;
            double deltaY = lsp.P2.Y - lsp.P1.Y;
            // For P1 (0,0) and P2 (3,4), rho is 5 and theta is about 0.927 rad. Swapping the
            // points shifts theta by π.
            double rho = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            double theta = Math.Atan2(deltaY, deltaX);

            // 返回LineSegmentPolar对象
            return new LineSegmentPolar((float)rho, (float)theta);
        }
    }
}
