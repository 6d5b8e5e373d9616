/*
 * Edits a duration in three text boxes (hours, minutes, seconds) and exposes it both as those
 * parts and as a total second count. Setting Seconds splits the total and assigns Hrs, Mins and
 * Secs. Their setters write the text boxes, and each box's TextChanged handler then parses the
 * text through ReadValue into the stored field. While the Seconds setter runs, noEvent is raised
 * so the handlers skip ValueChanged.
 */
using System;
using System.Windows.Forms;

namespace Tools.Windows.Components
{
    public partial class HMSbox : UserControl
    {
        /// <summary>
        /// While true, the text handlers still store parsed values but do not raise ValueChanged.
        /// </summary>
        private bool noEvent;
        private ulong m_seconds;

        private uint m_hrs;
        private uint m_mins;
        private uint m_secs;
        public ulong Seconds
        {
            get {
                // The total is rebuilt from the parts on each read, so it follows typed edits: 1 h
                // 2 m 3 s gives (1*60+2)*60+3 = 3723.
                m_seconds = ((m_hrs * 60 + m_mins) * 60 + m_secs);
                return m_seconds;
            }
            set {
                noEvent = true;
                m_seconds = value;
                // A total beyond uint range is clamped to uint.MaxValue before splitting.
                uint seci = (uint)((m_seconds < uint.MaxValue) ? m_seconds : uint.MaxValue);
                // The first two passes take the remainder by 60 and carry the quotient; the last
                // keeps all remaining hours. For example, 3723
                // gives 3 s, then 62 gives 2 m, then 1 gives 1 h.
                for (int i = 0; i < 3; i++)
                {
                    uint minutes = seci / 60;
                    uint secs = minutes * 60;
                    uint rest = seci - secs;
                    switch (i)
                    {
                        case 0: Secs = rest; break;
                        case 1: Mins = rest; break;
                        // Hours take the whole remaining quotient, so they are never wrapped.
                        case 2: Hrs = seci; break;
                    }
                    seci = minutes;
                }
                noEvent = false;
            }
        }

        public uint Hrs
        {
            get { return m_hrs; }
            // Writing Text runs ED_HoursTextChanged, which reparses the text into m_hrs and may
            // raise ValueChanged.
            set { m_hrs = value; ED_Hours.Text = m_hrs.ToString("0"); }
        }

        public uint Mins
        {
            get { return m_mins; }
            set { m_mins = value; ED_Minutes.Text = m_mins.ToString("00"); }
        }

        public uint Secs
        {
            get { return m_secs; }
            set { m_secs = value; ED_Seconds.Text = m_secs.ToString("00"); }
        }

        public delegate void HMSValueChangedEventHandler();
        public event HMSValueChangedEventHandler ValueChanged;

        public HMSbox()
        {
            InitializeComponent();
            noEvent = false;
        }


        private void ED_HoursTextChanged(object sender, EventArgs e)
        {
            uint ival;
            // Hours accept up to 9999. Rejected text is replaced by the last stored value, and
            // that reset runs this handler again with valid text.
            if (ReadValue(ED_Hours.Text, out ival, 9999))
            {
                m_hrs = ival;
                if (!noEvent)
                    if (ValueChanged != null) ValueChanged();
            }
            else
                ED_Hours.Text = m_hrs.ToString("0");
        }

        private void ED_MinutesTextChanged(object sender, EventArgs e)
        {
            uint ival;
            if (ReadValue(ED_Minutes.Text, out ival, 59))
            {
                m_mins = ival;
                if (!noEvent)
                    if (ValueChanged != null) ValueChanged();
            }
            else
                ED_Minutes.Text = m_mins.ToString("00");
        }

        private void ED_SecondsTextChanged(object sender, EventArgs e)
        {
            uint ival;
            if (ReadValue(ED_Seconds.Text, out ival, 59))
            {
                m_secs = ival;
                if (!noEvent)
                    if (ValueChanged != null) ValueChanged();
            }
            else
                ED_Seconds.Text = m_secs.ToString("00");
        }

        /// <summary>
        /// Empty text reads as 0 and succeeds. Non-numeric text, or a value above maxval, fails and
        /// leaves ival at 0, so "75" checked against 59 is rejected.
        /// </summary>
        private bool ReadValue(string text, out uint ival, uint maxval)
        {
            ival = 0;
            bool ok = true;
            uint val;
            if (0 < text.Length) ok = uint.TryParse(text, out val);
            else val = 0;
            if (ok)
            {
                if (val <= maxval) ival = val;
                else ok = false;
            }
            return ok;
        }
    }
}
