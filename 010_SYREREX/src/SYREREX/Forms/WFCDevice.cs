using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SYREREX.Forms
{
    /// <summary>
    /// This control tries to connect to a device monitoring function and
    /// raises 'data available events' once data is aquired by the device.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IWFCDevice_Events), typeof(IWFCDevice), typeof(IAOBase))]
    [ComVisible(true)]
    [Guid("F392A88E-7C22-424F-8595-FDB7A34438EC")]
    public class WFCDevice : AOControl, IWFCDevice, IAOBase
    {
        Device device;
        Boolean handlerAdded;
        private System.ComponentModel.IContainer components;
        private ZALDEDEX.WinForms.IOCVTextOnly dvcCtl;

        /// <summary>
        /// Defines a delegate that is to be invoked when new data is
        /// available from the device.
        /// </summary>
        /// <param name="reading">The Reading object that contains the
        /// new data.</param>
        [ComVisible(false)]
        public delegate void DataAvailableHandler(Reading reading);

        [ComRegisterFunction, EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
            // COM registration calls this through ComRegisterFunction.
            ActiveX.RegisterControl(t, 104, OLEMISC_normal);
        }

        private void DataAvailFromELVIFEN42Device(object sender, EventArgs e)
        {
            // With no subscribers, no device, or a device that is not connected, the reading is
            // dropped rather than queued.
            if (this.DataAvailable != null && this.Device != null && this.Device.ConnectState == ConnectionState.Connected)
            {
                // The reading is taken here, on the thread that raised the event. BeginInvoke
                // hands it to subscribers later on the UI thread without blocking that thread, and
                // it needs the window handle to exist.
                this.BeginInvoke(new DataAvailableHandler(delegate(Reading reading)
                    {
                        this.DataAvailable(reading);
                    }
                ), this.Device.GetReading());
            }
        }

        /// <summary>
        /// Initialises a new instance of the SYREREX.Forms.WFCDevice class.
        /// </summary>
        public WFCDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when new data is available from the device.
        /// </summary>
        public event DataAvailableHandler DataAvailable;

        /// <summary>
        /// Gets and sets the interval in milliseconds for which new data must
        /// be requested from the device.
        /// </summary>
        public Int32 DataInterval
        {
            // This is separate from TimerInterval and maps to DataRefreshMinTime.
            get { return dvcCtl.DataRefreshMinTime; }
            set { dvcCtl.DataRefreshMinTime = value; }
        }

        /// <summary>
        /// Gets and sets a finctional display of the data of the device.
        /// </summary>
        public String DataString 
        {
            // Plain stored value that is not linked to dvcCtl.
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the number of data elements shown by the control.
        /// </summary>
        public Int32 DataWidth
        {
            get { return dvcCtl.Elements; }
            set { dvcCtl.Elements = value; }
        }

        /// <summary>
        /// Gets and sets the device (SerialDevice, NetworkDevice or UsbDevice)
        /// that belongs to this control.
        /// </summary>
        public Device Device
        {
            get { return device; }
            // dvcCtl works with the inner ELVIFEN42Device, not the Device wrapper; assigning null
            // detaches dvcCtl from any device.
            set { device = value; dvcCtl.IOComponent = device != null ? device.ELVIFEN42Device : null; }
        }

        /// <summary>
        /// Gets and sets if the control updates the device data regularly.
        /// </summary>
        public Boolean TimerEnabled
        {
            get { return dvcCtl.TimerEnabled; }
            set 
            { 
                // Subscribe only once, on the first set of either true or false, so each poll
                // raises DataAvailable a single time. No readings are forwarded until TimerEnabled
                // has been set.
                if (!handlerAdded) 
                {
                    dvcCtl.DataAvailable += DataAvailFromELVIFEN42Device;
                    handlerAdded = true;
                }
                dvcCtl.TimerEnabled = value; 
            }
        }

        /// <summary>
        /// Gets and sets the interval in milliseconds for which new data must
        /// be requested from the device.
        /// </summary>
        public Int32 TimerInterval
        {
            get { return dvcCtl.TimerInterval; }
            set { dvcCtl.TimerInterval = value; }
        }

        /// <summary>
        /// Gets or sets the title of the device.
        /// </summary>
        public String Title
        {
            get { return dvcCtl.Title; }
            set { dvcCtl.Title = value; }
        }

        /// <summary>
        /// Dispose of of the resources.
        /// </summary>
        /// <param name="disposing">Indicates if called directly or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dvcCtl = new ZALDEDEX.WinForms.IOCVTextOnly();
            this.SuspendLayout();
            // 
            // dvcCtl
            // 
            this.dvcCtl.Title = "";
            this.dvcCtl.Elements = 0;
            this.dvcCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dvcCtl.IOComponent = null;
            this.dvcCtl.Location = new System.Drawing.Point(0, 0);
            this.dvcCtl.Margin = new System.Windows.Forms.Padding(0);
            this.dvcCtl.Name = "dvcCtl";
            this.dvcCtl.Size = new System.Drawing.Size(209, 66);
            this.dvcCtl.TabIndex = 0;
            this.dvcCtl.TimerInterval = 100;
            this.dvcCtl.Title = "";
            // 
            // WFCDevice
            // 
            this.Controls.Add(this.dvcCtl);
            this.Name = "WFCDevice";
            this.Size = new System.Drawing.Size(209, 66);
            this.ResumeLayout(false);
        }
    }
}
