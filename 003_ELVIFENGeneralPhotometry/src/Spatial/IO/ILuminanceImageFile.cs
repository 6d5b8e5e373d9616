using System;
using System.Collections.Generic;
using System.IO;
using ELVIFEN.GeneralPhotometry.Spatial.Metadata;

namespace ELVIFEN.GeneralPhotometry.Spatial.IO
{
    /// <summary>
    /// Defines the contract for numerical luminance image file.
    /// </summary>
    public interface ILuminanceImageFile : IDisposable
    {
        /// <summary>
        /// Name and Filename are two separate settable properties, so setting one leaves the other
        /// as it was.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// ReadFromStream uses its filename for processing only and does not keep it in the
        /// resulting LuminanceImage.
        /// </summary>
        string Filename { get; set; }

        /// <summary>
        /// List of extensions supported.
        /// For example: HDR, AH2
        /// </summary>
        List<string> SupportedExtensions { get; }

        /// <summary>
        /// Luminance image data.
        /// </summary>
        LuminanceImage LuminanceImage { get; set; }

        /// <summary>
        /// Read an image and copy the content to a byte[] object.
        /// </summary>
        /// <param name="filename">path and filename of the source file</param>
        /// <param name="bytes">destination object</param>
        /// <returns>True if the opration succeded</returns>
        bool ReadBytes(string filename, byte[] bytes);

        /// <summary>
        /// Read the HDR file with any format (cf supported list).
        /// </summary>
        /// <param name="filename">Name of the file. Used for processing but not as regards of the resulting LuminanceImage</param>
        /// <param name="stream">Any readable stream</param>
        /// <returns>True if the opration succeded</returns>
        bool ReadFromStream(string filename, Stream stream);

        /// <summary>
        /// Write an HDR picture and all its metadata from an HDRFilm object to a file
        /// </summary>
        /// <param name="filename">HDR pic filename</param>
        /// <param name="stream">output stream</param>
        /// <remarks>The destination format is choosen from the extension of filename</remarks>
        /// <returns>True if the opration succeded</returns>
        bool WriteFile(string filename, Stream stream);
    }
}
