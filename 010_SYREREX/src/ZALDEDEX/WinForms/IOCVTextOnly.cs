using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALDEDEX.WinForms
{
    /// <summary>
    /// Shows the data of an I/O component as LCD text under a title. While the timer runs, the
    /// component is polled (at most once per DataRefreshMinTime) and DataAvailable is raised.
    /// </summary>
    public class IOCVTextOnly : LCDPanel
    {
        private readonly Label title = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly LCDLabel text = new LCDLabel { Dock = DockStyle.Fill };
        private readonly Timer timer = new Timer();
        private int elements;
        private DateTime lastData = DateTime.MinValue;

        /// <summary>
        /// Raised after new data has been read from IOComponent.
        /// </summary>
        public event EventHandler DataAvailable;

        public IOCVTextOnly()
        {
            Controls.Add(text);
            Controls.Add(title);
            timer.Tick += (s, e) => RefreshData();
            ColorScheme = ColorScheme.Red;
        }

        [Category("Appearance")]
        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>
        /// Number of characters shown; 0 shows as many as the data has.
        /// </summary>
        [Category("Appearance")]
        public int Elements
        {
            get { return elements; }
            set { elements = value; text.Elements = value; }
        }

        [Browsable(false)]
        public IO.IComponent IOComponent { get; set; }

        [Category("Behavior")]
        public int TimerInterval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        [Category("Behavior")]
        public bool TimerEnabled
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; }
        }

        /// <summary>
        /// Minimum time in milliseconds between two reads of the component.
        /// </summary>
        [Category("Behavior")]
        public int DataRefreshMinTime { get; set; }

        private void RefreshData()
        {
            if (IOComponent == null || IOComponent.ConnectionState != IO.ConnectionState.Connected
                || (DateTime.Now - lastData).TotalMilliseconds < DataRefreshMinTime) return;
            lastData = DateTime.Now;
            var data = IOComponent.GetDataGeneric().ToString();
            if (elements == 0) text.Elements = data.Length;
            text.Text = data;
            DataAvailable?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
