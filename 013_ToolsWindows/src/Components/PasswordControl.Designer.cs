namespace Tools.Windows.Components
{
    partial class PasswordControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_LabelPassword = new System.Windows.Forms.Label();
            this.m_TextPassword = new System.Windows.Forms.TextBox();
            this.m_TextConfirm = new System.Windows.Forms.TextBox();
            this.m_LabelConfirm = new System.Windows.Forms.Label();
            this.m_ButtonAccept = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_LabelPassword
            // 
            this.m_LabelPassword.AutoSize = true;
            this.m_LabelPassword.Location = new System.Drawing.Point(9, 6);
            this.m_LabelPassword.Name = "m_LabelPassword";
            this.m_LabelPassword.Size = new System.Drawing.Size(53, 13);
            this.m_LabelPassword.TabIndex = 0;
            this.m_LabelPassword.Text = "Password";
            // 
            // m_TextPassword
            // 
            this.m_TextPassword.Location = new System.Drawing.Point(68, 3);
            this.m_TextPassword.Name = "m_TextPassword";
            this.m_TextPassword.UseSystemPasswordChar = true;
            this.m_TextPassword.Size = new System.Drawing.Size(138, 20);
            this.m_TextPassword.TabIndex = 1;
            this.m_TextPassword.TextChanged += new System.EventHandler(this._TextChanged);
            this.m_TextPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TextPassword_KeyPress);
            // 
            // m_TextConfirm
            // 
            this.m_TextConfirm.Location = new System.Drawing.Point(68, 29);
            this.m_TextConfirm.Name = "m_TextConfirm";
            this.m_TextConfirm.UseSystemPasswordChar = true;
            this.m_TextConfirm.Size = new System.Drawing.Size(138, 20);
            this.m_TextConfirm.TabIndex = 3;
            this.m_TextConfirm.TextChanged += new System.EventHandler(this._TextChanged);
            this.m_TextConfirm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TextConfirm_KeyPress);
            // 
            // m_LabelConfirm
            // 
            this.m_LabelConfirm.AutoSize = true;
            this.m_LabelConfirm.Location = new System.Drawing.Point(9, 32);
            this.m_LabelConfirm.Name = "m_LabelConfirm";
            this.m_LabelConfirm.Size = new System.Drawing.Size(42, 13);
            this.m_LabelConfirm.TabIndex = 2;
            this.m_LabelConfirm.Text = "Confirm";
            // 
            // m_ButtonAccept
            // 
            this.m_ButtonAccept.Location = new System.Drawing.Point(68, 55);
            this.m_ButtonAccept.Name = "m_ButtonAccept";
            this.m_ButtonAccept.Size = new System.Drawing.Size(138, 23);
            this.m_ButtonAccept.TabIndex = 4;
            this.m_ButtonAccept.Text = "Accept";
            this.m_ButtonAccept.UseVisualStyleBackColor = true;
            this.m_ButtonAccept.Click += new System.EventHandler(this.m_ButtonAccept_Click);
            // 
            // PasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ButtonAccept);
            this.Controls.Add(this.m_TextConfirm);
            this.Controls.Add(this.m_LabelConfirm);
            this.Controls.Add(this.m_TextPassword);
            this.Controls.Add(this.m_LabelPassword);
            this.Name = "PasswordControl";
            this.Size = new System.Drawing.Size(209, 82);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_LabelPassword;
        private System.Windows.Forms.TextBox m_TextPassword;
        private System.Windows.Forms.TextBox m_TextConfirm;
        private System.Windows.Forms.Label m_LabelConfirm;
        private System.Windows.Forms.Button m_ButtonAccept;
    }
}
