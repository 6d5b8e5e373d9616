using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// A substitute for Label in most contexts that renders LCD display
    /// digits.
    /// </summary>
    public class LCDLabel : Control
    {
        /// <summary>
        /// The name of the custom-drawn font.
        /// </summary>
        internal const string LMTDFName = "ELVIFEN Display";
        internal const float U_D = 0.69285715F;
        /// <summary>
        /// The default number of elements in an <see cref="LCDLabel" />.
        /// </summary>
        internal const int DefaultElements = 5; // 12345

        /// <summary>
        /// Pre-set color schemes.
        /// </summary>
        public static DisplayColor[] schemes = new DisplayColor[]
        {
            DisplayColor.Red,
            DisplayColor.Green,
            DisplayColor.Amber,
            DisplayColor.Grey
        };

        ContentAlignment textAlign = ContentAlignment.MiddleRight;
        private ColorScheme colorScheme;
        internal Size size; // calculated in OnPaint
        internal Point origin;
        private int last_width = -1, last_height = -1;

        /// <summary>
        /// The color of the background segments
        /// </summary>
        private Color segmentColor;
        /// <summary>
        /// The number of digits represented in this control
        /// </summary>
        private int elements;
        /// <summary>
        /// The text for the background segments.
        /// </summary>
        private string backText;

        /// <summary>
        /// Initializes a new instance of the <see cref="LCDLabel"/> class.
        /// </summary>
        public LCDLabel()
        {
            // Double buffering is turned off when running under Unix.
            this.DoubleBuffered = !Util.IsUnix;
            this.Font = new Font(LCDLabel.LMTDFName, 24, FontStyle.Italic);
            Elements = DefaultElements;
            this.ColorScheme = ColorScheme.Red;
        }

        #region Appearance Properties
        /// <summary>
        /// Makes the BackgroundImage property invisible to the property grid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// Makes the BackgroundImageLayout property invisible to the property
        /// grid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// Makes the RightToLeft property invisible to the property grid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }

        /// <summary>
        /// Hides the Font property from the property grid since the font can
        /// only be the custom-drawn font.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Font Font
        {
            get { return base.Font; }
            set { base.Font = value; last_width = -1; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the foreground color of the control. If it differs from
        /// the colors of the current named <see cref="ColorScheme" />, that is
        /// set to <see cref="ColorScheme.None" />.
        /// </summary>
        [DefaultValue(typeof(Color), "211,  0, 11")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                // Any colour set by hand that differs from the active scheme drops the control to
                // ColorScheme.None. The other two colours keep their current values.
                if (colorScheme != ColorScheme.None &&
                    schemes[(int)colorScheme].Fore != value)
                    ColorScheme = ColorScheme.None;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control. If it differs
        /// from the colors of the current named <see cref="ColorScheme" />,
        /// that is set to <see cref="ColorScheme.None" />.
        /// </summary>
        [DefaultValue(typeof(Color), "25, 0, 5")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                if (colorScheme != ColorScheme.None &&
                    schemes[(int)colorScheme].Back != value)
                    ColorScheme = ColorScheme.None;
            }
        }

        /// <summary>
        /// Sets <see cref="ForeColor" />, <see cref="SegmentColor" />, and
        /// <see cref="BackColor" /> at once by using a named set of colors.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(ColorScheme.Red)]
        [Description("Pre-set Fore-, Digit-, DigitSegment- and BackColor")]
        public ColorScheme ColorScheme
        {
            get { return colorScheme; }
            set
            {
                // The field is assigned before the colours. Each colour setter then finds that its
                // value matches this scheme and leaves it as it is, instead of resetting it to
                // None.
                colorScheme = value;
                if (colorScheme == ColorScheme.None) return;
                // The enum value indexes schemes, so non-None ColorScheme values must follow the
                // array's order. None is never used as an index because of the return above.
                BackColor = schemes[(int)value].Back;
                SegmentColor = schemes[(int)value].Segment;
                ForeColor = schemes[(int)value].Fore;
            }
        }

        /// <summary>
        /// The color of the background segments, which denote the complete
        /// shape and placement of all the digits.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "60, 0, 5")]
        [Description("Color of the background segments.")]
        public Color SegmentColor
        {
            get { return segmentColor; }
            set
            {
                segmentColor = value; if (colorScheme != ColorScheme.None &&
                    schemes[(int)colorScheme].Segment != value)
                    ColorScheme = ColorScheme.None;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text drawn within the control.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(ContentAlignment.MiddleRight)]
        [Description("Determines the position of the Text within the control.")]
        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign;
            }
            set
            {
                textAlign = value;
                last_width = -1;
                Invalidate();
            }
        }

        /// <summary>
        /// The number of display segments this <see cref="LCDLabel" />
        /// represents.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(DefaultElements)]
        [Description("Specifies the number of elements to be displayed.")]
        public int Elements
        {
            get { return elements; }
            set
            {
                // Values below 1 are clamped to 1, so backText always has at least one cell.
                elements = value < 1 ? 1 : value;
                // backText is built from the font in use when Elements is set. The constructor
                // therefore sets Font before Elements. The custom font draws each cell as '░',
                // while any other font uses '8' as the full-segment shape.
                backText = Font.Name == LMTDFName ? new string('░', Elements) + "\u2008" : new string('8', Elements);
                last_width = -1;
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Rescales the text to best fit the control, draws it and its
        /// background segments.
        /// </summary>
        /// <param name="pe"></param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            // Only the clip region is filled. The text draws over it with transparent-background
            // rendering.
            g.FillRectangle(new SolidBrush(BackColor), pe.ClipRectangle);

            // Below 5 px the control only gets its background fill. This avoids running the font
            // fitting on a degenerate area.
            if (Width < 5 || Height < 5) return;
            Size tssSzConstraint = new Size(int.MaxValue, int.MaxValue);

            // spare the processor when the control is suddenly huge
            if (Width != last_width || Height != last_height)
            {
                // geqn1 records whether the last step shrank the font. Each time the direction
                // reverses after the first pass, the step factor's excess over 1 is halved (2,
                // 1.5, 1.25, ...), so the size homes in on a fit.
                bool geqn1 = false;
                float steps = 2;
                int pass = 0;
                while (true)
                {
                    // Calling MeasureText with IDeviceContext (Graphics) allows
                    // it to work even if the font has size zero!!! thus avoiding
                    // exceptions. Otherwise it could appear to work, falling
                    // back to My_Graphics.
                    size = TextRenderer.MeasureText(g, backText, Font, tssSzConstraint, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                    float pps = Font.SizeInPoints;
                    // Shrinking keeps going while the text overflows, with no pass limit. It stops
                    // only when the point size is 3 or less, so the text may still overflow at
                    // that floor.
                    if ((size.Width > Width || size.Height > Height) && pps > 3)
                    {
                        if (!geqn1 && pass != 0) steps = 1 + (steps - 1) / 2;
                        pps /= steps;
                        geqn1 = true;
                    }
                    else if (size.Width - Width < -2 || size.Height - Height < -2)
                    {
                        // Growth is capped at 20 passes or a step factor below 1.005, whichever
                        // comes first.
                        if (pass < 20 && steps >= 1.005f)
                        {
                            if (geqn1 && pass != 0) steps = 1 + (steps - 1) / 2;
                            pps *= steps;
                            geqn1 = false;
                        }
                        else break; // close enough
                    }
                    else break;

                    // The Font setter resets last_width and invalidates, so last_width and
                    // last_height must be assigned after this loop ends. Otherwise every paint
                    // would remeasure.
                    Font = new Font(Font.FontFamily, pps, Font.Style, Font.Unit);
                    pass++;
                }

                // defer heavier calculations until necessary
                last_width = Width;
                last_height = Height;
                // ContentAlignment uses one bit per position: 0x111 matches any Left, 0x444 any
                // Right (divisor 1) and the rest are centred (divisor 2). For example, Width 100,
                // text 60 wide, MiddleRight gives X = 40 and MiddleCenter gives X = 20.
                origin.X = ((ushort)textAlign & 0x111) != 0 ? 0 : (Width - size.Width) / (((ushort)textAlign & 0x444) != 0 ? 1 : 2);
                // 7 matches any Top and 0x700 any Bottom. Middle alignments split the leftover
                // height in half.
                origin.Y = ((ushort)textAlign & 7) != 0 ? 0 : (Height - size.Height) / (((ushort)textAlign & 0x700) != 0 ? 1 : 2);
            }
            // When the control is disabled, the segments are omitted and the text itself is drawn
            // in the segment colour.
            if (Enabled)
                TextRenderer.DrawText(g, backText, Font, origin, segmentColor,
                    TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            // The trailing punctuation space matches the one appended to backText, so
            // right-aligned text ends at the same point as the background segments.
            TextRenderer.DrawText(g, Text + '\u2008', Font, origin, Enabled ?
                ForeColor : segmentColor,
                TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
        }

        // not calling base stops the base from invalidating it's whole rect
        // prior to running our code.
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // Skipping the base call also means the SizeChanged event is not raised to
            // subscribers.
            Invalidate();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // If the custom display font did not load, the control falls back to a monospaced
            // font. The fitting loop then rescales it from 24 pt.
            if (Font.Name != LMTDFName)
                Font = new Font("Courier New", 24, FontStyle.Regular);
            // The nearest enclosing LCDPanel wins. Its scheme overrides the one set at design
            // time, and the search stops there.
            for (Control parentControl = Parent; parentControl != null; parentControl = parentControl.Parent)
            {
                if (parentControl is LCDPanel lCDPanel)
                {
                    ColorScheme = lCDPanel.ColorScheme;
                    return;
                }
            }
        }
    }
}
