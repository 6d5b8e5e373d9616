// Stand-in for Tools.Lighting.Stitching.CameraGridMeasurement of the maker's Tools.Lighting library
// (not in the repo): a luminance camera on a goniometer measures a range of directions in several
// captures, which are stitched into one grid.
// Geometry (this stand-in's model): a pixel at camera angle (a, b) of a capture taken at goniometer
// position (H, V) sees the direction h = H + hOffset + camHOffset + a, v = V + vOffset + camVOffset + b.
// Initialize plans positions whose usable fields (SetAreas) cover hFrom..hTo × vFrom..vTo (one
// vertical position when horizontalOnly), snapped to multiples of SetGonioRange's position step,
// row by row in alternating direction; rows are {H, V, valid}, valid = 0 outside the goniometer
// range. Stitching maps each capture's luminance (less StrayLightFactor × its mean luminance) onto
// the grid hFrom..hTo step hStep × vFrom..vTo step vStep (bilinear), blending overlaps with a weight
// that falls to the usable field's edges; grid points no capture covers stay NaN. It returns the
// mean luminance, the covered horizontal and vertical extent (degrees) and the uniformity
// Lmin/Lmean. PhotometerCorrection scales the grid linearly so that its minimum and maximum become
// the two photometer values; GetLID returns the grid [h index, v index].
// The exposure and modulation arguments of Initialize belong to the camera's capture and are not
// used here; SetMargin/SetMaskedArea are kept only for the record (the usable area of SetAreas,
// from CameraInfo.ComputeUsableArea, carries them).
using System;
using System.Collections.Generic;

namespace Tools.Lighting.Stitching
{
    public class CameraGridMeasurement
    {
        float minH, maxH, minV, maxV, positionStep;
        float camHOffset, camVOffset, hOffset, vOffset;
        float marginLeft, marginTop, marginRight, marginBottom, maskedLeft, maskedRight;
        CameraInfo full, usable;
        double hFrom, hStep, vFrom, vStep;
        int nH, nV;
        float[,] grid;

        public CameraGridMeasurement()
        {
            Stitcher = new Stitcher();
        }

        public Stitcher Stitcher { get; }
        public float StrayLightFactor { get; set; }

        public void SetGonioRange(float minH, float maxH, float minV, float maxV, float positionStep)
        {
            this.minH = minH; this.maxH = maxH; this.minV = minV; this.maxV = maxV; this.positionStep = positionStep;
        }

        public void SetOffsets(float camHOffset, float camVOffset, float hOffset, float vOffset)
        {
            this.camHOffset = camHOffset; this.camVOffset = camVOffset; this.hOffset = hOffset; this.vOffset = vOffset;
        }

        public void SetMargin(float left, float top, float right, float bottom)
        {
            marginLeft = left; marginTop = top; marginRight = right; marginBottom = bottom;
        }

        public void SetMaskedArea(float left, float right)
        {
            maskedLeft = left; maskedRight = right;
        }

        public void SetAreas(CameraInfo full, CameraInfo usable)
        {
            this.full = full;
            this.usable = usable;
        }

        public void Initialize(int minExposure, int maxExposure, int averages, float modulationFrequency, bool modulationCorrection,
            float hFrom, float hTo, float hStep, float vFrom, float vTo, float vStep, bool horizontalOnly, out float[,] positions)
        {
            this.hFrom = hFrom; this.hStep = hStep; this.vFrom = vFrom; this.vStep = vStep;
            nH = (int)Math.Round((hTo - hFrom) / hStep) + 1;
            nV = (int)Math.Round((vTo - vFrom) / vStep) + 1;
            grid = null;
            Stitcher.Measurements.Clear();

            var hs = Plan(hFrom, hTo, hOffset + camHOffset, usable.HorizontalFrom, usable.HorizontalTo);
            var vs = horizontalOnly
                ? new List<double> { Snap((vFrom + vTo) / 2.0 - vOffset - camVOffset - (usable.VerticalFrom + usable.VerticalTo) / 2) }
                : Plan(vFrom, vTo, vOffset + camVOffset, usable.VerticalFrom, usable.VerticalTo);
            positions = new float[hs.Count * vs.Count, 3];
            int row = 0;
            for (int j = 0; j < vs.Count; j++)
            {
                for (int k = 0; k < hs.Count; k++)
                {
                    double h = hs[j % 2 == 0 ? k : hs.Count - 1 - k], v = vs[j];
                    positions[row, 0] = (float)h;
                    positions[row, 1] = (float)v;
                    positions[row, 2] = h >= minH && h <= maxH && v >= minV && v <= maxV ? 1 : 0;
                    row++;
                }
            }
        }

