using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
	/// <summary>
	/// A HashSet that the save file's BinaryFormatter can write and read back.
	/// </summary>
	[Serializable]
	public class SerializableSet<T> : HashSet<T>
	{
		public SerializableSet()
		{
		}

		protected SerializableSet(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
