using System.Reflection;
using log4net;
using System;
using System.Text;
using System.IO;
using Mono.Options;
using ZALDEDEX.Quantities;
using ZALDEDEX.IO.ELVIFEN;

namespace ZALDEDEX.IO.ELVIFEN
{
    public class BisyncDevice : Device<BisyncDevice.Data, ISERIAL>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected int m_minRange = 2;

        public class Data : ResponseData<Quantity>
        {
            public enum Formats : byte
            {
                F0 = 0,
                F1 = 1,
                F2 = 2,
            }
            public enum OperationModes : byte
            {
                Restart = 0,
                Normal = 30,
            }
            public enum RemoteModes : byte
            {
                PanelActive = 0,
                Remote      = 5,
            }
            public enum Ranges : byte
            {
                Range0 = 0,
                Range1 = 1,
                Range2 = 2,
                Range3 = 3,
                Range4 = 4,
                Range5 = 5,
                Range6 = 6,
                Range7 = 7,
                Manual = 9,
            }
            public enum Calibrations : byte
            {
                InputB = 0,
                InputA = 1
            }
            public enum ValueMetaData : byte
            {
                Underrange = 0,
                Normal = 1,
                Overrange = 2,
                AmplifierLimit = 3,
                BatteryLow = 9,
            }
            public enum ErrorCodes : byte
            {
                NoError = 0,

                ParameterMissing = 2,
                WrongParameter = 3,
                InputNotDefined = 4,

                InputTooLarge = 6,

                CharacterNotAllowed = 8,
                ReceiveTimeout = 99,
                StringTooLong = 98,
                ProtocolError = 97,
                BCCError = 96,
                WrongOrMissingParameter = 95,
            }

            Formats m_format;

            OperationModes m_mm;
            RemoteModes m_s;
            ErrorCodes m_ee;
            Formats m_f;
            Ranges m_r;
            Calibrations m_c;
            ValueMetaData m_v;
            byte m_ww;
            float m_val;

            internal int lastAdjustment = 0;

            public void SetData( string ResponseString, Quantity quantity)
            {
                DataString = ResponseString;
                try
                {
                    var f = ResponseString[1];
                    switch (f)
                    {
                        case ' ' : //F0
                            m_val = (ResponseString.Substring(2, 7) + ResponseString.Substring(10, 4)).Parse<float>();
                            m_format = Formats.F0;
                            break;
                        case ',': //F1
                            m_val = (ResponseString.Substring(2, 11)).Parse<float>();
                            m_format = Formats.F1;
                            break;
                        default: //F2
                            m_format = Formats.F2;
                            m_mm = (OperationModes)byte.Parse(ResponseString.Substring(0, 2));
                            m_s = (RemoteModes)byte.Parse(ResponseString.Substring(3, 1));
                            m_ee = (ErrorCodes)byte.Parse(ResponseString.Substring(5, 2));
                            m_f = (Formats)byte.Parse(ResponseString.Substring(8, 1));
                            m_r = (Ranges)byte.Parse(ResponseString.Substring(10, 1));
                            m_c = (Calibrations)byte.Parse(ResponseString.Substring(12, 1));
                            m_ww = byte.Parse(ResponseString.Substring(14, 2));
                            m_v = (ValueMetaData)byte.Parse(ResponseString.Substring(17, 1));
                            if (ResponseString[22] == '.')
                            {
                                var s = ResponseString.Substring(19,7) + ResponseString.Substring(27);
                                m_val = s.Parse<float>();
                            }
                            else
                            {
                                m_val = (ResponseString.Substring(19)).Parse<float>();
                            }
                            break;
                    }
                }
                catch( Exception exc) {
                    throw new IOException($"Format [{(ResponseString != null && ResponseString.Length >= 19 ? ResponseString.Substring(19) : ResponseString)}] ({exc.GetType().Name}): {exc.Message}");
                }
                quantity.Value = m_val;
                SetData(quantity);
            }

            public byte Range => (byte)m_r;
            public byte Status => (byte)m_v;
            public float Value => m_val;
            public string DataString { get; private set; }

            public override string ToString()
            {
                return DataString;
            }

            public override bool IsValid => this.m_v == ValueMetaData.Normal;
         
        }


        protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
        {
            if (Protocol == null)
                Protocol = new BisyncProtocol();

            adapter.BaudRate = 9600;
            adapter.DataBits = 8;
            adapter.Parity = System.IO.Ports.Parity.None;
            adapter.StopBits = System.IO.Ports.StopBits.One;
            adapter.Handshake = System.IO.Ports.Handshake.None;
            adapter.DtrEnable = true;

            adapter.ReadTimeout = 3000;
        }

        protected override void OnAfterConnect(ISERIAL adapter)
        {
            string s_id;
            try
            {
                s_id = Read(2048);
            }
            catch (Exception)
            {
                Log.Warn("BiSync ID 2nd try");
                WriteCommand("V"); Log.Debug("Sent V");
                s_id = Read(2048);
            }
            Log.Debug("BiSync OnAfterConnect FirstResponse=" + s_id);

            try
            {
                this.WriteCommand("E");
            }
            catch (Exception exc)
            {
                if (this.Read(2048).ToUpperInvariant() != "OK")
                    throw new IOException("BiSync Problem ..." + exc.Message);
            }
            this.Read(2048);
            this.WriteCommand("v");
            this.Version = this.Read(2048);
            this.WriteCommand("F2");

            if (!s_id.StartsWith("ELVIFEN "))
            {
                this.WriteCommand("V");
                s_id = this.Read(2048);
            }

            Model = s_id.Substring(0, s_id.IndexOf(','));
            SerialNumber = s_id.Substring(s_id.IndexOf(',') + 1);
            adapter.ReadTimeout = 500;
        }

        protected override void OnAfterWriteCommand(byte[] command)
        {
            if (command[0] == 'V' || command[0] == 'v')
                return;

            var resp = Read(2048);
            if (resp.ToUpperInvariant() != "OK")
                throw new IOException($"BiSy \"{Encoding.ASCII.GetString(command)}\" response \"{resp}\"");
        }

        protected override void GetData(ISERIAL adapter, Data data)
        {
            WriteCommand("E");
            string s = Read(2048);


            data.SetData(s, new One());

            if (!data.IsValid)
                this.ReactOnDataStatus(data);

            return;
        }

        protected void ReactOnDataStatus(Data data)
        {
            if (data.Status == 0)
            {
                if (data.Range == 9)
                    this.WriteCommand("R" + this.m_minRange);
                else if ( data.Range > this.m_minRange && data.lastAdjustment <= 0 )
                {
                    this.WriteCommand("R" + (data.Range - 1));
                    data.lastAdjustment = -1;
                    Log.Debug("Range-");
                }
            }
            else if (data.Status == 1 || data.Status == 2)
            {

                if (data.Range == 9)
                    this.WriteCommand("R7");
                else if( data.Range < 7 && data.lastAdjustment >= 0 )
                {
                    this.WriteCommand("R" + (data.Range + 1));
                    data.lastAdjustment = 1;
                    Log.Debug("Range+");
                }
            }
        }

        protected void CheckDevice(string dvc)
        {
            if (Model != dvc)
                throw new IOException("No " + dvc + " at " + this.Link.Adapter.Name + (string.IsNullOrEmpty(Model) ? "" : ". Got " + Model));
        }

    }
}
