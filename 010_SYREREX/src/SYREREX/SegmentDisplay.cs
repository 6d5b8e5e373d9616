using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ZALDEDEX.WinForms;

namespace SYREREX
{
    /// <summary>
    /// This control is a 7 segment type LCD display for a numercal value.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ISegmentDisplay), typeof(IAOBase))]
    [ComVisible(true)]
    [Guid("167551B2-D3D2-4F21-B52C-C8B6EEED89B1")]
    public class SegmentDisplay : AOControl, ISegmentDisplay, IAOBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// All public properties forward to this docked child, which holds the display state; this
        /// control keeps none of its own.
        /// </summary>
        private ZALDEDEX.WinForms.LCDValue vd42;

        /// <summary>
        /// Initialises a new instance of the SYREREX.SegmentDisplay class.
        /// </summary>
        public SegmentDisplay()
        {
            InitializeComponent();
        }

        [ComRegisterFunction, EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
            // COM registration calls this because of ComRegisterFunction; user code does not.
            ActiveX.RegisterControl(t, 105, OLEMISC_normal);
        }

        /// <summary>
        /// Event: Size changed event; raised when the control is resized.
        /// </summary>
        /// <param name="e">The standard EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base call comes first so SizeChanged handlers run; Refresh then repaints the
            // filled child at once at its new size.
            base.OnSizeChanged(e);
            // Force a redraw
            this.Refresh();
        }

        /// <summary>
        /// Gets and sets the value to display.
        /// </summary>
        public Single Value
        {
            get { return vd42.Value; }
            set
            {
                vd42.Value = value;
                // Refresh repaints synchronously, so each setter redraws immediately and setting
                // several properties in a row redraws once per property.
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets the ColorScheme of the display control.
        /// </summary>
        public ColorScheme ColorScheme
        {
            // The casts go by underlying value, so ColorScheme must keep the same numeric members
            // as ZALDEDEX.WinForms.ColorScheme. The same rule holds for Units and UnitChars,
            // Exponent, and SignDrawing.
            get { return (ColorScheme)vd42.ColorScheme; }
            set
            {
                vd42.ColorScheme = (ZALDEDEX.WinForms.ColorScheme)value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets the number of digits that will be displayed.
        /// </summary>
        public Int32 Digits
        {
            get { return vd42.Digits; }
            set
            {
                vd42.Digits = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets the number of fixed decimals in the digits.
        /// </summary>
        public Int32 FixedDecimal
        {
            get { return vd42.FixedDecimal; }
            set
            {
                vd42.FixedDecimal = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets the unit of the display value
        /// </summary>
        public Units Unit
        {
            get { return (Units)(vd42.Unit); }
            set
            {
                vd42.Unit = (ZALDEDEX.WinForms.UnitChars)value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets how or if to show the exponent.
        /// </summary>
        public Exponent ShowExponent
        {
            get { return (Exponent)(vd42.ShowExponent); }
            set
            {
                vd42.ShowExponent = (ZALDEDEX.WinForms.Exponent)value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets and sets how to show the sign of a number
        /// </summary>
        public SignDrawing ShowSign
        {
            get { return (SignDrawing)(vd42.ShowSign); }
            set
            {
                vd42.ShowSign = (ZALDEDEX.WinForms.SignDrawing)value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Dispose of of the control resources.
        /// </summary>
        /// <param name="disposing">Indicates if called directly or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // vd42 is in Controls, so base.Dispose releases it.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.vd42 = new ZALDEDEX.WinForms.LCDValue();
            this.SuspendLayout();
            // 
            // vd42
            // 
            this.vd42.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.vd42.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vd42.Location = new System.Drawing.Point(0, 0);
            this.vd42.Name = "vd42";
            this.vd42.Size = new System.Drawing.Size(333, 156);
            this.vd42.TabIndex = 0;
            // 
            // ValueDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vd42);
            this.Name = "ValueDisplay";
            this.Size = new System.Drawing.Size(333, 156);
            this.ResumeLayout(false);
        }
    }
}
