/*
 * Displays log4net output in a RichTextBox. The constructor adds the control to the root logger of
 * the default repository, so every event that reaches the root is shown. Events at Error level or
 * above are written in italic red, and all others in the normal style. Calls from other threads
 * are passed to the UI thread with BeginInvoke. Once the window handle is destroyed, later lines
 * are dropped.
 */
using System;
using System.Windows.Forms;
using log4net.Appender;
using Tools.General;

namespace Tools.Windows.Components {
    public class Log4NetOutput : RichTextBox, IAppender {
        private System.Drawing.Font m_ErrorFont;
        private System.Drawing.Font m_NormalFont;
        private System.Drawing.Color m_NormalFontColor;

        /// <summary>
        /// Starts true and becomes false in the HandleDestroyed handler. Both display methods check
        /// it before writing.
        /// </summary>
        private bool m_HandleValid = true;

        public Log4NetOutput() {
            this.Multiline = true;
            this.Dock = DockStyle.Fill;
            this.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.ReadOnly = false;
            this.HandleDestroyed += new EventHandler(ConsoleTextBoxOutput_HandleDestroyed);


            // The starting font and selection color are kept so DisplayError can restore them
            // after each red line.
            m_NormalFont = this.Font;
            m_ErrorFont = new System.Drawing.Font(m_NormalFont, System.Drawing.FontStyle.Italic);
            m_NormalFontColor = this.SelectionColor;

            RegisterAppender();

        }

        private void ConsoleTextBoxOutput_HandleDestroyed(object sender, EventArgs e) {
            m_HandleValid = false;
        }

        private void DisplayOutput(string line) {
            if (this.InvokeRequired) {
                // BeginInvoke queues the call without waiting, so the logging thread is not
                // blocked by the UI thread.
                this.BeginInvoke(new LineWriter.NewLineDelegate(this.DisplayOutput), line);
            } else {
                if (m_HandleValid) {
                    this.AppendText(line + "\r\n");
                    this.ScrollToCaret();
                }
            }
        }
        private void DisplayError(string line) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new LineWriter.NewLineDelegate(this.DisplayError), line);
            } else {
                if (m_HandleValid) {
                    // Setting the selection style before AppendText makes the appended text use
                    // it. Restoring the style afterwards keeps later lines in the normal style.
                    this.SelectionFont = m_ErrorFont;
                    this.SelectionColor = System.Drawing.Color.Red;
                    this.AppendText(line + "\r\n");
                    this.SelectionFont = m_NormalFont;
                    this.SelectionColor = m_NormalFontColor;
                    this.ScrollToCaret();
                }
            }
        }

        private void RegisterAppender() {
            // The cast requires the default repository to be a log4net Hierarchy.
            log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            h.Root.AddAppender(this);
        }


        #region log4net.IAppender Members

        void IAppender.Close() {
        }

        void IAppender.DoAppend(log4net.Core.LoggingEvent loggingEvent) {
            // Error and any higher level, such as Fatal, take the red path.
            if (loggingEvent.Level >= log4net.Core.Level.Error) {
                DisplayError(loggingEvent.RenderedMessage);
            } else {
                DisplayOutput(loggingEvent.RenderedMessage);
            }
        }

        string IAppender.Name {
            get;
            set;
        }

        #endregion
    }
}
