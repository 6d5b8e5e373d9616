using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.IO;

using ELVIFEN.GeneralPhotometry.Standards;
using log4net;


namespace ELVIFEN.GeneralPhotometry.IO
{
	/// <summary>
	/// Packaging for Eulumdat-Data
	/// </summary>
	public class Eulumdat : IIntensityFile, ICloneable, ILuminaireMeasurement, ILuminaire, IGeometry, IHaveLampData, IDirectRatios
    {
        const int i_string_length = 2;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string[] ldtsplitter = new string[] { "\r\n", "\r", "\n" };
        /// <summary>
        /// File name
        /// </summary>
        private string _filename;
        public List<string> SupportedExtensions
        {
            get
            {
                return _supportedExtensions;
            }
        }
        private static List<string> _supportedExtensions = new List<string> {"ldt","eld" };
        
        public bool SupportsAbsoluteIntensities { get { return true; } }
        public bool SupportsRelativeIntensities { get { return true; } }

        /// <summary>
        /// )bernimmt die PropertyInfos aus dem Objekt, bei denen ein EulumdatItemAttribute enthalten ist
        /// </summary>
        /// <returns></returns>
        public static Dictionary<EulumdatItem, PropertyInfo> GetPropertyAttributes()
        {
            //uebernimmt die PropertyInfos aus dem Objekt, bei denen ein EulumdatItemAttribute enthalten ist
            PropertyInfo[] p = typeof(Eulumdat).GetProperties();
            
            //erstellt die Liste der PropertyInfo ergaenzt um die zugehoerige EulumdatItemNumber
            List<PropertyInfo>[] lpim = new List<PropertyInfo>[p.Count()];
            // The array is indexed by ItemNumber and sized by the property count, so every item
            // number must be smaller than the number of public properties.
            for (int i = 0; i < p.Count(); i++)
            {
                PropertyInfo pi = p.ElementAt(i);
                foreach (object attr in pi.GetCustomAttributes(typeof(EulumdatItemAttribute), false))
                {
                    //ermittle das EulumdatItem
                    EulumdatItem eui = ((EulumdatItemAttribute)attr).Item;
                    if (lpim[eui.ItemNumber] == null)
                    {
                        lpim[eui.ItemNumber] = new List<PropertyInfo>();
                    }
                    lpim[eui.ItemNumber].Add(pi);
                }
            }

            Dictionary<EulumdatItem, PropertyInfo> lrc = new Dictionary<EulumdatItem, PropertyInfo>();
            foreach (List<PropertyInfo> lpi in lpim)
            {
                //durchlaufe die gefundenen Properties
                if (lpi != null && lpi.Count > 0)
                {
                    foreach (PropertyInfo pi in lpi)
                    {
                        EulumdatItem ei = ((EulumdatItemAttribute)pi.GetCustomAttributes(typeof(EulumdatItemAttribute), false).First()).Item;
                        // When two properties carry the same item, only the first one found is
                        // written.
                        if (!lrc.ContainsKey(ei))
                        {
                            lrc.Add(ei, pi);
                        }
                    }
                }
            }

            return lrc;
        }

        /// <summary>
        /// Einlesen der Datei
        /// </summary>
        /// <param name="filename"></param>
        public bool ReadFile(String filename, Stream stream)
        {
            string allines = "";
            // Disposing the reader also closes the stream that was passed in.
            using (StreamReader sr = new StreamReader(stream))
            {
                allines = sr.ReadToEnd();
            }
            // An empty stream is reported as a failed read without parsing.
            if (!string.IsNullOrEmpty(allines))
            {
                return ReadString(filename, allines);
            }
            else
            {
                return false;
            }
        }
        
        public bool ReadString(string filename, string allines)
        {
            bool erg = false;
            try
            {
                //lese die Zeilen der Datei in eine Liste ein:
                List<string> lines = allines.Split(ldtsplitter, System.StringSplitOptions.None).ToList();
                //remove empty last lines at the end
                char[] charsToTrim = {'"',' '};
                char[] charsToTrim2 = { '"' };
                //remove lastemptylines
                int lastemptylines = 0;
                // Trailing empty lines from the split are counted and removed. An all-empty input
                // runs the index below zero, and the catch then returns false.
                while (string.IsNullOrEmpty(lines[lines.Count - 1 - lastemptylines])) { lastemptylines++; }
                lines.RemoveRange(lines.Count - lastemptylines, lastemptylines);
                CultureInfo culture = CultureInfo.InvariantCulture;


                //Zeile 01
                this.Company = lines[0];
                //Zeile 02
                this.LightSourceType = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[1].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d{1,1}");
                //Zeile 03
                this.Symmetry = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[2].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d{1,1}");
                //Zeile 04
                this.Mc = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[3].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d{1,4}");
                //Zeile 05
                this.Dc = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[4].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d*[,.]*\\d*");
                //Zeile 06
                this.Ng = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[5].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d{1,4}");
                //Zeile 07
                this.Dg = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[6].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d*[,.]*\\d*");
                //Zeile 08
                this.MeasurementProtocolNumber = lines[7].TrimStart(charsToTrim2).TrimEnd(charsToTrim2);
                //Zeile 09
                this.LuminaireName = lines[8].TrimStart(charsToTrim2).TrimEnd(charsToTrim2);
                //Zeile 10
                this.LuminaireNumber = lines[9].TrimStart(charsToTrim2).TrimEnd(charsToTrim2);
                //Zeile 11: the file name item; Filename keeps the path of the file read
                this.Filename = filename;
                //Zeile 12
                this.UserDate = lines[11];
                //Zeile 13
                this.LengthDiameter = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[12].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 14
                this.Width = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[13].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 15
                this.Height = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[14].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 16
                this.LengthDiameter_Lum = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[15].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 17
                this.Width_Lum = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[16].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 18
                this.Height_LumC0 = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[17].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 19
                this.Height_LumC90 = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[18].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 20
                this.Height_LumC180 = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[19].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 21
                this.Height_LumC270 = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[20].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));
                //Zeile 22
                this.DownwardFluxFraction = ELVIFEN.Tools.Data.Parsing.FindParse<decimal>(lines[21].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d*[,.]*\\d*", culture);
                //Zeile 23
                this.LightOutputRatio = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[22].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d*[,.]*\\d*", culture);
                //Zeile 24
                this.ConversionFactor = ELVIFEN.Tools.Data.Parsing.FindParse<decimal>(lines[23].TrimStart(charsToTrim2).TrimEnd(charsToTrim2), "\\d*[,.]*\\d*", culture);
                //Zeile 25
                this.Tilt = ELVIFEN.Tools.Data.Parsing.FindParse<decimal>(lines[24].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));

