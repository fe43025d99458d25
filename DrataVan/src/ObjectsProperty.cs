namespace DrataVan
{
    /// <summary>
    /// A property as one object type has it: the entry of BACnetProperties.
    /// </summary>
    public class ObjectsProperty
    {
        public ObjectPropertyType prop;

        public ObjectsProperty(ObjectPropertyType prop)
        {
            this.prop = prop;
        }

        public override string ToString()
        {
            return prop.name;
        }
    }
}
