using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElveRo.PG5.Serialization
{
	/// <summary>Stores an object in a file and reads it back (binary serialization).</summary>
	public static class Serializer
	{
		public static void Serialize(string sPath, object obj)
		{
			using (FileStream stream = File.Create(sPath))
				new BinaryFormatter().Serialize(stream, obj);
		}

		public static object Deserialize(string sPath)
		{
			using (FileStream stream = File.OpenRead(sPath))
				return new BinaryFormatter().Deserialize(stream);
		}
	}
}
