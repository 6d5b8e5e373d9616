/*
 * Reads and writes intensity distributions as semicolon-separated text through the IIntensityFile
 * interface. ReadFile reads the whole stream from its start and passes the text to
 * IntensityDistribution.FromTableString, with CRLF between rows and ';' between columns. WriteFile
 * writes the output of WriteString, which uses GetTableString with the same separators. Failures
 * are logged and reported as a false return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ELVIFEN.GeneralPhotometry;
using log4net;

namespace ELVIFEN.GeneralPhotometry.IO
{
    /// <summary>
    /// Reads and writes intensity distributions as semicolon-separated tables.
    /// </summary>
    public class CSV : IIntensityFile, ICloneable
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public CSV() { }
  
        #region Interface
        public List<string> SupportedExtensions
        {
            // A new list is created on every access, so callers may modify it.
            get { return new List<string> { "csv" }; }
        }

        public string Name { get; set; }

        public string Filename { get; set; }

        public bool SupportsAbsoluteIntensities
        {
            get { return true; }
        }

        public bool SupportsRelativeIntensities
        {
            get { return false; }
        }

        public IntensityDistribution IntensityDistribution { get; private set; }

        public bool SetIntensityDistribution(IntensityDistribution lid)
        {
            bool result = false;
            try
            {
                IntensityDistribution = lid;
                result = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message + Environment.NewLine + ex.StackTrace, ex);
                result = false;
            }
            return result;

        }

        public object Clone()
        {
            return null;
        }


        public bool ReadFile(string filename, Stream stream)
        {
            bool result = false;
            if (stream == null) return false;
            try
            {
                // Rewinding requires a seekable stream; if it is not, the exception is caught,
                // logged and false is returned.
                stream.Position = 0;
                string text = "";
                // Disposing the reader also closes the caller's stream.
                using (StreamReader reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
                if (string.IsNullOrEmpty(text))
                    return false;
                IntensityDistribution inds = IntensityDistribution.FromTableString(text, "\r\n", ";");
                IntensityDistribution = inds;
                result = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return result;
        }

        public bool WriteFile(string filename, Stream stream)
        {
            bool result = false;
            try
            {
                string content = WriteString();
                // Disposing the writer closes the stream as well; the text is written with
                // StreamWriter's default UTF-8 encoding.
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(content);
                    sw.Flush();
                }
                result = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return result;
        }

        public string WriteString()
        {
            string content = "";
            // Without a distribution the content is empty, so WriteFile still writes nothing and
            // returns true.
            if (IntensityDistribution != null)
            {
                content = IntensityDistribution.GetTableString(null, "\r\n", ";");
            }
            return content;
        }
        #endregion

        
    }
}
