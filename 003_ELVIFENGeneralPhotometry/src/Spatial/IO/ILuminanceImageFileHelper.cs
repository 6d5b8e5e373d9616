using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace ELVIFEN.GeneralPhotometry.Spatial.IO
{
    public class ILuminanceImageFileHelper
    {
        static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static Dictionary<string, List<Type>> _registeredTypeDictionary;
        public static Dictionary<string, List<Type>> RegisteredTypeDictionary
        {
            get
            {
                if (_registeredTypeDictionary == null)
                {
                    _registeredTypeDictionary = GetRegisteredTypeDictionary();
                }
                return _registeredTypeDictionary;
            }
        }

        [Serializable]
        public class TypematchException: Exception
        {
            public TypematchException(string message="")
    :base(message) { }

            public TypematchException(string message, Exception innerException)
               : base(message, innerException) { }

            protected TypematchException(SerializationInfo serializationInfo, StreamingContext streamingContext)
               : base(serializationInfo, streamingContext) { }
            
        }


        public static Dictionary<string, List<Type>> GetRegisteredTypeDictionary()
        {
            Dictionary<string, List<Type>> thedictionary = new Dictionary<string, List<Type>>();
            try
            {
                var thistype = typeof(ILuminanceImageFile);

                foreach (var type in thistype.Assembly.GetTypes().Where(t => thistype.IsAssignableFrom(t) && !t.IsInterface))
                {
                    if (!type.IsAbstract)
                    {
                        if (Activator.CreateInstance(type) is ILuminanceImageFile instance)
                        {
                            foreach (var extension in instance.SupportedExtensions)
                            {
                                if (!thedictionary.ContainsKey(extension))
                                {
                                    thedictionary.Add(extension, new List<Type>());
                                }
                                thedictionary[extension].Add(type);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _ = e.Message;
            }
            return thedictionary;
        }

        public static List<Type> GetMatchingTypes(string extension)
        {
            if (extension.StartsWith("."))
            {
                extension = extension.Remove(0, 1);
            }
            List<Type> thelist = null;
            if (RegisteredTypeDictionary.ContainsKey(extension))
            {
                thelist = RegisteredTypeDictionary[extension];
            }
            return thelist;
        }

        public static int GetFilterIndex(string currentextension)
        {
            int idx = 0;
            int thisidx = 0;
            foreach (var key in RegisteredTypeDictionary.Keys)
            {
                if (currentextension == key)
                {
                    idx = thisidx;
                    break;
                }
                thisidx++;
            }
            return idx;
        }

        /// <summary>
        /// Formats the filter for filedialog using the named exentsions
        /// </summary>
        /// <param name="allimplemented"></param>
        /// <returns></returns>
        public static string GetFilter(bool allimplemented=true, bool includeall=false)
        {
            string thisfilter = "";
            string allfilter = "All supported formats|";
            foreach (var item in RegisteredTypeDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(thisfilter))
                {
                    thisfilter += "|";
                }
                thisfilter += "*." + item + "|*." + item;

                if (allimplemented)
                {
                    allfilter += "*." + item + ";";
                }
            }
            allfilter = allfilter.TrimEnd(new char[] { ';' });

            if (allimplemented)
            {
                thisfilter += "|"+allfilter;
            }
            if (includeall)
            {
                thisfilter += "|*.*|*.*";
            }
            return thisfilter;
        }

        public static int GetFilterCount(bool allimplemented=true, bool includeall=false)
        {
            int thiscount = 0;
            string thisfilter = "";
            string allfilter = "All supported formats|";
            foreach (var item in RegisteredTypeDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(thisfilter))
                {
                    thisfilter += "|";
                }
                thisfilter += "*." + item + "|*." + item;
                thiscount++;

                if (allimplemented)
                {
                    allfilter += "*." + item + ";";
                }
            }
            allfilter = allfilter.TrimEnd(new char[] { ';' });

            if (allimplemented)
            {
                thisfilter += "|" + allfilter;
                thiscount++;
            }
            if (includeall)
            {
                thisfilter += "|*.*|*.*";
                thiscount++;

            }
            return thiscount;
        }

        public static ILuminanceImageFile FromFile(string filename)
        {
            if (!File.Exists(filename))
            {
                return null;
            }
            ILuminanceImageFile thefile = null;
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                thefile = FromFile(filename, stream);
                stream.Close();stream.Dispose();
            }
            return thefile;            
        }

        /// <summary>
        /// Gets an intensityfile based on the filenamen and a filestream
        /// </summary>
        /// <param name="filename">full filename to check extension</param>
        /// <param name="stream">Filestream</param>
        /// <returns></returns>
        public static ILuminanceImageFile FromFile(string filename, Stream stream )
        {
            GC.Collect();
            ILuminanceImageFile thefile = null;
            try
            {
                Log.Info("IIntensityFile FromFile(" + filename + ")");
                
                var thetypes = GetMatchingTypes(Path.GetExtension(filename).ToLower());
                if (thetypes!=null && thetypes.Count > 0)
                {
                    foreach (var thetype in thetypes)
                    {
                        try
                        {
                            thefile = (ILuminanceImageFile)Activator.CreateInstance(thetype);
                            thefile.Filename = filename;
                            if (string.IsNullOrEmpty(thefile.Name))
                            {
                                thefile.Name = Path.GetFileNameWithoutExtension(filename);
                            }
                            thefile.ReadFromStream(filename, stream);
                            if (thefile.LuminanceImage != null)
                            {
                                if (string.IsNullOrEmpty(thefile.LuminanceImage.Name))
                                {
                                    thefile.LuminanceImage.Name = thefile.Name;
                                }

                            }
                            break;
                        }
                        catch(Exception e)
                        {
                            _ = e.Message;
                            stream.Position = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _ = e.Message;
            }
            return thefile;
        }

        /// <summary>
        /// Returns the whole stream as string based on the encoding
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="encoding"></param>
        /// <returns> If part of the Stream was readed already and thus Stream.Position is not at position 0</returns>
        public static string GetStreamString(Stream stream, Encoding encoding)
        {
            string allines = "";
            try
            {
                byte[] stringbytes = new byte[stream.Length];
                stream.Read(stringbytes, 0, stringbytes.Length);

                allines = encoding.GetString(stringbytes, 0, stringbytes.Length);
              

            }
            catch (Exception e)
            {
                _ = e.Message;
            }
            return allines;
        }


        /// <summary>
        /// Sets the given string to a filestream
        /// </summary>
        /// <param name="allines"></param>
        /// <param name="stream"></param>
        public static bool SetStreamString(string allines, Stream stream)
        {
            bool bOk = false;
            try
            {

                byte[] stringbytes = Encoding.UTF8.GetBytes(allines);
                stream.Write(stringbytes, 0, stringbytes.Length);
                bOk = true;

            }
            catch (Exception e)
            {
                _ = e.Message;
                bOk = false;
            }
            return bOk;
        }
    }
}
