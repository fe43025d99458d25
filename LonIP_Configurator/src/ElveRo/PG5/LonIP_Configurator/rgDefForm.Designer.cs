namespace ElveRo.PG5.LonIP_Configurator
{
	partial class rgDefForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.RadioButton rButtStd;
		public System.Windows.Forms.RadioButton rButtLM;
		public System.Windows.Forms.RadioButton rButtSpec;
		public System.Windows.Forms.Button OkButton;
		public System.Windows.Forms.TextBox textDecPlaces;
		public System.Windows.Forms.Label lbl_dec_places;
		public System.Windows.Forms.Button btCancel;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(rgDefForm));
			this.rButtStd = new System.Windows.Forms.RadioButton();
			this.rButtLM = new System.Windows.Forms.RadioButton();
			this.rButtSpec = new System.Windows.Forms.RadioButton();
			this.OkButton = new System.Windows.Forms.Button();
			this.textDecPlaces = new System.Windows.Forms.TextBox();
			this.lbl_dec_places = new System.Windows.Forms.Label();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rButtStd
			// 
			this.rButtStd.AutoSize = true;
			this.rButtStd.Location = new System.Drawing.Point(13, 13);
			this.rButtStd.Name = "rButtStd";
			this.rButtStd.Size = new System.Drawing.Size(193, 17);
			this.rButtStd.TabIndex = 0;
			this.rButtStd.TabStop = true;
			this.rButtStd.Text = "use PG5 standard (1 decimal place)";
			this.rButtStd.UseVisualStyleBackColor = true;
			this.rButtStd.CheckedChanged += new System.EventHandler(this.rButtStd_CheckedChanged);
			// 
			// rButtLM
			// 
			this.rButtLM.AutoSize = true;
			this.rButtLM.Location = new System.Drawing.Point(12, 36);
			this.rButtLM.Name = "rButtLM";
			this.rButtLM.Size = new System.Drawing.Size(132, 17);
			this.rButtLM.TabIndex = 1;
			this.rButtLM.TabStop = true;
			this.rButtLM.Text = "use LonMark definition";
			this.rButtLM.UseVisualStyleBackColor = true;
			this.rButtLM.CheckedChanged += new System.EventHandler(this.rButtLM_CheckedChanged);
			// 
			// rButtSpec
			// 
			this.rButtSpec.AutoSize = true;
			this.rButtSpec.Location = new System.Drawing.Point(12, 59);
			this.rButtSpec.Name = "rButtSpec";
			this.rButtSpec.Size = new System.Drawing.Size(51, 17);
			this.rButtSpec.TabIndex = 2;
			this.rButtSpec.TabStop = true;
			this.rButtSpec.Text = "set to";
			this.rButtSpec.UseVisualStyleBackColor = true;
			this.rButtSpec.CheckedChanged += new System.EventHandler(this.rButtSpec_CheckedChanged);
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(55, 96);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(73, 23);
			this.OkButton.TabIndex = 3;
			this.OkButton.Text = "OK";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// textDecPlaces
			// 
			this.textDecPlaces.Location = new System.Drawing.Point(69, 58);
			this.textDecPlaces.MaxLength = 2;
			this.textDecPlaces.Name = "textDecPlaces";
			this.textDecPlaces.Size = new System.Drawing.Size(28, 20);
			this.textDecPlaces.TabIndex = 4;
			// 
			// lbl_dec_places
			// 
			this.lbl_dec_places.AutoSize = true;
			this.lbl_dec_places.Location = new System.Drawing.Point(105, 61);
			this.lbl_dec_places.Name = "lbl_dec_places";
			this.lbl_dec_places.Size = new System.Drawing.Size(77, 13);
			this.lbl_dec_places.TabIndex = 5;
			this.lbl_dec_places.Text = "decimal places";
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(134, 96);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(73, 23);
			this.btCancel.TabIndex = 6;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// rgDefForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(218, 126);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.lbl_dec_places);
			this.Controls.Add(this.textDecPlaces);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.rButtSpec);
			this.Controls.Add(this.rButtLM);
			this.Controls.Add(this.rButtStd);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "rgDefForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Scaling Factor";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.rgDefForm_HelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
