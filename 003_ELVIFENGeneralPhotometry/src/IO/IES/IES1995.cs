using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ELVIFEN.Tools.Data;

using log4net;
using System.Reflection;
using System.Globalization;

namespace ELVIFEN.GeneralPhotometry.IO.IES
{
    /// <summary>
    /// This chapter provides definitions for keyword meanings as well as the orientation and layout of the data. All keywords are case-insensitive, but are shown in their standard case and format as recommended. 
    /// Each keyword is on one line set off by brackets. A line may have more than one keyword on it. 
    /// One or more “variable value” pairs may follow a keyword. All “variable value” pairs may not be required for a certain keyword. 
    /// The “value” for a variable is numeric unless indicated otherwise. In some instances, there may be “value” descriptions(words or phrases) that further describe the characteristics of the photometry. 
    /// </summary>
    public class IES1995 : IES
    {
        #region Init

        public IES1995()
        { }

        #endregion

        #region Member variables and C# Properties

        LuminousOpening _luminousopening;
        public LuminousOpening LuminousOpening
        {
            get { return _luminousopening; }
            set { 
                // The switch only runs when the value actually changes, so setting the same
                // opening again does nothing.
                if(_luminousopening!= value)
                {
                    _luminousopening = value;
                // Every case just pauses an attached debugger. The opening type does not change
                // any other state.
                switch (_luminousopening)
                {
                    case LuminousOpening.Point: //Point light-emitting source. Dimensions are ignored. The ‘FlashArea’ value shall be set to zero in this case. (Used to calculate the CIE discomfort glare rating D(see 10.5.2)).
                        Debugger.Break();
                        break;
                    case LuminousOpening.Rectangular://Rectangular light-emitting area. ‘Width’ is measured along the first horizontal axis,‘Length’ is measured along the second horizontal axis perpendicular to the axis of ‘Width’ and ‘Height’ is measured in the photometric vertical direction.
                        Debugger.Break();
                        break;
                    case LuminousOpening.RectangularwithLuminousSides://Rectangular light-emitting area with luminous sides included. (The IESNA does not recommend the use of a value of 3 because few, if any, distribution modeling programs are capable of handling the sides of a box in their calculations. Note that the ‘Width’, ‘Length’ and ‘Height’ values of the light-emitting surface are as in the ‘LuminousOpening’ value of 1.)
                        Debugger.Break();
                        break;
                    case LuminousOpening.Circular://Circular light-emitting area. The diameter is determined by the first horizontal dimension and is measured on photometric axis. The ‘Length’ and ‘Width’ shall be equal and the ‘Height’ shall be zero.
                        Debugger.Break();
                        break;
                    case LuminousOpening.Ellipse: //Elliptical light-emitting area. The ellipse is defined by its major and minor axes. The diameter of the major axis is the first horizontal dimension and is measured on photometric axis. ‘Length’ is the diameter in the vertical direction and‘Height’ shall be equal to zero.
                        Debugger.Break();
                        break;
                    case LuminousOpening.VerticalCylinder:
                        Debugger.Break();
                        break;
                    case LuminousOpening.VerticalEllipsoidalCylinder:
                        Debugger.Break();
                        break;
                    case LuminousOpening.Sphere: //Spherical light-emitting area. ‘Width’, ‘Length’ and ‘Height’ shall all be equal.
                        Debugger.Break();
                        break;
                    case LuminousOpening.EllipsoidalSpheroid: //Ellipsoidal light-emitting area (ellipsoid of revolution, or stretched sphere). The first horizontal dimension is the major axis, and the second horizontal dimension is the minor axis. ‘Length’ is the diameter of the minor axis, and ‘Height’ is the diameter of the major axis.
                        Debugger.Break();
                        break;
                    case LuminousOpening.HorizontalCylinderalongPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    case LuminousOpening.HorizontalEllipsoidalCylinderAlongPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    case LuminousOpening.HorizontalCylinderPerpendiculartoPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    case LuminousOpening.HorizontalEllipsoidalCylinderPerpendiculartoPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    case LuminousOpening.VerticalCircleFacingPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    case LuminousOpening.VerticalEllipseFacingPhotometricHorizontal:
                        Debugger.Break();
                        break;
                    default:
                        Debugger.Break();
                        break;
                }
                }
            }
        }

        public override string IdentifierLine
        {
            get { return "IESNA:LM-63-1995"; }
        }

