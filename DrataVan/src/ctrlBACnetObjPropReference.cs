/*
 * User control for choosing an object-and-property reference, read from and written back to a text
 * string of the form ((object,instance),property[,index]). On load the object combo is filled
 * according to TypeAny. Choosing an object refills the property combo, and choosing a property
 * shows or hides the array-index fields and raises PropertyChanged. ScanPropertyString pushes a
 * stored string into the controls and BuildPropertyString writes the current selection back, so
 * the selection handlers run as side effects of parsing. The shared objEmpty placeholder marks
 * "nothing chosen" in both combos.
 */
using System;
using System.Windows.Forms;

namespace DrataVan
{
    public partial class ctrlBACnetObjPropReference : DataTypeBaseCtrl
    {
        #region private members
        /// <summary>
        /// Placeholder entry "---" with type -1, placed first in the object combo and used as an
        /// entry in the property combo. BuildPropertyString compares selections against this exact
        /// instance, and cbbObject_SelectedIndexChanged tests for its type -1.
        /// </summary>
        private ObjectPropertyType objEmpty;

        #endregion
        #region public members
        /// <summary>
        /// Raised whenever the property selection changes, with the chosen ObjectsProperty, or with
        /// null when the placeholder is selected.
        /// </summary>
        public event PropertyEvent PropertyChanged;
        #endregion
        #region form events
        private void ctrlBACnetObjPropReference_Load(object sender, EventArgs e)
        {
            // The placeholder must exist before LoadObjectList runs, because that method adds it
            // as item 0.
            objEmpty = new ObjectPropertyType(@"---", -1);
            LoadObjectList();
            // Each assignment fires cbbObject_SelectedIndexChanged. The control ends on the
            // placeholder at index 0, so the property combo holds only the placeholder and the
            // array-index fields are hidden.
            cbbObject.SelectedIndex = 1;
            cbbObject.SelectedIndex = 0;
        }

        private void LoadObjectList()
        {
            cbbObject.Items.Add(objEmpty);
            // TypeAny narrows the object list to a fixed set of type codes for each kind, and any
            // other kind lists every entry of BACnetObjects.objects. The placeholder is added
            // before the switch, so it is always item 0.
            switch (TypeAny)
            {
                case AnyType.Real:
                    foreach (ObjectPropertyType opt in BACnetObjects.objects) {
                        if (opt.type == 1 || opt.type == 2)
                            cbbObject.Items.Add(opt);
                    }
                    break;
                case AnyType.BinaryPV:
                    foreach (ObjectPropertyType opt in BACnetObjects.objects) {
                        if (opt.type == 4 || opt.type == 5)
                        cbbObject.Items.Add(opt);
                    }
                    break;
                case AnyType.Unsigned:
                    foreach (ObjectPropertyType opt in BACnetObjects.objects) {
                        if (opt.type == 14 || opt.type == 19 ||
                            opt.type == 7)
                            cbbObject.Items.Add(opt);
                    }
                    break;
                case AnyType.Std:
                    foreach (ObjectPropertyType opt in BACnetObjects.objects) {
                        if (opt.type == 1 || opt.type == 2 ||
                            opt.type == 4 || opt.type == 5 ||
                            opt.type == 14 || opt.type == 19
                            )
                        cbbObject.Items.Add(opt);
                    }
                    break;
                default:
                    foreach (ObjectPropertyType opt in BACnetObjects.objects)
                    {
                        cbbObject.Items.Add(opt);
                    }
                    break;
            }
        }
        #endregion
        #region dynamic interactions in form

