namespace ZALDEDEX.WinForms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Represents the LCDText User control.
    /// </summary>
    public class LCDText:UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private LCDLabel lcdLabel;

        /// <summary>
        /// A hidden TextBox laid over the label while editing. It is added to Controls first, so it
        /// sits above the label in the z-order.
        /// </summary>
        private TextBox editBox;

        /// <summary>
        /// Initializes a new instance of the LCDText;
        /// </summary>
        public LCDText()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color BackColor
            {
                // Hidden from the designer and IntelliSense but still forwarded to the base
                // control.
                get { return base.BackColor; }
                set { base.BackColor = value; }
            }
        /// <summary>
        /// Gets or sets the background image displayed in the control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Image BackgroundImage
            {
                get { return base.BackgroundImage; }
                set { base.BackgroundImage = value; }
            }
        /// <summary>
        /// Gets or sets the background image layout as defined in the <see cref="T:System.Windows.Forms.ImageLayout"></see> enumeration.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageLayout BackgroundImageLayout
            {
                get { return base.BackgroundImageLayout; }
                set { base.BackgroundImageLayout = value; }
            }
        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Font Font
            {
                get { return base.Font; }
                set { base.Font = value; }
            }
        /// <summary>
        /// Gets or sets the foreground color of the control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor
            {
                get { return base.ForeColor; }
                set { base.ForeColor = value; }
            }
        /// <summary>
        /// Gets or sets a value indicating whether control's elements are aligned to support locales using right-to-left fonts.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new RightToLeft RightToLeft
            {
                get { return base.RightToLeft; }
                set { base.RightToLeft = value; }
            }
        /// <summary>
        /// Gets or sets the color scheme of the LCDLayer.
        /// </summary>
        /// <value>
        /// Specifies the color scheme used when rendering the LCDLayer. The default is Red.
        /// </value>
        [Category("Appearance")]
        [Description("The color scheme of the display.")]
        [DefaultValue(ColorScheme.Red)]
        public ColorScheme ColorScheme
            {
                // Forwarded to the label; LCDText keeps no copy.
                get { return this.lcdLabel.ColorScheme; }
                set { this.lcdLabel.ColorScheme = value; }
            }
        /// <summary>
        /// Gets or sets the Elements property.
        /// </summary>
        /// <value>
        /// Specifies the number of elements to be displayed. The default is 5.
        /// </value>
        [Category("Appearance")]
        [Description("Specifies the number of elements to be displayed.")]
        [DefaultValue(5)]
        public int Elements
            {
                get { return this.lcdLabel.Elements; }
                set { this.lcdLabel.Elements = value; }
            }
        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        [Category("Appearance")]
        [Description("Text to display.")]
        public string MyText
            {
                // Stored only in the label; the control's own Text is not touched.
                get { return this.lcdLabel.Text; }
                set { this.lcdLabel.Text = value; }
            }

        private bool EditBoxActivated = false;

        /// <summary>
        /// Guard: a second click while editing would reload the label text and discard what was
        /// typed.
        /// </summary>
        private void ActivateEditBox()
        {
            if (this.EditBoxActivated == true) return;
            this.EditBoxActivated = true;

            // Copies the label's size and origin members so the box is placed over the label.
            editBox.Size       = this.lcdLabel.size;
            editBox.Location   = this.lcdLabel.origin;
            editBox.BackColor  = this.lcdLabel.BackColor;
            editBox.ForeColor  = Color.White;
            editBox.Text       = this.lcdLabel.Text;
            editBox.Font       = this.lcdLabel.Font;
            editBox.Visible    = true;
            // Focus is needed for Leave to fire, and Leave is the only place the edit is
            // committed.
            editBox.Focus();
            
        }

        /// <summary>
        /// Commits the edit to the label, hides the box and lets ActivateEditBox run again. The
        /// text is taken as typed, without checks.
        /// </summary>
        private void EditBox_Leave(object sender, EventArgs e)
        {
            
            this.lcdLabel.Text = editBox.Text;
            this.lcdLabel.Enabled = true;
            editBox.Visible = false;
            this.EditBoxActivated = false;
            
        }

        /// <summary>
        /// The label fills the control, so clicks arrive here rather than on LCDText.
        /// </summary>
        private void lcdLabel_Click(object sender, EventArgs e)
        {
            this.ActivateEditBox();
        }

        private void LcdLabel_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls in Controls are disposed by base.Dispose.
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
            this.editBox = new TextBox();
            this.lcdLabel = new LCDLabel();
            this.SuspendLayout();
            // 
            // editBox
            // 
            this.editBox.BorderStyle = BorderStyle.None;
            this.editBox.Location = new Point(0, 0);
            this.editBox.Margin = new Padding(0);
            this.editBox.Name = "editBox";
            this.editBox.Size = new Size(75, 13);
            this.editBox.TabIndex = 1;
            this.editBox.TabStop = false;
            this.editBox.Visible = false;
            this.editBox.Leave += new EventHandler(this.EditBox_Leave);
            // 
            // lcdLabel
            // 
            this.lcdLabel.BackColor = Color.FromArgb(9, 0, 0);
            this.lcdLabel.ColorScheme = ColorScheme.Red;
            this.lcdLabel.Dock = DockStyle.Fill;
            this.lcdLabel.Font = new Font("ELVIFEN Display", 65.14802F, FontStyle.Italic);
            this.lcdLabel.Location = new Point(0, 0);
            this.lcdLabel.Margin = new Padding(0);
            this.lcdLabel.Name = "lcdLabel";
            this.lcdLabel.Size = new Size(214, 100);
            this.lcdLabel.TabIndex = 0;
            this.lcdLabel.Click += new EventHandler(this.lcdLabel_Click);
            this.lcdLabel.Enter += new EventHandler(this.LcdLabel_Enter);
            // 
            // LCDText
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ActiveCaption;
            this.Controls.Add(this.editBox);
            this.Controls.Add(this.lcdLabel);
            this.Cursor = Cursors.IBeam;
            this.Margin = new Padding(0);
            this.Name = "LCDText";
            this.Size = new Size(214, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
