using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELVIFEN.Tools;
using ELVIFEN.Tools.Data;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// Implements the IESNA LM-63-2002 file format
    /// </summary>
    public class IES2002 : IES, IIntensityFile, ICloneable, ILuminaireMeasurement, ILuminaire, IGeometry, IElectricalData, IHaveLampData
    {
        /// <summary>
        /// One of the 13 basic luminous opening shapes shown in Figure 1 of LM63-1995. 
        /// The combination of the printed rectangle above
        ///the luminous opening shape and the subscript at the bottom right identifies the method of 
        ///photometry.
        ///Measured distances or surface areas, defined by the luminous opening shape code, are rounded to the nearest tenth of a millimeter and expressed 
        ///with nine significant digits for exchange in 
        ///this file format
        /// </summary>
        LuminousOpening _luminousopening;

        /// <summary>
        /// One of the 13 basic luminous opening shapes shown in Figure 1 of LM63-1995. 
        /// The combination of the printed rectangle above
        ///the luminous opening shape and the subscript at the bottom right identifies the method of 
        ///photometry.
        ///Measured distances or surface areas, defined by the luminous opening shape code, are rounded to the nearest tenth of a millimeter and expressed 
        ///with nine significant digits for exchange in 
        ///this file format
        /// </summary>
        public LuminousOpening LuminousOpening
        {
            get { return _luminousopening; }
            set
            {
                // The shape switch runs only when the value actually changes.
                if (_luminousopening != value)
                {
                    _luminousopening = value;
                    switch (_luminousopening)
                    {
                        case LuminousOpening.Point:
                            System.Diagnostics.Debugger.Break();
                            break;
                        case LuminousOpening.Rectangular:
                            System.Diagnostics.Debugger.Break();
                            break;
                        case LuminousOpening.RectangularwithLuminousSides:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.Circular:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.Ellipse:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.VerticalCylinder:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.VerticalEllipsoidalCylinder:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.Sphere:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.EllipsoidalSpheroid:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.HorizontalCylinderalongPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.HorizontalEllipsoidalCylinderAlongPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.HorizontalCylinderPerpendiculartoPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.HorizontalEllipsoidalCylinderPerpendiculartoPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.VerticalCircleFacingPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        case LuminousOpening.VerticalEllipseFacingPhotometricHorizontal:
                            System.Diagnostics.Debugger.Break();

                            break;
                        default:
                            System.Diagnostics.Debugger.Break();
                            break;
                    }


                }
            }
        }

        /// <summary>
        /// IESNA:LM-63-2002
        /// </summary>
        public override string IdentifierLine
        {

            get { return "IESNA:LM-63-2002"; }
        }

        /// <summary>
        /// Returns a dictionary with the Keywords and its corresponding propertyinfos, who are annotated with IESKeywordAttribute.
        /// </summary>
        /// <returns></returns>
        public static SortedDictionary<IESKeyword, System.Reflection.PropertyInfo> GetPropertyAttributes()
        {
            // A sorted dictionary is used, so WriteString emits keyword lines in IESKeyword order
            // rather than in declaration order.
            SortedDictionary<IESKeyword, System.Reflection.PropertyInfo> props = new SortedDictionary<IESKeyword, System.Reflection.PropertyInfo>();
            try
            {
                System.Reflection.PropertyInfo[] propsinfos = typeof(IES2002).GetProperties();

                foreach (System.Reflection.PropertyInfo info in propsinfos)
                {
                    object[] atts = info.GetCustomAttributes(typeof(IESKeywordAttribute), true);
                    foreach (var att in atts)
                    {
                        IESKeyword kw = ((IESKeywordAttribute)att).Keyword;
                        // When two properties carry the same keyword, the first one reflection
                        // returns is kept.
                        if (!props.ContainsKey(kw))
                            props.Add(kw, info);
                    }
                }

            }
            catch (Exception ex)
            { string s = ex.Message; }
            return props;
        }

        /// <summary>
        /// Parses the content of an IESNA LM-63-2002 file into the current object.
        /// </summary>
        /// <param name="alllines"></param>
        /// <returns></returns>
        public bool ReadString(string alllines)
        {
            bool ret = false;
            try
            {
                //tilt string

                int tiltindex = alllines.IndexOf(tiltsequence);
                //index of >eol<
                int tiltendindex = alllines.IndexOf(ieslinedelimiters[0], tiltindex);
                //index after >eol<
                int endindex = tiltendindex + 2;
                string restway = alllines.Substring(0, endindex);

                
                // Only the header up to and including the TILT line is searched for keywords, so
                // keyword-like text further down is never picked up.
                MeasurementProtocolNumber = IESHandler.GetIESKeywordData(restway, "MeasurementProtocolNumber");
                Operator = IESHandler.GetIESKeywordData(restway, "Operator");
                Date = IESHandler.GetIESKeywordData<DateTime>(restway, "Date");
                Nearfield = IESHandler.GetIESKeywordData(restway, "Nearfield");
                Company = IESHandler.GetIESKeywordData(restway, "Company");
                LampCatalogNumber = IESHandler.GetIESKeywordData(restway, "LampCatalogNumber");
                LampDescription = IESHandler.GetIESKeywordData(restway, "LampDescription");
                LuminaireNumber = IESHandler.GetIESKeywordData(restway, "LuminaireNumber");
                LuminaireName = IESHandler.GetIESKeywordData(restway, "LuminaireName");
                BallastDescription = IESHandler.GetIESKeywordData(restway, "BallastDescription");
                BallastCatalogNumber = IESHandler.GetIESKeywordData(restway, "BallastCatalogNumber");
                MaintenanceCategory = IESHandler.GetIESKeywordData<string>(restway, "MaintenanceCategory");

                Distribution = IESHandler.GetIESKeywordData(restway, "Distribution");
                FlashArea = IESHandler.GetIESKeywordData(restway, "FlashArea");
                ColorConstant = IESHandler.GetIESKeywordData(restway, "ColorConstant");
                LampPosition = IESHandler.GetIESKeywordData(restway, "LampPosition");
                IssueDate = IESHandler.GetIESKeywordData<DateTime>(restway, "IssueDate");
                Other = IESHandler.GetIESKeywordData(restway, "Other");
                Search = IESHandler.GetIESKeywordData(restway, "Search");
                More = IESHandler.GetIESKeywordData(restway, "More");

                // The luminaire name fills Name only when Name is empty, so a name set earlier is
                // kept.
                if (string.IsNullOrEmpty(this.Name))
                    this.Name = LuminaireName;
                
                string tiltline = alllines.Substring(tiltindex, tiltendindex-tiltindex);
                if (tiltline == tiltinclude)
                {
                    //luminaire has options: the tilt data lines come before the lamp line
                    for (int i = IESHelper.TiltLineCount(alllines.Substring(endindex).Split(ieslinedelimiters, StringSplitOptions.None)); i > 0; i--)
                        endindex = alllines.IndexOf(ieslinedelimiters[0], endindex) + 2;
                }
                else if (tiltline == tiltnone)
                {
                    //no tilt options                
                }

                // The two characters before endindex are the delimiter that ended the TILT line
                // (or its tilt data).
                // The same sequence is then used to cut out the next two lines, so those lines
                // must end with the same delimiter.
                string seq = alllines.Substring(endindex-2, 2);
                int otherendindex = alllines.IndexOf(seq, endindex);            
                string other = alllines.Substring(endindex, otherendindex- endindex);
                // This one line feeds three parsers: lamp, photometry and geometry values.
                LampParameters param = new LampParameters(other);

                CandelaMultiplier = param.CandelaMultiplier;


                PhotometryParameters param2 = new PhotometryParameters(other);

                Geometry geom=new Geometry(other);

                // Geometry values are stored multiplied by 1000. For example, a width of 0.6
                // becomes 600.
                Width = geom.Width*1000.0f;
                LengthDiameter = geom.Length * 1000.0f;
                Height = geom.Height*1000.0f;



                // Skip the delimiter to reach the electrical line, which is the second line after
                // TILT and its tilt data.
                endindex = otherendindex + 2;
                otherendindex = alllines.IndexOf(seq,endindex);
                string other2 = alllines.Substring(endindex, otherendindex-endindex);

                ElectricalParameters param3 = new ElectricalParameters(other2);



                
                Lampdata = new LampData[1];
                // Only one lamp entry is created. Its RealPower takes the input watts; the ballast
                // factor from the electrical line goes to BallastFactor.
                Lampdata[0] = new LampData() { LampCount = param.NumberOfLamps, TotalLampFlux = param.Lumens, RealPower=param3.InputWatts};
                BallastFactor = param3.BallastFactor;

                

                char[] delim = new char[1] { ' '};
                string[] delimlines = new string[1] { ("\r\n") };



                string[] lines;
                string rest;


                // Everything after the electrical line is data. Line breaks become spaces, so each
                // number becomes one token no matter how the file wraps its lines.
                rest = alllines.Substring(otherendindex + 2);
                foreach (string s in delimlines)
                {
                    rest=rest.Replace(s, delim[0].ToString());
                }




                lines = (rest).Split(new string[] { delim[0].ToString() }, StringSplitOptions.RemoveEmptyEntries);
                int numhorangles = param2.NumberOfHorizontalAngels;
                int numverangles=param2.NumberOfVerticalAngles;


                // The vertical count is passed as the row width and the horizontal count as the
                // row count. Each candela row holds the values for one horizontal angle, across
                // all vertical angles.
                string[] distributionlines = this.GetDistributionLines(lines, numverangles,numhorangles);
                lines = null;
                rest = null;

                int counter = 0;

                // Entry 0 holds the vertical angles and entry 1 the horizontal angles. counter
                // then skips both, so only candela rows reach the 2D parse.
                double[] verangles = IESHelper.ParseDoubles(distributionlines[0].Split(iesdelimiters, StringSplitOptions.RemoveEmptyEntries), 0);
                counter++;
                double[] horangles = IESHelper.ParseDoubles(distributionlines[1].Split(iesdelimiters, StringSplitOptions.RemoveEmptyEntries), 0);
                counter++;
                GC.Collect();

                
                double[,] candelas;
                candelas=IESHelper.ParseDoubles2D(distributionlines.Skip(counter), numhorangles, numverangles,true);
                // The multiplier is applied only when it differs from 1. The trailing 8 is passed
                // through to ArrayMultiply.
                if (param.CandelaMultiplier != 1)
                {
                    candelas = Arrays.ArrayMultiply(candelas, param.CandelaMultiplier, 8);
                }

                Symmetries sym = Symmetries.NoSymmetry;


                AngleList verangleslist;
                AngleList horangleslist;
                switch (param2.PhotometricType)
                {
                    case PhotometryParameters.PhotometricTypes.A:
                        // In type A the parsed horizontal angles form the circular list and the
                        // vertical ones the linear list. The matrix is transposed to match this
                        // swap.
                        verangleslist = new CircularAngleList(horangles, true);
                        horangleslist = new AngleList(verangles);

                        this.SetIntensityDistribution(new IntensityDistribution(new AAlphaSystem(), (CircularAngleList)verangleslist, horangleslist, Arrays.Transpose(candelas),true));
                        break;
                    case PhotometryParameters.PhotometricTypes.B:
                        // In type B the vertical angles form the circular list, and the matrix is
                        // used without transposing.
                        verangleslist = new AngleList(horangles);
                        horangleslist = new CircularAngleList(verangles, true);

                        this.SetIntensityDistribution(new IntensityDistribution(new BBetaSystem(), (CircularAngleList)horangleslist, verangleslist, candelas,true));
                        break;
                    case PhotometryParameters.PhotometricTypes.C:
                        verangleslist = new AngleList(verangles);

                        //3D photometry, ignore other scheme information
                        int lastangle = (int)(horangles.Last());
                        
                        switch(lastangle)
                        {

                            case (0):
                                sym = Symmetries.Rotational;
                                break;
                            case (90):
                                sym = Symmetries.C0_C180_AND_C90_C270;
                                break;
                            case (180):
                                sym = Symmetries.C0_C180;
                                break;
                            case (360):
                                sym = Symmetries.NoSymmetry;
                                break;
                        }
                        

                        horangleslist = CircularAngleList.FromFullAngleList(horangles, sym);

                        double[,] mat = Arrays.Transpose(candelas);
                        // When both 0 and 360 are present, the matrix is cut to
                        // horangleslist.Count rows. For example, angles 0,90,180,270,360 keep the
                        // first rows only as far as the list built by FromFullAngleList.
                        if (horangles.Contains(0.0) && horangles.Contains(360.0))
                            mat = Arrays.GetSubArray(mat, 0, horangleslist.Count - 1, 0, verangleslist.Count - 1);

                        

                        IntensityDistribution dis = new IntensityDistribution(new LVSystem(), (CircularAngleList)horangleslist, verangleslist, mat, true);
                        double fac = 1;
                        double lamplumens = param.Lumens;
                        // A negative lamp lumen value is treated as zero lamp lumens.
                        if (lamplumens < 0)
                        {
                            lamplumens = 0;
                            fac = 1;
                        }
                        else
                        {
                            fac = dis.TotalFlux / param.Lumens;
                        }
                        if (lamplumens > 0)
                            this.SetIntensityDistribution(new IntensityDistribution(new LVSystem(), (CircularAngleList)horangleslist, verangleslist, mat, true));
                        else
                            this.SetIntensityDistribution(new IntensityDistribution(new LVSystem(), (CircularAngleList)horangleslist, verangleslist, mat, true));
                        break;
                }

                // true is returned only when every step above completed. Any exception leaves the
                // object partly filled and returns false.
                ret = true;
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Generates a array containing the data lines
        /// </summary>
        /// <param name="restlines">data lines</param>
        /// <param name="height">height of data matrix</param>
        /// <param name="width">width of data matrix</param>
        /// <returns>array containing all data lines</returns>
        private string[] GetDistributionLines(string[] restlines, int height, int width)
        {
            List<string> ret = new List<string>();
            int counter = 0;



            StringBuilder sb3 = new StringBuilder();
            for (int i = 0; i < height; i++)
            {
                // Indexing past the token array throws if the file holds fewer angle values than
                // the counts declare.
                sb3.Append(restlines[counter++]);
                sb3.Append(" ");
            }
            ret.Add(sb3.ToString());

            StringBuilder sb4 = new StringBuilder();
            for (int i = 0; i < width; i++)
            {
                sb4.Append(restlines[counter++]);
                sb4.Append(" ");
            }
            ret.Add(sb4.ToString());


            int entriescount = 0;
            StringBuilder sb5 = new StringBuilder();
            while (counter < restlines.Count())
            {
                string s = restlines[counter++];
                sb5.Append(s + " ");
                entriescount++;
                if (entriescount == height)
                {
                    entriescount = 0;
                    string val = sb5.ToString();
                    ret.Add(val);
                    sb5 = new StringBuilder();
                }
            }
            return ret.ToArray();

        }
        /// <summary>
        /// Returns a string with the content of the current IES2002 object
        /// </summary>
        /// <returns></returns>
        public override string WriteString()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                sb.AppendLine("IESNA:LM-63-2002");
                // A keyword line is written only for non-null values. DateTime properties are
                // never null, so TESTDATE and ISSUEDATE are always written.
                foreach (KeyValuePair<IESKeyword, System.Reflection.PropertyInfo> kvp in IES2002.GetPropertyAttributes())
                {
                    object val = kvp.Value.GetValue(this, null);
                    if (val != null)//value is set
                    {
                        try
                        {
                            string lin = IESHandler.GetIESString(kvp.Key, val);
                            if (!string.IsNullOrEmpty(lin))
                                sb.AppendLine(lin);
                        }
                        catch (Exception ex)
                        { string s = ex.Message; }
                    }
                }

                // The fixed part comes after the keywords in this order: tilt, photometry line,
                // electrical line, then angles and candelas.
                string tiltstring = IESHandler.GetTiltString(this);
                string photomtryparams = IESHandler.GetPhotometryString(this);
                string electricalparams = IESHandler.GetElectricalString(this);
                string tanglestring = IESHandler.GetAnglesString(this.IntensityDistribution.PolarAngles, "  ");
                string danglestring = IESHandler.GetAnglesString(this.IntensityDistribution.AzimuthAngles, "  ");
                // Candelas are written with a multiplier of 1.0, so the values already scaled at
                // read time are written as they are.
                string distribution = IESHandler.GetDistributionStrings(this.IntensityDistribution, 1.0, "  ");
                sb.AppendLine(tiltstring);
                sb.AppendLine(photomtryparams);
                sb.AppendLine(electricalparams);
                // LM-63 puts the vertical angles first: the polar angles for types A and C
                // (LVSystem included), the planes for type B. Any other system falls back to the
                // type A order.
                switch (this.IntensityDistribution.CoordinateSystem)
                {
                    case AAlphaSystem _:
                        sb.AppendLine(tanglestring);
                        sb.AppendLine(danglestring);
                        sb.AppendLine(distribution);
                        break;
                    case BBetaSystem _:
                        sb.AppendLine(danglestring);
                        sb.AppendLine(tanglestring);
                        sb.AppendLine(distribution);
                        break;
                    case CGammaSystem _:
                        sb.AppendLine(tanglestring);
                        sb.AppendLine(danglestring);
                        sb.AppendLine(distribution);
                        break;
                    default:
                        sb.AppendLine(tanglestring);
                        sb.AppendLine(danglestring);
                        sb.AppendLine(distribution);
                        break;
                }

            }
            catch (Exception ex)
            { string s = ex.Message; throw; }
            return sb.ToString();
        }

        #region IES Keyword members

        /// <summary>
        /// Test report number:The format for the test report number is manufacturer specific (e.g. AB1234-1-2-3-4567).
        /// </summary>
        [IESKeywordAttribute("TEST", IESKeywordContain.Required, "Test report number")]
        public string MeasurementProtocolNumber
        {
            get { return _measurementprotocolnumber; }
            set { _measurementprotocolnumber = value; }
        }
        /// <summary>
        /// Photometric testing laboratory
        /// </summary>
        [IESKeywordAttribute("TESTLAB", IESKeywordContain.Required, "Photometric testing laboratory")]
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }
        /// <summary>
        /// Date that the photometric report was generated
        /// </summary>
        [IESKeywordAttribute("TESTDATE", IESKeywordContain.Optional, "Date that the photometric report was generated")]
        public DateTime Date
        {
            get
            {
                // _date starts as DateTime.Now, so the IssueDate fallback applies only after Date
                // has been set to the default DateTime. The getter then stores IssueDate in _date.
                if (this._date == new DateTime())
                    if (this.IssueDate != new DateTime())
                        this._date = this.IssueDate;
                return this._date;
            }
            set
            {
                this._date = value;
            }
        }
        public string MeasurementNumber
        {
            get { return _measurementNumber; }
            set { _measurementNumber = value; }
        }
        public string ObjectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }
        public string ObjectNumber
        {
            get { return _objectNumber; }
            set { _objectNumber = value; }
        }
        public double Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }
        /// <summary>
        /// This indicates that the report was tested using near field photometry. 
        ///D1 = Distance from photometric center to horizontal surface to which luminaire is mounted. 
        ///D2 = Distance from photometric center to vertical surface along the 0 degree plane.
        ///D3 = Distance from photometric center to vertical surface along the 90 degree plane.
        /// </summary>
        [IESKeywordAttribute("NEARFIELD", IESKeywordContain.Optional, "This indicates that the report was tested using near field photometry. D1 = Distance from photometric center to horizontal surface to which luminaire is mounted. D2 = Distance from photometric center to vertical surface along the 0 degree plane. D3 = Distance from photometric center to vertical surface along the 90 degree plane.")]
        public string Nearfield
        {
            get { return _nearfield; }
            set { _nearfield = value; }
        }
        /// <summary>
        /// Multiplier by which all values of candela must be multiplied to calculate the absolute (i.e., true) lamp 
        ///intensities for a lamp giving the quoted luminous flux
        /// </summary>
        public double CandelaMultiplier
        {
            get { return _candelaMultiplier; }
            set { _candelaMultiplier = value; }
        }
        /// <summary>
        /// Manufacturer of luminaire
        /// </summary>
        [IESKeywordAttribute("MANUFAC", IESKeywordContain.Required, "Manufacturer of luminaire")]
        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }
        /// <summary>
        /// Luminaire catalog description
        /// </summary>
        [IESKeywordAttribute("LUMINAIRE", IESKeywordContain.Optional, "Luminaire catalog description")]
        public string LuminaireName
        {
            get { return _luminairename; }
            set { _luminairename = value; }
        }
        /// <summary>
        /// Luminaire catalog number
        /// </summary>
        [IESKeywordAttribute("LUMCAT", IESKeywordContain.Optional, "Luminaire catalog number")]
        public string LuminaireNumber
        {
            get { return _luminairecatalognumber; }
            set { _luminairecatalognumber = value; }
        }

        /// <summary>
        /// Current in amperes
        /// </summary>
        public double Current
        {
            // Electrical values are read from and written to the first lamp entry only. With no
            // lamp data the getter returns 0 and the setter does nothing.
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].Current;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].Current = value;
            }
        }
        /// <summary>
        /// Voltage in volts rms
        /// </summary>
        public double Voltage
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].Voltage;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].Voltage = value;
            }
        }
        /// <summary>
        /// Frequency in hertz
        /// </summary>
        public double Frequency
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].Frequency;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].Frequency = value;
            }
        }
        /// <summary>
        /// Complex power in volt amperes
        /// </summary>
        public double ComplexPower
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].ComplexPower;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].ComplexPower = value;
            }
        }
        /// <summary>
        /// Real power in watts
        /// </summary>
        public double RealPower
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].RealPower;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].RealPower = value;
            }
        }
        /// <summary>
        /// Reactive power in volt amperes
        /// </summary>
        public double ReactivePower
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].ReactivePower;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].ReactivePower = value;
            }
        }
        /// <summary>
        /// Power factor
        /// </summary>
        public double PowerFactor
        {
            get
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].PowerFactor;
                else
                    return 0;
            }
            set
            {
                if (Lampdata != null && Lampdata.Length > 0)
                    Lampdata[0].PowerFactor = value;
            }
        }
        /// <summary>
        /// Reserved for future use (must be  1)
        /// </summary>
        public int FutureUse
        {
            get { return _futureUse; }
            set { _futureUse = value; }
        }
        /// <summary>
        /// Number of lamps, per lamp data table, included in data item 3 of the ELECTRICALLINE
        /// </summary>
        public int NumberOfLamps
        {
            // This returns the LampCount of the first lamp entry (the lamp count ReadString read),
            // and 1 without lamp data.
            get {
                if (Lampdata != null && Lampdata.Length > 0)
                    return Lampdata[0].LampCount;
                else
                    return 1;
            }
        }
        /// <summary>
        /// Lamp catalog number
        /// </summary>
        [IESKeywordAttribute("LAMPCAT", IESKeywordContain.Optional, "Lamp catalog number")]
        public string LampCatalogNumber
        {
            get { return _lampcatalognumber; }
            set { _lampcatalognumber = value; }
        }
        /// <summary>
        /// Lamp description (for example: type, wattage, size, etc.)
        /// </summary>
        [IESKeywordAttribute("LAMP", IESKeywordContain.Optional, "Lamp description (for example: type, wattage, size, etc.)")]
        public string LampDescription
        {
            get { return _lampdescription; }
            set { _lampdescription = value; }
        }
        /// <summary>
        /// Ballast description (for example: watts, volts, magnetic or electronic, etc.)
        /// </summary>
        [IESKeywordAttribute("BALLAST", IESKeywordContain.Optional, "Ballast description (for example: watts, volts, magnetic or electronic, etc.)")]
        public string BallastDescription
        {
            get { return _ballastdescription; }
            set { _ballastdescription = value; }
        }
        /// <summary>
        /// Ballast catalog number
        /// </summary>
        [IESKeywordAttribute("BALLASTCAT", IESKeywordContain.Optional, "Ballast catalog number")]
        public string BallastCatalogNumber
        {
            get { return _ballastcatalognumber; }
            set { _ballastcatalognumber = value; }
        }
        /// <summary>
        /// A digit (1-6) indicating the IES maintenance category (see reference 1)
        /// </summary>
        [IESKeywordAttribute("MAINTCAT", IESKeywordContain.Optional, "A digit (1-6) indicating the IES maintenance category (see reference 1)")]
        public string MaintenanceCategory
        {
            get { return _maintenancecategory; }
            set { _maintenancecategory = value; }
        }
        /// <summary>
        /// General description of the photometric distribution (e.g, Type II, Medium, Direct, SC=1.5)
        /// </summary>
        [IESKeywordAttribute("DISTRIBUTION", IESKeywordContain.Optional, "General description of the photometric distribution (e.g, Type II, Medium, Direct, SC=1.5)")]
        public string Distribution
        {
            get { return _distribution; }
            set { _distribution = value; }
        }
        /// <summary>
        /// Light emitting area of the luminaire projected under 76 degrees in square meters. Used in calculation of CIE Discomfort 
        ///Glare Mark.
        /// </summary>
        [IESKeywordAttribute("FLASHAREA", IESKeywordContain.Optional, "Light emitting area of the luminaire projected under 76 degrees in square meters. Used in calculation of CIE Discomfort Glare Mark.")]
        public string FlashArea
        {
            get { return _flasharea; }
            set { _flasharea = value; }
        }
        /// <summary>
        /// Used in calculation of CIE glare control
        /// </summary>
        [IESKeywordAttribute("COLORCONSTANT", IESKeywordContain.Optional, "Used in calculation of CIE glare control")]
        public string ColorConstant
        {
            get { return _colorconstant; }
            set { _colorconstant = value; }
        }
        /// <summary>
        /// Two angles, separated by a space or comma delimiter, that determine lamp position within the luminaire 
        ///with respect to the photometric angles(see Annex E).
        /// </summary>
        [IESKeywordAttribute("LAMPPOSITION", IESKeywordContain.Optional, "Two angles, separated by a space or comma delimiter, that determine lamp position within the luminaire with respect to the photometric angles(see Annex E).")]
        public string LampPosition
        {
            get { return _lampposition; }
            set { _lampposition = value; }
        }
        /// <summary>
        /// Date that the manufactuer issued the IESNA LM-63-2002 file 
        /// </summary>
        [IESKeywordAttribute("ISSUEDATE", IESKeywordContain.Required, "Date that the manufactuer issued the IESNA LM-63-2002 file")]
        public DateTime IssueDate
        {
            get { return _issuedate; }
            set { _issuedate = value; }
        }
        /// <summary>
        /// Other information about this file
        /// </summary>
        [IESKeywordAttribute("OTHER", IESKeywordContain.Optional, "Other information about this file")]
        public string Other
        {
            get { return _other; }
            set { _other = value; }
        }
        /// <summary>
        /// User created search string
        /// </summary>
        [IESKeywordAttribute("SEARCH", IESKeywordContain.Optional, "User created search string")]
        public string Search
        {
            get { return _search; }
            set { _search = value; }
        }
        /// <summary>
        /// More information tied to previous keyword
        /// </summary>
        [IESKeywordAttribute("MORE", IESKeywordContain.Optional, "More information tied to previous keyword")]
        public string More
        {
            get { return _more; }
            set { _more = value; }
        }
        public string ProgramDescription
        {
            get { return _programDescription; }
            set { _programDescription = value; }
        }
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }
        public double TestDistance
        {
            get { return _testDistance; }
            set { _testDistance = value; }
        }
        public int TestHeadNumber
        {
            get { return _testHeadNumber; }
            set { _testHeadNumber = value; }
        }
        public string Address1
        {
            get { return _address1; }
            set { _address1 = value; }
        }
        public string Address2
        {
            get { return _address2; }
            set { _address2 = value; }
        }
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public double LengthDiameter
        {
            get { return _lengthDiameter; }
            set { _lengthDiameter = value; }
        }
        public double LengthDiameter_Lum
        {
            get { return _lengthDiameter_Lum; }
            set { _lengthDiameter_Lum = value; }
        }
        public double Width_Lum
        {
            get { return _width_Lum; }
            set { _width_Lum = value; }
        }
        public double Height_LumC0
        {
            get { return _height_LumC0; }
            set { _height_LumC0 = value; }
        }
        public double Height_LumC90
        {
            get { return _height_LumC90; }
            set { _height_LumC90 = value; }
        }
        public double Height_LumC180
        {
            get { return _height_LumC180; }
            set { _height_LumC180 = value; }
        }
        public double Height_LumC270
        {
            get { return _height_LumC270; }
            set { _height_LumC270 = value; }
        }
        #endregion

        public LampData[] Lampdata
        {
            get { return _lampdata; }
            set { _lampdata = value; }
        }
        /// <summary>
        /// Returns a deepcopy of the current IES2002 instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            var output = new IES2002();

            try
            {
                // The intensity distribution and lamp data are cloned separately after
                // CopyProperties, so the copy holds its own instances. The filename is cleared so
                // the copy is not tied to the source file.
                CopyHelper.CopyProperties(this, output);
                output.Filename = "";
                output.SetIntensityDistribution((IntensityDistribution)this.IntensityDistribution.Clone());
                // If Lampdata is null this throws, the exception is caught, and the copy is
                // returned without cloned lamp data.
                output.Lampdata = new LampData[Lampdata.Length];
                for (int i = 0; i < Lampdata.Length; i++)
                {
                    output.Lampdata[i] = (LampData)Lampdata[i].Clone();
                }
            }
            catch (Exception ex)
            { string s = ex.Message; }
            return output;

        }
        #region properties
        
        /// <summary>
        /// Defaults: the date is the construction time, the temperature is 25.0, the candela
        /// multiplier is 1.0, and the future-use field is 1.
        /// </summary>
        DateTime _date = DateTime.Now;

        
        double _temperature = 25.0;


        
        double _candelaMultiplier = 1.0;




        int _futureUse = 1;

        string _measurementprotocolnumber;
        string _operator;
        string _measurementNumber;
        string _objectName;
        string _objectNumber;

        #region NotImplementedProperties
        string _company;


        string _luminairename;
        string _luminairecatalognumber;



        string _lampcatalognumber;
        string _lampdescription;

        string _ballastdescription;
        string _ballastcatalognumber;

        string _maintenancecategory;

        string _distribution;

        string _flasharea;
        string _colorconstant;
        string _lampposition;
      
        DateTime _issuedate;
        string _other;
        string _search;
        string _more;
        #endregion
        #region Unknown
        string _programDescription;
        string _comments;

        double _testDistance;
        int _testHeadNumber;
        string _address1;
        string _address2;

        double _width,_height,_lengthDiameter;

        double _lengthDiameter_Lum;
        double _width_Lum;
        double _height_LumC0, _height_LumC90, _height_LumC180, _height_LumC270;
        #endregion
        #region NearfieldKeyword
        /// <summary>
        /// This indicates that the report was tested using near field photometry. 
        ///D1 = Distance from photometric enter to horizontal surface to which 
        ///luminaire is mounted. 
        ///D2 = Distance from photometric enter to vertical surface along the 0 
        ///degree plane. 
        ///D3 = Distance from photometric center to vertical surface along the 90 
        ///degree plane. 
        /// </summary>
        string _nearfield;

        #endregion
        #endregion
        private LampData[] _lampdata;

        


        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