        /// <summary>
        /// Rebuilds the property list for the chosen object, then selects its first entry, which
        /// fires cbbProperty_SelectedIndexChanged.
        /// </summary>
        private void cbbObject_SelectedIndexChanged(object sender, EventArgs e)
        {
            ObjectPropertyType opt = ((ObjectPropertyType)cbbObject.SelectedItem);
           
            cbbProperty.Items.Clear();
            // Type -1 is the placeholder; a real object gets properties according to TypeAny.
            if (opt.type > -1){
                switch (TypeAny)
                {
                    case AnyType.Real:
                    case AnyType.BinaryPV:
                    case AnyType.Unsigned:
                        // For these three kinds a single fixed entry is offered, taken from row 0
                        // at position 3 whatever the selected object's type. Std instead takes
                        // position 3 from the selected object's own row.
                        cbbProperty.Items.Add(ObjectProps.props[0][3]);
                        break;
                    case AnyType.Std:
                        cbbProperty.Items.Add(ObjectProps.props[opt.type][3]);
                        break;
                    default:
                        // Only the unrestricted case offers the placeholder too, followed by every
                        // property of the object's type.
                        cbbProperty.Items.Add(objEmpty);
                        foreach (ObjectsProperty op in ObjectProps.props[opt.type])
                            cbbProperty.Items.Add(op);
                        break;                        
                }
            }
            else
            {
                cbbProperty.Items.Add(objEmpty);
            }
            // Each branch above adds at least one entry, so index 0 exists; selecting it updates
            // the array-index fields.
            cbbProperty.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts from a hidden array-index block reset to -1, which the label presents as the
        /// whole array. The block is shown again only for array properties.
        /// </summary>
        private void cbbProperty_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtArrayIdx.Hide();
            txtWhole.Hide();
            nudArrayIdx.Hide();
            nudArrayIdx.Value = -1;
            if (cbbProperty.SelectedItem is ObjectsProperty)
            {
                if ((cbbProperty.SelectedItem as ObjectsProperty).prop.isArray) {
                    txtArrayIdx.Show();
                    nudArrayIdx.Show();
                    txtWhole.Show();
                }
                if (PropertyChanged != null)
                    PropertyChanged((ObjectsProperty)cbbProperty.SelectedItem);
            }
            else{
                if (PropertyChanged != null)PropertyChanged(null);
            }
        }
        #endregion
        #region overrides
        /// <summary>
        /// Parses sPropertyString, expected as ((object,instance),property) with an optional third
        /// array index, and drives the combos to match. After clearing the string it returns true
        /// for an empty or "---" value, or when there is no parent form. It returns false after an
        /// error message when the text has the wrong shape, the property is unknown or the object
        /// lacks it. An unknown object returns false without a message.
        /// </summary>
        protected override bool ScanPropertyString()
        {
            if (sPropertyString == null ||
                sPropertyString == "" || 
                sPropertyString == "---" ||
                ParentForm==null)
            {
                sPropertyString = "";
                return true;
            }


            sPropertyString = DeleteUnusedBrackets(sPropertyString);
            if (sPropertyString == null ||
                sPropertyString == "" || 
                sPropertyString == "---") {
                sPropertyString = "";
                return true;
            }


            // The outer level must split into two or three items: the object part, the property
            // and an optional array index.
            string[] items = ScanSequence(sPropertyString);

            if (items == null ||
                items.Length < 2 ||
                items.Length > 3)
            {
                MessageBox.Show(
                    ParentForm,
                    Strings.DtStrings.ERR_PARSE_OBJPROPREF,
                    Strings.DtStrings.WARNING_HEAD,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            // The object part must split into exactly two items, type and instance; the type may
            // be given as a number or as a name.
            string[] objs = ScanSequence(DeleteUnusedBrackets(items[0]));
            if (objs == null || objs.Length != 2)
            {
                MessageBox.Show(
                    ParentForm,
                    Strings.DtStrings.ERR_PARSE_OBJPROPREF,
                    Strings.DtStrings.WARNING_HEAD,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            ObjectPropertyType opType;
            ObjectPropertyType opTypeSelected=null;
            if (IsNumeric(objs[0]))
            {
                opType = BACnetObjects.GetObject(int.Parse(objs[0]));
            }
            else
            {
                opType = BACnetObjects.GetObject(objs[0].Trim());
            }
            if (opType == null) 
                return false;

            // Selecting the object fires cbbObject_SelectedIndexChanged, which rebuilds
            // cbbProperty before the property search below.
            cbbObject.SelectedItem = opType;
            opTypeSelected = opType;

            if (IsNumeric(objs[1]))
            {
                nudInstance.Value = int.Parse(objs[1]);
            }
            else
            {
                // A non-numeric instance falls back to 0.
                nudInstance.Value = 0;
            }

            ObjectPropertyType bProp;
            if (IsNumeric(items[1]))
            {
                bProp = BACnetProperties.GetProperty(int.Parse(items[1].Trim()));
            }
            else
            {
                bProp = BACnetProperties.GetProperty(items[1].Trim());
            }
            if (bProp == null)
            {
                MessageBox.Show(
                    ParentForm,
                    Strings.DtStrings.ERR_PROP_NOT_SUPP,
                    Strings.DtStrings.WARNING_HEAD, 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }


            // This is false when the combo did not end on opType, for example because TypeAny left
            // that object out of the list. The else branch then shows the parsed names as text
            // over the placeholders.
            if (opTypeSelected == (ObjectPropertyType)cbbObject.SelectedItem)
            {
                // OpTypeSelected is seccessful => comboEntry is existing 
                bool bFounded = false;
                ObjectsProperty op = null;
                for (int i = 0; i < cbbProperty.Items.Count; i++)
                {
                    // Matches by reference, so bProp must be the very instance held in the entry's
                    // prop field. In the Real, BinaryPV and Unsigned modes the list holds one
                    // fixed entry, so any other property fails here.
                    if (cbbProperty.Items[i] is ObjectsProperty &&
                        (object)((ObjectsProperty)cbbProperty.Items[i]).prop == (object)bProp)
                    {
                        op = cbbProperty.Items[i] as ObjectsProperty;
                        bFounded = true;
                        break;
                    }
                }

                if (!bFounded)
                {
                    MessageBox.Show(
                        ParentForm, 
                        Strings.DtStrings.ERR_PROP_NOT_SUPP_OBJ,
                        Strings.DtStrings.WARNING_HEAD, 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error);
                    return false;
                }
                // Selecting the property runs cbbProperty_SelectedIndexChanged, which shows or
                // hides the array fields for it.
                cbbProperty.SelectedItem = op;
            }
            else
            {
                // Selects the placeholders first, then writes the parsed object and property names
                // into the combo text.
                cbbObject.SelectedIndex = 0;
                cbbObject.Text = opTypeSelected.name;
                cbbProperty.SelectedIndex = 0;
                cbbProperty.Text = items[1].Trim();
            }

            // An index is applied only to array properties and only when it is numeric; otherwise
            // nudArrayIdx keeps its current value.
            if (bProp.isArray)
            {
                if (items.Length == 3)
                {
                    if (IsNumeric(items[2]))
                    {
                        nudArrayIdx.Value = int.Parse(items[2]);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the selection back as ((object,instance),property[,index]), taking the instance
        /// from the displayed text of nudInstance. With a placeholder in either combo the string
        /// stays empty. Example: object "obj", instance 5, array property "prop" and index 2 give
        /// ((obj,5),prop,2); a non-array property drops the index. Always returns true.
        /// </summary>
        protected override bool BuildPropertyString()
        {
            sPropertyString = "";
            
            if (cbbObject.SelectedItem != objEmpty && 
                cbbProperty.SelectedItem != objEmpty)
            {
                sPropertyString = "(";
                sPropertyString += "(" + 
                                    ((ObjectPropertyType)cbbObject.SelectedItem).name + "," +
                                    nudInstance.Text + "),";

                sPropertyString += ((ObjectsProperty)cbbProperty.SelectedItem).prop.name;
                if (((ObjectsProperty)cbbProperty.SelectedItem).prop.isArray)
                    if (IsNumeric(nudArrayIdx.Text))
                        sPropertyString += "," + nudArrayIdx.Text;
                
                sPropertyString += ")";
            }

            return true;
        }


        #endregion

        /// <summary>
        /// Returns the chosen property entry, or null while the placeholder is selected.
        /// </summary>
        public ObjectsProperty GetSelectedProp()
        {
            if (cbbProperty.SelectedItem is ObjectsProperty)
                return cbbProperty.SelectedItem as ObjectsProperty;
            else
                return null;
        }
    }
}
