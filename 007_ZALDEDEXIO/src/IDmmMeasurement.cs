/*
 * Drives a multimeter acquisition: initiate, trigger or abort, then fetch or read single or
 * multiple points within a millisecond limit.
 */
using System;

namespace ZALDEDEX.IO
{
    public interface IDmmMeasurement
    {

        void Initiate();
        void Abort();
        double Fetch(long MaxTimeMilliseconds);
        Array FetchMultiPoint(long MaxTimeMilliseconds);

        double Read(long MaxTimeMilliseconds);

        Array ReadMultiPoint(long MaxTimeMilliseconds);
        void SendSoftwareTrigger();

        bool IsOverRange(double MeasurementValue);
    }
}
