/*
 * Shows one byte as eight clickable colored squares, its decimal and hex value, and a gray swatch.
 * The constructor first runs InitializeComponent to create the labels. It then collects the eight
 * bit squares into LB_Bits in bit order, so each square's list index is its bit number, and every
 * later method relies on that. Byte, SetBits, SetBit, ClearBit and the two click handlers all
 * repaint after changing m_Byte, either every square through UpdateBits or one square plus the
 * text through UpdateText. Only the click handlers raise BitsChanged, so changes made from code
 * raise no event.
 */
namespace Tools.Windows.Components {
    public class ByteBits : System.Windows.Forms.UserControl {
        /// <summary>
        /// Signature for BitsChanged; the argument is the whole byte after the change, not the
        /// single bit that was toggled.
        /// </summary>
        public delegate void BitsChangedEventHandler (byte b);

        // Events
        public event BitsChangedEventHandler BitsChanged;

        // Fields
        private System.Collections.Generic.List<System.Windows.Forms.Label> LB_Bits;
        /// <summary>
        /// The displayed value; it starts at 0 and is shown as all squares clear.
        /// </summary>
        private byte m_Byte;
        /// <summary>
        /// Fill color for a square whose bit is 1; black by default.
        /// </summary>
        private System.Drawing.Color m_trueColor;
        /// <summary>
        /// Fill color for a square whose bit is 0; white by default.
        /// </summary>
        private System.Drawing.Color m_falseColor;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox GB_BitSwitches;
        private System.Windows.Forms.Label LB_Sum;
        private System.Windows.Forms.Label LB_BHex;
        private System.Windows.Forms.Label LB_Byte;
        private System.Windows.Forms.Label LB_Bit7Text;
        private System.Windows.Forms.Label LB_Bit6Text;
        private System.Windows.Forms.Label LB_Bit5Text;
        private System.Windows.Forms.Label LB_Bit4Text;
        private System.Windows.Forms.Label LB_Bit3Text;
        private System.Windows.Forms.Label LB_Bit2Text;
        private System.Windows.Forms.Label LB_Bit1Text;
        private System.Windows.Forms.Label LB_Bit0Text;
        private System.Windows.Forms.Label LB_Bit0;
        private System.Windows.Forms.Label LB_Bit1;
        private System.Windows.Forms.Label LB_Bit2;
        private System.Windows.Forms.Label LB_Bit3;
        private System.Windows.Forms.Label LB_Bit4;
        private System.Windows.Forms.Label LB_Bit5;
        private System.Windows.Forms.Label LB_Bit6;
        private System.Windows.Forms.Label LB_Bit7;

        // Properties
        public byte Byte {
            get {
                return this.m_Byte;
            }
            // Assigning repaints all eight squares and the text but does not raise BitsChanged.
            set {
                this.m_Byte = value;
                UpdateBits();
            }
        }
        /// <summary>
        /// Only stores the color; squares already painted keep their old color until UpdateBits,
        /// SetBit or ClearBit repaints them.
        /// </summary>
        public System.Drawing.Color TrueColor {
            get {
                return this.m_trueColor;
            }
            set {
                this.m_trueColor = value;
            }
        }
        /// <summary>
        /// Same as TrueColor: the new color shows only on the next repaint of a square.
        /// </summary>
        public System.Drawing.Color FalseColor {
            get {
                return this.m_falseColor;
            }
            set {
                this.m_falseColor = value;
            }
        }

        // Constructors
        public ByteBits() {
            this.m_trueColor = System.Drawing.Color.Black;
            this.m_falseColor = System.Drawing.Color.White;
            // Must run before the list is built, because the label fields are null until
            // InitializeComponent creates them.
            InitializeComponent();
            // Adding the squares in bit order 0 to 7 makes IndexOf return the bit number;
            // reordering these lines would remap which square controls which bit.
            this.LB_Bits = new System.Collections.Generic.List<System.Windows.Forms.Label>();
            this.LB_Bits.Add(this.LB_Bit0);
            this.LB_Bits.Add(this.LB_Bit1);
            this.LB_Bits.Add(this.LB_Bit2);
            this.LB_Bits.Add(this.LB_Bit3);
            this.LB_Bits.Add(this.LB_Bit4);
            this.LB_Bits.Add(this.LB_Bit5);
            this.LB_Bits.Add(this.LB_Bit6);
            this.LB_Bits.Add(this.LB_Bit7);
            // Initial paint for m_Byte 0: all squares and the swatch turn white, and the texts
            // become "0" and "00", replacing the placeholder "000".
            this.UpdateBits();
        }