                //Zeilenzaehler
                int zeilenzaehler = 25;

                //Zeile 26
                int lampdataSetCount = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[zeilenzaehler].TrimStart(charsToTrim2).TrimEnd(charsToTrim2));

                // A lamp set count of 0 or less still reads one set, matching the floor that the n
                // setter applies.
                this.n = Math.Max(lampdataSetCount, 1);

                Lampdata = EulumdatLampData.FindParse(lines, zeilenzaehler + 1, this.n, culture);

                //Zeile 33
                DirectRatios = new double[10];
                // Each lamp set takes six lines, so the direct ratios start after 6*n lines. With
                // n = 1 this is index 25 + 6 + 1 = 32, the 33rd line of the file.
                int directRatiosLine = zeilenzaehler + 6 * this.n + 1;
                this.DirectRatios = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines, directRatiosLine, 10, "\\d*[,.]*\\d*", culture, false);

                //Mc und Ng auslesen
                int mCount = directRatiosLine + this.DirectRatios.Length;
                this.AnglesC = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines, mCount, this.Mc, "\\d*[,.]*\\d*", culture, false);

                // The gamma angles follow all Mc C angles. Mc is the full count over 360 degrees,
                // even when the symmetry stores fewer planes.
                int nCount = mCount + this.Mc;
                this.AnglesG = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines, nCount, this.Ng, "\\d*[,.]*\\d*", culture, false);

                //Bereich der gespeicherten C-Ebenen je nach Symmetrie
                switch (this.Symmetry)
                {
                    case 0:
                        this.Mc1 = 1;
                        this.Mc2 = this.Mc;
                        break;
                    case 1:
                        this.Mc1 = 1;
                        this.Mc2 = 1;
                        break;
                    case 2:
                        this.Mc1 = 1;
                        this.Mc2 = this.Mc / 2 + 1;
                        break;
                    case 3:
                        this.Mc1 = 3 * this.Mc / 4 + 1;
                        this.Mc2 = this.Mc1 + this.Mc / 2;
                        break;
                    case 4:
                        this.Mc1 = 1;
                        this.Mc2 = this.Mc / 4 + 1;
                        break;
                }
                // This is the number of values expected in the intensity block, for example (7 - 1
                // + 1) * 19 = 133 for symmetry 4, Mc = 24 and Ng = 19.
                this.IntensityCount = (this.Mc2 - this.Mc1 + 1) * this.Ng;

                //Beginn der Intensitaeten
                int zeilennummer_intensitaetenbeginn = nCount + this.Ng + 0;
                //Leere Zeilen am Ende nicht mitzaehlen
                int verfzeilenzahl = (lines.Count - zeilennummer_intensitaetenbeginn);
                // The count stops shrinking at the last non-empty line, so only trailing empty
                // lines are excluded.
                for (int i = lines.Count - 1; string.IsNullOrEmpty(lines[i]); i--)
                {
                    verfzeilenzahl--;
                }

                // The file intensities are per 1000 lm. The summed lamp flux of all sets gives the
                // scale, for example 1200 + 800 = 2000 lm.
                double totalflux = 0;
                for (int i = 0; i < this.Lampdata.Length; i++)
                {
                    double flux = this.Lampdata[i].TotalLampFlux;
                    totalflux += flux;
                }
                //stelle die Variable fuer die Intensitaeten zusammen
                double[] inta = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines, zeilennummer_intensitaetenbeginn, verfzeilenzahl, "\\d*[,.]*\\d*", culture, true);
                this.Intensities = inta;


                // The flat intensity list is reshaped using Ng as the length of one C-plane.
                double[,] e2D = ELVIFEN.Tools.Data.Arrays.Expand(this._intensities, this.Ng);
                // Only symmetry 3 mirrors the array before the angle list is built from the full C
                // angles.
                if (this.Symmetry == 3)
                {
                    e2D = ELVIFEN.Tools.Data.Arrays.Mirror(e2D, 0);
                }

                CircularAngleList lrc = CircularAngleList.FromFullAngleList(this.AnglesC, (Symmetries)this.Symmetry);

                AngleList lrc2 = new AngleList(this.AnglesG);
                
                // The relative distribution is built at 1000 lm and then scaled to the total lamp
                // flux. This matches the file convention of candela per 1000 lumens.
                ScaledIntensityDistribution scaledIntensityDistribution = new ScaledIntensityDistribution(new RelativeIntensityDistribution(new CGammaSystem(), lrc, lrc2, e2D, 1000), totalflux);
                this.IntensityDistribution = scaledIntensityDistribution;
                erg = true;
            }
            catch (Exception ex)
            {
                var x = ex.Message;

                erg = false;
            }
           return erg;
        }

        public bool WriteFile(String filename, System.IO.Stream stream)
        {
            bool erg = false;
            try
            {
                string s = this.WriteString();
                if (!string.IsNullOrEmpty(s))
                {
                    erg = IIntensityFileHelper.SetStreamString(s, stream);
                }
            }
            catch (Exception ex)
            {
                var x = ex.Message;

                erg = false;
            }
            return erg;
        }

        public string WriteString()
        {
            string erg = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                IEnumerable<string> lines = this.WriteLines();
                for (int i1 = 0; i1 < lines.Count(); i1++)
                {
                    sb.AppendLine(lines.ElementAt(i1));
                }

                erg = sb.ToString();
            }
            catch (Exception ex)
            {
                var x = ex.Message;
                erg = "";
            }
            return erg;
        }

        /// <summary>
        /// WertAufnahme fuer eine LDT-Datei
        /// horcht auf bestimmte WertAttribute und verarbeitet sie entsprechend der Nummer
        /// </summary>
        public IEnumerable<string> WriteLines()
        {
            List<string> erg = new List<string>();
            try
            {

                // Lines are emitted in item order. Each value fills the file lines it occupies, so
                // the position of every line depends on all earlier items.
                foreach (KeyValuePair<EulumdatItem, PropertyInfo> kv in GetPropertyAttributes())
                {
                    try
                    {
                        object x = kv.Value.GetValue(this, null);

                        if (x != null)
                        {

                            string s = this.GetEulumdatString(kv.Key, x);

                            // Truncation to the item's maximum width applies only to single-line
                            // values. Filename is always written in full.
                            if (kv.Key.MaxCharacters > 0 && !s.Contains(Environment.NewLine))
                            {
                                int l = Math.Min(s.Length, kv.Key.MaxCharacters);
                                if (kv.Value.Name != "Filename")
                                {
                                    s = s.Substring(0, l);
                                }
                            }
                            // Multi-line values such as angle and intensity lists are split so
                            // that each number becomes its own list entry.
                            if (s.Contains("\r\n"))
                            {
                                erg.AddRange(s.Split(new string[] { "\r\n" }, StringSplitOptions.None));
                            }
                            else
                            {
                                erg.Add(s);
                            }
                        }
                        else
                        {
                            // A null value still produces an empty line, keeping the following
                            // items at their expected line positions.
                            erg.Add("");
                        }


                    }
                    catch (Exception iex)
                    {
                        var y = iex.Message;
                    }

                }
            }
            catch (Exception ex)
            {
                var x = ex.Message;
            }
            return erg;
        }

        private string GetEulumdatString(EulumdatItem euitem, object wert, int decimalplaces = 0)
        {


            string s = "";
            try
            {
                String htypename = wert.GetType().ToString();
                if (htypename != null)
                {
                    switch (htypename)
                    {
                        case "System.Double":
                            // Invariant culture keeps a dot as the decimal separator regardless of
                            // machine settings.
                            s = ELVIFEN.Tools.Math.Rounding.Round((double)wert, euitem.Digits).ToString(CultureInfo.InvariantCulture);
                            break;

                        case "System.String":
                            s = (String)wert;
                            break;

                        case "System.Int32":
                            s = wert.ToString();
                            break;

                        case "System.Decimal":
                            s = ELVIFEN.Tools.Math.Rounding.Round((double)((decimal)wert), euitem.Digits).ToString(CultureInfo.InvariantCulture);
                            break;

                        case "System.Decimal[]":
                            decimal[] wertdecarry = (decimal[])wert;
                            StringBuilder sbschleife = new StringBuilder();
                            for (int i1 = 0; i1 < wertdecarry.Length; i1++)
                            {
                                string wertdecarryi1 = ELVIFEN.Tools.Math.Rounding.Round((double)wertdecarry[i1], euitem.Digits).ToString(CultureInfo.InvariantCulture);
                                sbschleife.AppendLine(wertdecarryi1);
                            }
                            s = sbschleife.ToString();
                            break;

                        case "System.Double[]":

                            double[] wertdlarry = (double[])wert;
                            StringBuilder sb = new StringBuilder();

                            for (int i1 = 0; i1 < wertdlarry.Length; i1++)
                            {
                                string wertdlarryi1 = ELVIFEN.Tools.Math.Rounding.Round(wertdlarry[i1], euitem.Digits).ToString(CultureInfo.InvariantCulture);

                                sb.Append(wertdlarryi1);
                                // No newline is added after the last element, so splitting yields
                                // exactly one line per value.
                                if (i1 < wertdlarry.Length - 1)
                                {
                                    sb.AppendLine();
                                }
                            }
                            s += sb.ToString();
                            break;
                        case "ELVIFEN.GeneralPhotometry.IO.LampData[]":
                            LampData[] ldarr = (LampData[])wert;
                            for (int i1 = 0; i1 < ldarr.Length; i1++)
                            {
                                // Both distribution kinds write the lamp count as stored. Only a
                                // missing or other distribution writes -1.
                                if (this.IntensityDistribution is RelativeIntensityDistribution)
                                {
                                    s += ldarr[i1].LampCount + Environment.NewLine;
                                }
                                else if (this.IntensityDistribution is ScaledIntensityDistribution)
                                {
                                    s += ldarr[i1].LampCount + Environment.NewLine ;
                                }
                                else
                                {
                                    s += -1 + Environment.NewLine;
                                }

                                s += ldarr[i1].LampType + Environment.NewLine;
                                // Lamp flux is always written with two decimals. The other lamp
                                // values use decimalplaces, which defaults to 0.
                                s += ldarr[i1].TotalLampFlux.ToString("f2", CultureInfo.InvariantCulture) + Environment.NewLine;
                                s += ldarr[i1].LightColor.ToString("f" + decimalplaces.ToString(), CultureInfo.InvariantCulture) + Environment.NewLine;
                                s += ldarr[i1].ColorRendering.ToString("f" + decimalplaces.ToString(), CultureInfo.InvariantCulture) + Environment.NewLine;
                                s += ldarr[i1].RealPower.ToString("f" + decimalplaces.ToString(), CultureInfo.InvariantCulture) + Environment.NewLine;
                            }
                            break;
                        default:
                            s = wert.ToString();
                            break;
                    }
                }


                // Trailing newline characters are removed so that a list does not add an empty
                // line at the end.
                s = s.TrimEnd(Environment.NewLine.ToCharArray());
            }
            catch (Exception ex)
            {
                var x = ex.Message;
            }
            return s;
        }

        public String Name
        {
            get
            {
                // The name is taken lazily from the file name without its extension, and only
                // while no name has been set.
                if (string.IsNullOrEmpty(_name) && !String.IsNullOrEmpty(Filename))
                {
                    this._name = Path.GetFileNameWithoutExtension(Filename);
                }
                return this._name;
            }
            set
            {
                _name = value;
            }
        }
        private string _name = "";
        public String ObjectName
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
        public String ObjectNumber
        {
            get { return this.LuminaireNumber; }
            set { this.LuminaireNumber = value; }
        }
        #region convenience methods
        /// <summary>
        /// Dateiname
        /// </summary>
        [EulumdatItemAttribute(11, "File name", 8)]
        public String Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        /// <summary>
        /// Companyname
        /// </summary>
        [EulumdatItemAttribute(01, "Company identification/data bank/version/format identification max.", 78)]
        public String Company
        {
            get { return _company; }
            set { _company = value; }
        }
        private string _company;

        /// <summary>
        /// Luminairename
        /// </summary>
        [EulumdatItemAttribute(09, "Luminaire name", 78)]
        public String LuminaireName
        {
            get { return _luminairename; }
            set { this._luminairename = value; }
        }
        private string _luminairename;

        /// <summary>
        /// Luminairenumber
        /// </summary>
        [EulumdatItemAttribute(10, "Luminaire number", 78)]
        public String LuminaireNumber
        {
            get { return _luminairenumber; }
            set { this._luminairenumber = value; }
        }
        private string _luminairenumber;

        public string ProgramDescription
        {
            get { return _programDescription; }
            set { this._programDescription = value; }
        }
        private string _programDescription;

        public string Comments
        {
            get { return _comments; }
            set { this._comments = value; }
        }
        private string _comments;

        public double TestDistance
        {
            get { return _testdistance; }
            set { this._testdistance = value; }
        }
        private double _testdistance;

        public int TestHeadNumber
        {
            get { return _testHeadNumber; }
            set { this._testHeadNumber = value; }
        }
        private int _testHeadNumber;

        public string Address1
        {
            get { return _address1; }
            set { this._address1 = value; }
        }
        private string _address1;

        public string Address2
        {
            get { return _address2; }
            set { this._address2 = value; }
        }
        private string _address2;

        public DateTime Date
        {
            get { return _date; }
            set { this._date = value; }
        }
        /// <summary>
        /// Without a parsed date, UserDate writes the creation time of this object.
        /// </summary>
        private DateTime _date = DateTime.Now;

        /// <summary>
        /// Datum und Benutzer
        /// </summary>
        [EulumdatItemAttribute(12, "Date/user", 78)]
        public String UserDate
        {
            // The getter rebuilds the text from Date and Operator, so the raw value passed to the
            // setter is not returned.
            get { return Date.ToString("dd.MM.yyyy HH:mm:ss")+ " " + _operator; }
            set {
                _userdate = value;
                string rest = "";
                // Only when a date is found are Date and Operator replaced. Otherwise the previous
                // values stay.
                DateTime? date = ELVIFEN.Tools.Data.Parsing.FindDateTime(value, out rest);
                if (date.HasValue)
                {
                    try
                    {
                        this.Date = date.Value;
                        int in4 = value.IndexOf(rest);
                        int len4 = rest.Length;
                        // The operator is the input with the part reported in rest removed, then
                        // trimmed of spaces.
                        this.Operator = value.Remove(in4, len4).TrimStart(new char[]{' '}).TrimEnd(new char[]{' '});
                    }
                    catch (System.Exception ex)
                    {
                        var x = ex.Message;
                    }
                }
            }
        }
        private string _userdate;

        public string Operator
        {
            get { return _operator; }
            set { this._operator = value; }
        }
        private string _operator;

        /// <summary>
        /// Measurementreportnumber
        /// </summary>
        [EulumdatItemAttribute(8, "Measurement report number", 78)]
        public String MeasurementProtocolNumber
        {
            get { return _measurementprotocolnumber; }
            set { this._measurementprotocolnumber = value; }
        }
        private string _measurementprotocolnumber;

        public string MeasurementNumber
        {
            get { return _measurementNumber; }
            set { this._measurementNumber = value; }
        }
        private string _measurementNumber;

        public double Temperature
        {
            get { return _temperature; }
            set { this._temperature = value; }
        }
        private double _temperature = 25;
        #endregion

        public double TotalLuminousFlux
        {
            get
            {
                // Without lamp data the total flux is 0. Note that the Lampdata getter itself
                // never returns null.
                if (this.Lampdata != null && this.Lampdata.Length != 0)
                {
                    double totalflux = 0;
                    foreach (LampData ld in Lampdata)
                    {
                        totalflux += ld.TotalLampFlux;

                    }
                    return totalflux;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Anzahl der Lampensätze
        /// </summary>
        [EulumdatItemAttribute(26, "Number n of standard sets of lamps (optional, also extendable on company-specific basis)", 4)]
        public int n
        {
            get
            {
                // n is cached at the first read. Later changes to Lampdata do not update it unless
                // n is set again.
                if (this._n.HasValue)
                {
                    return this._n.Value;
                }
                else
                {
                    if (this.Lampdata != null)
                    {
                        this._n = this.Lampdata.Length;
                    }
                    return _n.Value;
                }
            }
            set
            {
                // Values below 1 are stored as 1.
                this._n = Math.Max(value, 1);
            }
        }
        private int? _n = null;
        /// <summary>
        /// Lampensätze
        /// </summary>
        [EulumdatItemAttribute("26a", "Lampdata")]
        public LampData[] Lampdata
        {
            get
            {
                // With no lamp data, a single default set of 1000 lm and 10 W is created. Its flux
                // takes the lamp flux of a scaled distribution if one is present.
                if (this._lampdata == null)
                {
                    this._lampdata = new LampData[] { 
                        new LampData(){TotalLampFlux=1000,LampType="",RealPower = 10}
                };
                    if (this.IntensityDistribution is ScaledIntensityDistribution)
                    {
                        this._lampdata[0].TotalLampFlux = (this.IntensityDistribution as ScaledIntensityDistribution).LampFlux;
                    }
                }
                return this._lampdata;
            }
            set
            {
                this._lampdata = value;
                // When set together with a scaled distribution whose light output ratio is exactly
                // 1.0, every lamp count is stored as negative.
                if (this._lampdata != null && this.IntensityDistribution != null)
                {
					if (this.IntensityDistribution is ScaledIntensityDistribution)
					{
						for (int i = 0; i < this._lampdata.Length; i++)
						{
							if (this.IntensityDistribution.LightOutputRatio == 1.0)
							{
								this._lampdata[i].LampCount = -1 * Math.Abs(this._lampdata[i].LampCount);
							}
						}
					}
                }
            }
        }
        private LampData[] _lampdata;
        public void RecalculateDirectRatios()
        {
            if (this.IntensityDistribution != null)
            {
                this.IntensityDistribution.RecalculateDirectRatios();
                this.DirectRatios = this.IntensityDistribution.DirectRatios;
            }
            //bestimme die Raumindizes aus der Norm
            this.ks = Standards.DINEN13032_2.Ks.ToArray();
        }
        public int DirectRatioCount
        {
            get { return 10; }
        }
        public double[] ks
        {
            get
            {
                if (this._ks == null)
                {
                    this._ks = Standards.DirectRatios.ks;
                }
                return this._ks;
            }
            set { this._ks = value; }
        }
        private double[] _ks;

        /// <summary>
        /// DIRECTRATIOS for 0.6 ... k10
        /// </summary>
        [EulumdatItemAttribute(27, "Direct ratios DR for room indices k = 0.6 ... 5 (for determination of luminaire numbers according to utilization factor method)", 07, 4)]
        public double[] DirectRatios
        {
            get
            {
                // With a distribution, its direct ratios always win over a value set here.
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.DirectRatios;
                }
                else if (_directratios != null)
                {
                    return this._directratios;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this._directratios = value;
            }
        }
        private double[] _directratios;
        /// <summary>
        /// LightSourceType
        /// </summary>
        [EulumdatItemAttribute(02, "Type indicator Ityp", 1)]
        public Int32 LightSourceType
        {
            get { return _lightsourcetype; }
            set { this._lightsourcetype = value; }
        }
        private Int32 _lightsourcetype = 3;
        /// <summary>
        /// LightOutputRatio
        /// </summary>
        [EulumdatItemAttribute(23, "Light output ratio luminaire LORL (%)", 4)]
        public Double LightOutputRatio
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    // The distribution holds the ratio as a fraction, while the file expects
                    // percent, for example 0.85 becomes 85.
                    return this.IntensityDistribution.LightOutputRatio * 100;
                }
                else
                {
                    return this._lightoutputratio;
                }
            }
            set
            {
                this._lightoutputratio = value;
                // Values under 1.5 are taken as fractions and converted to percent, for example
                // 0.9 becomes 90. A real percentage below 1.5 would be scaled as well.
                if (this._lightoutputratio < 1.5) { this._lightoutputratio *= 100; }
            }
        }
        private double _lightoutputratio;

        /// <summary>
        /// Conversionfactor for luminous intensities (depending on measurement)
        /// </summary>
        [EulumdatItemAttribute(24, "Conversion factor for luminous intensities (depending on measurement)", 6)]
        public decimal ConversionFactor
        {
            get
            {
                // With a distribution present, an unset factor of 0 is reported as 1.
                if (_conversionfactor == 0 && this.IntensityDistribution != null)
                {
                    return 1;
                }
                else
                {
                    return _conversionfactor;
                }
            }
            set { this._conversionfactor = value; }
        }
        private decimal _conversionfactor;

        /// <summary>
        /// Tilt of luminaire during measurement (road lighting luminaires)
        /// </summary>
        [EulumdatItemAttribute(25, "Tilt of luminaire during measurement (road lighting luminaires)", 6)]
        public decimal Tilt
        {
            get { return _tilt; }
            set { this._tilt = value; }
        }
        private decimal _tilt;

        /// <summary>
        /// DownwardFluxFraction
        /// </summary>
        [EulumdatItemAttribute(22, "Downward flux fraction DFF (%)", 4)]
        public decimal DownwardFluxFraction
        {
            get
            {
                // An unset fraction of 0 is derived from the distribution in percent.
                if (_downwardfluxfraction == 0 && this.IntensityDistribution != null)
                {
                    return ((decimal)this.IntensityDistribution.DownwardFluxFraction) * 100;
                }
                else
                {
                    return _downwardfluxfraction;
                }
            }
            set { this._downwardfluxfraction = value; }
        }
        private decimal _downwardfluxfraction;

        /// <summary>
        /// LengthDiameter
        /// </summary>
        [EulumdatItemAttribute(13, "Length/diameter of luminaire (mm)", 4)]
        public Double LengthDiameter
        {
            get { return _lengthdiameter; }
            set { this._lengthdiameter = value; }
        }
        private double _lengthdiameter;
        /// <summary>
        /// Width
        /// </summary>
        [EulumdatItemAttribute(14, "Width of luminaire b (mm) (b = 0 for circular luminaire)", 4)]
        public Double Width
        {
            get { return _width; }
            set { this._width = value; }
        }
        private double _width;
        /// <summary>
        /// Height
        /// </summary>
        [EulumdatItemAttribute(15, "Height of luminaire (mm)", 4)]
        public Double Height
        {
            get { return _height; }
            set { this._height = value; }
        }
        private double _height;
        /// <summary>
        /// LengthDiameter of Luminous Sides
        /// </summary>
        [EulumdatItemAttribute(16, "Length/diameter of luminous area (mm)", 4)]
        public Double LengthDiameter_Lum
        {
            get { return _lengthdiameter_lum; }
            set { this._lengthdiameter_lum = value; }
        }
        private double _lengthdiameter_lum;
        /// <summary>
        /// Width of Luminous Sides
        /// </summary>
        [EulumdatItemAttribute(17, "Width of luminous area b1 (mm) (b1 = 0 for circular luminous area of luminaire)", 4)]
        public Double Width_Lum
        {
            get { return _width_lum; }
            set { this._width_lum = value; }
        }
        private double _width_lum;
        /// <summary>
        /// Height of luminous area C0-plane
        /// </summary>
        [EulumdatItemAttribute(18, "Height of luminous area C0-plane (mm)", 4)]
        public Double Height_LumC0
        {
            get { return _height_lumc0; }
            set { this._height_lumc0 = value; }
        }
        private double _height_lumc0;
        /// <summary>
        /// Height of luminous area C90-plane
        /// </summary>
        [EulumdatItemAttribute(19, "Height of luminous area C90-plane (mm)", 4)]
        public Double Height_LumC90
        {
            get
            {
                // A height of 0 falls back to the C0 height. The same rule holds for C180 and
                // C270.
                if (this._height_lumc90 != 0)
                {
                    return this._height_lumc90;
                }
                else
                {
                    return this._height_lumc0;
                }
            }
            set
            {
                this._height_lumc90 = value;
            }
        }
        private double _height_lumc90;
        /// <summary>
        /// Height of luminous area C180-plane
        /// </summary>
        [EulumdatItemAttribute(20, "Height of luminous area C180-plane (mm)", 4)]
        public Double Height_LumC180
        {
            get
            {
                if (this._height_lumc180 != 0)
                {
                    return this._height_lumc180;
                }
                else
                {
                    return this._height_lumc0;
                }
            }
            set { this._height_lumc180 = value; }
        }
        private double _height_lumc180;
        /// <summary>
        /// Height of luminous area C270-plane
        /// </summary>
        [EulumdatItemAttribute(21, "Height of luminous area C270-plane (mm)", 4)]
        public Double Height_LumC270
        {
            get
            {
                if (this._height_lumc270 != 0)
                {
                    return this._height_lumc270;
                }
                else
                {
                    return this._height_lumc0;
                }
            }
            set { this._height_lumc270 = value; }
        }
        private double _height_lumc270;
        /// <summary>
        /// Symmetry
        /// </summary>
        [EulumdatItemAttribute(03, "Symmetry indicator Isym", 1)]
        public Int32 Symmetry
        {
            // With a distribution, Symmetry, Mc, Ng, Dc, Dg and the angle lists all come from it.
            // The values parsed from the file apply only without one.
            get
            {
                if (this.IntensityDistribution != null)
                {
                    return (int)this.IntensityDistribution.AzimuthAngles.Symmetry;
                }
                else
                {
                    return _symmetry;
                }
            }
            private set { this._symmetry = value; }
        }
        private Int32 _symmetry;
        /// <summary>
        /// Mc
        /// </summary>
        [EulumdatItemAttribute(04, "Number Mc of C-planes between 0 and 360 degrees (usually 24 for interior, 36 for road lighting luminaires)", 3)]
        public Int32 Mc
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.AzimuthAngles.FullCount;
                }
                else
                {
                    return this._mc;
                }
            }
            private set { this._mc = value; }
        }
        private Int32 _mc;
		public double Nc
		{
			get
			{
				if (this.IntensityDistribution != null)
				{
					return this.IntensityDistribution.AzimuthAngles.Count;
				}
				else
				{
					return 0;
				}
			}
		}
        /// <summary>
        /// Mc1 (LDT)
        /// </summary>
        public Int32 Mc1
        {
            get
            {
                return this._mc1;
            }
            private set { this._mc1 = value; }
        }
        private Int32 _mc1;
        /// <summary>
        /// Mc2
        /// </summary>
        public Int32 Mc2
        {
            get
            {
                return this._mc2;
            }
            private set { this._mc2 = value; }
        }
        private Int32 _mc2;
        /// <summary>
        /// Ng
        /// </summary>
        [EulumdatItemAttribute(06, "Number Ng of luminous intensities in each C-plane (usually 19 or 37)", 3)]
        public Int32 Ng
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.PolarAngles.Count;
                }
                else
                {
                    return this._ng;
                }
            }
            private set { this._ng = value; }
        }
        private Int32 _ng;
        /// <summary>
        /// IntensityCount
        /// </summary>
        public Int32 IntensityCount
        {
            get
            {
                // Without a distribution this reports 0, even after a value has been set.
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.IntensityCount;
                }
                else
                {
                    return 0;
                }
            }
            set { this._intensitycount = value; }
        }
        private Int32 _intensitycount;

        /// <summary>
        /// Dc
        /// </summary>
        [EulumdatItemAttribute(05, "Distance Dc between C-planes (Dc = 0 for non-equidistantly available C-planes)", 5, 1)]
        public Double Dc
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    // Dc is 0 when the C-planes are not evenly spaced, as the file format
                    // requires.
                    if (this.IntensityDistribution.AzimuthAngles.Equidistant)
                    {
                        return this.IntensityDistribution.AzimuthAngles.StepSize;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return this._dc;
                }
            }
            private set { this._dc = value; }
        }
        private double _dc;
        /// <summary>
        /// Dg
        /// </summary>
        [EulumdatItemAttribute(07, "Distance Dg between luminous intensities per C-plane (Dg = 0 for non-equidistantly available luminous intensities in C-planes)", 5, 1)]
        public Double Dg
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    if (this.IntensityDistribution.PolarAngles.Equidistant)
                    {
                        return this.IntensityDistribution.PolarAngles.StepSize;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return this._dg;
                }
            }
            private set { this._dg = value; }
        }
        private double _dg;

        /// <summary>
        /// AnglesC
        /// </summary>
        [EulumdatItemAttribute(28, "Angles C (beginning with 0 degrees)", 6, 2)]
        public Double[] AnglesC
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.AzimuthAngles.FullAngles.ToArray();
                }
                else
                {
                    return this._anglesc;
                }
            }
            private set { this._anglesc = value; }
        }
        private Double[] _anglesc;

        /// <summary>
        /// AnglesG
        /// </summary>
        [EulumdatItemAttribute(29, "Angles G (beginning with 0 degrees)", 6, 2)]
        public Double[] AnglesG
        {
            get
            {
                if (this.IntensityDistribution != null)
                {
                    return this.IntensityDistribution.PolarAngles.ToArray();
                }
                else
                {
                    return this._anglesg;
                }
            }
            private set { this._anglesg = value; }
        }
        private Double[] _anglesg;

        
        /// <summary>
        /// Intensities
        /// </summary>
        [EulumdatItemAttribute(30, "Luminous intensity distribution (candela / 1000 lumens). ", 6, 2)]
        public Double[] Intensities
        {
            get
            {
                // A value that was read or set is returned as is. After a new distribution is
                // assigned, the cache is cleared and the values are derived again.
                if (_intensities == null)
                {
                    if (this.IntensityDistribution == null)
                    {
                        return null;
                    }
                    else
                    {

                        IntensityDistribution id = this.IntensityDistribution;
                        if (this.IntensityDistribution is ScaledIntensityDistribution)
                        {
                            id = (this.IntensityDistribution as ScaledIntensityDistribution).RelativeIntensityDistribution;
                        }
                        // The relative distribution holds cd per 1000 lm of lamp flux, the unit of
                        // the LDT intensity fields, whatever its own flux (the light output ratio).
                        // Only the C-planes required by the symmetry are written, flattened into
                        // one list.
                        return ELVIFEN.Tools.Data.Arrays.Flatten2D(this.Clip(id.DIntensities, (Symmetries)this.Symmetry), true);

                    }
                }
                else
                {
                    return _intensities;
                }

            }
            set { this._intensities = value; }
        }
        private Double[] _intensities;

        /// <summary>
        /// Reduces the intensities to the C-planes stored for the given symmetry
        /// </summary>
        /// <param name="unsymmetric_intensities"></param>
        /// <param name="symmetry"></param>
        /// <returns></returns>
        private double[,] Clip(double[,] unsymmetric_intensities, ELVIFEN.GeneralPhotometry.Symmetries symmetry)
        {
            double[,] clippedIntensities = null;
            // An unknown symmetry returns null.
            switch (symmetry)
            {
                case Symmetries.NoSymmetry:
                    clippedIntensities = unsymmetric_intensities;
                    break;
                case Symmetries.Rotational:
                    clippedIntensities = ELVIFEN.Tools.Data.Arrays.GetColumns(unsymmetric_intensities, 0, 1);
                    break;
                case Symmetries.C0_C180:
                    // With 24 planes, columns 0..12 (C0 to C180) are kept.
                    clippedIntensities = ELVIFEN.Tools.Data.Arrays.GetColumns(unsymmetric_intensities, 0, (unsymmetric_intensities.GetLength(0) / 2) + 1);
                    break;
                case Symmetries.C90_C270:
                    // With 24 planes this starts at column 6 (C90) and keeps 13 columns, up to
                    // C270.
                    int n1 = unsymmetric_intensities.GetLength(0) / 4;
                    clippedIntensities = ELVIFEN.Tools.Data.Arrays.GetColumns(unsymmetric_intensities, n1, (unsymmetric_intensities.GetLength(0) / 2) + 1);
                    break;
                case Symmetries.C0_C180_AND_C90_C270:
                    // With 24 planes, columns 0..6 (C0 to C90) are kept.
                    clippedIntensities = ELVIFEN.Tools.Data.Arrays.GetColumns(unsymmetric_intensities, 0, (unsymmetric_intensities.GetLength(0) / 4) + 1);
                    break;
            }
            return clippedIntensities;
        }


        /// <summary>
        /// the LIDF
        /// </summary>
        public IntensityDistribution IntensityDistribution
        {
            get
            {
                return this._intensityDistribution;
            }
            set
            {
                if (this._intensityDistribution != value)
                {
                    // Only C-gamma distributions are stored; any other coordinate system throws,
                    // so SetIntensityDistribution returns false.
                    if (value.CoordinateSystem is CGammaSystem)
                    {
                        if (value is ScaledIntensityDistribution || value is RelativeIntensityDistribution)
                        {
                            this._intensityDistribution = value;
                        }
                        else if (!(value is RelativeIntensityDistribution))
                        {
                            //massstabgetreu
                            IntensityDistribution rid = value;
                            // A distribution that is neither scaled nor relative is wrapped and
                            // scaled to the flux of the first lamp set; without lamp data to its
                            // own flux, which the default lamp set then takes (see Lampdata).
                            this._intensityDistribution = new ScaledIntensityDistribution(rid, this._lampdata == null ? rid.TotalFlux : this.Lampdata.First().TotalLampFlux);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("LDT holds C-gamma distributions only, not " + value.CoordinateSystem.Name);
                    }
                    // Clearing the cache makes the Intensities getter derive its values from the
                    // new distribution.
                    this.Intensities = null;
                }
            }
        }
        private IntensityDistribution _intensityDistribution;

        public bool SetIntensityDistribution(IntensityDistribution lid)
        {
            bool erg = false;
            try
            {
                this.IntensityDistribution = lid;
                erg = true;
            }
            catch (System.Exception ex)
            {
                Log.Error(ex.Message + Environment.NewLine + ex.StackTrace, ex);
                erg = false;
            }
            return erg;
        }

        public object Clone()
        {
            // The shallow copy shares arrays and lamp data with the source. Only the distribution
            // is cloned.
            Eulumdat erg = (Eulumdat)this.MemberwiseClone();
            IntensityDistribution id = this.IntensityDistribution;
            if (id is ScaledIntensityDistribution)
            {
                erg.IntensityDistribution = (ScaledIntensityDistribution)(id as ScaledIntensityDistribution).Clone();
            }
            else if (id is RelativeIntensityDistribution)
            {
                erg.IntensityDistribution = (RelativeIntensityDistribution)(id as RelativeIntensityDistribution).Clone();
            }
            else if (id != null)
            {
                erg.IntensityDistribution = (IntensityDistribution)id.Clone();
            }
            return erg;
        }

        public class EulumdatLampData : LampData
        {
            /// <summary>
            /// LampCount
            /// </summary>
            [EulumdatItemAttribute("26a", "Number of lamps", 04)]
            public int LampCount
            {
                get
                {
                    return base.LampCount;
                }
                set
                {
                    base.LampCount = value;
                }
            }

            /// <summary>
            /// LampType
            /// </summary>
            [EulumdatItemAttribute("26b", "Type of lamps", 24)]
            public string LampType
            {
                get
                {
                    return base.LampType;
                }
                set
                {
                    base.LampType = value;
                }
            }


            /// <summary>
            /// LampFlux
            /// </summary>
            [EulumdatItemAttribute("26c", "Total luminous flux of lamps (lumens)", 12)]
            public double TotalLuminousFlux
            {
                get
                {
                    return base.TotalLampFlux;
                }
                set
                {
                    base.TotalLampFlux = value;
                }
            }

            /// <summary>
            /// LightColor
            /// </summary>
            [EulumdatItemAttribute("26d", "Color appearance / color temperature of lamps", 16)]
            public double LightColor
            {
                get
                {
                    return base.LightColor;
                }
                set
                {
                    base.LightColor = value;
                }
            }
            /// <summary>
            /// ColorRendering
            /// </summary>
            [EulumdatItemAttribute("26e", "Color rendering group / color rendering index", 06)]
            public double ColorRendering
            {
                get
                {
                    return base.ColorRendering;
                }
                set
                {
                    base.ColorRendering = value;
                }
            }

            /// <summary>
            /// RealPower
            /// </summary>
            [EulumdatItemAttribute("26f", "Wattage including ballast (watts)", 08)]
            public double PowerConsumption
            {
                get
                {
                    return base.RealPower;
                }
                set
                {
                    base.RealPower = value;
                }
            }

            internal static LampData[] FindParse(List<string> lines, int pos26a, int count, CultureInfo fileculture)
            {
                LampData[] erg = new LampData[count];
                try
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each lamp set occupies six consecutive lines: count, type, flux, colour,
                        // colour rendering and wattage.
                        int p = pos26a + i * 6;
                        erg[i] = new LampData();


                        erg[i].LampCount = ELVIFEN.Tools.Data.Parsing.FindParse<int>(lines[p], "-?\\d{1,4}", fileculture);
                        erg[i].LampType = lines[p + 1];
                        erg[i].TotalLampFlux = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[p + 2], "\\d*[,.]*\\d*", fileculture);
                        erg[i].LightColor = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[p + 3], "\\d*[,.]*\\d*", fileculture);
                        erg[i].ColorRendering = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[p + 4], "\\d*[,.]*\\d*", fileculture);
                        erg[i].RealPower = ELVIFEN.Tools.Data.Parsing.FindParse<double>(lines[p + 5], "\\d*[,.]*\\d*", fileculture);
                    }
                }
                catch (Exception ex)
                {
                    var y = ex.Message;
                }
                return erg;
            }
        }
    }
}
