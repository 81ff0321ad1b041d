// Stand-in for UNet's message streams and synced lists (UnityEngine.Networking): NetworkWriter writes bytes that a NetworkReader reads back (ushort and float little-endian, bool as one byte, packed uint as 7 bits a byte); SyncListStruct writes its items field by field.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
	public class NetworkWriter
	{
		readonly List<byte> buffer = new List<byte>();

		public void Write(ushort value)
		{
			buffer.Add((byte)(value & 0xFF));
			buffer.Add((byte)(value >> 8));
		}

		public void Write(float value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			buffer.AddRange(bytes);
		}

		public void Write(bool value)
		{
			buffer.Add(value ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Packs 7 bits a byte, low bits first, with the top bit set on every byte but the last
		/// (300 gives 0xAC then 0x02); UNet packs differently, with a first byte that tells the
		/// length, so these bytes do not match UNet's.
		/// </summary>
		public void WritePackedUInt32(uint value)
		{
			while (value >= 0x80)
			{
				buffer.Add((byte)(value | 0x80));
				value >>= 7;
			}
			buffer.Add((byte)value);
		}

		internal byte[] ToArray()
		{
			return buffer.ToArray();
		}
	}

	public class NetworkReader
	{
		readonly byte[] data;
		int position;

		internal NetworkReader(byte[] data)
		{
			this.data = data;
		}

		public bool ReadBoolean()
		{
			return Next() != 0;
		}

		public uint ReadPackedUInt32()
		{
			uint value = 0;
			for (int shift = 0; shift < 35; shift += 7)
			{
				byte b = Next();
				value |= (uint)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
				{
					break;
				}
			}
			return value;
		}

		public float ReadSingle()
		{
			byte[] bytes = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				bytes[i] = Next();
			}
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}
			return BitConverter.ToSingle(bytes, 0);
		}

		public ushort ReadUInt16()
		{
			int low = Next();
			int high = Next();
			return (ushort)(low | high << 8);
		}

		byte Next()
		{
			if (position >= data.Length)
			{
				throw new IndexOutOfRangeException("NetworkReader: read past the end of the message.");
			}
			return data[position++];
		}
	}

	public abstract class SyncList<T>
	{
		internal readonly List<T> items = new List<T>();

		public void Clear()
		{
			items.Clear();
		}
	}

	// The items are structs of floats, ints, uints, ushorts, bools and nested structs of those (e.g. Vector2), written field by field in declaration order.
	public class SyncListStruct<T> : SyncList<T> where T : struct
	{
		public ushort Count
		{
			get { return (ushort)items.Count; }
		}

		/// <summary>
		/// Adds to the local list only; UNet's AddInternal and Clear also queue the change for
		/// clients and call the list's callback.
		/// </summary>
		public void AddInternal(T item)
		{
			items.Add(item);
		}

		public T GetItem(int i)
		{
			return items[i];
		}

		public void SerializeItem(NetworkWriter writer, T item)
		{
			WriteValue(writer, item);
		}

		public T DeserializeItem(NetworkReader reader)
		{
			return (T)ReadValue(reader, typeof(T));
		}

		static FieldInfo[] Fields(Type type)
		{
			return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		static void WriteValue(NetworkWriter writer, object value)
		{
			if (value is float)
			{
				writer.Write((float)value);
			}
			else if (value is bool)
			{
				writer.Write((bool)value);
			}
			else if (value is ushort)
			{
				writer.Write((ushort)value);
			}
			else if (value is uint)
			{
				writer.WritePackedUInt32((uint)value);
			}
			else if (value is int)
			{
				writer.WritePackedUInt32((uint)(int)value);
			}
			else if (value != null && value.GetType().IsValueType && !value.GetType().IsPrimitive)
			{
				foreach (FieldInfo f in Fields(value.GetType()))
				{
					WriteValue(writer, f.GetValue(value));
				}
			}
			else
			{
				throw new NotSupportedException("SyncListStruct cannot write a field of type " + (value == null ? "null" : value.GetType().Name));
			}
		}

		static object ReadValue(NetworkReader reader, Type type)
		{
			if (type == typeof(float))
			{
				return reader.ReadSingle();
			}
			if (type == typeof(bool))
			{
				return reader.ReadBoolean();
			}
			if (type == typeof(ushort))
			{
				return reader.ReadUInt16();
			}
			if (type == typeof(uint))
			{
				return reader.ReadPackedUInt32();
			}
			if (type == typeof(int))
			{
				return (int)reader.ReadPackedUInt32();
			}
			if (type.IsValueType && !type.IsPrimitive)
			{
				object value = Activator.CreateInstance(type);
				foreach (FieldInfo f in Fields(type))
				{
					f.SetValue(value, ReadValue(reader, f.FieldType));
				}
				return value;
			}
			throw new NotSupportedException("SyncListStruct cannot read a field of type " + type.Name);
		}
	}
}
