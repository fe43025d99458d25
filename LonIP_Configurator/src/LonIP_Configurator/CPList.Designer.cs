namespace LonIP_Configurator
{
    partial class CPList
    {
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.ListBox listBoxApplies;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button OK_button;
        public System.Windows.Forms.Button btCancel;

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
            this.listBoxApplies = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.OK_button = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxApplies
            // 
            this.listBoxApplies.BackColor = System.Drawing.SystemColors.Control;
            this.listBoxApplies.FormattingEnabled = true;
            this.listBoxApplies.Location = new System.Drawing.Point(12, 38);
            this.listBoxApplies.Name = "listBoxApplies";
            this.listBoxApplies.Size = new System.Drawing.Size(466, 173);
            this.listBoxApplies.TabIndex = 20;
            this.listBoxApplies.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxApplies_MouseDoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "applies to";
            // 
            // OK_button
            // 
            this.OK_button.Location = new System.Drawing.Point(324, 227);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(75, 23);
            this.OK_button.TabIndex = 22;
            this.OK_button.Text = "Yes";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(405, 227);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(73, 23);
            this.btCancel.TabIndex = 24;
            this.btCancel.Text = "No";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // CPList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(490, 262);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxApplies);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CPList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Delete Node";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
