/*
 * Contract for an intensity file format. It lists supported extensions and states whether absolute
 * or relative intensities are possible. It reads or writes a file given a filename and stream,
 * accepts an IntensityDistribution to export, and can render itself as a string. Implementations
 * must also be cloneable.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ELVIFEN.GeneralPhotometry.IO
{
    // see https://stackoverflow.com/questions/10355901/c-sharp-file-reader-as-interface for using stream insted of filenames
    public interface IIntensityFile: ICloneable
    {
        #region properties

        List<string> SupportedExtensions { get; }

        string Name { get; set; }
        string Filename { get; set; }

        bool SupportsAbsoluteIntensities { get; }
        bool SupportsRelativeIntensities { get; }

        IntensityDistribution IntensityDistribution { get; }

        #endregion

        #region methods

        bool ReadFile(string filename, Stream stream);
        bool SetIntensityDistribution(IntensityDistribution lid);
        bool WriteFile(string filename, Stream stream);
        string WriteString();
        #endregion
    }
}
