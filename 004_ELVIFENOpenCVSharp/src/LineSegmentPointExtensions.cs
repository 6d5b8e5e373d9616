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
            // 计算直线的法线角度和到原点的距离
            double deltaX = lsp.P2.X - lsp.P1.X;
            double deltaY = lsp.P2.Y - lsp.P1.Y;
            // As from HoughLines: theta is the angle of the line's normal and rho the distance of
            // the line from the origin along it. For P1 (0,0) and P2 (3,4), rho is 0 and theta is
            // about 2.498 rad. Swapping the points shifts theta by π and negates rho.
            double theta = Math.Atan2(deltaY, deltaX) + Math.PI / 2;
            double rho = lsp.P1.X * Math.Cos(theta) + lsp.P1.Y * Math.Sin(theta);

            // 返回LineSegmentPolar对象
            return new LineSegmentPolar((float)rho, (float)theta);
        }
    }
}
