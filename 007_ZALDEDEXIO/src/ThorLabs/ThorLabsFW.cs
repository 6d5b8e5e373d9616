using System;
using System.Text;
using System.Text.RegularExpressions;
using ZALDEDEX.Quantities;
using Enum = System.Enum;
using log4net;

namespace ZALDEDEX.IO.ThorLabs
{
	public class ThorLabsFW : Device<Response, ISERIAL, ITEXT>, IStepperComponent
	{
		#region Fields
		// Settings
		int _BaudRate = 115200;

		// Parameters for Simulation
		int SimuStepperCount = 12;
		int SimuStepperPosition = 1;
		#endregion

		#region Technical Methods
		/// <summary>
		/// The device echoes the command, then the answer, then a "\r&gt; " prompt. The echo and
		/// one separator character are removed. A command with no answer returns an empty string.
		/// </summary>
		string CmdOrQuery(string cmdOrQuery)
		{
			Write(cmdOrQuery + "\r");
			var response = Link.ReceiveTo(Encoding, "\r> ");
			if (!response.StartsWith(cmdOrQuery)) throw new IOException("The device does not answer correctly");
			response = cmdOrQuery.Length == response.Length ? string.Empty : response.Substring(cmdOrQuery.Length + 1);
			if (response.StartsWith("Command error")) throw new ArgumentException(cmdOrQuery + " invalid");
			return response;
		}
		#endregion

		public int BaudRate
		{
			get { return _BaudRate; }
			set 
			{
				switch (value)
				{
					case 9600:
					case 115200: _BaudRate = value; break;
					default: throw new ArgumentException(string.Format("Baud rate {0} invalid - only 9600 and 115200 are supported", value));
				}
			}
		}

		#region Device<Response,ISERIAL,ITEXT> Members
		/// <summary>
		/// Only 9600 or 115200 baud are accepted by the BaudRate setter. The read timeout is longer
		/// than the write timeout, to allow for wheel movement before the prompt returns.
		/// </summary>
		protected override void OnBeforeConnect(ISERIAL adapter, Link connection)
		{
			adapter.BaudRate = BaudRate;
			adapter.DataBits = 8;
			adapter.Parity = System.IO.Ports.Parity.None;
			adapter.StopBits = System.IO.Ports.StopBits.One;
			adapter.ReadTimeout = 3500;
			adapter.WriteTimeout = 500;
		}
		protected override void OnAfterConnect(ISERIAL adapter)
		{
			// Get identification string
			var rx = Regex.Match(CmdOrQuery("*idn?"), @"(.+)\s+version\s+(.+)");
			var groups = rx.Groups;
			if (groups.Count != 3) throw new IOException("The connected device does not appear to be a ThorLabsFW");
			Model = groups[1].Value;
			Version = groups[2].Value;
		}
		protected override void GetData(ISERIAL adapter, Response response)
		{
			throw new NotImplementedException();
		}
		protected override void GetData(ITEXT adapter, Response response)
		{
			throw new NotImplementedException();
		}

		#endregion
		#region IStepperComponent Members

		/// <summary>
		/// A text adapter means simulation: values are kept in fields and nothing is sent.
		/// </summary>
		public int StepperCount
		{
			get
			{
				if (Link.Adapter is ITEXT) return SimuStepperCount;
				return int.Parse(CmdOrQuery("pcount?"));
			}
			set
			{
				if (Link.Adapter is ITEXT) SimuStepperCount = value;
				else CmdOrQuery("pcount=" + value);
			}
		}

		public int StepperPosition
		{
			get
			{
				if (Link.Adapter is ITEXT) return SimuStepperPosition;
				return int.Parse(CmdOrQuery("pos?"));
			}
			set 
			{
				if (Link.Adapter is ITEXT) SimuStepperPosition = value;
				else CmdOrQuery("pos=" + value);
			}
		}
		#endregion

	}
}