        // Methods
        private void UpdateBits () {
            // Repaints every square from m_Byte, taking the bit number from the list position; for
            // example, value 5 (binary 101) gives TrueColor to squares 0 and 2 and FalseColor to
            // the other six.
            foreach (System.Windows.Forms.Label LB in this.LB_Bits) {
                int i = this.LB_Bits.IndexOf(LB);
                if (BitSet(i)) {
                    LB.BackColor = this.m_trueColor;
                } else {
                    LB.BackColor = this.m_falseColor;
                }
                // Setting ForeColor equal to BackColor hides the "X" caption, so each square shows
                // as a solid block.
                LB.ForeColor = LB.BackColor;
            }
            // The text and swatch are refreshed after all squares are painted.
            UpdateText();
            return;
        }
        /// <summary>
        /// Refreshes the decimal label, the hex label and the gray swatch; it does not touch the
        /// bit squares, which SetBit and ClearBit paint themselves.
        /// </summary>
        private void UpdateText () {
            this.LB_Byte.Text = this.m_Byte.ToString();
            // "X2" gives two uppercase hex digits with a leading zero; for example, 10 gives "0A"
            // and 200 gives "C8".
            this.LB_BHex.Text = this.m_Byte.ToString("X2");
            // The swatch darkens as the value grows: 0 gives t 255 (white), 255 gives t 0 (black),
            // and 200 gives t 55, a dark gray.
            int t = 255 - this.m_Byte;
            this.LB_Sum.BackColor = System.Drawing.Color.FromArgb(t, t, t);
            // A matching ForeColor hides the swatch's "X" caption.
            this.LB_Sum.ForeColor = this.LB_Sum.BackColor;
            return;
        }
        /// <summary>
        /// Returns true when bit index of m_Byte is 1; for 0 to 7 the mask is 1, 2, 4 and so on up
        /// to 128. The shift is done on a long and then cast to byte, so index 8 gives 256, which
        /// casts to 0, and the result is false. An index of -1 becomes 255, which a long shift
        /// reduces to 63; 1L &lt;&lt; 63 also casts to 0, so the result is again false.
        /// </summary>
        public bool BitSet (int index) {
            return ((this.m_Byte & (byte)(1L << (index & 255))) != 0);
        }
        /// <summary>
        /// Returns width bits of m_Byte starting at bit start, moved down to bit 0. The loop builds
        /// a mask of width ones (width 3 gives 7), shifts it to start and ANDs it with m_Byte. For
        /// example, 180 (10110100) with start 2 and width 3 gives mask 28, 180 &amp; 28 = 20, and
        /// 20 &gt;&gt; 2 = 5. A width of 0 leaves the mask at 0, so the result is 0.
        /// </summary>
        public int GetBits (int start, int width) {
            int max = 0;
            int value = 1;
            for (int i = 0; i < width; i++) {
                max |= value;
                value <<= 1;
            }
            value = max << (start & 31);
            max = this.m_Byte & value;
            return max >> (start & 31);
        }
        /// <summary>
        /// Replaces m_Byte with b, writes bits into the width-bit field at start, repaints
        /// everything and returns the new value. For example, b 255, bits 2, start 4, width 3: mask
        /// 7 shifted to 112, its complement as a byte is 143, 255 &amp; 143 = 143, then 143 | (2
        /// &lt;&lt; 4) = 175. bits is ORed in without masking, so callers pass a value that fits in
        /// width; any higher bits would land in neighboring positions.
        /// </summary>
        public byte SetBits (byte b, int bits, int start, int width) {
            // The caller's b is the base, not the current value, so the previous m_Byte is
            // discarded.
            this.m_Byte = b;
            int max = 0;
            int value = 1;
            for (int i = 0; i < width; i++) {
                max |= value;
                value <<= 1;
            }
            value = max << (start & 31);
            // ~value is a negative int; the byte cast keeps its low eight bits, which form the
            // clear-mask, for example 143 for value 112.
            max = ~value;
            this.m_Byte &= (byte)max;
            this.m_Byte |= (byte)(bits << (start & 31));
            // Repaints all squares; BitsChanged is not raised.
            UpdateBits();
            return this.m_Byte;
        }
        /// <summary>
        /// Sets bit index and returns whether it was already set. That one square is repainted only
        /// when the bit changes, while the text and swatch are always refreshed. index must be 0 to
        /// 7: for 8, the mask casts to 0, BitSet returns false, and LB_Bits[8] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public bool SetBit (int index) {
            bool wasSet = BitSet(index);
            if (!wasSet) {
                this.m_Byte |= (byte)(1L << (index & 255));
                this.LB_Bits[index].ForeColor = this.m_trueColor;
                this.LB_Bits[index].BackColor = this.m_trueColor;
            }
            UpdateText();
            return wasSet;
        }
        /// <summary>
        /// Clears bit index and returns whether it had been set; if the bit was already clear, only
        /// the text and swatch are refreshed.
        /// </summary>
        public bool ClearBit (int index) {
            bool wasSet = BitSet(index);
            if (wasSet) {
                // The mask is the complement cut to eight bits; for example, index 3 gives ~8 &
                // 255 = 247, which keeps every bit except bit 3.
                this.m_Byte &= (byte)(~(1L << index) & 255L);
                this.LB_Bits[index].ForeColor = this.m_falseColor;
                this.LB_Bits[index].BackColor = this.m_falseColor;
            }
            UpdateText();
            return wasSet;
        }
        /// <summary>
        /// Shared Click handler for all eight squares. It takes the bit number from the square's
        /// list position, toggles that bit through ClearBit or SetBit, then raises BitsChanged with
        /// the whole byte. The event is raised even when sender is not a Label and nothing changed.
        /// </summary>
        private void LB_Bit_Click (object sender, System.EventArgs e) {
            System.Windows.Forms.Label LB = sender as System.Windows.Forms.Label;
            if (LB != null) {
                int BitNr = this.LB_Bits.IndexOf(LB);
                if (BitSet(BitNr)) {
                    ClearBit(BitNr);
                } else {
                    SetBit(BitNr);
                }
            }
            if (this.BitsChanged != null) {
                this.BitsChanged(this.m_Byte);
            }
            return;
        }
        /// <summary>
        /// Clicking the swatch sets all bits when the value is 128 or lower and clears all bits
        /// when it is above 128; for example, 128 gives 255, 129 gives 0 and 0 gives 255. Every
        /// square is then repainted and BitsChanged is raised.
        /// </summary>
        private void LB_SumClick (object sender, System.EventArgs e) {
            if (128 < this.m_Byte) {
                this.m_Byte = 0;
            } else {
                this.m_Byte = 255;
            }
            UpdateBits();
            if (this.BitsChanged != null) {
                this.BitsChanged(this.m_Byte);
            }
            return;
        }

