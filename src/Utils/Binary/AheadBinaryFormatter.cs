using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils.Binary
{
	/// <summary>
	/// Reads a save written by the BinaryFormatter of any build of the game: the types are found by
	/// their names in this build, whatever assembly the file names.
	/// </summary>
	public class AheadBinaryFormatter
	{
		public object Deserialize(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new CurrentAssemblyBinder();
			return formatter.Deserialize(stream);
		}

		class CurrentAssemblyBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = typeof(AheadBinaryFormatter).Assembly.GetType(typeName);
				if (type != null)
				{
					return type;
				}
				return Type.GetType(typeName + ", " + assemblyName);
			}
		}
	}
}
