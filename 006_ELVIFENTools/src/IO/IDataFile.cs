using System.Collections.Generic;
using System.IO;

namespace ELVIFEN.Tools.IO {
    /// <summary>
    /// Implements read capabilities from a file.
    /// </summary>
    public interface IDataFile<T> {
        /// <summary>
        /// Gets a list of all supported file extensions.
        /// </summary>
        List<string> SupportedExtensions { get; }


        /// <summary>
        /// Gets the data wrapped in this object.
        /// </summary>
        T Data { get; }

        /// <summary>
        /// Gets an array containing the data wrapped in this object.
        /// </summary>
        T[] DataArray { get; }

        /// <summary>
        /// Saves a tabular data set to the specified location.
        /// </summary>
        /// <param name="filename">Path to the file..</param>
        /// <param name="filestream">Stream of the file to write.</param>
        /// <returns>
        /// True if success, otherwise false.
        /// </returns>
        bool Save(string filename, Stream filestream);

        /// <summary>
        /// Loads data from the stream. As in Save, the file name is passed alongside the stream.
        /// </summary>
        bool ReadFromStream(string filename, Stream stream);
    }
}
