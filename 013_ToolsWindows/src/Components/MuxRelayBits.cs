/*
 * Shows the low bits of a byte as a horizontal row of numbered square toggles, built at runtime
 * for a count passed to the constructor. The constructor only stores the colors and the count, so
 * InitializeComponentLocal must be called afterwards to create the labels. Until then singleBits
 * is null, and it stays null if the count is below 1; setting Byte in that state throws in
 * UpdateBits. A click toggles one bit, recolors that label and raises BitsChanged with the whole
 * byte, while setting Byte repaints every label without raising it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Tools.Windows.Components {
    public class MuxRelayBits : UserControl {
        public delegate void BitsChangedEventHandler(byte b);
        public event BitsChangedEventHandler BitsChanged;

        #region Fields

        private byte m_Byte;
        private Color m_trueColor;
        private Color m_falseColor;
        /// <summary>
        /// Number of toggle labels to create; a value below 1 creates none.
        /// </summary>
        private int m_SingleBitsCount;

        #endregion
        #region Properties
        public byte Byte {
            get { return m_Byte; }
            set {
                m_Byte = value;
                UpdateBits();
            }
        }
        public Color TrueColor {
            get { return m_trueColor; }
            set { m_trueColor = value; }
        }
        public Color FalseColor {
            get { return m_falseColor; }
            set { m_falseColor = value; }
        }
        #endregion
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Constructors
        public MuxRelayBits(int singleBitsCount) {
            // Defaults: set bits are shown yellow on black.
            m_trueColor = Color.Yellow;
            m_falseColor = Color.Black;
            m_SingleBitsCount = singleBitsCount;
        }
        #endregion
        #region Methods
        #region Local

        const int defaultSwitchWidth = 15;
        const int defaultSwitchHeight = 15;
        const int defaultSwitchPosX = 0;
        const int defaultSwitchPosY = 0;
        const int defaultSwitchXspace = 5;

        /// <summary>
        /// Created by InitializeComponentLocal; each label's array index and Tag both hold its bit
        /// number.
        /// </summary>
        Label[] singleBits;
        /// <summary>
        /// Lays the labels out left to right, each 15 wide with a 5 pixel gap, and sizes the
        /// control to fit. posX ends at count × 20 minus the trailing gap, so 4 labels give a width
        /// of 75. It then resets the value to 0 and paints the labels.
        /// </summary>
        public void InitializeComponentLocal() {
            #region Trigger res Label
            if (m_SingleBitsCount < 1) {
                return;
            }
            this.SuspendLayout();
            int posX = 0;
            singleBits = new System.Windows.Forms.Label[m_SingleBitsCount];
            for (int i = 0; i < m_SingleBitsCount; i++) {
                Label l = new System.Windows.Forms.Label();
                l.AutoSize = false;
                l.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                l.Font = new System.Drawing.Font("Microsoft Sans Serif Bold", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
                l.ForeColor = System.Drawing.SystemColors.ButtonFace;
                l.Location = new System.Drawing.Point(posX, 0);
                l.Name = "LB_Bit" + i.ToString();
                l.Size = new System.Drawing.Size(15, 15);
                l.TabIndex = 46;
                // Tag holds the boxed bit number, which UpdateBits and BitClick read back as int?;
                // the caption is one-based, so bit 0 shows "1".
                l.Tag = i;
                l.Text = (i+1).ToString();
                l.Click += new System.EventHandler(BitClick);
                singleBits[i] = l;
                this.Controls.Add(singleBits[i]);
                posX += singleBits[i].Width + 5;
            }
            posX -= 5;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MuxRelayBits";
            this.Size = new System.Drawing.Size(posX, 15);
            this.PerformLayout();
            this.ResumeLayout(false);
            #endregion
            m_Byte = 0;
            UpdateBits();
        }
        #endregion
        #region Local

        /// <summary>
        /// Set bits get a TrueColor background with FalseColor text and clear bits the reverse, so
        /// the number stays readable in both states.
        /// </summary>
        private void UpdateBits() {
            foreach (Label LB in singleBits) {
                int? i = LB.Tag as int?;
                if (i!=null && BitSet(i.Value)) {
                    LB.BackColor = m_trueColor;
                    LB.ForeColor = m_falseColor;
                } else {
                    LB.BackColor = m_falseColor;
                    LB.ForeColor = m_trueColor;
                }
             }
        }
        #endregion
        #region public

        /// <summary>
        /// Indices outside 0 to 255 return false; for 0 to 7 the method tests that bit of m_Byte.
        /// </summary>
        private bool BitSet(int index) {
            if (index<0 || 255<index) {
                return false;
            }
            return (m_Byte & (byte)(1L << index))!=0;
        }
        #endregion
        /// <summary>
        /// Finds the clicked label in singleBits and reads its Tag. If no label matches, or the
        /// index is outside 0 to count−1, it returns without raising BitsChanged. Otherwise it
        /// toggles the bit, repaints that one label and raises the event. A sender that is not a
        /// Label skips the toggle but still raises the event.
        /// </summary>
        private void BitClick(object sender, EventArgs e) {
            #region set or reset bit clicked
            Label LB = sender as Label;
            if (LB != null) {
                int i = -1;
                foreach (Label l in singleBits) {
                    if (LB == l) {
                        int? j = l.Tag as int?;
                        if (j != null) {
                            i = j.Value;
                            break;
                        }
                    }
                }
                if (i < 0 || m_SingleBitsCount <= i) {
                    return;
                }
                if (BitSet(i)) {
                    // For example, i 2 gives ~4 & 255 = 251, which clears only bit 2.
                    m_Byte &= (byte)(~(1L << i) & 255L);
                    singleBits[i].ForeColor = m_trueColor;
                    singleBits[i].BackColor = m_falseColor;
                } else {
                    m_Byte |= (byte)(1L << i);
                    singleBits[i].ForeColor = m_falseColor;
                    singleBits[i].BackColor = m_trueColor;
                }
            }
            if (BitsChanged != null) {
                BitsChanged(m_Byte);
            }
            #endregion
        }



        #endregion
    }
}
