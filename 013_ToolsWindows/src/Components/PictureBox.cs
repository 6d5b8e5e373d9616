/*
 * PictureBox with double buffering turned on to reduce flicker when repainting.
 */
using Tools.Windows.Components;

namespace Tools.Windows.Components {
    public class PictureBox : System.Windows.Forms.PictureBox {
        public PictureBox() {
            this.DoubleBuffered = true;
        }
    }
}