        /// <summary>
        /// Disposes the components container when disposing and it is present, then disposes the
        /// base control.
        /// </summary>
        protected override void Dispose (bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
            return;
        }
        /// <summary>
        /// Creates the group box, the value and hex labels, the swatch, eight caption labels and
        /// eight bit squares, adds them all to the group box and docks it to fill the control.
        /// Layout is suspended while the children are added and resumed at the end, so positions
        /// are computed once.
        /// </summary>
        private void InitializeComponent () {
            this.GB_BitSwitches = new System.Windows.Forms.GroupBox();
            this.LB_Sum = new System.Windows.Forms.Label();
            this.LB_BHex = new System.Windows.Forms.Label();
            this.LB_Byte = new System.Windows.Forms.Label();
            this.LB_Bit7Text = new System.Windows.Forms.Label();
            this.LB_Bit6Text = new System.Windows.Forms.Label();
            this.LB_Bit5Text = new System.Windows.Forms.Label();
            this.LB_Bit4Text = new System.Windows.Forms.Label();
            this.LB_Bit3Text = new System.Windows.Forms.Label();
            this.LB_Bit2Text = new System.Windows.Forms.Label();
            this.LB_Bit1Text = new System.Windows.Forms.Label();
            this.LB_Bit0Text = new System.Windows.Forms.Label();
            this.LB_Bit0 = new System.Windows.Forms.Label();
            this.LB_Bit7 = new System.Windows.Forms.Label();
            this.LB_Bit6 = new System.Windows.Forms.Label();
            this.LB_Bit5 = new System.Windows.Forms.Label();
            this.LB_Bit4 = new System.Windows.Forms.Label();
            this.LB_Bit3 = new System.Windows.Forms.Label();
            this.LB_Bit2 = new System.Windows.Forms.Label();
            this.LB_Bit1 = new System.Windows.Forms.Label();
            this.GB_BitSwitches.SuspendLayout();
            base.SuspendLayout();
            this.GB_BitSwitches.Controls.Add(this.LB_Sum);
            this.GB_BitSwitches.Controls.Add(this.LB_BHex);
            this.GB_BitSwitches.Controls.Add(this.LB_Byte);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit7Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit6Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit5Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit4Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit3Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit2Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit1Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit0Text);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit0);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit7);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit6);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit5);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit4);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit3);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit2);
            this.GB_BitSwitches.Controls.Add(this.LB_Bit1);
            // Docked to fill, so the group box follows the 85 by 150 control size set at the end.
            this.GB_BitSwitches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GB_BitSwitches.Location = new System.Drawing.Point(0, 0);
            this.GB_BitSwitches.Name = "GB_BitSwitches";
            this.GB_BitSwitches.Size = new System.Drawing.Size(85, 150);
            this.GB_BitSwitches.TabIndex = 0;
            this.GB_BitSwitches.TabStop = false;
            this.GB_BitSwitches.Text = "ctrlbyte";
            // The swatch uses the same small bordered square style as the bit squares but has its
            // own handler, LB_SumClick.
            this.LB_Sum.AutoSize = true;
            this.LB_Sum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Sum.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Sum.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Sum.Location = new System.Drawing.Point(7, 121);
            this.LB_Sum.Name = "LB_Sum";
            this.LB_Sum.Size = new System.Drawing.Size(10, 9);
            this.LB_Sum.TabIndex = 57;
            this.LB_Sum.Tag = "1";
            this.LB_Sum.Text = "X";
            this.LB_Sum.Click += new System.EventHandler(LB_SumClick);
            this.LB_BHex.Location = new System.Drawing.Point(20, 119);
            this.LB_BHex.Name = "LB_BHex";
            this.LB_BHex.Size = new System.Drawing.Size(19, 11);
            this.LB_BHex.TabIndex = 56;
            this.LB_BHex.Text = "00";
            this.LB_BHex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.LB_Byte.Location = new System.Drawing.Point(38, 119);
            this.LB_Byte.Name = "LB_Byte";
            this.LB_Byte.Size = new System.Drawing.Size(25, 11);
            this.LB_Byte.TabIndex = 55;
            this.LB_Byte.Text = "000";
            this.LB_Byte.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // The caption column sits at x 23, one row per bit 12 pixels apart, from bit 0 at y 16
            // down to bit 7 at y 100; each caption shows the bit number and its weight.
            this.LB_Bit7Text.Location = new System.Drawing.Point(23, 100);
            this.LB_Bit7Text.Name = "LB_Bit7Text";
            this.LB_Bit7Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit7Text.TabIndex = 54;
            this.LB_Bit7Text.Text = "7 : 128";
            this.LB_Bit6Text.Location = new System.Drawing.Point(23, 88);
            this.LB_Bit6Text.Name = "LB_Bit6Text";
            this.LB_Bit6Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit6Text.TabIndex = 53;
            this.LB_Bit6Text.Text = "6 :   64";
            this.LB_Bit5Text.Location = new System.Drawing.Point(23, 76);
            this.LB_Bit5Text.Name = "LB_Bit5Text";
            this.LB_Bit5Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit5Text.TabIndex = 52;
            this.LB_Bit5Text.Text = "5 :   32";
            this.LB_Bit4Text.Location = new System.Drawing.Point(23, 64);
            this.LB_Bit4Text.Name = "LB_Bit4Text";
            this.LB_Bit4Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit4Text.TabIndex = 51;
            this.LB_Bit4Text.Text = "4 :   16";
            this.LB_Bit3Text.Location = new System.Drawing.Point(23, 52);
            this.LB_Bit3Text.Name = "LB_Bit3Text";
            this.LB_Bit3Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit3Text.TabIndex = 50;
            this.LB_Bit3Text.Text = "3 :     8";
            this.LB_Bit2Text.Location = new System.Drawing.Point(23, 40);
            this.LB_Bit2Text.Name = "LB_Bit2Text";
            this.LB_Bit2Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit2Text.TabIndex = 49;
            this.LB_Bit2Text.Text = "2 :     4";
            this.LB_Bit1Text.Location = new System.Drawing.Point(23, 28);
            this.LB_Bit1Text.Name = "LB_Bit1Text";
            this.LB_Bit1Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit1Text.TabIndex = 48;
            this.LB_Bit1Text.Text = "1 :     2";
            this.LB_Bit0Text.Location = new System.Drawing.Point(23, 16);
            this.LB_Bit0Text.Name = "LB_Bit0Text";
            this.LB_Bit0Text.Size = new System.Drawing.Size(40, 12);
            this.LB_Bit0Text.TabIndex = 47;
            this.LB_Bit0Text.Text = "0 :     1";
            this.LB_Bit0.AutoSize = true;
            this.LB_Bit0.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit0.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit0.ForeColor = System.Drawing.SystemColors.ButtonFace;
            // The squares sit at x 7, two pixels below their captions: y 18 for bit 0, adding 12
            // per bit, up to y 102 for bit 7.
            this.LB_Bit0.Location = new System.Drawing.Point(7, 18);
            this.LB_Bit0.Name = "LB_Bit0";
            this.LB_Bit0.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit0.TabIndex = 46;
            // Tags are never read in this class; UpdateBits and LB_Bit_Click use the LB_Bits
            // position, so these values do not affect which bit a square controls.
            this.LB_Bit0.Tag = "1";
            this.LB_Bit0.Text = "X";
            // All eight squares share this handler, which tells them apart by the sender.
            this.LB_Bit0.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit7.AutoSize = true;
            this.LB_Bit7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit7.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit7.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit7.Location = new System.Drawing.Point(7, 102);
            this.LB_Bit7.Name = "LB_Bit7";
            this.LB_Bit7.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit7.TabIndex = 45;
            this.LB_Bit7.Tag = "7";
            this.LB_Bit7.Text = "X";
            this.LB_Bit7.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit6.AutoSize = true;
            this.LB_Bit6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit6.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit6.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit6.Location = new System.Drawing.Point(7, 90);
            this.LB_Bit6.Name = "LB_Bit6";
            this.LB_Bit6.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit6.TabIndex = 44;
            this.LB_Bit6.Tag = "6";
            this.LB_Bit6.Text = "X";
            this.LB_Bit6.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit5.AutoSize = true;
            this.LB_Bit5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit5.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit5.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit5.Location = new System.Drawing.Point(7, 78);
            this.LB_Bit5.Name = "LB_Bit5";
            this.LB_Bit5.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit5.TabIndex = 43;
            this.LB_Bit5.Tag = "5";
            this.LB_Bit5.Text = "X";
            this.LB_Bit5.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit4.AutoSize = true;
            this.LB_Bit4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit4.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit4.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit4.Location = new System.Drawing.Point(7, 66);
            this.LB_Bit4.Name = "LB_Bit4";
            this.LB_Bit4.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit4.TabIndex = 42;
            this.LB_Bit4.Tag = "4";
            this.LB_Bit4.Text = "X";
            this.LB_Bit4.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit3.AutoSize = true;
            this.LB_Bit3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit3.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit3.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit3.Location = new System.Drawing.Point(7, 54);
            this.LB_Bit3.Name = "LB_Bit3";
            this.LB_Bit3.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit3.TabIndex = 41;
            this.LB_Bit3.Tag = "3";
            this.LB_Bit3.Text = "X";
            this.LB_Bit3.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit2.AutoSize = true;
            this.LB_Bit2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit2.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit2.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit2.Location = new System.Drawing.Point(7, 42);
            this.LB_Bit2.Name = "LB_Bit2";
            this.LB_Bit2.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit2.TabIndex = 40;
            this.LB_Bit2.Tag = "2";
            this.LB_Bit2.Text = "X";
            this.LB_Bit2.Click += new System.EventHandler(LB_Bit_Click);
            this.LB_Bit1.AutoSize = true;
            this.LB_Bit1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Bit1.Font = new System.Drawing.Font("Microsoft Sans Serif", 4f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.LB_Bit1.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.LB_Bit1.Location = new System.Drawing.Point(7, 30);
            this.LB_Bit1.Name = "LB_Bit1";
            this.LB_Bit1.Size = new System.Drawing.Size(10, 9);
            this.LB_Bit1.TabIndex = 39;
            this.LB_Bit1.Tag = "1";
            this.LB_Bit1.Text = "X";
            this.LB_Bit1.Click += new System.EventHandler(LB_Bit_Click);
            // Font-based autoscaling with a base font size of 6 by 13.
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.GB_BitSwitches);
            base.Name = "ByteBits";
            base.Size = new System.Drawing.Size(85, 150);
            // Resuming layout after all children and sizes are set applies the layout in one pass.
            this.GB_BitSwitches.ResumeLayout(false);
            this.GB_BitSwitches.PerformLayout();
            base.ResumeLayout(false);
            return;
        }

    }
}
