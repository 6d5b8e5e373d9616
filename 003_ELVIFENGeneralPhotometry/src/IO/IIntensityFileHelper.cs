/*
 * Finds every concrete IIntensityFile type in the assembly and indexes it by the extensions it
 * reports. That index is used both to build file-dialog filter strings and to open files: FromFile
 * tries each type registered for a file's extension until one reads it. The index is built on
 * first access of RegisteredTypeDictionary and cached in a static field for later calls.
 * GetStreamString and SetStreamString turn whole streams into text and text into UTF-8 bytes for
 * the readers and writers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using ELVIFEN.GeneralPhotometry.IO;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra;

namespace ELVIFEN.GeneralPhotometry.IO
{
	public class IIntensityFileHelper
    {

        /// <summary>
        /// Thrown by IES.ReadString in place of any error it hits while parsing.
        /// </summary>
        [Serializable]
        public class TypematchException : Exception
        {
            public TypematchException(string message = "") : base(message) { }
            
			public TypematchException(string message, Exception innerException) : base(message, innerException) { }
		}
        #region Logging
        private static readonly log4net.ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        private static Dictionary<string, List<Type>> _registeredTypeDictionary;
        public static Dictionary<string, List<Type>> RegisteredTypeDictionary
        {
            get
            {
                // Built on the first read and reused afterwards; a partial result from a scan that
                // threw is cached just the same.
                if (_registeredTypeDictionary == null)
                {
                    _registeredTypeDictionary = GetRegisteredTypeDictionary();
                }
                return _registeredTypeDictionary;
            }
        }
        
		public static Dictionary<string, List<Type>> GetRegisteredTypeDictionary()
        {
            Dictionary<string, List<Type>> dictionary = new Dictionary<string, List<Type>>();
            try
            {
                Type thistype = typeof(IIntensityFile);
                // Each concrete type is created with its parameterless constructor only to read
                // SupportedExtensions. A type that cannot be created ends the scan through the
                // catch, leaving only the entries added so far.
                foreach (Type type in thistype.Assembly.GetTypes().Where((t) => { return thistype.IsAssignableFrom(t) && !t.IsInterface; }))
                {
                    if (!type.IsAbstract)
                    {
                        foreach (string extension in ((IIntensityFile)Activator.CreateInstance(type)).SupportedExtensions)
                        {
                            // One extension may map to several types, kept in scan order; FromFile
                            // tries them in that order.
                            if (!dictionary.ContainsKey(extension))
                            {
                                dictionary.Add(extension, new List<Type>());
                            }
                            dictionary[extension].Add(type);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return dictionary;
        }

        public static List<Type> GetMatchingTypes(string extension)
        {
            // A single leading dot is dropped, so ".krs" and "krs" match alike. Keys are compared
            // case-sensitively, and an unknown extension gives null rather than an empty list.
            if (extension.StartsWith("."))
            {
                extension = extension.Remove(0, 1);
            }

            List<Type> result = null;
            if (RegisteredTypeDictionary.ContainsKey(extension))
            {
                result = RegisteredTypeDictionary[extension];
            }

            return result;
        }

        /// <summary>
        /// Returns the zero-based position of the extension among the keys as the dictionary
        /// enumerates them. The extension must be given without a dot, and an unknown one gives 0,
        /// the same as the first key.
        /// </summary>
        public static int GetFilterIndex(string currentextension)
        {
            int currentindex = 0;
            int tempcounter = 0;
            foreach (string key in RegisteredTypeDictionary.Keys)
            {
                if (currentextension == key)
                {
                    currentindex = tempcounter;
                }
                tempcounter++;
            }
            return currentindex;
        }
        /// <summary>
        /// Each key gives one pattern|pattern pair. With keys ies and krs and the defaults, the
        /// result is "*.ies|*.ies|*.krs|*.krs|All supported formats|*.ies;*.krs", and includeall
        /// appends "|*.*|*.*".
        /// </summary>
        public static string GetFilter(bool allimplemented = true, bool includeall = false)
        {
            string filter = "";
            string extensionfilter = "All supported formats|";
            foreach (string key in RegisteredTypeDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    filter += "|";
                }
                filter += "*." + key + "|" + "*." + key;
                if (allimplemented)
                {
                    extensionfilter += "*." + key + ";";
                }
            }

            extensionfilter = extensionfilter.TrimEnd(';');
            if (allimplemented)
            {
                filter += "|" + extensionfilter;
            }
            if (includeall)
            {
                filter += "|" + "*.*|*.*";
            }
            return filter;
        }

        /// <summary>
        /// Counts the pairs GetFilter produces for the same flags and adds one: two keys with the
        /// defaults give 2 plus 1 for the combined entry, returned as 4.
        /// </summary>
        public static int GetFilterCount(bool allimplemented = true, bool includeall = false)
        {
            int counter = 0;
            string filter = "";
            string extensionfilter = "All supported formats|";
            foreach (string key in RegisteredTypeDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    filter += "|";
                }
                filter += "*." + key + "|" + "*." + key;
                counter++;
                if (allimplemented)
                {
                    extensionfilter += "*." + key + ";";
                }
            }

            extensionfilter = extensionfilter.TrimEnd(';');
            if (allimplemented)
            {
                filter += "|" + extensionfilter;
                counter++;
            }
            if (includeall)
            {
                filter += "|" + "*.*|*.*";
                counter++;
            }
            return counter + 1;
        }



        #region FromFile
        public static IIntensityFile FromFile(string filename)
        {
            // A missing file yields null without opening anything; otherwise the file is opened
            // read-only and closed again once the read is done.
            if (!File.Exists(filename))
            {
                return null;
            }

            IIntensityFile iif = null;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                iif = FromFile(filename, fs);
                fs.Close();
                fs.Dispose();
            }
            return iif;
        }

        public static IIntensityFile FromFile(string filename, Stream stream)
        {
            IIntensityFile iif = null;
            try
            {
                Log.Info("IIntensityFile FromFile(" + filename+ ")");

                // The extension is lowercased before lookup, so "LAMP.IES" reaches the "ies"
                // types.
                List<Type> types = GetMatchingTypes(Path.GetExtension(filename).ToLower());
                if (types!=null && types.Count>0)
                {
                    foreach (Type type in types)
                    {
                        try
                        {
                            iif = (IIntensityFile)Activator.CreateInstance(type);
                            iif.Filename = filename;
							// The name defaults to the file name without extension, so a file read
							// from "a.krs" is named "a" unless the reader sets another.
							if (string.IsNullOrEmpty(iif.Name))
							{
								iif.Name = Path.GetFileNameWithoutExtension(filename);
							}
							// The first type whose ReadFile succeeds wins and ends the loop. On
							// failure the result is reset to null, so null is returned when no
							// type reads the file.
							if (!iif.ReadFile(filename, stream))
                            {
                                iif = null;
                            }
                            else
                            {
                                if (iif.IntensityDistribution != null && string.IsNullOrEmpty(iif.IntensityDistribution.Name))
                                {
                                    iif.IntensityDistribution.Name = iif.Name;
                                }
                                break;
                            }
                        }
                        catch (Exception exclass)
                        {
                            string message = exclass.Message;
                            // After a reader throws, the stream is rewound so the next type starts
                            // from the beginning.
                            stream.Position = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return iif;
        }
        #endregion

        public static string GetStreamString(Stream stream, System.Text.Encoding encoding)
        {
            string fileString = "";
            try
            {
                // Reads from the current position into a buffer sized to the whole stream length,
                // so the stream must support Length; any failure returns an empty string.
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                fileString = encoding.GetString(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return fileString;
        }

        public static bool SetStreamString(string allines, Stream stream)
        {
            bool ok = false;
            try
            {
                // Encoding.UTF8.GetBytes adds no byte-order mark; the bytes go at the stream's
                // current position and the stream is left open.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(allines);
                stream.Write(bytes, 0, bytes.Length);
                ok = true;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                ok = false;
            }
            return ok;
        }
    }
}
