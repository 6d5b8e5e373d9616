using System.ComponentModel;
using System.Windows.Forms;

namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// A user control whose ColorScheme applies to all LCDLabels inside it (and to its own
    /// background).
    /// </summary>
    public class LCDPanel : UserControl
    {
        private ColorScheme colorScheme = ColorScheme.Red;

        [Category("Appearance")]
        [DefaultValue(ColorScheme.Red)]
        [Description("Color scheme of all displays in the panel")]
        public ColorScheme ColorScheme
        {
            get { return colorScheme; }
            set
            {
                colorScheme = value;
                if (value != ColorScheme.None) BackColor = LCDLabel.schemes[(int)value].Back;
                SetScheme(Controls);
            }
        }

        /// <summary>
        /// Nested panels keep their own scheme, as an LCDLabel takes the nearest panel's.
        /// </summary>
        private void SetScheme(ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is LCDLabel label) label.ColorScheme = colorScheme;
                else if (!(control is LCDPanel)) SetScheme(control.Controls);
            }
        }
    }
}