        double _current;/// RMS current in Amperes.
        public double Current
        {
            get { return _current; }
            set { _current = value; }
        }

        double _voltage;/// RMS voltage in Volts
        public double Voltage
        {
            get { return _voltage; }
            set { _voltage = value; }
        }

        double _frequency;/// Supply frequency in Hertz (Hz)
        public double Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }
       
        double _complexpower;/// Complex power in VA (voltage × current product). Equal to ‘InputWatts’/‘BallastFactor’.
        public double ComplexPower
        {
            get { return _complexpower; }
            set { _complexpower = value; }
        }

        double _realPower;
        /// <summary>
        /// Input power in Watts, as read from the electrical parameters line.
        /// </summary>
        public double RealPower
        {
            get { return _realPower; }
            set { _realPower = value; }
        }

        double _reactivePower;/// Reactive power in VARs. Equal to [ComplexPower2 - InputWatts2].
        public double ReactivePower
        {
            get { return _reactivePower; }
            set { _reactivePower = value; }
        }

        /// <summary>
        /// This starts at 1, so when no electrical line is read the power is taken as fully real.
        /// </summary>
        double _powerFactor = 1;/// Total power factor of the ballast (a ratio of [InputWatts/ ComplexPower]). (Some users may find it convenient to use [LampWatts/ ComplexPower] if hardware manufacturers do not report InputWatts.
        public double PowerFactor
        {
            get { return _powerFactor; }
            set { _powerFactor = value; }
        }

        string _test;/// Test report number
        [IESKeyword("TEST", IESKeywordContain.Required, "Test report number")]
        public string Test
        {
            get { return _test; }
            set { _test = value; }
        }

        string _testlab;/// Please enter your Test Lab here:
        [IESKeyword("TESTLAB", IESKeywordContain.Required, "Photometric testing laboratory")]
        public string Testlab
        {
            get { return _testlab; }
            set { _testlab = value; }
        }

        string _testdate;/// Please enter the date of the test:
        [IESKeyword("TESTDATE", IESKeywordContain.Optional, "Date that the photometric report was generated")]
        public string TestDate
        {
            get { return _testdate; }
            set { _testdate = value; }
        }

        string _nearfield;/// Please indicate if we have a near field case:
        [IESKeyword("NEARFIELD", IESKeywordContain.Optional, "This indicates that the report was tested using near field photometry. " +
            "D1 = Distance from photometric center to horizontal surface to which luminaire is mounted. " +
            "D2 = Distance from photometric center to vertical surface along the 0 degree plane. " +
            "D3 = Distance from photometric center to vertical surface along the 90 degree plane.")]
        public string Nearfield
        {
            get { return _nearfield; }
            set { _nearfield = value; }
        }

        string _manufacturer;///Please indicate the name of the Manufactur:
        [IESKeyword("MANUFAC", IESKeywordContain.Required, "Manufacturer of luminaire")]
        public string Manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        string _luminairecatalognumber;/// Please write the catalog number which belongs to the project over here
        [IESKeyword("LUMCAT", IESKeywordContain.Optional, "Luminaire catalog number")]
        public string LuminaireCatalogNumber
        {
            get { return _luminairecatalognumber; }
            set { _luminairecatalognumber = value; }
        }

        string _luminairecatalogdescription;/// Please write the catalog description for the luminaire you plan to use:
        [IESKeyword("LUMINAIRE", IESKeywordContain.Optional, "Luminaire catalog description")]
        public string LuminaireCatalogDescription
        {
            get { return _luminairecatalogdescription; }
            set { _luminairecatalogdescription = value; }
        }

        string _lampcatalognumber;/// Please write the Lamp catalog number over here:
        [IESKeyword("LAMPCAT", IESKeywordContain.Optional, "Lamp catalog number")]
        public string LampCatalogNumber
        {
            get { return _lampcatalognumber; }
            set { _lampcatalognumber = value; }
        }

        string _lampdescription;/// Please write the lamp catalog description here:
        [IESKeyword("LAMP", IESKeywordContain.Optional, "Lamp description (for example: type, wattage, size, etc.)")]
        public string LampDescription
        {
            get { return _lampdescription; }
            set { _lampdescription = value; }
        }

        //Please write the discription of the Ballast here:
        string _ballastdescription;
        [IESKeyword("BALLAST", IESKeywordContain.Optional, "Ballast description (for example: watts, volts, magnetic or electronic, etc.)")]
        public string BallastDescription
        {
            get { return _ballastdescription; }
            set { _ballastdescription = value; }
        }

