/*
 * Base for IES photometry files. Reading decodes a stream as ANSI text, normalises line ends,
 * picks the format from the first line and hands the text to the IES1995 or IES2002 parser.
 * Writing encodes a subclass's WriteString output. The distribution can only be replaced through
 * SetIntensityDistribution, whose setter keeps LV, A-alpha and B-beta grids as they are and
 * converts C-gamma grids to LV. The extension list is shared by all instances and is what the file
 * helper uses to route "ies" files to the concrete subclasses.
 */
using log4net;
using ELVIFEN.GeneralPhotometry.IO;
using ELVIFEN.Tools.Data;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
	public abstract class IES : IIntensityFile, ICloneable
	{
		#region Logging
		private static readonly log4net.ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

		private static List<string> _supportedExtensions = new List<string>() {"ies"};
		public List<string> SupportedExtensions
		{
			get
			{
				return _supportedExtensions;
			}
		}

		public bool SupportsAbsoluteIntensities
		{
			get { return true; }
		}

		public bool SupportsRelativeIntensities
		{
			get { return false; }
		}

		public static string[] iesdelimiters = new string[] { ";", " ", "\r", "\n", "\t" };
		public static string[] ieslinedelimiters = new string[] { "\r\n" };

		public abstract string IdentifierLine { get; }

		/// <summary>
		/// Ballast factor, the first value of the electrical parameters line.
		/// </summary>
		public double BallastFactor { get; set; } = 1;

		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		private string _filename;
		public string Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				_filename = value;
			}
		}

		private IntensityDistribution _intensityDistribution;
		public IntensityDistribution IntensityDistribution
		{
			get
			{
				return _intensityDistribution;
			}
			private set
			{
				// A distribution in any other coordinate system is ignored and the previous one
				// stays in place; null clears it.
				if (_intensityDistribution != value)
				{
					if (value != null)
					{
						if (value.CoordinateSystem is LVSystem)
						{
							_intensityDistribution = value;
						}
						else if (value.CoordinateSystem is AAlphaSystem)
						{
							_intensityDistribution = value;
						}
						else if (value.CoordinateSystem is BBetaSystem)
						{
							_intensityDistribution = value;
						}
						else if (value.CoordinateSystem is CGammaSystem)
						{
							_intensityDistribution = value.ConvertTo(new LVSystem(), true);
						}
					}
					else
					{
						_intensityDistribution = null;
					}
				}
			}
		}

		/// <summary>
		/// Returns true unless assigning throws, for instance during the C-gamma conversion; the
		/// error is logged and the earlier distribution kept.
		/// </summary>
		public bool SetIntensityDistribution(IntensityDistribution lid)
		{
			bool ok = false;
			try
			{
				IntensityDistribution = lid;
				ok = true;
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message + System.Environment.NewLine + ex.StackTrace, ex);
				ok = false;
			}
			return ok;
		}

		#region IO

		/// <summary>
		/// Returns an empty string when decoding fails instead of throwing.
		/// </summary>
		public string ReadStrings(Stream stream)
		{
			string fileString = "";
			try
			{
				fileString = IIntensityFileHelper.GetStreamString(stream, EncodingHelper.ANSIEncoding);
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				fileString = "";
			}
			return fileString;
		}

		/// <summary>
		/// Rewinds the stream first, so any earlier read position is ignored. Every failure,
		/// including the TypematchException from ReadString, yields false.
		/// </summary>
		public bool ReadFile(string filename, Stream stream)
		{
			bool ok = false;
			try
			{
				stream.Position = 0;
				string aline = ReadStrings(stream);
				ok = ReadString(filename, aline);
				Filename = filename;
				Name = Path.GetFileNameWithoutExtension(filename);
				GC.Collect();
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				ok = false;
			}
			return ok;
		}

		public bool ReadString(string filename, string allines)
		{
			bool ok = false;
			try
			{
				// Line ends are brought to CRLF first, which the parsers split on, so LF and CR
				// files read as well.
				allines = allines.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
				// The version is everything before the first CRLF. Text with no line break makes
				// Substring throw, which ends as a TypematchException. An empty first line is read
				// as the 2002 format.
				string version = allines.Substring(0, allines.IndexOf(ieslinedelimiters[0]));
				if (string.IsNullOrEmpty(version))
				{
					version = "IESNA:LM-63-2002";
				}
				// A version whose subclass does not match this instance, or an unknown version,
				// returns false but still records the filename.
				switch (version)
				{
					case "IESNA:LM-63-1995":
						if (this is IES1995)
						{
							ok = ((IES1995)this).ReadString(allines);
						}
						else
						{
							ok = false;
						}
						break;
					case "IESNA:LM-63-2002":
						if (this is IES2002)
						{
							ok = ((IES2002)this).ReadString(allines);
						}
						else
						{
							ok = false;
						}
						break;
					default:
						break;
				}
				Filename = filename;
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				throw new IIntensityFileHelper.TypematchException();
			}
			return ok;
		}

		public bool WriteFile(string filename, Stream stream)
		{
			bool ok = false;
			try
			{
				string allines = WriteString();
				// Empty output writes nothing and returns false; otherwise the text goes to the
				// stream as UTF-8 bytes at its current position.
				if (!string.IsNullOrEmpty(allines))
				{
					ok = IIntensityFileHelper.SetStreamString(allines, stream);
				}
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				ok = false;
			}
			return ok;
		}

		public abstract string WriteString();
		public abstract object Clone();
		#endregion

		public const string tiltsequence = "TILT=";
		public const string tiltnone = "TILT=NONE";
		public const string tiltinclude = "TILT=INCLUDE";

		public const int maxkeywordlinelength = 82;
		public const int maxotherlinelength = 132;
	}
}
