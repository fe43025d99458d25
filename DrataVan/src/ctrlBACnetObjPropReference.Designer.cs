namespace DrataVan
{
    partial class ctrlBACnetObjPropReference
    {
        #region private members
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ComboBox cbbObject;
        private System.Windows.Forms.ComboBox cbbProperty;
        private System.Windows.Forms.Label txtObject;
        private System.Windows.Forms.Label txtProperty;
        private ExtendedComponents.ExtNumericUpDown nudInstance;
        private System.Windows.Forms.Label txtInstance;
        private System.Windows.Forms.Label txtArrayIdx;
        private ExtendedComponents.ExtNumericUpDown nudArrayIdx;
        private System.Windows.Forms.Label txtWhole;
        #endregion
        #region public members
        public ctrlBACnetObjPropReference()
        {
            // Dieser Aufruf ist f?r den Designer erforderlich.
            InitializeComponent();
        }
        #endregion
        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gel?scht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode f?r die Designerunterst?tzung. 
        /// Der Inhalt der Methode muss nicht ge?ndert werden.
        /// </summary>
        void InitializeComponent()
        {
            this.cbbObject = new System.Windows.Forms.ComboBox();
            this.cbbProperty = new System.Windows.Forms.ComboBox();
            this.txtObject = new System.Windows.Forms.Label();
            this.txtProperty = new System.Windows.Forms.Label();
            this.nudInstance = new ExtendedComponents.ExtNumericUpDown();
            this.txtInstance = new System.Windows.Forms.Label();
            this.txtArrayIdx = new System.Windows.Forms.Label();
            this.nudArrayIdx = new ExtendedComponents.ExtNumericUpDown();
            this.txtWhole = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudInstance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudArrayIdx)).BeginInit();
            this.SuspendLayout();
            // 
            // cbbObject
            // 
            this.cbbObject.Location = new System.Drawing.Point(8, 48);
            this.cbbObject.Name = "cbbObject";
            this.cbbObject.Size = new System.Drawing.Size(152, 21);
            this.cbbObject.TabIndex = 1;
            this.cbbObject.SelectedIndexChanged += new System.EventHandler(this.cbbObject_SelectedIndexChanged);
            // 
            // cbbProperty
            // 
            this.cbbProperty.Location = new System.Drawing.Point(8, 112);
            this.cbbProperty.Name = "cbbProperty";
            this.cbbProperty.Size = new System.Drawing.Size(152, 21);
            this.cbbProperty.TabIndex = 5;
            this.cbbProperty.SelectedIndexChanged += new System.EventHandler(this.cbbProperty_SelectedIndexChanged);
            // 
            // txtObject
            // 
            this.txtObject.Location = new System.Drawing.Point(8, 24);
            this.txtObject.Name = "txtObject";
            this.txtObject.Size = new System.Drawing.Size(100, 16);
            this.txtObject.TabIndex = 0;
            this.txtObject.Text = "Object:";
            // 
            // txtProperty
            // 
            this.txtProperty.Location = new System.Drawing.Point(8, 88);
            this.txtProperty.Name = "txtProperty";
            this.txtProperty.Size = new System.Drawing.Size(100, 16);
            this.txtProperty.TabIndex = 4;
            this.txtProperty.Text = "Property:";
            // 
            // nudInstance
            // 
            this.nudInstance.Location = new System.Drawing.Point(184, 48);
            this.nudInstance.Maximum = new decimal(new int[] {
            4194302,
            0,
            0,
            0});
            this.nudInstance.Name = "nudInstance";
            this.nudInstance.Size = new System.Drawing.Size(88, 20);
            this.nudInstance.TabIndex = 3;
            // 
            // txtInstance
            // 
            this.txtInstance.Location = new System.Drawing.Point(184, 24);
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.Size = new System.Drawing.Size(100, 16);
            this.txtInstance.TabIndex = 2;
            this.txtInstance.Text = "Instance No.:";
            // 
            // txtArrayIdx
            // 
            this.txtArrayIdx.Location = new System.Drawing.Point(184, 88);
            this.txtArrayIdx.Name = "txtArrayIdx";
            this.txtArrayIdx.Size = new System.Drawing.Size(96, 16);
            this.txtArrayIdx.TabIndex = 6;
            this.txtArrayIdx.Text = "Array Index :";
            // 
            // nudArrayIdx
            // 
            this.nudArrayIdx.Location = new System.Drawing.Point(184, 112);
            this.nudArrayIdx.Maximum = new decimal(new int[] {
            4194304,
            0,
            0,
            0});
            this.nudArrayIdx.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nudArrayIdx.Name = "nudArrayIdx";
            this.nudArrayIdx.Size = new System.Drawing.Size(88, 20);
            this.nudArrayIdx.TabIndex = 7;
            this.nudArrayIdx.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // txtWhole
            // 
            this.txtWhole.Location = new System.Drawing.Point(184, 136);
            this.txtWhole.Name = "txtWhole";
            this.txtWhole.Size = new System.Drawing.Size(96, 16);
            this.txtWhole.TabIndex = 8;
            this.txtWhole.Text = "(-1 = whole array)";
            // 
            // ctrlBACnetObjPropReference
            // 
            this.Controls.Add(this.txtWhole);
            this.Controls.Add(this.nudArrayIdx);
            this.Controls.Add(this.txtArrayIdx);
            this.Controls.Add(this.txtInstance);
            this.Controls.Add(this.nudInstance);
            this.Controls.Add(this.txtProperty);
            this.Controls.Add(this.txtObject);
            this.Controls.Add(this.cbbProperty);
            this.Controls.Add(this.cbbObject);
            this.Name = "ctrlBACnetObjPropReference";
            this.Size = new System.Drawing.Size(296, 168);
            this.Load += new System.EventHandler(this.ctrlBACnetObjPropReference_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudInstance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudArrayIdx)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