        //Please write the ballast catalog number here:
        string _ballastcatalognumber;
        [IESKeyword("BALLASTCAT", IESKeywordContain.Optional, "Ballast catalog number")]
        public string BallastCatalogNumber
        {
            get { return _ballastcatalognumber; }
            set { _ballastcatalognumber = value; }
        }//This is an inforational keyword so therefore not needed in the photometric calculation.

        int _maintenancecategory;/// Please write the luminaire maintenance classification here:
        [IESKeyword("MAINTCAT", IESKeywordContain.Optional, "A digit (1-6) indicating the IES maintenance category (see reference 1)")]
        public int MaintenanceCategory
        {
            get { return _maintenancecategory; }
            set { _maintenancecategory = value; }
        }
        
        string _distribution;/// General description of the photometric distribution (e.g, Type II, Medium, Direct, SC=1.5)
        [IESKeyword("DISTRIBUTION", IESKeywordContain.Optional, "General description of the photometric distribution (e.g, Type II, Medium, Direct, SC=1.5)")]
        public string Distribution
        {
            get { return _distribution; }
            set { _distribution = value; }
        }

        string _flasharea;///Light emitting area in square meters:
        [IESKeyword("FLASHAREA", IESKeywordContain.Optional, "Light emitting area of the luminaire projected under 76 degrees in square meters. Used in calculation of CIE Discomfort Glare Mark.")]
        public string FlashArea
        {
            get { return _flasharea; }
            set { _flasharea = value; }
        }
        //This is an inforational keyword so therefore not needed in the photometric calculation.

        string _colorconstant;//Used in calculation of CIE glare control.
        [IESKeyword("COLORCONSTANT", IESKeywordContain.Optional, "Used in calculation of CIE glare control")]
        public string ColorConstant//Used in calculation of CIE glare control.
        {
            get { return _colorconstant; }
            set { _colorconstant = value; }
        }
        //This is an inforational keyword so therefore not needed in the photometric calculation

        string _lampposition;///This number includes 2 numbers in this format “number1 number2”:
        [IESKeyword("LAMPPOSITION", IESKeywordContain.Optional, "Two angles, separated by a space or comma delimiter, that determine lamp position within the luminaire with respect to the photometric angles(see Annex E).")]
        public string LampPosition//This keyword defines a detailed relationship between the luminaire’s distribution(B - and C - angle system, see Chapter 8), and the lamp’s position within the luminaire.
        {
            get { return _lampposition; }
            set { _lampposition = value; }
        }
       //the first number… Vertical tilt angle from plane normal to lamp axis to photometric nadir. 
        //The second number… Horizontal translation from luminaire vertical axis in direction of photometric 0H. 
        //Negative values may be used (see Chapter 4.5Table1).

        DateTime _issuedate;/// The Issue Date in this format yyyyMMdd :
        [IESKeyword("ISSUEDATE", IESKeywordContain.Required, "Date that the manufactuer issued the IESNA LM-63-2002 file")]
        public DateTime IssueDate
        {
            get { return _issuedate; }
            set { _issuedate = value; }
        }

        string _other;/// Please write the informtion you want in here in written format:
        [IESKeyword("OTHER", IESKeywordContain.Optional, "Other information about this file")]
        public string Other
        {
            get { return _other; }
            set { _other = value; }
        }

        string _search;/// Please add the infomration you want the luminare to be known as:
        [IESKeyword("SEARCH", IESKeywordContain.Optional, "User created search string")]
        public string Search
        {
            get { return _search; }
            set { _search = value; }
        }

        string _more;/// Please write the information you want to extend the previous keyword value with:
        [IESKeyword("MORE", IESKeywordContain.Optional, "More information tied to previous keyword")]
        public string More
        {
            get { return _more; }
            set { _more = value; }
        }

        double _width;/// Please enter the width of the Luminaire in [mm]:
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
       
        double _height;/// Please enter the height of the Luminaire in [mm] :
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        double _length;/// Please write the length of the Luminaire in [mm]:
        public double Length
        {
            get { return _length; }
            set { _length = value; }
        }

        double _lengthDiameter_Lum;/// Please enter the length or diameter of the Luminous opening in  [mm] :
        public double LengthDiameter_Lum
        {
            get { return _lengthDiameter_Lum; }
            set { _lengthDiameter_Lum = value; }
        }

