/*
 * Wraps a text box that fills the control and a small ">" button into one control. Colors and
 * context menus set on the control are copied to the children. Text-box properties and methods are
 * forwarded to the inner box, and its text, key and mouse events are raised again as the control's
 * own events. A button press is passed to OnButtonClick subscribers, and a tooltip for the text
 * box is created on first use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.Windows.Components
{
    public partial class ObjectBox : UserControl
    {
        /// <summary>
        /// Holds BackColor read before InitializeComponent, while backColorDefault holds it after;
        /// myBackColorChanged turns a return to this value into the default.
        /// </summary>
        Color backColorEmpty;
        Color backColorDefault;
        /// <summary>
        /// Guards myBackColorChanged, which itself assigns this.BackColor and so raises
        /// BackColorChanged again.
        /// </summary>
        private bool backColorChanging;

        public ObjectBox()
        {
            backColorChanging = false;
            backColorEmpty = BackColor;
            InitializeComponent();
            backColorDefault = BackColor;
            this.BackColorChanged += new EventHandler(myBackColorChanged);
            this.ForeColorChanged += new EventHandler(ForeColorChangedHandler);
            this.ContextMenuChanged += new EventHandler(myContextMenuChanged);
            this.ContextMenuStripChanged += new EventHandler(myContextMenuStripChanged);
            textBox1.MouseDown += new MouseEventHandler(textBox1_MouseDown);
            textBox1.MouseDoubleClick += new MouseEventHandler(textBox1_MouseDoubleClick);
            textBox1.TextChanged += new EventHandler(textBox1_TextChanged);
            textBox1.DoubleClick += new EventHandler(textBox1_DoubleClick);
            textBox1.KeyPress += new KeyPressEventHandler(textBox1_KeyPress);
            _toolTip = null;
            button1.Click += new EventHandler(button1_Click);
        }
        /// <summary>
        /// The button is passed on as sender, not this control.
        /// </summary>
        private void button1_Click(System.Object sender, System.EventArgs e) {
            if (OnButtonClick != null) {
                OnButtonClick(sender, e);
            }
        }
        /// <summary>
        /// Copies the control's background to the text box. If the color equals backColorEmpty,
        /// both the control and the box are set to backColorDefault instead.
        /// </summary>
        private void myBackColorChanged(System.Object sender, System.EventArgs e) {
            if (!backColorChanging) {
                backColorChanging = true;
                if (this.BackColor == backColorEmpty) {
                    textBox1.BackColor = backColorDefault;
                    this.BackColor = backColorDefault;

                }
                else {
                    textBox1.BackColor = this.BackColor;
                }
                // The button keeps the system button color whatever background the control gets.
                button1.BackColor = SystemColors.ButtonFace;
                backColorChanging = false;
            }
        }
        /// <summary>
        /// The foreground color goes to both children so text and the button caption match.
        /// </summary>
        private void ForeColorChangedHandler(System.Object sender, System.EventArgs e) {
            textBox1.ForeColor = this.ForeColor;
            button1.ForeColor = this.ForeColor;
        }
        /// <summary>
        /// The menu is attached to the text box because it fills the control and receives the mouse
        /// clicks.
        /// </summary>
        private void myContextMenuStripChanged(System.Object sender, System.EventArgs e) {
            textBox1.ContextMenuStrip = this.ContextMenuStrip;
        }
        private void myContextMenuChanged(System.Object sender, System.EventArgs e) {
            textBox1.ContextMenu = this.ContextMenu;
        }
        private bool m_ShowButton;

        /// <summary>
        /// The getter returns the last value assigned here; it does not read button1.Visible.
        /// </summary>
        public bool ShowButton {
            get {
                return m_ShowButton;
            }
            set {
                m_ShowButton = value;
                button1.Visible = m_ShowButton;
            }
        }
        private bool m_EnableButton;

        public bool EnableButton {
            get {
                return m_EnableButton;
            }
            set {
                m_EnableButton = value;
                button1.Enabled = m_EnableButton;
            }
        }
        /// <summary>
        /// Text lives only in the inner box. Setting it raises textBox1.TextChanged, which is
        /// forwarded as this control's TextChanged.
        /// </summary>
        public override string Text {
            get {
                return textBox1.Text;
            }
            set {
                textBox1.Text = value;
            }
        }
        /// <summary>
        /// Passes straight through to base.Width, so the result is the same whatever static type
        /// the call goes through.
        /// </summary>
        public new int Width {
            get {
                return base.Width;
            }
            set {
                base.Width = value;
            }
        }
        public new int Height {
            get {
                return base.Height;
            }
            set {
                base.Height = value;
            }
        }
        /// <summary>
        /// These forwarding properties store nothing themselves; every read and write goes to
        /// textBox1.
        /// </summary>
        public int MaxLength {
            get {
                return textBox1.MaxLength;
            }
            set {
                textBox1.MaxLength = value;
            }
        }
        public bool Multiline {
            get {
                return textBox1.Multiline;
            }
            set {
                textBox1.Multiline = value;
            }
        }
        public bool ReadOnly {
            get {
                return textBox1.ReadOnly;
            }
            set {
                textBox1.ReadOnly = value;
            }
        }
        public ScrollBars ScrollBars {
            get {
                return textBox1.ScrollBars;
            }
            set {
                textBox1.ScrollBars = value;
            }
        }
        public int SelectionStart {
            get {
                return textBox1.SelectionStart;
            }
            set {
                textBox1.SelectionStart = value;
            }
        }
        public HorizontalAlignment TextAlign {
            get {
                return textBox1.TextAlign;
            }
            set {
                textBox1.TextAlign = value;
            }
        }

        public void AppendText(string text) {
            textBox1.AppendText(text);
        }

        public event EventHandler OnButtonClick;
        private ToolTip _toolTip;
        /// <summary>
        /// Null or empty text removes the tip without creating a ToolTip. Otherwise one ToolTip is
        /// made on the first call and reused, and it is attached to the text box only.
        /// </summary>
        public void SetToolTip(string tolltiptext) {
            if (string.IsNullOrEmpty(tolltiptext)) { _toolTip?.SetToolTip(textBox1, null); return; }
            if (_toolTip == null) { _toolTip = new ToolTip(); }
            _toolTip.SetToolTip(textBox1, tolltiptext);
        }

        /// <summary>
        /// Raises the control's own TextChanged so subscribers see edits made in the inner box.
        /// </summary>
        private void textBox1_TextChanged(System.Object sender, System.EventArgs e) {
            OnTextChanged(e);
        }

        private void textBox1_DoubleClick(System.Object sender, System.EventArgs e) {
            OnDoubleClick(e);
        }

        /// <summary>
        /// The same argument object is passed on, so a listener that sets Handled on the control
        /// also suppresses the character in the text box.
        /// </summary>
        private void textBox1_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e) {
            OnKeyPress(e);
        }

        /// <summary>
        /// Mouse coordinates stay relative to the text box, which sits at the control's origin.
        /// </summary>
        private void textBox1_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
            OnMouseDown(e);
        }

        private void textBox1_MouseDoubleClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnMouseDoubleClick(e);
        }
    }
}
