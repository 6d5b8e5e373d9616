using System;

namespace ELVIFEN.Tools.Time
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime OADateEpoch = new DateTime(1899, 12, 30);

        /// <summary>
        /// OLE automation date (days since 30.12.1899) to DateTime, keeping the fraction to the
        /// tick, where DateTime.FromOADate rounds to whole milliseconds.
        /// </summary>
        public static DateTime FromOADatePrecise(this double oaDate)
        {
            return OADateEpoch.AddTicks((long)System.Math.Round(oaDate * TimeSpan.TicksPerDay));
        }

        public static double ToOADatePrecise(this DateTime dateTime)
        {
            return (double)(dateTime.Ticks - OADateEpoch.Ticks) / TimeSpan.TicksPerDay;
        }
    }
}