        double _width_Lum;/// Please enter the width of the luminous opening in [m] :
        public double Width_Lum
        {
            get { return _width_Lum; }
            set { _width_Lum = value; }
        }
        
        double _height_LumC0;/// Please enter the height oval the luminous opening from[+90°] to [-90°] in [m]
        public double Height_LumC0
        {
            get { return _height_LumC0; }
            set { _height_LumC0 = value; }
        } 
        
        double _height_LumC90;/// Please enter the height oval the luminous opening from[+90°] to [-90°] in [m]
        public double Height_LumC90
        {
            get { return _height_LumC90; }
            set { _height_LumC90 = value; }
        }
        
        double _height_LumC180;/// Please enter the height oval the luminous opening from [+90°] to [-90°] in [m]:
        public double Height_LumC180
        {
            get { return _height_LumC180; }
            set { _height_LumC180 = value; }
        }
        
        double _height_LumC270;/// Please enter the height oval the luminous opening from[+90°] to [-90°] in [m]:
        public double Height_LumC270
        {
            get { return _height_LumC270; }
            set { _height_LumC270 = value; }
        }

        #endregion

        #region Methods for Parsing and Initializing

        /// <summary>
        /// Fill the SortedDictionary {IES Keyword, PropertyInfo} with all properties 
        /// that have a custom attribute IESKeywordAttribute.
        /// </summary>
        /// <returns></returns>
        public static SortedDictionary<IESKeyword, PropertyInfo> GetPropertyAttributes()
        {
            // The dictionary is sorted by IESKeyword, so WriteString puts out the keywords in the
            // enum's order and not in the order the properties are declared. Each keyword is kept
            // only for the first property found with it.
            SortedDictionary<IESKeyword, PropertyInfo> dic = new SortedDictionary<IESKeyword, PropertyInfo>();
            foreach (PropertyInfo npi in typeof(IES1995).GetProperties())
            {
                foreach (var nattr in npi.GetCustomAttributes(typeof(IESKeywordAttribute), false))
                {
                    var nietse = ((IESKeywordAttribute)nattr).Keyword;
                    if (!dic.ContainsKey(nietse))
                    {
                        dic.Add(nietse, npi);
                    }
                }
            }
            if (Debugger.IsAttached) Debugger.Break();
            return dic;
        }

