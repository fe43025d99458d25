using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ElveRo.PG5.LanguageManagement;
using Flobbster.Windows.Forms;
using ElveRo.PG5.SymbolDB;
using System.ComponentModel;

namespace ElveRo.PG5.SymbolManager
{
    public class ResourceForm : Form
    {
        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// 
        IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.propGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(177, 336);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(96, 336);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // propGrid
            // 
            this.propGrid.Location = new System.Drawing.Point(12, 12);
            this.propGrid.Name = "propGrid";
            this.propGrid.Size = new System.Drawing.Size(240, 316);
            this.propGrid.TabIndex = 4;
            this.propGrid.ToolbarVisible = false;
            // 
            // ResourceForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(264, 366);
            this.Controls.Add(this.propGrid);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResourceForm";
            this.Text = "Align Addresses";
            this.ResumeLayout(false);

        }

        #endregion

        #region Fields (7)

        public LanguageManager m_languageManager;
        private PropertyBag m_objPropertyBag;

        private bool m_bIndexFrom;
        private Hashtable m_types = new Hashtable();

        #endregion Fields 

        #region Constructors (1)

        public ResourceForm()
        {
            InitializeComponent();
            SetLanguage();
        }

        #endregion Constructors 

        #region Methods (11)

        #region Private

        internal String GetPropText(String p_prop)
        {
            return m_languageManager.GetMessage(String.Format("@{0}", p_prop));
        }

        internal String GetPropDescription(String p_prop)
        {
            return m_languageManager.GetMessage(String.Format("@{0}desc", p_prop));
        }

        internal String GetTypeDescription(String p_prop)
        {
            return m_languageManager.GetMessage(String.Format("@Valuedesc", p_prop));
        }

        #region Property grid

        private void CreateObjProperties()
        {
            String sStr;
            PropertySpec pSpec;

            m_objPropertyBag = new PropertyBag();

            PropertySpecOptions pSpecList = new PropertySpecOptions(GetPropText("Mode"));
            pSpecList.Category = GetPropText("Offset");
            pSpecList.Description = GetPropDescription("Mode");
            pSpecList.ValuesList.Add(GetPropText("StartFrom"));
            pSpecList.ValuesList.Add(GetPropText("OffsetTo"));
            m_objPropertyBag.Properties.Add(pSpecList);

            foreach (String sType in m_types.Keys)
            {
                sStr = GetPropText(sType);
                pSpec = new PropertySpec(sStr, typeof(String));
                pSpec.Category = GetPropText("Types");
                pSpec.Description = GetTypeDescription(sType);
                pSpec.DefaultValue = "";
                m_objPropertyBag.Properties.Add(pSpec);
            }
            m_objPropertyBag.GetValue += new PropertySpecEventHandler(this.objPropertyBag_GetValue);
            m_objPropertyBag.SetValue += new PropertySpecEventHandler(this.objPropertyBag_SetValue);
        }

        protected void objPropertyBag_SetValue(Object sender, PropertySpecEventArgs e)
        {
            if (e.Property.Name == GetPropText("Mode"))
            {
                m_bIndexFrom = String.Compare(e.Value.ToString(), GetPropText("StartFrom")) == 0;
            }
            else
            {
                foreach (String sType in m_types.Keys)
                {
                    if (e.Property.Name == GetPropText(sType))
                    {
                        m_types[sType] = e.Value;
                        break;
                    }
                }
            }
        }

        //Sets the value for the PropertyGrid based on the key in the 
        //PropertySpecEventArgs parameter.
        private void objPropertyBag_GetValue(Object sender, PropertySpecEventArgs e)
        {
            if (e.Property.Name == GetPropText("Mode"))
            {
                e.Value = (m_bIndexFrom) ? GetPropText("StartFrom") : GetPropText("OffsetTo");
            }
            else
            {
                foreach (String sType in m_types.Keys)
                {
                    if (e.Property.Name == GetPropText(sType))
                    {
                        e.Value = m_types[sType].ToString();
                        break;
                    }
                }
            }
        }
        #endregion Property grid

        #endregion Private 

        #region Internal

        internal void EnableTypes(List<String> p_typeList)
        {
            foreach (String sType in p_typeList)
            {
                m_types.Add(sType, "");
            }
        }

        // Get the resulting text (address + type)
        public String GetTypeValue(String sName, String p_sType, String p_sValue)
        {
            if (p_sValue.Length > 0 && m_types.ContainsKey(p_sType))
            {
                int iStep;
                String sIndex, sQualifier, sStatus;
                int iOffset = 0;
                bool bArray = false;

                //split address into area, index and size
                if (Symbols.GetAddressSizeValue(p_sValue, out iOffset, out sIndex, out sQualifier, out sStatus))
                {
                    if (Int32.TryParse(m_types[p_sType].ToString(), out iStep))
                    {
                        if (m_bIndexFrom)
                        {   //calculate next base address
                            String sValue;

                            iOffset = iStep;

                            sValue = sIndex.Replace("[", "");
                            sValue = sValue.Replace("[", "");
                            int sIndTemp;
                            if (Int32.TryParse(sValue, out sIndTemp))
                            {
                                m_types[p_sType] = (iOffset + sIndTemp).ToString();
                            }
                            else
                            {
                                m_types[p_sType] = (iOffset + 1).ToString();
                            }
                        }
                        else
                        {
                            if (sName.Contains("#"))
                            {
                                bArray = true;
                            }
                            else
                            {
                                //offset next address based on element size (iStep)
                                iOffset += iStep;
                            }
                        }

                        //create new address value
                        StringBuilder sbValue = new StringBuilder();

                        if (bArray && iStep > 0)
                        {
                            sbValue.AppendFormat("{{{0} + (## * {1})}}", iOffset, iStep);
                        }
                        else
                        {
                            sbValue.Append(iOffset.ToString());
                        }
                        if (sIndex.Length > 0)
                        {
                            sbValue.Append(" ");
                            sbValue.Append(String.Format("[{0}]", sIndex));
                        }
                        if (sQualifier.Length > 0)
                        {
                            sbValue.Append(" ");
                            sbValue.Append(sQualifier);
                        }
                        if (sStatus.Length > 0)
                        {
                            sbValue.Append(" ");
                            sbValue.Append(sStatus);
                        }
                        return sbValue.ToString();
                    }
                }
            }
            return p_sValue;
        }

        internal void Init()
        {
            propGrid.SelectedObject = this.Properties;
        }

        #region EventHandlers

        private void btOK_Click(object sender, EventArgs e)
        {
            bool bOK = true;
            int iStep;
            String sStr;

            foreach (String sType in m_types.Keys)
            {
                sStr = m_types[sType].ToString();
                if (sStr.Length > 0 && !Int32.TryParse(sStr, out iStep))
                {
                    bOK = false;
                    MessageBox.Show(String.Format(GetPropText("TypeError"), sType), "Symbol Editor");
                }
            }
            if (bOK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        #endregion EventHandlers 

        #endregion Internal

        #region Public

        public void SetLanguage()
        {
            if (m_languageManager == null)
            {
                m_languageManager = new LanguageManager(this);
            }
            LanguageManager.Language = LanverexLib.GetAppLanguage();
            m_languageManager.SetControlLanguage(this);
        }

        #region Properties

        // bag for the object property (grid)
        public PropertyBag Properties
        {
            get
            {
                if (m_objPropertyBag == null)
                {
                    CreateObjProperties();
                }
                return m_objPropertyBag;
            }
        }

        #endregion Properties

        #endregion Public

        #endregion Methods

        private Button btCancel;
        private Button btOK;
        private PropertyGrid propGrid;
    }
}
