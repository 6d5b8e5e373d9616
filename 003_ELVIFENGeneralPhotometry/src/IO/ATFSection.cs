/*
 * Builds a tree of sections from the lines of a *.atf text file, fed one at a time in order to
 * ReadATFSection on a root instance. Each call routes the line to the deepest open child:
 * CurrentSubSection marks an open '[Begin...' section and CurrentSubArray an open '{Begin...'
 * array, and matching 'End' lines close them and record EndLine. Lines containing '=' become
 * entries in SingleKVPs, with their values converted to decimal, int or DateTime where possible. A
 * key with an empty value, or a section with certain names, starts collecting the following plain
 * lines into one ArrayKVPs entry; the next pair or close stores that entry. Other plain lines
 * extend the previous value or end up in CommentString. After parsing, FindSection and FindKey
 * query the finished tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ELVIFEN.GeneralPhotometry.IO
{
    /// <summary>
    /// Base class containing the ParserMethods and Classprocessing for reading *.atf - Files. This implementation is neither headerdirected nor definitive.
    /// </summary>
    public class ATFSection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ATFSection() { }

        /// <summary>
        /// Constructor with the parent section and the line that opens the current section.
        /// </summary>
        /// <param name="parent">Section that contains this section.</param>
        /// <param name="line">Opening line, e.g. '[Begin...]' or '{Begin...}'.</param>
        public ATFSection( ATFSection parent, string line) : this()
        {
            // The line must be non-empty. Only when its first character differs from the current
            // start delimiter (default '[') are both delimiters taken from the line's first and
            // last characters, so a '{Begin...}' line switches this section to brace delimiters;
            // the setters also drop the cached SectionRegex.
            if (SectionStartChar != line[0])
            {
                SectionStartChar = line.First();
                SectionEndChar = line.Last();
            }
            Parent = parent;
            // Must run after the delimiters are set, because AnalyseName matches with
            // SectionRegex, which is built from them.
            Name = AnalyseName(line);
            // A case-insensitive match on any of these substrings makes the section collect its
            // following plain lines as one array stored under its own name.
            if (Name.ToLower().Contains("inlx") | Name.ToLower().Contains("incd") | Name.ToLower().Contains("testcomment"))
                StartMultiArray(Name);
        }

        /// <summary>
        /// Stays -1 unless the section name ends in a separate integer token.
        /// </summary>
        private int _number = -1;
        private string _commentString = ";";
        private Dictionary<string, object> _singleKVPs = new Dictionary<string, object>(); //string: key; object: value; with NestingLevel = 1
        private Dictionary<string, object[]> _arrayKVPs = new Dictionary<string, object[]>();//string: key; object value[]; with NestingLevel = 1
        private List<ATFSection> _subSections = new List<ATFSection>();
        /// <summary>
        /// Children opened by '{Begin' lines, kept apart from the '[' subsections.
        /// </summary>
        private List<ATFSection> _subArrays = new List<ATFSection>();
        private char _sectionStartChar = '[';
        private char _sectionEndChar = ']';

        /// <summary>
        /// Format pattern: {0} is replaced by the escaped comment string, and the group captures
        /// the rest of the line after the marker.
        /// </summary>
        protected const string _strCommentRegex = @"^{0}(.*)";
        protected const string _strSectionRegexStart = @"^(\s*?)";
        protected const string _strSectionRegexMiddle = @"{1}\s*[\p{L}\p{P}\p{M}_\""\'\{\}\#\+\;\*\%\(\)\=\?\&\$\,\:\/\.\-\w\d\s\\\~]+\s*";
        protected const string _strSectionRegexEnd = @"(\s*?)$";

        protected const string _strKeyRegex = @"^(\s*[_\.\d\w]*\s*)";
        protected const string _strValueRegex = @"([\s\d\w\W\.]*)$";

        /// <summary>
        /// Characters that CommentRegex prefixes with a backslash before placing the comment string
        /// in a pattern.
        /// </summary>
        protected const string _strSpecialRegexChars = @"[\^$.|?*+(){}";

        /// <summary>
        /// Key and values of the multi-line collection in progress, written to ArrayKVPs by
        /// WriteMultiArray.
        /// </summary>
        private string mulitkey = string.Empty;
        private List<object> multivalues = new List<object>();

        /// <summary>
        /// Suffixes that ContainsUnit strips before numeric parsing; array order decides ties, so
        /// "mm" is tested before "m".
        /// </summary>
        public string[] units = new string[] { "cd/klm", "lm", "°", "%", "s", "h", "Hz", "A", "V", "W", "mm", "m", "%C" };

        public ATFSection CurrentSubSection { get; private set; }
        public ATFSection CurrentSubArray { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Example: "[Begin Lamp 2]" gives match "[Begin Lamp 2]", then "Begin Lamp 2" after
        /// dropping the delimiters, then " Lamp 2" after removing "Begin". The leading space is
        /// kept, which lets IsExactATFSectionEnd rebuild "[End Lamp]" exactly.
        /// </summary>
        private string AnalyseName(string line)
        {
            string result =  SectionRegex.Match(line).Value.Trim();
            // Removes the two delimiter characters; a match shorter than two characters makes
            // Substring throw.
            result = result.Substring(1, result.Length-2).Trim();
            result = result.Replace(BeginString, "");

            string[] splitname = result.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            // Number is set only for exactly two tokens with an integer second token, so "Lamp A
            // 2" keeps Number at -1.
            if (splitname.Length > 1)
            {
                if (splitname.Length == 2)
                {
                    int number = -1;
                    if (int.TryParse(splitname[1], out number))
                        Number = number;
                }
            }
            return result;
        }

        public int Number {
            get {
                return _number;
            }
            set {
                _number = value;
            }
        }
        public ATFSection Parent { get; set; }
        /// <summary>
        /// Built lazily and cached; assigning either delimiter clears the cache so the next access
        /// rebuilds it.
        /// </summary>
        public Regex SectionRegex
        {
            get
            {
                if (_sectionregex == null)
                {
                    _sectionregex = RecreateSectionRegex(SectionStartChar);
                }
                return _sectionregex;
            }
        }

        private Regex _sectionregex;

        private Regex RecreateSectionRegex(char value)
        {
            // The delimiters are backslash-escaped so '[' and '{' match literally; the lazy group
            // takes the text up to the first end delimiter.
            return new Regex(string.Format(@"\{0}(.*?)\{1}", SectionStartChar, SectionEndChar));
        }


        /// <summary>
        /// On first access the escaped form is written back into CommentString itself, and the
        /// regex is then cached. Later changes to CommentString do not alter it.
        /// </summary>
        public Regex CommentRegex
        {
            get
            {
                if (_commentregex == null)
                {
                    string s = _strSpecialRegexChars;
                    for (int i = 0; i < s.Length; i++)
                    {
                        char c = s[i];
                        CommentString = CommentString.Replace(new string(c, 1), "\\" + c.ToString());
                    }
                    _commentregex = new Regex(string.Format(_strCommentRegex, CommentString));
                }
                return _commentregex;
            }
        }

        public string CommentString
        {
            get
            {
                return _commentString;
            }
            set
            {
                _commentString = value;
            }
        }

        public int StartLine { get{return _startline;} set{ _startline = value;} }
        public int EndLine { get{return _endline;} set{ _endline = value;} }
        public Dictionary<string, object> SingleKVPs { get {return _singleKVPs;} set {_singleKVPs = value;} }
        public Dictionary<string, object[]> ArrayKVPs { get { return _arrayKVPs; } set { _arrayKVPs = value; } }
        public List<ATFSection> SubSection { get { return _subSections; } set { _subSections = value; } }
        public List<ATFSection> SubArrays { get { return _subArrays; } set { _subArrays = value; } }
        public char SectionStartChar
        {
            get { return _sectionStartChar; }
            set
            {
                _sectionStartChar = value;
                _sectionregex = null;
            }
        }
        public char SectionEndChar { get { return _sectionEndChar; } set {
                _sectionEndChar = value;
                _sectionregex = null;
            } }
        public static char KeyValueAssigmentChar { get { return '='; } }
        public static string BeginString { get { return @"Begin"; } }
        public static string EndString { get { return @"End"; } }
        private Regex _commentregex;
        
        private int _startline;
        private int _endline;

        /// <summary>
        /// A plain substring test anywhere in the line. "[Begin" and "{Begin" are told apart only
        /// by the start character passed in.
        /// </summary>
        public static bool IsATFSectionStart(string line, char sectionstart)
        {
            if (line.Contains(sectionstart + BeginString))
                return true;
            else
                return false;
        }

        public static bool IsATFSectionEnd(string line, char sectionstart)
        {
            if (line.Contains(sectionstart + EndString))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Example: Name " Lamp 2" with Number 2 drops the last two characters (the digit and its
        /// space), giving "[End Lamp]". Without a number, " Lamp" gives "[End Lamp]" as well. The
        /// comparison is exact, with no trimming.
        /// </summary>
        public static bool IsExactATFSectionEnd(ATFSection currentsection, string line, char sectionstart, char sectionend)
        {
            string tmp = sectionstart + EndString + currentsection.Name + sectionend;
            if (currentsection.Number != -1)
                tmp = sectionstart + EndString + currentsection.Name.Substring(0, currentsection.Name.Length - (currentsection.Number.ToString().Length + 1)) + sectionend;          
            if (line == tmp)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Called for every line in file order on the root. Open children are served first; only
        /// when none is open does this section open new children or store pairs.
        /// </summary>
        public void ReadATFSection(string[] lines, int lineindex)
        {
            string line = lines[lineindex];
            // This exact literal line is ignored before any other handling.
            if (line == "ohne Stromversorgung")
                return;
            //Return for empty lines
            if (string.IsNullOrWhiteSpace(line))
                return;

            if ((CurrentSubSection != null) | (CurrentSubArray != null))
            {
                if (CurrentSubSection != null)
                {
                    // Walks to the deepest open subsection so an End line is compared with the
                    // innermost name.
                    ATFSection cursub = CurrentSubSection;
                    while (cursub.CurrentSubSection != null)
                    {
                        cursub = cursub.CurrentSubSection;
                    }
                    if (IsATFSectionEnd(line, SectionStartChar))
                    {
                        // An End line that does not match the innermost name closes this section's
                        // whole open subtree. A matching one closes only the innermost section and
                        // clears its parent's pointer, so outer sections stay open.
                        if (!IsExactATFSectionEnd(cursub, line, SectionStartChar, SectionEndChar))
                        {
                            CloseSubSections(lineindex);
                            CurrentSubSection = null;
                        }
                        else
                        {
                            cursub.CloseSubSections(lineindex);
                            cursub.Parent.CurrentSubSection = null;
                        }
                        return;
                    }
                    else
                    {
                        if (SubSection.Count > 0)
                        {
                            // The last-added subsection is the open one, because each subsection
                            // is appended at the moment it is opened.
                            SubSection.Last().ReadATFSection(lines, lineindex);
                            return;
                        }
                    }
                }
                else if (CurrentSubArray != null)
                {                  
                    ATFSection cursub = CurrentSubArray;
                    // When the last array has its own open array, that one's delimiters decide
                    // whether the line is an End line.
                    if (SubArrays != null && SubArrays.Count > 0 && SubArrays.Last().CurrentSubArray != null)
                        cursub = SubArrays.Last();

                    if (IsATFSectionEnd(line, cursub.SectionStartChar))
                    {
                        List<ATFSection> sections = new List<ATFSection>();
                        // Candidates are all open descendants, listed depth-first with each
                        // child's descendants before the child itself.
                        sections.AddRange(GetSubElements());
                        List<int> lc = new List<int>();
                        int lind = -1;
                        foreach (ATFSection se in sections)
                        {
                            if (IsExactATFSectionEnd(se, line, cursub.SectionStartChar, cursub.SectionEndChar))
                            {
                                // lind keeps the last matching candidate, so with several matches
                                // the one furthest along the list is closed; the debugger break
                                // fires only when one is attached.
                                lind = sections.IndexOf(se);
                                lc.Add(lind);
                            }
                        }
                        if (lc.Count > 1 && System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        try
                        {
                            // lind stays -1 when no section matches; the open array is then
                            // closed here.
                            if (lind == -1)
                            {
                                CloseSubArray(lineindex);
                                return;
                            }
                            // The matched section is closed through its parent, via whichever
                            // pointer refers to it.
                            if (sections[lind].Parent.CurrentSubArray == sections[lind])
                                sections[lind].Parent.CloseSubArray(lineindex);

                            if (sections[lind].Parent.CurrentSubSection == sections[lind])
                                sections[lind].Parent.CloseSubSection(lineindex);
                        }
                        catch (Exception ex)
                        {
                            string msg = ex.Message;
                        }
                    }
                    else
                    {
                        // Lines that are not End lines go to the most recently opened array.
                        SubArrays.Last().ReadATFSection(lines, lineindex);
                        return;
                    }
                }
            }
            else
            {
                // Only '[' and '{' open children here, whatever this section's own delimiters are.
                if (IsATFSectionStart(line, '['))
                {
                    ATFSection atfsect = new ATFSection(this, line);
                    atfsect.StartLine = lineindex;
                    SubSection.Add(atfsect);
                    CurrentSubSection = atfsect;
                    return;
                }
                else if (IsATFSectionStart(line, '{'))
                {
                    ATFSection atfsect = new ATFSection(this, line);
                    atfsect.StartLine = lineindex;
                    SubArrays.Add(atfsect);
                    CurrentSubArray = atfsect;
                    return;
                }

                if (IsKeyValuePair(line))
                {
                    // A new pair first stores any pending multi-line values, so they stay under
                    // the earlier key.
                    if (multivalue) 
                        WriteMultiArray();
                    ReadKeyValuePair(line);
                    return;
                }
                else
                {
                    Dictionary<string, object> atfs = this.SingleKVPs;
                    if (multivalue)
                    {
                        AddMultiLine(line);
                    }
                    else if (line == "[EndOfFile]") { }
                    else if (atfs.Count != 0)
                    {
                        // Continuation line: with last pair Text=abc and line "def", the pair is
                        // removed and re-read as "Text=abc\r\ndef", giving the value "abc\r\ndef".
                        KeyValuePair<string, object> last = atfs.Last();
                        atfs.Remove(last.Key);

                        string l = last.Key + KeyValueAssigmentChar + last.Value?.ToString() + '\r' + '\n' + line;
                        this.ReadKeyValuePair(l);
                    }
                    else //Fallback for never end lines; Add possible comment string 
                        CommentString += line;
                }
            }
        }

        /// <summary>
        /// Recursively lists every open descendant, deepest first. This is the candidate list for
        /// matching array End lines.
        /// </summary>
        private IEnumerable<ATFSection> GetSubElements()
        {
            List<ATFSection> secs = new List<ATFSection>();
            try
            {
                if (this.CurrentSubSection != null)
                {
                    secs.AddRange(CurrentSubSection.GetSubElements());
                    secs.Add(CurrentSubSection);
                }
                if (this.CurrentSubArray != null)
                {
                    secs.AddRange(CurrentSubArray.GetSubElements());
                    secs.Add(CurrentSubArray);
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return secs;
        }

        private bool multivalue = false;

        /// <summary>
        /// Each collected line is converted the same way as a single value.
        /// </summary>
        private void AddMultiLine(string line)
        {
            object value = TryParse(line);
            multivalues.Add(value);
        }

        /// <summary>
        /// Recursively sets EndLine on this section and every descendant, storing any pending
        /// multi-line collection on the way. Current pointers of descendants are left unchanged.
        /// </summary>
        private void CloseSubSections(int lineindex)
        {
            EndLine = lineindex;

            if (multivalue)
                WriteMultiArray();

            foreach (ATFSection sub in this.SubSection)
            {
                sub.CloseSubSections(lineindex);
            }
            foreach (ATFSection subarray in this.SubArrays)
            {
                subarray.CloseSubSections(lineindex);
            }
        }

        /// <summary>
        /// The matching Current pointer must be set before this is called; otherwise it throws
        /// NullReferenceException.
        /// </summary>
        public void CloseSubArray(int lineindex)
        {
            CurrentSubArray.EndLine = lineindex;
            CurrentSubArray = null;
        }

        public void CloseSubSection(int lineindex)
        {
            CurrentSubSection.EndLine = lineindex;
            CurrentSubSection = null;
        }

        /// <summary>
        /// Any collection still in progress is discarded, not stored.
        /// </summary>
        public void StartMultiArray(string key)
        {
            multivalue = true;
            mulitkey = key;
            multivalues = new List<object>();
        }
        public void WriteMultiArray()
        {
            multivalue = false;
            // Dictionary.Add throws ArgumentException if this key was already stored.
            ArrayKVPs.Add(mulitkey, multivalues.ToArray());
            multivalues = null;
        }

        /// <summary>
        /// Tries decimal, then int, then DateTime with the current culture. Example: "12,5 %" loses
        /// "%", then the comma becomes a dot and "12.5 " parses as 12.5m. Since decimal accepts
        /// integer text first, whole numbers also come back as decimal. If nothing parses, the
        /// original text, unit included, is returned.
        /// </summary>
        private object TryParse(string value)
        {
            object result = value;
            try
            {
                value = ContainsUnit(value);

                Decimal d = 0;
                if(Decimal.TryParse(value.Replace(",","."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
                {
                    result = d;
                    return result;
                }

                int int32 = 0;
                if (int.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out int32))
                {
                    result = int32;
                    return result;
                }

                DateTime dt = new DateTime();
                if (DateTime.TryParse(value, out dt))
                {
                    result = dt;
                    return result;
                }
            }
            catch (Exception ex)
            {
                string sum = ex.Message;
                result = value;
            }
            return result;
        }

        /// <summary>
        /// The first unit in array order that follows a space is removed, every occurrence of it in
        /// the string; e.g. "5 mm" becomes "5 " because "mm" is tested before "m".
        /// </summary>
        private string ContainsUnit(string value)
        {
            foreach (string unit in units)
            {
                if (value.EndsWith(" " + unit))
                {
                    return value.Replace(unit, "");
                }
            }
            return value;
        }

        /// <summary>
        /// An empty value starts a multi-line collection under the key. A duplicate key makes
        /// Dictionary.Add throw ArgumentException, which is not caught here.
        /// </summary>
        private void ReadKeyValuePair(string line)
        {
            string key = ExtractKey(line);
            string value = ExtractValue(line);
            if (string.IsNullOrEmpty(value))
            {
                //in case of e.g. [IslTestComment] Array SUB-KeyValuepairs to store in one key and read array over key!
                StartMultiArray(key);
            }
            else //here single KeyValuePair can add its value
            {
                object pvalue = TryParse(value);
                SingleKVPs.Add(key, pvalue);
            }
        }

        private bool IsKeyValuePair(string line)
        {
            if (!string.IsNullOrEmpty(line))
                return line.Contains(KeyValueAssigmentChar);
            else
                return false;
        }

        /// <summary>
        /// Splits at the first '=', so "A=B=C" gives key "A" and ExtractValue gives "B=C".
        /// </summary>
        public string ExtractKey(string s)
        {
            int index1 = s.IndexOf(KeyValueAssigmentChar, 0);
            if (index1 < 0)
                return "";
            return s.Substring(0, index1).Trim();
        }

        public string ExtractValue(string s)
        {
            int index2 = s.IndexOf(KeyValueAssigmentChar, 0);
            // Without '=', index2 is -1 and the whole trimmed string is returned.
            return s.Substring(index2 + 1, ((s.Length - index2) - 1)).Trim();
        }

        /// <summary>
        /// Get the direct subsections and subarrays of a section.
        /// </summary>
        /// <param name="section">Section whose children are returned.</param>
        /// <returns>Unordered List of ATFSections.</returns>
        public static List<ATFSection> GetAllSections(ATFSection section)
        {
            // Subsections come first, then arrays; only direct children are returned.
            List<ATFSection> sections = new List<ATFSection>();
            sections.AddRange(section.SubSection);
            sections.AddRange(section.SubArrays);
            return sections;
        }
        /// <summary>
        /// Searches the whole hierarchical structure if a specific section is avaiable.
        /// </summary>
        /// <param name="sectionname">Exact name ("Begin" and "End" not part of, no. at the end is included if avaiable!)  </param>
        /// <returns>List of all found sections with the same name. They may be reference equals!</returns>
        public List<ATFSection> FindSection(string sectionname)
        {
            // Searches descendants only, never this section itself, with an exact, case-sensitive
            // name comparison. Names from "[Begin Lamp]" forms keep their leading space (" Lamp").
            List<ATFSection> FoundSections = new List<ATFSection>();
            try
            {
                List<ATFSection> sections = GetAllSections(this);
                if (sections != null && sections.Count > 0)
                {
                    IEnumerable<ATFSection> result = from section in sections.Cast<ATFSection>() where section.Name == sectionname select section;
                    if (result != null && result.Count() > 0)
                    {
                        ATFSection[] resultsections = result.ToArray();
                        FoundSections.AddRange(resultsections);
                    }
                    foreach (ATFSection section in sections)
                    {
                        List<ATFSection> foundsections = section.FindSection(sectionname);
                        if (foundsections != null && foundsections.Count > 0)
                        {
                            FoundSections.AddRange(foundsections);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            return FoundSections;
        }


        /// <summary>
        /// Method returns the section name.
        /// </summary>
        /// <returns>Name.ToString()</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Find the value of a keyname
        /// </summary>
        public T FindKey<T>(string key, bool showmessage = false)
        {
            // Convert.ChangeType does the conversion: a stored decimal 3.7 requested as int gives
            // 4. A missing key or a failed conversion returns default(T), and for string an empty
            // string.
            Dictionary<string, object> kvps = this.SingleKVPs;
            T value = default(T);
            Type t = typeof(T);
            try
            {
                if (!kvps.ContainsKey(key))
                {
                    if (showmessage)
                    { }
                }
                else
                {
                    try
                    {
                        value = (T)Convert.ChangeType(kvps[key], t);
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
            if (t == typeof(string) && value == null)
            {
                value = (T)Convert.ChangeType("", t);
            }
            
            return value;
        }

        /// <summary>
        /// Returns the stored value's ToString(), or an empty string when the key is missing or
        /// ToString throws.
        /// </summary>
        string FindKey(Dictionary<string, object> kvps, string key, bool showmessage = false)
        {
            string result = "";
            if (!kvps.ContainsKey(key))
            {
                if (showmessage)
                { }
            }
            else
            {
                try
                {
                    result = kvps[key].ToString();
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }
            return result;
        }
    }
}
