/*
 * Takes a password twice in masked boxes and hands it on once both entries agree. Every edit
 * compares the two texts, enabling Accept and storing the password only while they match. Pressing
 * Enter in the first box moves focus to the confirm box. Pressing Enter there accepts if the texts
 * match, or returns focus to the first box. Accepting raises PasswordChanged with the stored
 * password.
 */
using System;
using System.Windows.Forms;

namespace Tools.Windows.Components
{
    public partial class PasswordControl : UserControl
    {
        /// <summary>
        /// Raised only from m_ButtonAccept_Click, and only when both texts match.
        /// </summary>
        public event PasswordChangedEventHandler PasswordChanged;
        public delegate void PasswordChangedEventHandler(PasswordControl sender, PasswordChangedEventArgs e);
        public class PasswordChangedEventArgs : EventArgs
        {
            public string Password;
            public PasswordChangedEventArgs() : this("") { }
            public PasswordChangedEventArgs(string password)
            {
                this.Password = password;
            }
        }

    #region Components

        public TextBox TextPassword { get { return m_TextPassword; } }
        public Label LabelConfirm { get { return m_LabelConfirm; } }
        public TextBox TextConfirm { get { return m_TextConfirm; } }
        public Button ButtonAccept { get { return m_ButtonAccept; } }

        private string m_Password = "";
        /// <summary>
        /// The setter does nothing, so the value changes only in _TextChanged.
        /// </summary>
        public string Password { get { return m_Password; } private set { } }

    #endregion

        public PasswordControl()
        {
            InitializeComponent();
        }

        private void m_TextPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                m_TextConfirm.Focus();
            }
        }

        private void m_TextConfirm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // With matching texts, Enter calls the click handler directly, using the same path
                // as the button.
                if (m_TextPassword.Text == m_TextConfirm.Text)
                    m_ButtonAccept_Click(this, null);
                else
                    m_TextPassword.Focus();
                e.Handled = true;
            }
        }

        private void _TextChanged(object sender, EventArgs e)
        {
            // Two empty boxes also match, which enables Accept with an empty password.
            if (m_TextPassword.Text == m_TextConfirm.Text)
            {
                m_ButtonAccept.Enabled = true;
                m_Password = m_TextPassword.Text;
            }
            else
            {
                m_ButtonAccept.Enabled = false;
                // A mismatch clears the stored password, so no stale value is reported.
                if (!string.IsNullOrEmpty(m_Password)) m_Password = "";
            }
        }

        private void m_ButtonAccept_Click(object sender, EventArgs e)
        {
            // The match is checked again because the Enter path calls this without the button.
            // With no subscribers, nothing happens.
            if (m_TextPassword.Text == m_TextConfirm.Text && PasswordChanged != null)
                PasswordChanged(this, new PasswordChangedEventArgs(m_Password));
        }


    }
}
