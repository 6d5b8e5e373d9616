/*
 * Defines the fixed colour sets of the LCD displays; each instance is immutable and gives text,
 * background and unlit-segment colours.
 */
using System.Drawing;

namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// The colours of one LCD colour scheme: text, background and unlit segments.
    /// </summary>
    public sealed class DisplayColor
    {
        /// <summary>
        /// Bright text on a near-black background; unlit segments are only a little lighter than
        /// the background, so they show faintly.
        /// </summary>
        public static readonly DisplayColor Red = new DisplayColor(Color.FromArgb(211, 0, 11), Color.FromArgb(25, 0, 5), Color.FromArgb(60, 0, 5));
        public static readonly DisplayColor Green = new DisplayColor(Color.FromArgb(20, 220, 40), Color.FromArgb(0, 25, 5), Color.FromArgb(0, 60, 10));
        public static readonly DisplayColor Amber = new DisplayColor(Color.FromArgb(255, 176, 0), Color.FromArgb(30, 20, 0), Color.FromArgb(70, 45, 0));
        /// <summary>
        /// Reversed: dark text on a light background, with segments a little darker than it.
        /// </summary>
        public static readonly DisplayColor Grey = new DisplayColor(Color.FromArgb(30, 30, 30), Color.FromArgb(170, 175, 165), Color.FromArgb(150, 155, 145));

        private DisplayColor(Color fore, Color back, Color segment)
        {
            Fore = fore;
            Back = back;
            Segment = segment;
        }

        public Color Fore { get; }
        public Color Back { get; }
        public Color Segment { get; }
    }
}
