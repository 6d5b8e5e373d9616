using System.Linq;
using log4net;
using Mono.Options;
using System;
using System.IO.Ports;
using System.IO;
using log4net.Core;
using System.Web;

namespace ZALDEDEX.IO.ELVIFEN
{
    public class PwmMux : Device<ResponseData<PwmMux.Data>, ISERIAL>
    {
        public struct Data
        {
            public float[] Frequencies;
            public float[] Dutycycles;
            public float Temperature;

            public override string ToString()
            {
                return $"[Freq={string.Join(",", Frequencies)}; Dutycycles={string.Join(",", Dutycycles)}; Temp={Temperature}]";
            }
        }

        public int NoOfChannels => 6;

        public PwmMux() : base()
        {
            EOL = "\r";
        }

        void SetParameter(int channel, string param, float val)
        {
            if (channel < -1 || channel >= this.NoOfChannels)
                throw new ArgumentOutOfRangeException($"Channel must be [-1,0,…,{NoOfChannels - 1}]");
            param = param.ToUpper();
            if (param != "FRQ" && param != "PRO")
                throw new ArgumentException("param must be \"FRQ\" or \"PRO\"");

            var cmd = "PM{0}:{1} {2:0.0}".FormatIC(channel == -1 ? "S" : (channel + 1).ToString(), param, val);

            this.WriteCommand(cmd);
        }

        public void SetFrequency(int channel, float freq)
        {
            if( freq < 0.1f || freq > 1000)
                throw new ArgumentOutOfRangeException($"Frequency must be [0.1…1000]");
            SetParameter(channel, "FRQ", freq);
        }
        public void SetFrequency(float[] frequencies)
        {
            if (frequencies.Length != NoOfChannels)
                throw new ArgumentException($"This device supports {NoOfChannels} channels");
            for (int i = 0; i < frequencies.Length; i++)
                SetFrequency(i, frequencies[i]);
        }

        public void SetDutyCycle(int channel, float dutyCycle)
        {
            if (dutyCycle < 0 || dutyCycle > 100)
                throw new ArgumentOutOfRangeException($"Duty cycle must be [0…100]");

            SetParameter(channel, "PRO", dutyCycle);
        }

        public void SetDutyCycle(float[] dutyCycles)
        {
            if (dutyCycles.Length != NoOfChannels)
                throw new ArgumentException($"This device supports {NoOfChannels} channels");
            for (int i = 0; i < dutyCycles.Length; i++)
                SetDutyCycle(i, dutyCycles[i]);
        }

        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            adapter.BaudRate = 9600;
            adapter.DataBits = 8;
            adapter.Parity = System.IO.Ports.Parity.None;
            adapter.StopBits = System.IO.Ports.StopBits.Two;
            adapter.Handshake = System.IO.Ports.Handshake.None;
            adapter.ReadTimeout = 1000;
            adapter.WriteTimeout = 1000;
        }

        protected override void OnAfterConnect(ISERIAL adapter)
        {
            WriteCommand("PMS:IDN?");
            var id = ReadLine();
            if (!id.StartsWith("PMS:IDN:ELVIFEN,PMS,"))
                throw new IOException("No PwmMux on specified port");
            Model = "PMS";
            Version = id.Substring(20);
        }

        protected override void GetData(ISERIAL adapter, ResponseData<Data> data)
        {
            WriteCommand("PMS:DAT?");
            var re = ReadLine();
            if (!re.StartsWith("PMS:DAT:"))
                throw new IOException("Wrong format");

            Data d1 = new Data ();
            d1.Frequencies = new float[NoOfChannels];
            d1.Dutycycles = new float[NoOfChannels];

            var d = re.Substring(8).Split(';' );

            for (int i = 0; i < NoOfChannels; i++)
            {
                var a = d[i].Split(',');
                d1.Frequencies[i] = a[0].Parse<float>();
                d1.Dutycycles[i] = a[1].Parse<float>();

            }
            d1.Temperature = d[d.Length - 1].Parse<float>();
            data.SetData(d1);
        }
    }
}
