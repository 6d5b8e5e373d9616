/*
 * Shows a float on LCD labels: a row of digits, an optional times-ten glyph with exponent, and an
 * optional unit character, each in its own column of a table layout. The Digits, ShowSign,
 * ShowExponent and Unit setters call SetLayout, which sets column widths in proportion to element
 * counts and then re-applies the stored value. The FixedDecimal setter only re-applies the value.
 * The Value setter splits the value's text into digits and a power of ten, formats them for the
 * current settings, and pads and signs the result. If the value does not fit, it shows dashes
 * instead.
 */
namespace ZALDEDEX.WinForms
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using System.ComponentModel;

    /// <summary>
    /// Represents the LCD control displaying a scalar value and unit.
    /// </summary>
    public class LCDValue:LCDPanel
    {
        /// <summary>
        /// The default number of significant digits.
        /// </summary>
        private const int DEFAULT_Digits = 5;
        /// <summary>
        /// Internal storage for <see cref="P:Digits"/> property.
        /// </summary>
        private int digits = DEFAULT_Digits;
        /// <summary>
        /// Internal storage for <see cref="P:FixedDecimal"/> property.
        /// </summary>
        private int fixedDecimal = 2;
        /// <summary>
        /// Internal storage for <see cref="P:ShowSign"/> property.
        /// </summary>
        private SignDrawing showSign = SignDrawing.OnlyNegative;
        /// <summary>
        /// Internal storage for <see cref="P:ShowExponent"/> property.
        /// </summary>
        private Exponent showExponent = Exponent.None;
        /// <summary>
        /// Internal storage for the <see cref="P:Value"/>.
        /// </summary>
        private float val = 0.0F;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Placed in the second row of column 2, below the exponent label; it never receives text
        /// here.
        /// </summary>
        private LCDLabel unused;

        /// <summary>
        /// Holds at most one character, set through Unit; its column has width only while showUnit
        /// holds in SetLayout.
        /// </summary>
        private LCDLabel unit;

        /// <summary>
        /// Receives the exponent text from the Value setter and is visible only when ShowExponent
        /// is not None.
        /// </summary>
        private LCDLabel E;

        /// <summary>
        /// Glyph label spanning both rows of column 1, shown together with E.
        /// </summary>
        private LCDLabel times10;

        /// <summary>
        /// Receives the padded, signed digit string; its Elements count is recomputed in SetLayout.
        /// </summary>
        private LCDLabel number;

        /// <summary>
        /// Four columns by two rows: number, times10, E over unused, and unit; SetLayout replaces
        /// the column styles.
        /// </summary>
        internal TableLayoutPanel layoutPanel;

        /// <summary>
        /// Initializes a new instance of the LCDValue control.
        /// </summary>
        public LCDValue()
        {
            this.InitializeComponent();
            // Applied after InitializeComponent, once the child labels exist.
            this.ColorScheme = ColorScheme.Red;
        }
        /// <summary>
        /// Update layout according to SignDrawing, Exponent and FixedDecimal
        /// </summary>
        private void SetLayout()
        {
            // Layout is suspended until ResumeLayout(true) at the end; before resuming, the stored
            // value is assigned again so the digit text is rebuilt for the new element counts.
            this.layoutPanel.SuspendLayout();

            // Layout, step 1: what do we have to show?

            Boolean showUnit = this.unit.Text != String.Empty && this.Font.Name == "ELVIFEN Display";

            // The sign takes one extra element unless it is never drawn, so the default 5 digits
            // give 6 elements.
            number.Elements = this.digits + (this.showSign != SignDrawing.Never ? 1 : 0);

            // Exponent width is the enum value's high four bits plus its low four bits; for
            // example, 0x12 gives 1 + 2 = 3 elements.
            this.E.Elements = this.showExponent == Exponent.None ? 0 : ((int)this.showExponent >> 4) + ((int)this.showExponent & 0x0F);

            float exp = 0.5F * this.E.Elements;
            // Units of width: one per number element, one for the times-ten glyph, half per
            // exponent element, plus a fixed share for the unit. Example: 6 number elements and 3
            // exponent elements give 6 + 1 + 1.5 = 8.5.
            float totalWidth = number.Elements + (this.showExponent == Exponent.None ? 0 : 1) + exp + (showUnit ? 0.69285715F : 0);

            // With a total of 8.5, this column gets 600 / 8.5 ≈ 70.6 percent; the percent columns
            // together sum to 100.
            this.layoutPanel.ColumnStyles[0] = new ColumnStyle(SizeType.Percent,
                1 * 100 * (number.Elements) / (totalWidth));

            this.times10.Visible = this.showExponent != Exponent.None;
            this.E.Visible = this.showExponent != Exponent.None;
            if (this.E.Visible)
            {
                this.layoutPanel.ColumnStyles[1] = new ColumnStyle(SizeType.Percent,
                    1 * 100 / (totalWidth));
                this.layoutPanel.ColumnStyles[2] = new ColumnStyle(SizeType.Percent,
                    1 * 100 * (exp) / (totalWidth));
            }
            else
            {
                // Zero absolute widths collapse the exponent columns, so the number takes the
                // whole percent share.
                this.layoutPanel.ColumnStyles[1] = new ColumnStyle(SizeType.Absolute, 0.0F);
                this.layoutPanel.ColumnStyles[2] = new ColumnStyle(SizeType.Absolute, 0.0F);
            }

            // The unit column appears only when the unit text is non-empty and the control's font
            // name matches the display font checked above.
            this.unit.Visible = showUnit;
            if (showUnit)
            {
                this.layoutPanel.ColumnStyles[3] = new ColumnStyle(SizeType.Percent,
                    1 * 100 * (0.69285715F) / (totalWidth));
            }
            else
            {
                this.layoutPanel.ColumnStyles[3] = new ColumnStyle(SizeType.Absolute, 0.0F);
            }

            // Update Layout
            this.Value = val;

            this.layoutPanel.ResumeLayout(true);
        }

        /// <summary>
        /// These base properties stay usable in code, but they are hidden from the designer and
        /// from IntelliSense.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Image BackgroundImage {
            get {
                return base.BackgroundImage;
            }
            set {
                base.BackgroundImage = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageLayout BackgroundImageLayout {
            get {
                return base.BackgroundImageLayout;
            }
            set {
                base.BackgroundImageLayout = value;
            }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new RightToLeft RightToLeft {
            get {
                return base.RightToLeft;
            }
            set {
                base.RightToLeft = value;
            }
        }
        /// <summary>
        /// Number of digits to display (1 to 15)
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the number of (significant) digits to be displayed (1 to 15)")]
        [DefaultValue(DEFAULT_Digits)]
        public int Digits
        {
            get
            {
                return digits;
            }
            set
            {
                // Clamped to 1..15, so 20 becomes 15 and 0 becomes 1. FixedDecimal is not
                // re-clamped here.
                digits = value < 1 ? 1 : value > 15 ? 15 : value;
                SetLayout();
            }
        }
        /// <summary>
        /// Number of digits after decimal dot (-1 if unkow, max digits)
        /// </summary>
        [Category("Appearance")]
        [Description("The number of digits after decimal point (-1 if unknown)")]
        [DefaultValue(2)]
        public int FixedDecimal
        {
            get
            {
                return fixedDecimal;
            }
            set
            {
                // Clamped to -1..digits. With -1, the value keeps whatever decimals fit. Only the
                // text is rebuilt; the layout stays as it is.
                fixedDecimal = value < -1 ? -1 : value > digits ? digits : value;
                Value = val;
            }
        }
        /// <summary>
        /// Specifies wether an additional position/digit for "-" sign is shown or not
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies wether an additional position/digit for \"-\" sign is shown or not")]
        [DefaultValue(SignDrawing.OnlyNegative)]
        public SignDrawing ShowSign
        {
            get
            {
                return showSign;
            }
            set
            {
                showSign = value;
                SetLayout();
            }
        }
        /// <summary>
        /// Value indicating how an exponent is shown or not
        /// </summary>
        [Category("Appearance")]
        [Description("Value indicating how an exponent is shown or not")]
        [DefaultValue(Exponent.None)]
        public Exponent ShowExponent
        {
            get
            {
                return showExponent;
            }
            set
            {
                showExponent = value;
                SetLayout();
            }
        }
        /// <summary>
        /// Unit to display
        /// </summary>
        [Category("Appearance")]
        [Description("Unit to be displayed")]
        [DefaultValue(UnitChars.none)]
        public UnitChars Unit
        {
            get
            {
                // Casts the first code point of the unit text to UnitChars; an empty text reads
                // back as none.
                return unit.Text == String.Empty ? UnitChars.none : (UnitChars)Char.ConvertToUtf32(unit.Text, 0);
            }
            set
            {
                // Zero clears the text; any other value becomes the string for that code point,
                // which throws for values that are not valid code points.
                unit.Text = value == 0 ? String.Empty : Char.ConvertFromUtf32((int)value);
                SetLayout();
            }
        }
        /// <summary>
        /// Value to show
        /// </summary>
        [Category("Appearance")]
        [Description("The Value to be displayed")]
        [DefaultValue(0.0F)]
        public float Value
        {
            get
            {
                return val;
            }
            set
            {
                // Works on the magnitude only; the sign character is added near the end.
                String str = Math.Abs(value).ToStringIC();

                // We have to deconstruct a .Net number -><sign>0.<val>[E<exp>]
                // into its single digits, the decimal dot initial position and the
                // exponent in E10^x format where <sign> can be -, + or nothing ("" or " ")

                Int32 dotPosition = str.IndexOf('.') + 1; // .Net initial position, zero based representation

                Int32 expPosition = str.IndexOf('E');

                // IndexOf gives -1 without an 'E', and the exponent can't be at index 0, so > 0
                // means exponent notation.
                if (expPosition > 0)
                {
                    // With an exponent the text is d.dddE±dd, or dE±dd for a single digit. Keep the
                    // digits before the E without the dot, so "1.234568E+15" gives "1234568" and
                    // "1E+15" gives "1", with exponent 15.
                    expPosition = str.Substring(expPosition + 1).Parse<int>();
                    str = str.Substring(0, str.IndexOf('E')).Replace(".", "");
                }
                else
                {
                    // Without a dot, for example "123", the last index 2 is the power of ten of
                    // the leading digit.
                    expPosition = str.Length - 1;

                    // Case "0.0…". For "0.0123", the loop skips to index 3, leaving "123" with
                    // exponent -2.
                    if (dotPosition == 2 && str[0] == '0')
                    {
                        while (str[dotPosition] == '0') dotPosition++;
                        str = str.Substring(dotPosition);
                        expPosition = -dotPosition + 1;
                    }
                    else if (dotPosition > 1)
                    {
                        // Case "12.5". Removing the dot gives "125", and dotPosition 3 gives
                        // exponent 1.
                        str = str.Substring(0, dotPosition - 1) + str.Substring(dotPosition);
                        expPosition = dotPosition - 2;
                    }
                }
                // Cuts off extra digits without rounding, so "1234567" with 5 digits becomes
                // "12345".
                if (str.Length > digits) str = str.Substring(0, digits);

                // verify that we have enough space

                try
                {
                    // Every throw in this block leads to the dash display in the catch below.
                    if (showSign == SignDrawing.Never && value < 0.0) throw new ArgumentOutOfRangeException();

                    if (this.showExponent == Exponent.None)
                    {
                        // Rejects values that need too many places; for example, 12345.6 has
                        // exponent 4, and 4 + 2 decimals > 5 digits.
                        if (expPosition + fixedDecimal > digits) throw new ArgumentOutOfRangeException();

                        if (expPosition < -1)
                        {
                            // Pads with leading zeros up to the dot position: "123" with exponent
                            // -2 becomes "0123" with exponent -1.
                            str = new String('0', -expPosition - 1) + str;
                            expPosition = -1;
                        }

                        // Puts the dot after exponent + 1 digits: "125" with exponent 1 gives
                        // "12.5", and "0123" with exponent -1 gives ".0123".
                        str = str.Substring(0, expPosition + 1) + "." + str.Substring(expPosition + 1);

                        if (fixedDecimal >= 0)
                        {
                            // The pattern holds one '0' per fixed decimal; with zero decimals, a
                            // dot is appended after formatting so the text still carries one.
                            String formatStr = "#." + new String('0', fixedDecimal);
                            str = Util.Parse<float>(str).ToStringIC(formatStr);
                            if (fixedDecimal == 0) str = str + ".";
                        }
                    }
                    else
                    {
                        // Mantissa with one leading digit, padded with zeros to the digit count:
                        // "1234" with 5 digits gives "1.2340". The exponent is left unchanged.
                        if (fixedDecimal < 0)
                        {
                            // correct str[0]d[0]...d[N], N-1==expPosition not necessary anymore
                            str = str[0] + "." + str.Substring(1) + new String('0', digits - str.Length);
                        }
                        else
                        {
                            // The offset is the count of digits before the dot. For "125" with
                            // exponent 1 and 2 decimals, the offset is 1, giving "1.25" with
                            // exponent 1; with 1 decimal, the offset is 2, giving "12.5" with
                            // exponent 0.
                            Int32 offset = str.Length - fixedDecimal;
                            if (offset >= 1)
                            {
                                str = str.Substring(0, offset) + "." + str.Substring(offset);
                                expPosition -= offset - 1;
                            }
                            else if (offset < 1)
                            {
                                // Shift right
                                str = "." + new String('0', -offset) + str;
                                // For "5" with exponent 0 and 2 decimals, the offset is -1, giving
                                // ".05" with exponent 2.
                                expPosition -= offset - 1;
                            }
                        }

                        String signExponent = "";

                        if (expPosition < 0)
                        {
                            // Negative exponents are allowed only for modes at or after
                            // Exponent.MM in enum order.
                            if (this.showExponent < Exponent.MM) throw new ArgumentOutOfRangeException();

                            expPosition *= -1;
                            signExponent = "-";
                        }

                        // For zero, the exponent is forced to 0, since the shifts above may have
                        // changed it.
                        if (value == 0.0)
                        {
                            expPosition = 0;
                            signExponent = "";
                        }

                        String exponentStr = expPosition.ToString(CultureInfo.InvariantCulture);
                        // The exponent's digit count must fit the low four bits of the mode; with
                        // 2, an exponent of 123 leads to dashes.
                        if (exponentStr.Length > ((int)this.showExponent & 0x0F)) throw new ArgumentOutOfRangeException();

                        E.Text = signExponent + exponentStr;
                    }

                    // Adds a leading zero before a bare dot when it still fits: ".05" becomes
                    // "0.05".
                    if (str[0] == '.' && str.Length <= digits) str = "0" + str;

                    // Right-aligns to digits + 1 characters, so "0.05" with 5 digits gets two
                    // spaces. A longer string gives a negative count, which throws and shows
                    // dashes.
                    str = new String(' ', digits - str.Length + 1) + str;

                    // show sign
                    if (showSign != SignDrawing.Never)
                        str = (value < 0.0 ? '-' : this.showSign == SignDrawing.Always && value > 0.0 ? '+' : ' ') + str;

                    // Before this, the sign position (when used) gets '-' for negatives, '+' only
                    // for positives when the mode is Always, and a space otherwise.
                    number.Text = str;
                }
                #pragma warning disable CA1031
                catch (Exception)
                {
                    // Dashes fill every number element, and the exponent shows "--" even if it is
                    // hidden.
                    this.E.Text = "--";
                    this.number.Text = new String('-', number.Elements);
                }
                #pragma warning restore CA1031

                // The value is stored even when it could not be shown, so a later SetLayout or
                // FixedDecimal change redraws it.
                val = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so only the base disposal runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutPanel = new TableLayoutPanel();
            this.number = new LCDLabel();
            this.times10 = new LCDLabel();
            this.E = new LCDLabel();
            this.unit = new LCDLabel();
            this.unused = new LCDLabel();
            this.layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.layoutPanel.ColumnCount = 4;
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            this.layoutPanel.Controls.Add(this.number, 0, 0);
            this.layoutPanel.Controls.Add(this.times10, 1, 0);
            this.layoutPanel.Controls.Add(this.E, 2, 0);
            this.layoutPanel.Controls.Add(this.unit, 3, 0);
            this.layoutPanel.Controls.Add(this.unused, 2, 1);
            this.layoutPanel.Dock = DockStyle.Fill;
            this.layoutPanel.Location = new Point(0, 0);
            this.layoutPanel.Margin = new Padding(0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.RowCount = 2;
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.layoutPanel.Size = new Size(435, 162);
            this.layoutPanel.TabIndex = 0;
            // 
            // number
            // 
            this.number.BackColor = Color.FromArgb(9, 0, 0);
            this.number.Elements = 6;
            this.number.Dock = DockStyle.Fill;
            this.number.Font = new Font("ELVIFEN Display", 110.7098F, FontStyle.Italic);
            this.number.Location = new Point(0, 0);
            this.number.Margin = new Padding(0);
            this.number.Name = "number";
            this.layoutPanel.SetRowSpan(this.number, 2);
            this.number.Size = new Size(435, 162);
            this.number.TabIndex = 0;
            this.number.Text = "   0.00";
            // 
            // times10
            // 
            this.times10.BackColor = Color.FromArgb(9, 0, 0);
            this.times10.Elements = 0;
            this.times10.Dock = DockStyle.Fill;
            this.times10.Font = new Font("ELVIFEN Display", 93.55495F, FontStyle.Italic);
            this.times10.Location = new Point(435, 0);
            this.times10.Margin = new Padding(0);
            this.times10.Name = "times10";
            this.layoutPanel.SetRowSpan(this.times10, 2);
            this.times10.Size = new Size(1, 162);
            this.times10.TabIndex = 1;
            this.times10.Text = "\uE090";
            this.times10.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // E
            // 
            this.E.BackColor = Color.FromArgb(9, 0, 0);
            this.E.Elements = 3;
            this.E.Dock = DockStyle.Fill;
            this.E.Font = new Font("ELVIFEN Display", 29.14337F, FontStyle.Italic);
            this.E.Location = new Point(435, 0);
            this.E.Margin = new Padding(0);
            this.E.Name = "E";
            this.E.Size = new Size(1, 81);
            this.E.TabIndex = 2;
            this.E.TextAlign = ContentAlignment.BottomCenter;
            // 
            // unit
            // 
            this.unit.BackColor = Color.FromArgb(9, 0, 0);
            this.unit.Elements = 0;
            this.unit.Dock = DockStyle.Fill;
            this.unit.Font = new Font("ELVIFEN Display", 87.44522F, FontStyle.Italic);
            this.unit.Location = new Point(435, 0);
            this.unit.Margin = new Padding(0);
            this.unit.Name = "unit";
            this.layoutPanel.SetRowSpan(this.unit, 2);
            this.unit.Size = new Size(1, 162);
            this.unit.TabIndex = 3;
            // 
            // unused
            // 
            this.unused.BackColor = Color.FromArgb(9, 0, 0);
            this.unused.Elements = 0;
            this.unused.Dock = DockStyle.Fill;
            this.unused.Font = new Font("ELVIFEN Display", 1.867733E+19F, FontStyle.Italic);
            this.unused.Location = new Point(435, 81);
            this.unused.Margin = new Padding(0);
            this.unused.Name = "unused";
            this.unused.Size = new Size(1, 81);
            this.unused.TabIndex = 4;
            // 
            // LCDValue
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.layoutPanel);
            this.Name = "LuminousValue";
            this.Size = new Size(435, 162);
            this.layoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