        double Snap(double p) => positionStep > 0 ? Math.Round(p / positionStep) * positionStep : p;

        /// <summary>Goniometer positions whose fields [p + offset + uFrom, p + offset + uTo] cover from..to.</summary>
        List<double> Plan(double from, double to, double offset, double uFrom, double uTo)
        {
            double width = uTo - uFrom;
            double step = width - usable.Overlap;
            if (positionStep > 0 && step >= positionStep)
                step = Math.Floor(step / positionStep) * positionStep;
            double first = from - offset - uFrom;
            if (positionStep > 0)
                first = Math.Floor(first / positionStep) * positionStep;
            var list = new List<double> { first };
            while (list[list.Count - 1] + offset + uTo < to)
                list.Add(first + list.Count * step);
            return list;
        }

        public void Stitching(out float average, out float hFov, out float vFov, out float lsuf)
        {
            var sum = new double[nH, nV];
            var weight = new double[nH, nV];
            foreach (var (H, V, image) in Stitcher.Measurements)
            {
                var l = image.GetDoubleLuminanceValues();
                int w = l.GetLength(0), ht = l.GetLength(1);
                double stray = StrayLightFactor * ELVIFEN.Tools.Data.Arrays.Mean(l);
                for (int i = 0; i < nH; i++)
                {
                    double a = hFrom + i * hStep - H - hOffset - camHOffset;
                    if (a < usable.HorizontalFrom || a > usable.HorizontalTo) continue;
                    if (usable.MaskedTo > usable.MaskedFrom && a > usable.MaskedFrom && a < usable.MaskedTo) continue;
                    for (int j = 0; j < nV; j++)
                    {
                        double b = vFrom + j * vStep - V - vOffset - camVOffset;
                        if (b < usable.VerticalFrom || b > usable.VerticalTo) continue;
                        double px = (a - full.HorizontalFrom) / full.HorizontalStep, py = (b - full.VerticalFrom) / full.VerticalStep;
                        int x0 = Math.Max(0, Math.Min(w - 2, (int)Math.Floor(px))), y0 = Math.Max(0, Math.Min(ht - 2, (int)Math.Floor(py)));
                        double fx = px - x0, fy = py - y0;
                        double value = (1 - fx) * (1 - fy) * l[x0, y0] + fx * (1 - fy) * l[x0 + 1, y0]
                            + (1 - fx) * fy * l[x0, y0 + 1] + fx * fy * l[x0 + 1, y0 + 1] - stray;
                        double edge = Math.Min(Math.Min(a - usable.HorizontalFrom, usable.HorizontalTo - a),
                            Math.Min(b - usable.VerticalFrom, usable.VerticalTo - b));
                        double wgt = edge + 1e-6;
                        sum[i, j] += wgt * value;
                        weight[i, j] += wgt;
                    }
                }
            }
            grid = new float[nH, nV];
            double total = 0, min = double.MaxValue;
            int count = 0, iMin = nH, iMax = -1, jMin = nV, jMax = -1;
            for (int i = 0; i < nH; i++)
                for (int j = 0; j < nV; j++)
                {
                    if (weight[i, j] == 0) { grid[i, j] = float.NaN; continue; }
                    double g = sum[i, j] / weight[i, j];
                    grid[i, j] = (float)g;
                    total += g; count++;
                    min = Math.Min(min, g);
                    iMin = Math.Min(iMin, i); iMax = Math.Max(iMax, i); jMin = Math.Min(jMin, j); jMax = Math.Max(jMax, j);
                }
            average = count > 0 ? (float)(total / count) : float.NaN;
            hFov = count > 0 ? (float)((iMax - iMin) * hStep) : 0f;
            vFov = count > 0 ? (float)((jMax - jMin) * vStep) : 0f;
            lsuf = count > 0 ? (float)(min / (total / count)) : float.NaN;
        }

        public void PhotometerCorrection(float minPhotometerValue, float maxPhotometerValue)
        {
            float min = float.MaxValue, max = float.MinValue;
            foreach (var g in grid)
                if (!float.IsNaN(g)) { min = Math.Min(min, g); max = Math.Max(max, g); }
            for (int i = 0; i < nH; i++)
                for (int j = 0; j < nV; j++)
                    grid[i, j] = minPhotometerValue + (grid[i, j] - min) * (maxPhotometerValue - minPhotometerValue) / (max - min);
        }

        public void GetLID(out float[,] lid)
        {
            lid = (float[,])grid.Clone();
        }
    }
}
