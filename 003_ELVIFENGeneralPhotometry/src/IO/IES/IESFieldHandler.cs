using System;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    public abstract class IESFieldHandler
    {
        /// <summary>
        /// gets the standard len of a line within inputfile
        /// </summary>
        public abstract int LineLength { get; }
        /// <summary>
        /// splits the input strings, which are keeping the same data format within the ies file format.
        /// </summary>
        /// <param name="tosplit"></param>
        /// <returns></returns>
        public string[] Split(string tosplit)
        {
            // Empty entries are removed, so runs of delimiters never produce empty tokens. The
            // result is returned whatever LineLength is.
            var res = tosplit.Split(IES.iesdelimiters, StringSplitOptions.RemoveEmptyEntries);
            return res;
        }

    }
}
