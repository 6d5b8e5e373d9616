/*
 * A rich text box that shows console output: the constructor wraps Console.Out and Console.Error
 * in LineWriter instances and installs them as the console streams, routing their NewLineEvent to
 * DisplayOutput and DisplayError. Error lines appear in red italic. Both handlers move work to the
 * UI thread with BeginInvoke and stop appending once the control's handle is destroyed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Tools.General;

namespace Tools.Windows.Components
{
	public class ConsoleTextBoxOutput : RichTextBox
	{
		readonly LineWriter wro;
		readonly LineWriter wre;
		Font m_ErrorFont;
		Font m_NormalFont;
		Color m_NormalFontColor;
		/// <summary>
		/// Cleared on HandleDestroyed so calls queued by BeginInvoke don't append to a control
		/// without a handle.
		/// </summary>
		bool m_HandleValid = true;
		public ConsoleTextBoxOutput()
		{
			wro = new LineWriter(Console.Out);
			wre = new LineWriter(Console.Error);
			wro.NewLineEvent += DisplayOutput;
			wre.NewLineEvent += DisplayError;

			Console.SetOut(wro);
			Console.SetError(wre);

			Multiline = true;
			Dock = DockStyle.Fill;
			ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			ReadOnly = false;
			HandleDestroyed += ConsoleTextBoxOutput_HandleDestroyed;
			m_NormalFont = Font;
			m_ErrorFont = new Font(m_NormalFont, FontStyle.Italic);
			// Captured before any red text is written, so DisplayError can restore the original
			// colour.
			m_NormalFontColor = SelectionColor;
		}

		private void ConsoleTextBoxOutput_HandleDestroyed(object sender, EventArgs e)
		{
			m_HandleValid = false;
		}

		void DisplayOutput(string line)
		{
			if (InvokeRequired)
			{
				// Runs this method again on the UI thread without blocking the thread that wrote
				// the line.
				BeginInvoke(new LineWriter.NewLineDelegate(DisplayOutput), new object[] { line });
				return;
			}
			if (m_HandleValid)
			{
				AppendText(line + "\r\n");
				ScrollToCaret();
			}
		}

		void DisplayError(string line)
		{
			if (this.InvokeRequired)
			{
				BeginInvoke(new LineWriter.NewLineDelegate(DisplayError), new object[] { line });
				return;
			}
			if (m_HandleValid)
			{
				// Selection formatting set before AppendText applies to the appended line;
				// resetting it afterwards keeps later output normal.
				SelectionFont = m_ErrorFont;
				SelectionColor = Color.Red;
				AppendText(line + "\r\n");
				SelectionFont = m_NormalFont;
				SelectionColor = m_NormalFontColor;
				ScrollToCaret();
			}
		}
	}
}
