/*
 * Smooths a luminous intensity distribution on its azimuth-by-polar grid and returns a new
 * distribution with the same angle lists. Smooth and PhotometerSmoothing first expand a symmetric
 * distribution to full azimuth coverage through SymmetryOperators.Unsymmetrize. They then ask
 * GetIndizesArray for a square window of row and column indices around each cell, wrapping in
 * azimuth and clamping in polar. Smooth reduces the window with Arrays.Mean, while
 * PhotometerSmoothing weights it with the disc from BuildCircleKernel via Arrays.Weight.
 * HorizontalSmooth instead convolves grid rows with Arrays.ComputeFilterWeights; exceptions in the
 * first two leave their result null.
 */
using System;
using System.Reflection;
using log4net;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;
using ELVIFEN.GeneralPhotometry.Operators;
using ELVIFEN.Tools.Data;
using ELVIFEN.Tools.Math.Enums;

namespace ELVIFEN.GeneralPhotometry.Operators
{
  public class SmoothingOperators
  {

    /// <summary>
    /// Only PhotometerSmoothing writes to this logger; the other methods discard caught messages.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

    public static IntensityDistribution Smooth(IntensityDistribution unsymmetricdistribution, int kernelwidth = 3)
    {
      IntensityDistribution smootheddistribution = null;
      try
      {
        // An even width is raised by one so the window has a centre cell, e.g. 4 becomes 5 with
        // two neighbours on each side.
        if (kernelwidth % 2 != 1) kernelwidth++;//odd only
        // Expanding first makes FullCount equal the row count of DIntensities, so wrapped azimuth
        // indices address real rows.
        if (unsymmetricdistribution.Symmetry != 0)
        {
          unsymmetricdistribution = SymmetryOperators.Unsymmetrize(unsymmetricdistribution);
        }
        double[,] dIntensities = unsymmetricdistribution.DIntensities;
        double[,] newInt = new double[dIntensities.GetLength(0), dIntensities.GetLength(1)];
        for (int i = 0; i < unsymmetricdistribution.AzimuthAngles.FullCount; i++)
        {
          int[] azimuthindizes = GetIndizesArray(unsymmetricdistribution.AzimuthAngles, i, kernelwidth);
          for (int j = 0; j < unsymmetricdistribution.PolarAngles.Count; j++)
          {
            // At the polar ends the clamped indices repeat the edge column, so it counts more than
            // once; e.g. j=0 with width 3 gives {0,0,1}.
            int[] polarindizes = GetIndizesArray(unsymmetricdistribution.PolarAngles, j, kernelwidth);
            Tuple<int, int>[,] coords = new Tuple<int, int>[kernelwidth, kernelwidth];
            double[,] values = new double[kernelwidth, kernelwidth];
            for (int k = 0; k < kernelwidth; k++)
            {
              for (int m = 0; m < kernelwidth; m++)
              {
                // If a read fails, that window cell keeps its default 0 and still enters the mean.
                try
                {
                  coords[k, m] = new Tuple<int, int>(azimuthindizes[k], polarindizes[m]);
                  values[k, m] = dIntensities[azimuthindizes[k], polarindizes[m]];
                }
                catch (Exception e)
                {
                  string msg = e.Message;
                }


              }
            }
            double mean = Arrays.Mean(values);
            newInt[i, j] = mean;

          }
        }
        smootheddistribution = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, unsymmetricdistribution.AzimuthAngles, unsymmetricdistribution.PolarAngles, newInt, true);
        var M = Arrays.Max2D(newInt);
      }
      catch (Exception e)
      {
        string msg = e.Message;
      }
      return smootheddistribution;
    }

    /// <summary>
    /// Smooth method like the used in the photometer. 
    /// </summary>
    /// <param name="unsymmetricdistribution"></param>
    /// <param name="smoothdiameter">Filter Width in Degree</param>
    /// <returns></returns>
    public static IntensityDistribution PhotometerSmoothing(IntensityDistribution unsymmetricdistribution, int smoothdiameter = 3)
    {
      IntensityDistribution smootheddistribution = null;
      try
      {
        int diameter = smoothdiameter;
        // The diameter is used as a count of grid samples per window side, rounded up to odd like
        // in Smooth.
        if (diameter % 2 != 1) diameter++;
        // Built once per call with the same size as the window, so kernel and values line up
        // element by element.
        double[,] kernel = BuildCircleKernel(diameter);
        if ((int)unsymmetricdistribution.Symmetry != 0)
        {
          unsymmetricdistribution = SymmetryOperators.Unsymmetrize(unsymmetricdistribution);
        }
        double[,] dIntensities = unsymmetricdistribution.DIntensities;
        double[,] newInt = new double[dIntensities.GetLength(0), dIntensities.GetLength(1)];
        for (int i = 0; i < unsymmetricdistribution.AzimuthAngles.FullCount; i++)
        {
          int[] azimuthindizes = GetIndizesArray(unsymmetricdistribution.AzimuthAngles, i, diameter);
          for (int j = 0; j < unsymmetricdistribution.PolarAngles.Count; j++)
          {
            int[] polarindizes = GetIndizesArray(unsymmetricdistribution.PolarAngles, j, diameter);
            Tuple<int, int>[,] coords = new Tuple<int, int>[diameter, diameter];
            double[,] values = new double[diameter, diameter];
            for (int k = 0; k < diameter; k++)
            {
              for (int m = 0; m < diameter; m++)
              {
                try
                {
                  coords[k, m] = new Tuple<int, int>(azimuthindizes[k], polarindizes[m]);
                  values[k, m] = dIntensities[azimuthindizes[k], polarindizes[m]];
                }
                catch (Exception e)
                {
                  string msg = e.Message;
                }


              }
            }
            // The circular kernel zeroes the window corners, so only samples within the disc
            // contribute.
            double mean = Arrays.Weight(values, kernel);
            double o = dIntensities[i, j];
            newInt[i, j] = mean;
          }
        }
        smootheddistribution = new IntensityDistribution(unsymmetricdistribution.CoordinateSystem, unsymmetricdistribution.AzimuthAngles, unsymmetricdistribution.PolarAngles, newInt, true);
        var M = Arrays.Max2D(newInt);
      }
      catch (Exception e)
      {
        Log.Error(e.Message, e);
      }
      return smootheddistribution;
    }

