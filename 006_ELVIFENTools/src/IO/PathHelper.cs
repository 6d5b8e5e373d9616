using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ELVIFEN.Tools.IO
{
    public static class PathHelper
    {
        public static string AppendToFilenameBeforeExtension(string sourcefilename, string appendix)
        {
            if (string.IsNullOrEmpty(sourcefilename))
            {
                throw new ArgumentNullException("sourcefilename IsNullOrEmpty");
            }

            string path = Path.GetDirectoryName(sourcefilename);
            string oldfilename = Path.GetFileNameWithoutExtension(sourcefilename);
            string format = Path.GetExtension(sourcefilename);

            // "C:\data\run.csv" with "_f" gives "C:\data\run_f.csv".
            string newfilepath = Path.Combine(path, oldfilename + appendix + format);
            return newfilepath;
        }

        public static void EnsureDirectoriesExist(string filename)
        {
            //Create directory
            //dirty, but effective method of creating missing folders. Including server paths...
            var pathseparator = Path.DirectorySeparatorChar.ToString();
            // Splits on backslash and slash and joins with this system's separator. The last part
            // is taken as the file name, and the first part (drive, root or empty UNC prefix) is
            // never created. "C:\a\b\f.txt" creates C:\a and C:\a\b; "/tmp/a/f.txt" creates /tmp
            // and /tmp/a.
            var pathparts = filename.Split(new [] { "\\", "/" }, StringSplitOptions.None);
            var currentpath = pathparts[0];
            for (int p = 1; p < pathparts.Length -1; p++)
            {
                currentpath = currentpath + pathseparator + pathparts[p];
                if (!Directory.Exists(currentpath))
                {
                    try
                    {
                        Directory.CreateDirectory(currentpath);
                    }
                    catch (Exception e)
                    {
                        // Creation failures are swallowed, and nothing reports them to the caller.
                        var msg = e.Message;
                    }
                }
            }

        }

        public static string ChangeExtension(string filename, string newextension)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return "";
            }

            var newfilename = "";
            try
            {
                var len = filename.Length;
                var index = filename.LastIndexOf(@".");
                string path = Path.GetDirectoryName(filename);
                string oldfilename = Path.GetFileNameWithoutExtension(filename);
                // A leading dot is dropped, so ".csv" and "csv" give the same result. Only the
                // last extension is replaced.
                newextension = newextension.TrimStart('.');

                newfilename = Path.Combine(path, oldfilename + "." + newextension);
                

            }
            catch (Exception e)
            {
                // Any exception, including one from a null newextension, yields "".
                var msg = e.Message;
            }

            return newfilename;
        }

        public static bool IsValidFilename(string filename)
        {


            //contains invalid chars
            Regex containsABadCharacter = new Regex("["
               + Regex.Escape(new string(System.IO.Path.GetInvalidPathChars())) + "]");
            // Only characters from Path.GetInvalidPathChars are rejected. A null filename throws.
            if (containsABadCharacter.IsMatch(filename)) { return false; };

            return true;
        }
    }
}
