// Stand-in for the PropertyBag classes of Flobbster.Windows.Forms (not served as a package): a
// bag of property specifications that a PropertyGrid shows, whose values come from and go to the
// GetValue and SetValue events. Only what SEOptions and Delegates.cs call. Compiled into ElveRoPG5
// (Delegates.cs there declares PropertySpecEventHandler).
using System;
using System.Collections;
using System.ComponentModel;

namespace Flobbster.Windows.Forms
{
    public class PropertySpec
    {
        public string Name;
        public string TypeName;
        public string Category;
        public string Description;
        public object DefaultValue;

        public PropertySpec(string name, string type, string category, string description, object defaultValue)
        {
            Name = name;
            TypeName = type;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
        }

        public PropertySpec(string name, Type type) : this(name, type.FullName, null, null, null)
        {
        }

        public virtual Type PropertyType
        {
            get { return Type.GetType(TypeName, false) ?? typeof(string); }
        }

        public virtual TypeConverter Converter
        {
            get { return TypeDescriptor.GetConverter(PropertyType); }
        }
    }

    /// <summary>A text property whose values are picked from a list.</summary>
    public class PropertySpecOptions : PropertySpec
    {
        public ArrayList ValuesList = new ArrayList();

        public PropertySpecOptions(string name) : base(name, typeof(string).FullName, null, null, null)
        {
        }

        public override TypeConverter Converter
        {
            get { return new ValuesConverter(this); }
        }

        class ValuesConverter : StringConverter
        {
            readonly PropertySpecOptions spec;
            public ValuesConverter(PropertySpecOptions spec) { this.spec = spec; }
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(spec.ValuesList);
            }
        }
    }

    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; private set; }
        public object Value { get; set; }
    }

    public class PropertySpecCollection : CollectionBase
    {
        public int Add(PropertySpec value) { return List.Add(value); }
        public PropertySpec this[int index] { get { return (PropertySpec)List[index]; } }
    }

    /// <summary>Shows its property specifications in a PropertyGrid.</summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        readonly PropertySpecCollection properties = new PropertySpecCollection();

        public PropertySpecCollection Properties { get { return properties; } }

        public event PropertySpecEventHandler GetValue;
        public event PropertySpecEventHandler SetValue;

        class SpecDescriptor : PropertyDescriptor
        {
            readonly PropertyBag bag;
            readonly PropertySpec spec;

            public SpecDescriptor(PropertyBag bag, PropertySpec spec)
                : base(spec.Name, new Attribute[] { new CategoryAttribute(spec.Category), new DescriptionAttribute(spec.Description) })
            {
                this.bag = bag;
                this.spec = spec;
            }

            public override Type ComponentType { get { return bag.GetType(); } }
            public override bool IsReadOnly { get { return false; } }
            public override Type PropertyType { get { return spec.PropertyType; } }
            public override TypeConverter Converter { get { return spec.Converter; } }
            public override bool CanResetValue(object component) { return spec.DefaultValue != null && !spec.DefaultValue.Equals(GetValue(component)); }
            public override void ResetValue(object component) { SetValue(component, spec.DefaultValue); }
            /// <summary>
            /// This stub always answers false, so a PropertyGrid shows no value in bold as changed
            /// from its default. The public PropertyBag instead compares the current value with the
            /// spec's DefaultValue and answers true when they differ.
            /// </summary>
            public override bool ShouldSerializeValue(object component) { return false; }

            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(spec, spec.DefaultValue);
                if (bag.GetValue != null)
                    bag.GetValue(bag, e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                if (bag.SetValue != null)
                    bag.SetValue(bag, new PropertySpecEventArgs(spec, value));
            }
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptor[] descriptors = new PropertyDescriptor[properties.Count];
            for (int i = 0; i < properties.Count; i++)
                descriptors[i] = new SpecDescriptor(this, properties[i]);
            return new PropertyDescriptorCollection(descriptors);
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(new Attribute[0]); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return properties.Count > 0 ? GetProperties()[0] : null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