    /// <summary>
    /// Build a kernel which is 1 where i is inside circle diameter*diameter, and zero otherwise.
    /// The result is a circle of 1s inside a square matrix of zeros (symmetrical, width = height).
    /// </summary>
    /// <param name="smoothdiameter"></param>
    /// <returns></returns>
    private static double[,] BuildCircleKernel(int smoothdiameter)
    {
      double[,] res = new double[smoothdiameter, smoothdiameter];
      // Radius and centre are both (d-1)/2; for d=3 the centre is (1,1), r=1, the corners have
      // squared distance 2 and get 0, leaving a plus of five ones.
      double radius = ((double)smoothdiameter - 1) / 2;
      double r = radius * radius;
      double center_i = ((double)smoothdiameter - 1) / 2;
      double center_j = ((double)smoothdiameter - 1) / 2;
      for (int i = 0; i < res.GetLength(0); i++)
        for (int j = 0; j < res.GetLength(1); j++)
        {
          double d1 = (i - center_i);
          double d2 = (j - center_j);
          // For d=5, r=4: cell (0,2) has squared distance 4 and is kept, cell (0,1) has 5 and is
          // dropped.
          if (d1 * d1 + d2 * d2 <= r)
          {
            res[i, j] = 1;
          }
          else
          {
            res[i, j] = 0;
          }
        }
      return res;
    }


    /// <summary>
    /// Builds the indices of a kernel window centered around index.
    /// </summary>
    /// <param name="angleList"></param>
    /// <param name="index"></param>
    /// <param name="kernelwidth"></param>
    /// <returns></returns>
    private static int[] GetIndizesArray(AngleList angleList, int index, int kernelwidth)
    {
      if (kernelwidth % 2 != 1) kernelwidth++;//odd only
      // The window holds searchradius indices on each side, with the given index in the middle
      // slot.
      int searchradius = (kernelwidth - 1) / 2;
      int[] left_right_arr = new int[kernelwidth];
      left_right_arr[searchradius] = index;//center value oriented around index
      if (angleList is CircularAngleList)//circular behaviour, "correct" list limits
      {
        CircularAngleList cal = (CircularAngleList)angleList;
        for (int i = 1; i <= searchradius; i++)
        {
          left_right_arr[searchradius + i] = index + i;
          left_right_arr[searchradius - i] = index - i;
        }
        //Correct the falsely created tail/head indizes
        for (int j = 0; j < left_right_arr.Length; j++)
        {
          // Wraps one step past either end; with FullCount 24 and width 3, index 0 gives {23,0,1}
          // and index 23 gives {22,23,0}.
          if (left_right_arr[j] < 0) { left_right_arr[j] += cal.FullCount; }//wrapper is fixed as opposed to WrapInt extension
          if (left_right_arr[j] >= cal.FullCount) left_right_arr[j] %= (cal.FullCount);
        }
      }
      else //non-circular behaviour, cannot step out of the list indize range
      {
        for (int i = 1; i <= searchradius; i++)
        {
          // Non-circular lists clamp to 0 and Count-1, so edge indices repeat rather than wrap.
          left_right_arr[searchradius + i] = Math.Max(0, Math.Min(angleList.Count - 1, index + i));
          left_right_arr[searchradius - i] = Math.Max(0, Math.Min(angleList.Count - 1, index - i));
        }
      }
      return left_right_arr;
    }

    public static IntensityDistribution HorizontalSmooth(IntensityDistribution intensityDistribution, int kernelwidth, SmoothingShape shape)
    {
      // The kernel is built once and reused for every row.
      var kernel = Arrays.ComputeFilterWeights(kernelwidth, shape);
      // Only systems with AzimuthX set are handled; any other system returns null.
      if (intensityDistribution.CoordinateSystem.AzimuthX)
      {
        var originalarr = intensityDistribution.DIntensities;
        // Working on a clone keeps every convolution reading unsmoothed source values and leaves
        // rows outside the loop unchanged.
        double[,] smootheddistribution = (double[,])originalarr.Clone();
        for (int i = 0; i < intensityDistribution.PolarAngles.Count; i++)
        {

          var gammaconvolution = Arrays.Convolution(Arrays.GetRow(originalarr, i), kernel);
          Arrays.SetRow(smootheddistribution, gammaconvolution, i);
        }
        return new IntensityDistribution(intensityDistribution.CoordinateSystem, intensityDistribution.AzimuthAngles, intensityDistribution.PolarAngles, smootheddistribution, true);
      }
      return null;
    }
  }
}
