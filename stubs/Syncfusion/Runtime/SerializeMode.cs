// Stand-in for Syncfusion's application state serializer: where the layout would be stored.
namespace Syncfusion.Runtime.Serialization
{
    public enum SerializeMode
    {
        XMLFile
    }
}