        /// <summary>
        /// Reading an IES File.
        /// </summary>
        /// <param name="alllines"></param>
        /// <returns></returns>
        public bool ReadString(string alllines)
        {
            bool result = false;
            
            try
            {
                #region Keywords
                // the keyword section ends with the TILT line:
                int indexstart = alllines.IndexOf(tiltsequence);
                // The search for the line delimiter starts at the TILT keyword, so the first
                // delimiter after it marks the end of the TILT line. If the file has no TILT
                // sequence, indexstart is -1 and this call throws. The catch block below then
                // turns that into a false result.
                int indexend = alllines.IndexOf(IES.ieslinedelimiters[0], indexstart);//end of TILT line is the first line delimiter
                // The +2 steps over the CR LF that IES.ReadString gives every line end.
                int indexendofkeywordsection = indexend + 2;
                string keywordsection = alllines.Substring(0, indexendofkeywordsection);
                // Each keyword is looked up by its property name within the keyword section only.
                // The text after the TILT line is never searched for keywords.
                Test = IESHandler.GetIESKeywordData(keywordsection, "Test");
                Testlab = IESHandler.GetIESKeywordData(keywordsection, "Testlab");
                TestDate = IESHandler.GetIESKeywordData(keywordsection, "TestDate");
                Nearfield = IESHandler.GetIESKeywordData(keywordsection, "Nearfield");
                Manufacturer = IESHandler.GetIESKeywordData(keywordsection, "Manufacturer");
                LampCatalogNumber = IESHandler.GetIESKeywordData(keywordsection, "LampCatalogNumber");
                LampDescription = IESHandler.GetIESKeywordData(keywordsection, "LampDescription");
                LuminaireCatalogNumber = IESHandler.GetIESKeywordData(keywordsection, "LuminaireCatalogNumber");
                LuminaireCatalogDescription = IESHandler.GetIESKeywordData(keywordsection, "LuminaireCatalogDescription");
                BallastDescription = IESHandler.GetIESKeywordData(keywordsection, "BallastDescription");
                BallastCatalogNumber = IESHandler.GetIESKeywordData(keywordsection, "BallastCatalogNumber");
                // Maintenance category and issue date are converted to typed values. Any
                // conversion failure ends the whole read with false.
                MaintenanceCategory = IESHandler.GetIESKeywordData<int>(keywordsection, "MaintenanceCategory");
                Distribution = IESHandler.GetIESKeywordData(keywordsection, "Distribution");
                FlashArea = IESHandler.GetIESKeywordData(keywordsection, "FlashArea");
                ColorConstant = IESHandler.GetIESKeywordData(keywordsection, "ColorConstant");
                LampPosition = IESHandler.GetIESKeywordData(keywordsection, "LampPosition");
                IssueDate = IESHandler.GetIESKeywordData<DateTime>(keywordsection, "IssueDate");
                Other = IESHandler.GetIESKeywordData(keywordsection, "Other");
                Search = IESHandler.GetIESKeywordData(keywordsection, "Search");
                More = IESHandler.GetIESKeywordData(keywordsection, "More");
                #endregion

                #region Lamp,Photometric and Electrical
                // Everything after the TILT line (the lamp, electrical and geometry data, the
                // angles and the intensities) is split into non-empty lines. Past any tilt data
                // (skipped below), tokens[0] is the lamp and geometry line, tokens[1] the electrical
                // line, tokens[2] the vertical angles, tokens[3] the horizontal angles, and
                // tokens[4] onward the intensities.
                string payload = alllines.Substring(indexendofkeywordsection, alllines.Length - indexendofkeywordsection);
                string[] tokens = payload.Split(ieslinedelimiters, StringSplitOptions.RemoveEmptyEntries);
                PhotometricTiltTypes tilttype = PhotometricTiltTypes.Unknown;
                // Only the text from the start of the TILT sequence to the line break is compared.
                // Any trailing spaces or other variations fall through to the default case and
                // leave the tilt type as Unknown.
                string tilt = alllines.Substring(indexstart, indexend - indexstart);
                switch (tilt)
                {
                    case tiltinclude:
                        tilttype = PhotometricTiltTypes.Include;
                        // the tilt data lines come before the lamp line
                        tokens = tokens.Skip(IESHelper.TiltLineCount(tokens)).ToArray();
                        break;
                    case tiltnone:
                        tilttype = PhotometricTiltTypes.NONE;
                        break;
                    default:
                        break;
                }
                // The lamp, photometry and geometry parameters are all read from the same first
                // payload line. Each constructor takes its own fields out of that line.
                LampParameters lampparameters = new LampParameters(tokens[0]);
                PhotometryParameters photometryParameters = new PhotometryParameters(tokens[0]);
                Geometry geometry = new Geometry(tokens[0]);
                // The geometry is stored here in millimetres, so the values read from the file are
                // taken to be in metres. For example, a width of 0.6 becomes 600.
                Width = geometry.Width * 1000;
                Length = geometry.Length * 1000;
                Height = geometry.Height * 1000;

                // In a well-formed file there are 4 header lines plus one intensity line for each
                // horizontal angle. For example, 37 horizontal angles give 41 lines. Any other
                // count means values are wrapped across lines, so the lines are regrouped before
                // they are indexed.
                if (tokens.Length != 4 + photometryParameters.NumberOfHorizontalAngels)
                {
                    tokens = IESHelper.CheckLineLength(tokens);
                    // The regrouping passes run in file order: the vertical angles at index 2,
                    // then the horizontal angles at index 3, then the intensity rows from index 4
                    // onward. Each pass depends on the earlier lines already having their correct
                    // counts.
                    tokens = IESHelper.CheckLineLength(tokens, photometryParameters.NumberOfVerticalAngles, 2);
                    tokens = IESHelper.CheckLineLength(tokens, photometryParameters.NumberOfHorizontalAngels, 3);
                    tokens = IESHelper.CheckLineLength(tokens, photometryParameters.NumberOfVerticalAngles, 4, false);
                }


                ElectricalParameters par = new ElectricalParameters(tokens[1]);
                // The ballast factor from the electrical line is stored in BallastFactor, and the
                // input watts are stored in RealPower.
                BallastFactor = par.BallastFactor;
                RealPower = par.InputWatts;

                // read angles
                var axangles = tokens[2].Split(iesdelimiters, StringSplitOptions.None);
                double[] axvalues = IESHelper.ParseDoubles(axangles, 0);
                AngleList angleList = new AngleList(axvalues);
                // tokens[3] holds the horizontal angles. Its last value also acts as the symmetry
                // indicator for type C.
                var diaangles = tokens[3].Split(iesdelimiters, StringSplitOptions.None);
                double[] diavalues = IESHelper.ParseDoubles(diaangles, 0);

                // check PhotometricType against angles
                switch (photometryParameters.PhotometricType)
                {
                    case PhotometryParameters.PhotometricTypes.A:
                        break;
                    case PhotometryParameters.PhotometricTypes.B:
                        // For type B the vertical range is expected to start at -90 or 0 and to
                        // end at 90.
                        if (angleList.Min != -90 && angleList.Min != 0)
                            System.Diagnostics.Debugger.Break();
                        if (angleList.Max != 90)
                            System.Diagnostics.Debugger.Break();
                        break;
                    case PhotometryParameters.PhotometricTypes.C:
                        // For type C the vertical range is expected to start at 0 or 90 and to end
                        // at 90 or 180.
                        if (angleList.Min != 0 && angleList.Min != 90)
                            System.Diagnostics.Debugger.Break();
                        if (angleList.Max != 90 && angleList.Max != 180)
                            System.Diagnostics.Debugger.Break();
                        break;
                    default:
                        System.Diagnostics.Debugger.Break();
                        break;
                }

                // determine symmetry
                Symmetries symmetry = Symmetries.NoSymmetry;
                if (photometryParameters.PhotometricType == PhotometryParameters.PhotometricTypes.C)
                {
                    // Remark: symmetry indicators are 0,90,180 and 360 as last horizontal angle:
                    switch ((int)diavalues.Last())
                    {
                        // A last horizontal angle of 0 means that only one plane is given, so the
                        // distribution is the same all the way around.
                        case 0:symmetry = Symmetries.Rotational;
                            break;
                        // A last angle of 90 means one quadrant is given and the other three are
                        // mirrored from it.
                        case 90: symmetry = Symmetries.C0_C180_AND_C90_C270;
                            break;
                        // A last angle of 180 means one half is given and mirrored across the
                        // C0-C180 plane.
                        case 180: symmetry = Symmetries.C0_C180;
                            break;
                        // A last angle of 360 means every plane is measured, so nothing is
                        // mirrored.
                        case 360: symmetry = Symmetries.NoSymmetry;
                            break;
                        default:
                            System.Diagnostics.Debugger.Break();
                            break;
                    }
                }
                else // indicator(odd or even ) already contained in the angles of the opposite plane
                {
                    // we need to guess the symmetry
                    if (angleList.Min == 0 && angleList.Max == 90)
                        symmetry = Symmetries.C0_C180;
                    else if (angleList.Min == -90 && angleList.Max == 90)
                        symmetry = Symmetries.NoSymmetry;
                    else
                        symmetry = Symmetries.NoSymmetry;
                }

                // The symmetry decided above is passed in here, so the circular angle list can
                // fill in the mirrored planes that the file leaves out.
                CircularAngleList cAngleList = new CircularAngleList(diavalues, symmetry, true);

                // read intensities
                double[,] values = IESHelper.ParseDoubles(tokens, 4).Expand(angleList.Count);
                if (lampparameters.CandelaMultiplier != 1)
                {
                    values = Arrays.ArrayMultiply(values, lampparameters.CandelaMultiplier, 8);
                }

                switch (photometryParameters.PhotometricType)
                {
                    case PhotometryParameters.PhotometricTypes.A:
                        SetIntensityDistribution(new IntensityDistribution(new AAlphaSystem(), cAngleList, angleList, values, true));
                        break;
                    case PhotometryParameters.PhotometricTypes.B:
                        // Type B data is stored with the horizontal and vertical roles swapped.
                        // The matrix is transposed, and the angle arrays are passed in the
                        // opposite order to the A and C cases.
                        double[,] betavalues = values.Transpose();
                        SetIntensityDistribution(new IntensityDistribution(new BBetaSystem(), angleList.Angles, cAngleList.Angles, betavalues, true));
                        break;
                    case PhotometryParameters.PhotometricTypes.C:
                        SetIntensityDistribution(new IntensityDistribution(new LVSystem(), cAngleList, angleList, values, true));
                        break;
                    // When the photometric type is not recognised, no intensity distribution is
                    // set, but the method still returns true.
                    default:
                        break;
                }
                #endregion          
                // The result is only true when every step ran without an exception. Any failure,
                // such as a missing TILT line, too few tokens or a bad number, gives false instead
                // of throwing.
                result = true;
            }
            catch (Exception e)
            {
                string nietse = e.Message;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writing an IES File.
        /// </summary>
        /// <returns>IES File as an string for the IES 1995 version.</returns>
        public override string WriteString()
        {
            string result = "";
            try
            {
                List<string> lines = new List<string>();
                lines.Add(IdentifierLine);
                #region Keywords
                // The keyword lines are written in the sorted order returned by
                // GetPropertyAttributes.
                foreach (KeyValuePair<IESKeyword, System.Reflection.PropertyInfo> pair in GetPropertyAttributes())
                {
                    // The property is read from this instance. A null value still writes an empty
                    // line, so the line count stays the same as the keyword count.
                    object wert = pair.Value.GetValue(this, null);
                    if(wert != null)
                    {
                        lines.Add(this.GetIESString(pair.Key, wert));
                    }
                    else
                    {
                        lines.Add("");
                    }
                }
                #endregion

                // TILT, the lamp and electrical lines, the vertical and horizontal angles (type B:
                // planes, then polar angles) and the candela lines, as ReadString expects them.
                bool b = IntensityDistribution.CoordinateSystem is BBetaSystem;
                lines.Add(tiltnone);
                lines.Add(IESHandler.GetPhotometryString(this));
                lines.Add(IESHandler.GetElectricalString(this));
                lines.Add(IESHandler.GetAnglesString(b ? IntensityDistribution.AzimuthAngles : IntensityDistribution.PolarAngles, " "));
                lines.Add(IESHandler.GetAnglesString(b ? IntensityDistribution.PolarAngles : IntensityDistribution.AzimuthAngles, " "));
                lines.Add(IESHandler.GetDistributionStrings(IntensityDistribution, 1.0, " "));

                // The lines are joined with Environment.NewLine, and there is no line break after
                // the last line.
                for (int i = 0; i < lines.Count; i++)
                {
                    if(i < lines.Count -1)
                    {
                        result += lines[i] + Environment.NewLine;
                    }
                    else
                    {
                        result += lines[i];
                    }
                }

            }
            catch (Exception e)
            {
                string nietse = e.Message;
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Helper Method for the IES convert File Process.
        /// </summary>
        /// <param name="ieskey">IES keyword.</param>
        /// <param name="wert">Value of the keyword property.</param>
        /// <returns>The keyword line "[KEY] value".</returns>
        private string GetIESString(IESKeyword ieskey, object wert)
        {
            string result = "";
            try
            {
                if (Debugger.IsAttached) Debugger.Break();
                // The switch compares the full runtime type name. A nullable or derived type goes
                // to the default branch and uses ToString.
                string type = wert.GetType().ToString();
                switch (type)
                {
                    case "System.Int32":
                        result = wert.ToString();
                        break;
                    case "System.Decimal":
                        // The invariant culture keeps the decimal point as '.', whatever the
                        // machine's locale, so the numbers read back the same way.
                        result = ((decimal)wert).ToString(CultureInfo.InvariantCulture);
                        break;
                    case "System.Decimal[]":
                        decimal[] values = ((decimal[])wert);
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Each element of an array is written on its own line. The trailing
                            // line break is removed after the switch.
                            result += values[i].ToString(CultureInfo.InvariantCulture) + Environment.NewLine;
                        }
                        break;
                    case "System.Double":
                        result = ((double)wert).ToString(CultureInfo.InvariantCulture);
                        break;
                    case "System.String":
                        result = ((string)wert);
                        break;
                    case "System.DateTime":
                        // Dates as yyyyMMdd, the form ReadString tries first, whatever the locale.
                        result = ((DateTime)wert).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                        break;
                    default:
                        Debugger.Break();
                        result = wert.ToString();
                        break;
                }
                // Trailing newline characters are removed so that the caller's own line joining
                // does not add blank lines.
                result = "[" + ieskey + "] " + result.TrimEnd(Environment.NewLine.ToCharArray());
            }
            catch (Exception e)
            {
                // On an exception the partly built string is returned as it stands.
                string nietse = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Cloning the IES Files 
        /// </summary>
        /// <returns>null</returns>
        public override object Clone()
        {
            // Returns null, so callers get no copy of this object.
            return null;
        }

        #endregion

        #region Log4Net
        // instanciate just in case of logging on this level.
        static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); 
        #endregion
    }  
}
