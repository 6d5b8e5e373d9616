namespace Tools.Windows.Components
{
    partial class HMSbox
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
            this.ED_Hours = new System.Windows.Forms.TextBox();
            this.LB_Hours = new System.Windows.Forms.Label();
            this.LB_Minutes = new System.Windows.Forms.Label();
            this.ED_Minutes = new System.Windows.Forms.TextBox();
            this.LB_Seconds = new System.Windows.Forms.Label();
            this.ED_Seconds = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ED_Hours
            // 
            this.ED_Hours.Location = new System.Drawing.Point(0, 0);
            this.ED_Hours.Name = "ED_Hours";
            this.ED_Hours.Size = new System.Drawing.Size(26, 20);
            this.ED_Hours.TabIndex = 0;
            this.ED_Hours.Text = "999";
            this.ED_Hours.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ED_Hours.TextChanged += new System.EventHandler(this.ED_HoursTextChanged);
            // 
            // LB_Hours
            // 
            this.LB_Hours.Location = new System.Drawing.Point(28, 2);
            this.LB_Hours.Name = "LB_Hours";
            this.LB_Hours.Size = new System.Drawing.Size(14, 15);
            this.LB_Hours.TabIndex = 1;
            this.LB_Hours.Text = "h";
            // 
            // LB_Minutes
            // 
            this.LB_Minutes.Location = new System.Drawing.Point(66, 2);
            this.LB_Minutes.Name = "LB_Minutes";
            this.LB_Minutes.Size = new System.Drawing.Size(13, 15);
            this.LB_Minutes.TabIndex = 3;
            this.LB_Minutes.Text = "m";
            // 
            // ED_Minutes
            // 
            this.ED_Minutes.Location = new System.Drawing.Point(43, 0);
            this.ED_Minutes.Name = "ED_Minutes";
            this.ED_Minutes.Size = new System.Drawing.Size(20, 20);
            this.ED_Minutes.TabIndex = 2;
            this.ED_Minutes.Text = "99";
            this.ED_Minutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ED_Minutes.TextChanged += new System.EventHandler(this.ED_MinutesTextChanged);
            // 
            // LB_Seconds
            // 
            this.LB_Seconds.Location = new System.Drawing.Point(106, 2);
            this.LB_Seconds.Name = "LB_Seconds";
            this.LB_Seconds.Size = new System.Drawing.Size(13, 15);
            this.LB_Seconds.TabIndex = 5;
            this.LB_Seconds.Text = "s";
            // 
            // ED_Seconds
            // 
            this.ED_Seconds.Location = new System.Drawing.Point(83, 0);
            this.ED_Seconds.Name = "ED_Seconds";
            this.ED_Seconds.Size = new System.Drawing.Size(20, 20);
            this.ED_Seconds.TabIndex = 4;
            this.ED_Seconds.Text = "99";
            this.ED_Seconds.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ED_Seconds.TextChanged += new System.EventHandler(this.ED_SecondsTextChanged);
            // 
            // HMSbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LB_Seconds);
            this.Controls.Add(this.ED_Seconds);
            this.Controls.Add(this.LB_Minutes);
            this.Controls.Add(this.ED_Minutes);
            this.Controls.Add(this.LB_Hours);
            this.Controls.Add(this.ED_Hours);
            this.Name = "HMSbox";
            this.Size = new System.Drawing.Size(121, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox ED_Seconds;
        private System.Windows.Forms.Label LB_Seconds;
        private System.Windows.Forms.TextBox ED_Minutes;
        private System.Windows.Forms.Label LB_Minutes;
        private System.Windows.Forms.Label LB_Hours;
        private System.Windows.Forms.TextBox ED_Hours;
    }
}
