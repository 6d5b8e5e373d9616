using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ELVIFEN.Tools.IO
{

    /// <summary>
    /// </summary>
    /// <typeparam name="T">the type containing the read-in data e.g. Waveform</typeparam>
    public abstract class DataFile<T> : IDataFile<T> where T : new()
    {
        /// <summary>
        /// the data contained by this file
        /// </summary>
        public abstract T Data { get; }
        public abstract T[] DataArray { get; set;}

        /// <summary>
        /// The supported file extensions
        /// </summary>
        public abstract List<string> SupportedExtensions { get; }

        protected DataFile()
        {

        }

        /// <summary>
        /// A dictionary containg all supported extensions as keys, plus a list of DataFiles supporting it.
        /// </summary>
        private static Dictionary<string, List<Type>> _registeredTypeDictionary;
        /// <summary>
        /// Built once per closed type T on first access and then cached, so assemblies loaded later
        /// are not picked up. Keys are lowercase extensions without the dot.
        /// </summary>
        public static Dictionary<string, List<Type>> RegisteredTypeDictionary
        {
            get
            {
                return _registeredTypeDictionary ?? (_registeredTypeDictionary = GetRegisteredTypeDictionary());
            }
        }

        public static bool SupportsExtension(string extension)
        {
            // Only the leading dot is trimmed and case is kept, so lookups need lowercase input.
            extension = extension.TrimStart('.');
            return RegisteredTypeDictionary.ContainsKey(extension) ? true : false;
        }

        /// <summary>
        /// Creates a dictionary of all supported extensions with their corresponding IDataFileInfo(DataFileAdapter for UI) items.
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, List<Type>> GetRegisteredTypeDictionary()
        {
            var registeredTypeDictionary = new Dictionary<string, List<Type>>();
            try
            {
                //used for finding implementations
                var iface = typeof(T);
                var datatype = typeof(T);
                var genericinterfacedef = typeof(IDataFile<>);
                var genericinterfacetype = genericinterfacedef.MakeGenericType(iface);

                //eg TypeOf(Wave) --> TypeOf(Waveform) because it is the type actually implementing the interface
                if (datatype.GetType().IsGenericType)
                {
                    datatype = datatype.GetGenericArguments().FirstOrDefault();
                }

                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        types = ex.Types.Where(t => t != null).ToArray();
                    }
                    var implemented =
                        types.Where(
                            t =>
                                t.GetInterfaces().Contains(genericinterfacetype) && !t.IsAbstract && t.IsClass);
                    foreach (var type in implemented)
                    {
                        // Every non-abstract class implementing IDataFile<T> is created through
                        // its parameterless constructor just to read SupportedExtensions.
                        IDataFile<T> instance;
                        try
                        {
                            instance = (IDataFile<T>)Activator.CreateInstance(type);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        foreach (var extension in instance.SupportedExtensions)
                        {
                            var ext = extension.ToLower();
                            if (!registeredTypeDictionary.ContainsKey(ext))
                            {
                                registeredTypeDictionary.Add(ext, new List<Type>());
                            }
                            // A type that lists the same extension twice is added twice.
                            registeredTypeDictionary[ext].Add(type);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception ends the scan. The partly filled dictionary is still
                // returned and cached.
                var msg = e.Message;
            }

            return registeredTypeDictionary;
        }

        public static List<string> GetSupportedDataFiles(IEnumerable<string> filenames)
        {
            var supportedfiles = new List<string>();

            foreach (var file in filenames)
            {
                // A file without an extension gives an empty key and is kept only if an empty
                // extension is registered.
                var extension = Path.GetExtension(file).TrimStart('.').ToLower();
                if (RegisteredTypeDictionary.ContainsKey(extension))
                {
                    supportedfiles.Add(file);
                }
            }

            return supportedfiles;;
        }

        /// <summary>
        /// For the given extension, return all Adapters matching the extension. A file format handler can support several file types,
        /// so one extension can have several adapters associated.
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static List<Type> GetMatchingTypes(string extension)
        {
            // Every dot is removed, not only the leading one. The registry's own list is returned,
            // so changes to it alter later lookups. Returns null if the extension is unknown.
            var ext = extension.Replace(".","").ToLower();
            List<Type> retlist = null;
            if (RegisteredTypeDictionary.ContainsKey(ext))
            {
                retlist = RegisteredTypeDictionary[ext];
            }
            return retlist;
        }



        //WPFS FileDialog requires a string filter in the form of
        //"All|*.A;*.B|A|*.A|B|*.B"
        public static string GetFilter(bool allimplemented = true, bool includeall = false)
        {
            // Keys "wav" and "csv" give "All supported
            // formats|*.wav;*.csv|*.wav|*.wav|*.csv|*.csv", in dictionary order.
            var filter = "";

            var singlefilters = "";
            var allfilters = "All supported formats|";

            foreach (var key in RegisteredTypeDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(singlefilters))
                {
                    singlefilters += "|";
                }

                singlefilters += ("*." + key + "|*." + key);//only format and extension ust be supplied

                if (allimplemented)
                {
                    allfilters += ("*." + key + ";");
                }
            }
            allfilters = allfilters.TrimEnd(';');

            if (allimplemented)
            {
                filter = allfilters + "|" + singlefilters;
            }
            else
            {
                filter = singlefilters;
            }

            if (includeall)
            {
                filter += "|*.*|*.*";
            }

            return filter;
        }



        /// <summary>
        /// Takes a filename and a readable stream of data and attempts to read source into a new instance of type T, ignores name.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static IDataFile<T> FromStream(string filename, Stream stream)
        {
            IDataFile<T> retfile = null;
            var matchinginstances = GetMatchingTypes(Path.GetExtension(filename));
            // The first registered type for the extension is used, in assembly scan order. An
            // unregistered extension yields null.
            if (matchinginstances == null)
            {
                return null;
            }
            var type = matchinginstances.FirstOrDefault();

            //because only implementations make sense at this point, the right interface can be used:
            var interfacetype = type.GetInterfaces().Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDataFile<>)).FirstOrDefault();

            if (interfacetype != null)
            {
                var datatype = interfacetype.GetGenericArguments().FirstOrDefault();
                retfile = (IDataFile<T>)Activator.CreateInstance(type);
                bool success = false;
                try
                {
                    // A false result from the reader yields null. A thrown error is rethrown as a
                    // plain Exception carrying only the message.
                    success = retfile.ReadFromStream(filename,stream);
                    if (!success)
                    {
                        retfile = null;
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
            else
            {
                retfile = null;
            }


            return retfile;
        }

        /// <summary>
        /// Returns the arrayed containing currently read data in a file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static T[] DataFromStream(string filename, Stream stream)
        {
            var datafile = FromStream(filename, stream);
            if (datafile == null)
            {
                return null;
            }

            return datafile.DataArray;
        }

        /// <summary>
        /// Returns the single data item contained in a file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static T SingleDataFromStream(string filename, Stream stream)
        {
            var datafile = FromStream(filename, stream);
            if (datafile == null)
            {
                return default(T);
            }

            return datafile.Data;
        }

        /// <summary>
        /// Reads a datafile from a stream
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public virtual bool ReadFromStream(string filename, Stream stream)
        {
            // The base implementation reports failure, so types found by the scan must override it
            // or FromStream returns null.
            var success = false;

            return success;
        }

        /// <summary>
        /// Save as ..., not fully implemented
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="filestream"></param>
        /// <returns></returns>
        public virtual bool Save(string filename, Stream filestream)
        {
            var success = false;



            return success;
        }
    }


    /// <summary>
    /// Not inherited, and allowed at most once per target.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    public class DataFileAttribute : Attribute
    {
        private Type _typetowrite;
        public Type TypeToWrite
        {
            get { return _typetowrite; }
            set { _typetowrite = value; }
        }

        // This is a positional argument
        public DataFileAttribute(Type typetowrite)
        {
            TypeToWrite = typetowrite;
        }
    }
}
