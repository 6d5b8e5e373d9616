/*
 * Applies Butterworth filtering to a double array in place, in one of two ways. The
 * frequency-domain methods transform the signal with MathNet's Fourier, scale each bin by the
 * Butterworth magnitude response, and transform back. The time-domain method derives digital
 * transfer coefficients through a bilinear transform and runs them through Filter.Filter1D. In
 * both cases the caller's array is overwritten with the result.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;
using MathNet.Numerics.IntegralTransforms;

namespace ELVIFEN.Tools.Math.Filter
{
    public static class Butterworth
    {
        public static void LowpassInplace(double[] signal, double samplingFrequencyHz, double lowpassCutoffHz, int lowpassOrder)
        {
            var imaginary = new double[signal.Length];

            // The real and imaginary arrays are transformed in place; after the inverse transform,
            // only the real part is written back into signal.
            Fourier.Forward(signal, imaginary);
            var pyLength = signal.Length / 2;
            // Expresses bin frequencies in units of the cutoff. For example, fs = 1000 Hz, 1000
            // samples and a 50 Hz cutoff give 0.02 per bin, so bin 50 has frequency 1 and is
            // scaled by 1/sqrt(2) ≈ 0.707.
            double binWidth = samplingFrequencyHz / (signal.Length * lowpassCutoffHz);
            
            // Covers bins 1 to length/2 − 1. Each bin and its mirror are scaled by the same
            // factor, which keeps the spectrum conjugate-symmetric, so the inverse transform stays
            // real. Bin 0, and bin length/2 for even lengths, lie outside the loop.
            Parallel.For(1, pyLength, i =>
            {
                double frequency = binWidth * i;

                //damping factor
                var d = 1 / System.Math.Sqrt(1 + (System.Math.Pow(frequency, 2* lowpassOrder)));

                signal[i] *= d;
                imaginary[i] *= d;
                signal[signal.Length - i] *= d;
                imaginary[signal.Length - i] *= d;

            });

            Fourier.Inverse(signal, imaginary);
        }

        public static void FrequencyDomainFilteringHighpassInplace(double[] signal, double samplingFrequencyHz, double highpassCutoffHz, int highpassOrder)
        {
            var imaginary = new double[signal.Length];

            // AsymmetricScaling is used for both the forward and the inverse transform, so the
            // round trip restores the original amplitude.
            Fourier.Forward(signal, imaginary, FourierOptions.AsymmetricScaling);
            var pyLength = signal.Length / 2;
            double binWidth = samplingFrequencyHz / (signal.Length * highpassCutoffHz);
                //binwidth completed for highpass
            signal[0] = 0;
            // The DC bin is cleared explicitly, because the high-pass factor needs 1/frequency,
            // which is undefined at bin 0.
            imaginary[0] = 0;
            
             Parallel.For(1, pyLength, i => 
            {
                double frequency = binWidth * i;

                //damping factor
                var d = 1 / System.Math.Sqrt(1 + System.Math.Pow(1/frequency, 2d * highpassOrder));

                signal[i] *= d;
                imaginary[i] *= d;
                signal[signal.Length - i] *= d;
                imaginary[signal.Length - i] *= d;
                
            });

            Fourier.Inverse(signal, imaginary, FourierOptions.AsymmetricScaling);
         

        }

        public static void TimeDomainFilteringInPlace(double[] signal, double samplingFrequencyHz,double cutoffHz, int order, bool highPass)
        {
            double[] a;
            double[] b;
            // The out arguments are passed crossed relative to the parameter names, and Filter1D
            // takes (b, a) while receiving (a, b). The two swaps cancel, so the numerator still
            // reaches Filter1D as its b.
            Butterworth.CalculateTransferFunctionCoefficients(samplingFrequencyHz, cutoffHz, order, highPass, out b, out a);
            Filter.Filter1D(a,b,signal);
        }


        /// <summary>
        /// http://www.exstrom.com/journal/sigproc/dsigproc.html
        /// </summary>
        /// <param name="order"></param>
        public static void CalculateTransferFunctionCoefficients(double samplingFrequencyHz, double lowPassCutoffHz,int order, bool highPass, out double[] a, out double[] b)
        {
            // Pre-warps the cutoff, tan(π·fc/fs), so the bilinear transform puts the −3 dB point
            // at fc.
            double wc = System.Math.Tan(System.Math.PI * lowPassCutoffHz / samplingFrequencyHz);
            System.Numerics.Complex[] r = new System.Numerics.Complex[order];

            //1
            for (var i = 0; i < order; i++)
            {
                // Places the order analog prototype poles on the left half of the unit circle. For
                // order 3 the angles are 2π/3, π and 4π/3.
                var s = new System.Numerics.Complex(0, System.Math.PI * (2 * (i + 1) + order - 1) / (2 * order));
                r[i] = System.Numerics.Complex.Exp(s);
            }

            //2
            if (order % 2 == 1)
                r[(order + 1) / 2 - 1] = new System.Numerics.Complex(r[(order + 1) / 2 - 1].Real, 0);


            // For odd orders, the statement above forces the real pole (angle π, that is −1) to
            // have an imaginary part of exactly zero, removing rounding noise.
            System.Numerics.Complex[] ccof_bu = new System.Numerics.Complex[order];
            //3

            double k;
            if (highPass)
            {
                // For a high-pass, the poles are inverted around wc; for a low-pass, they are
                // scaled by wc. k starts as the matching overall gain.
                k = System.Math.Pow(-1, r.Length) * System.Numerics.Complex.Divide(1, Complex.Product(r)).Real;
                for (int i = 0; i < r.Length; i++)
                {
                    r[i] = System.Numerics.Complex.Divide(wc, r[i]);
                }
            }
            else
            {
                k = System.Math.Pow(wc, order);
                for (var i = 0; i < r.Length; i++)
                {
                    r[i] = System.Numerics.Complex.Multiply(wc, r[i]);
                }
            }

            System.Numerics.Complex term = new System.Numerics.Complex(1, 0);
            for (var i = 0; i < order; i++)
            {
                term = System.Numerics.Complex.Multiply(term, System.Numerics.Complex.Subtract(1, r[( i)]));
            }

            // Dividing by the product of (1 − pole) applies the bilinear transform's gain. The
            // next loop maps each pole s to (1 + s)/(1 − s) in the z-plane.
            k = System.Numerics.Complex.Divide(k, term).Real;

            for (var i = 0; i < order; i++)
            {
                r[( i)] = System.Numerics.Complex.Divide(System.Numerics.Complex.Add(1, r[( i)]),
                    System.Numerics.Complex.Subtract(1, r[( i)]));
            }

            for (var i = 0; i < order; i++)
            {
                // All numerator roots sit at z = −1 for a low-pass and at z = +1 for a high-pass.
                ccof_bu[( i)] = highPass ? 1 : -1;
            }

            var contolCoeffs = Complex.Poly(ccof_bu);

            b = new double[order + 1];
            
            for (int i = 0; i < order + 1; i++)
            {
                // The coefficients from Complex.Poly are stored in reverse order and scaled by k.
                // The denominator below is stored the same way without scaling.
                b[order - ( i)] = k * contolCoeffs[i].Real;
            }

            var cof_bu = Complex.Poly(r);
            a = new double[order + 1];

            for (int i = 0; i < order + 1; i++)
            {
                a[order - ( i)] = cof_bu[i].Real;
            }
        }

    }
}
