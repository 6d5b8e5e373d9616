/*
 * Provides a direct-form IIR difference-equation filter that overwrites a signal in place. It also
 * provides a fixed four-zero, four-pole weighting filter whose analog coefficients are mapped to
 * digital ones with a bilinear transform, then run through that same difference equation.
 */
using System;
using System.Numerics;

namespace ELVIFEN.Tools.Math.Filter
{
    public static class Filter
    {
        /// <summary>
        /// http://www.exstrom.com/journal/sigproc/dsigproc.html
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static bool Filter1D(double[] b, double[] a, double[] signal)
        {
            //Calculate filter order
            var N = a.Length - 1;
            // Returns false without touching the signal when a has fewer than 2 coefficients, b
            // has fewer than 2, or the signal is empty.
            if (N < 1) return false;
            if (b.Length < 2) return false;
            if (signal.Length < 1) return false;

            //Calculate normalized coefficients
            var aa = new double[N + 1];
            // Every coefficient is divided by a[0], so aa[0] becomes 1 and need not appear in the
            // recursion.
            for (var j = 0; j < N + 1; j++)
                aa[j] = a[j] / a[0];

            var M = b.Length - 1;

            var bb = new double[M + 1];
            for (var j = 0; j < M + 1; j++)
                bb[j] = b[j] / a[0];


            // x and y hold the last M+1 inputs and N+1 outputs. Both start at zero, so the filter
            // begins from rest.
            var x = new double[M + 1];
            var y = new double[N + 1];

                for (var j = 0; j < signal.Length; j++) //Each sample in time series.  Equation 4.6.4
                {
                    // Both windows shift left by one slot before the new sample goes in, dropping
                    // the oldest value.
                    for (var i = 0; i < M; i++) //Calculate x
                        x[i] = x[i + 1];

                    for (var i = 0; i < N; i++) //Calculate y
                        y[i] = y[i + 1];


                    x[M] = signal[j]; //Equation 4.6.2
                    y[N] = 0;

                    // y[n] = Σ bb[i]·x[n−i] − Σ aa[i+1]·y[n−1−i]. For example, b = {0.5, 0.5} and
                    // a = {1, 0} turn the input 1, 1 into 0.5, 1.
                    for (var i = 0; i < M + 1; i++) //Equation 4.6.3 
                        y[N] = y[N] + (bb[i] * x[M - i]);

                    for (var i = 0; i < N; i++)
                        y[N] = y[N] - (aa[i + 1] * y[N - 1 - i]);


                    signal[j] = y[N];
                       
                }

            return true;
        }


        /// <summary>
        /// Implementation of IEC 61547 Weightning Filter, used to downsample from 20kHz
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="samplingFrequencyHz"></param>
        public static void IEC61547WeightingFilterInPlace(double[] signal, double samplingFrequencyHz)
        {
            System.Numerics.Complex[] zeros = new System.Numerics.Complex[4];
            System.Numerics.Complex[] poles = new System.Numerics.Complex[4];
            // Analog zeros, poles and gain of the weighting response, used as given.
            double gain = 0.0416610;


            zeros[0] = new System.Numerics.Complex(-137.604846021738, 0);
            zeros[1] = new System.Numerics.Complex(-25.508029474239, 51.5565051582303);
            zeros[2] = new System.Numerics.Complex(-25.508029474239, -51.5565051582303);
            zeros[3] = new System.Numerics.Complex(-7.69909502978382, 0);

            poles[0] = new System.Numerics.Complex(0, 0);
            poles[1] = new System.Numerics.Complex(-1010.53582050533, 0);
            poles[2] = new System.Numerics.Complex(-49.4771812377962, 0);
            poles[3] = new System.Numerics.Complex(-14.325108239835, 0);


            var poleProductNum = new System.Numerics.Complex(1, 0);

            for (var i = 0; i < 4; i++)
            {
                // The products of (2·fs − root) over poles and over zeros give the bilinear
                // transform's gain correction.
                poleProductNum = System.Numerics.Complex.Multiply(poleProductNum, System.Numerics.Complex.Subtract(2 * samplingFrequencyHz, poles[i]));
            }

            var zeroProductNum = new System.Numerics.Complex(1, 0);

            for (var i = 0; i < 4; i++)
            {
                zeroProductNum = System.Numerics.Complex.Multiply(zeroProductNum, System.Numerics.Complex.Subtract(2 * samplingFrequencyHz, zeros[i]));
            }

            var digitalGain = System.Numerics.Complex.Divide(poleProductNum, zeroProductNum).Real * gain;

            System.Numerics.Complex[] zd = new System.Numerics.Complex[4];
            System.Numerics.Complex[] pd = new System.Numerics.Complex[4];

            for (var i = 0; i < 4; i++)
            {
                // Maps each analog root r to (2·fs + r)/(2·fs − r). The pole at 0 maps to exactly
                // 1.
                zd[i] = System.Numerics.Complex.Divide(System.Numerics.Complex.Add(2 * samplingFrequencyHz, zeros[(i)]),
                    System.Numerics.Complex.Subtract(2 * samplingFrequencyHz, zeros[(i)]));
            }

            for (var i = 0; i < 4; i++)
            {
                pd[i] = System.Numerics.Complex.Divide(System.Numerics.Complex.Add(2 * samplingFrequencyHz, poles[(i)]),
                    System.Numerics.Complex.Subtract(2 * samplingFrequencyHz, poles[(i)]));
            }

            // The coefficients are reversed into arrays of length 5, and digitalGain scales only
            // acoefficients.
            var zv = Complex.Poly(zd);
            var pv = Complex.Poly(pd);
            var bcoefficients = new double[5];

            for (int i = 0; i < 5; i++)
            {
                bcoefficients[4 - (i)] = zv[i].Real;
            }

            var acoefficients = new double[5];

            for (int i = 0; i < 5; i++)
            {
                acoefficients[4 - (i)] = digitalGain * pv[i].Real;
            }

            // acoefficients is passed as Filter1D's b and bcoefficients as its a. The boolean
            // result is not used.
            Filter1D(acoefficients, bcoefficients, signal);
        }
    }
}
