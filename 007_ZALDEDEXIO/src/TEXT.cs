/*
 * Read-only adapter over a file. Path and EncodingName must be set before Open, because both
 * setters throw while the file is open. Open creates the StreamReader, and Close disposes it and
 * clears it so the settings can change again. ReadLine goes through the reader's buffer, while
 * Receive, ReceiveByte and BytesToRead use its BaseStream directly.
 */
using System;
using System.IO;

namespace ZALDEDEX.IO
{
	[IsAdapterType]
	public class TEXT : AdapterDirect<ITEXT>, ITEXT
	{
		StreamReader StreamReader;
		string PrivPath;
		System.Text.Encoding Encoding = System.Text.Encoding.UTF8;
		public TEXT(Uri uri) : base(uri)
		{
		}
		public static string[] Available => new[] { "TEXT" };
		public override void Open()
		{
			// A second Open only logs and keeps the existing reader.
			if (this.StreamReader != null) { Log.Warn("Try to open already opened TEXT adapter (" + this.Path + ")."); return; }
			this.StreamReader = new StreamReader(this.Path, this.Encoding);
		}

		public override bool IsOpen
		{
			get => this.StreamReader != null;
		}

		public override void Close()
		{
			this.StreamReader?.Close();
			// Clearing the reader makes IsOpen false and unlocks Path and EncodingName; calling
			// Close again is harmless.
			this.StreamReader = null;
		}

		public override int ReadTimeout { get => 0; set { } } // Currently ignored => Pseudo-Implementation
		public override int WriteTimeout { get => 0; set { } } // Currently ignored => Pseudo-Implementation

		public override void Send(byte[] buffer) { } // TEXT is read-only

		public override int Receive(byte[] buffer, int size)
		{
			// Requires Open first; returns the number of bytes read, 0 at end of file.
			return this.StreamReader.BaseStream.Read(buffer, 0, size);
		}

		public override bool DataAvailable
		{
			get => !this.StreamReader.EndOfStream;
		}
		protected override int BytesToRead()
		{
			// Remaining bytes = file length minus current stream position, narrowed to int.
			return (int)(this.StreamReader.BaseStream.Length - this.StreamReader.BaseStream.Position);
		}
		public int ReceiveByte()
		{
			// Returns -1 at end of file, which ReadChar's checked cast turns into an IOException.
			return this.StreamReader.BaseStream.ReadByte();
		}
		public string Path
		{
			get => this.PrivPath;
			set
			{
				// Setting the current value again is allowed even while the file is open.
				if (value == PrivPath) return;
				if (this.StreamReader != null) throw new InvalidOperationException("Can't change path on open file");
				PrivPath = value;
			}
		}
		public string EncodingName
		{
			get => this.Encoding.EncodingName;
			set
			{
				if (value == this.Encoding.EncodingName) return;
				if (this.StreamReader != null) throw new InvalidOperationException("Can't change encoding on open file");
				// Matches against the EncodingName display name of each installed encoding; a name
				// that matches none throws.
				foreach (var ei in System.Text.Encoding.GetEncodings())
				{
					var e = ei.GetEncoding();


					if (value == e.EncodingName)
					{
						this.Encoding = e;
						return;
					}
				}

				throw new ArgumentException("Unknown EncodingName \"" + value + "\"");
			}
		}
		/// <summary>
		/// OperatorUtil.GetOperator() needs TEXT.ReadLine()
		/// </summary>
		/// <returns>Line read</returns>
		public string ReadLine()
		{
			// ReadLine returns null at end of stream, which becomes an IOException here.
			return this.StreamReader.ReadLine() ?? throw new IOException("No data availabe (end of stream)");
		}
	}
}
