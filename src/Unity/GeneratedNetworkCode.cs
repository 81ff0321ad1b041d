/*
 * Reads and writes int arrays, float arrays and a synced transform list on UNET's NetworkReader
 * and NetworkWriter. Every array goes on the wire as a ushort element count followed by the
 * elements, with ints in packed variable-length form and floats as 4-byte singles. A null array is
 * written with count 0 and read back as an empty array, never null. The several write variants for
 * one element type share one body and one format, so the single reader for that type decodes the
 * output of each of them.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    #region UNetWeaver Methods
    /// <summary>
    /// Holds only static methods, so there is no instance state and no setup before any call.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        /// <summary>
        /// Reads the ushort count first; for a written array {5, 300} it gets count 2, then 5 and
        /// 300 from their packed forms, in a fresh two-element array.
        /// </summary>
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            var num = (int)reader.ReadUInt16();
            // Count 0 covers both an empty and a null array on the sending side, so the receiver
            // cannot tell them apart.
            if (num == 0)
            {
                return new int[0];
            }

            int[] array = new int[num];
            for (int i = 0; i < num; i++)
            {
                // The cast back to int undoes the writer's uint cast, so -1 travels as 4294967295
                // and comes back as -1.
                array[i] = (int)reader.ReadPackedUInt32();
            }
            return array;
        }

        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            // Null is sent as an empty array rather than rejected, so callers need not guard
            // against it.
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                // The count is a ushort, so this format assumes at most 65535 elements.
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    // Casting to uint keeps the bits of negative ints, which land at the top of
                    // the unsigned range and so take the longest packed form, while small
                    // non-negative values take the fewest bytes.
                    writer.WritePackedUInt32((uint)value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// Same body and output as _WriteArrayInt32_None; read it back with _ReadArrayInt32_None.
        /// </summary>
        public static void _WriteArrayInt32_Private(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.WritePackedUInt32((uint)value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// Also identical to _WriteArrayInt32_None on the wire.
        /// </summary>
        public static void _WriteArrayInt32_Protected(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.WritePackedUInt32((uint)value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// Identical again; changing the format in one int writer without the others and the reader
        /// would make receivers misread the stream.
        /// </summary>
        public static void _WriteArrayInt32_Public(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.WritePackedUInt32((uint)value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// Float counterpart of _ReadArrayInt32_None: a ushort count, then that many unpacked
        /// 4-byte singles, so n floats cost 2 + 4n bytes and three floats take 14.
        /// </summary>
        public static float[] _ReadArraySingle_None(NetworkReader reader)
        {
            var num = (int)reader.ReadUInt16();
            if (num == 0)
            {
                // Returns a new empty array, so a null from the writer arrives as length 0.
                return new float[0];
            }

            float[] array = new float[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadSingle();
            }
            return array;
        }

        public static void _WriteArraySingle_None(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    // Floats are written at full width with no packing, so values round-trip
                    // exactly.
                    writer.Write(value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// This and the following float writers through _WriteArraySingle_Shared all produce the
        /// same bytes as _WriteArraySingle_None.
        /// </summary>
        public static void _WriteArraySingle_Private(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Protected(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Public(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_External(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Internal(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Static(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Instance(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Local(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Remote(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        public static void _WriteArraySingle_Shared(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
            }
            else
            {
                ushort num = (ushort)value.Length;
                writer.Write(num);
                for (ushort num2 = 0; num2 < value.Length; num2 = (ushort)(num2 + 1))
                {
                    writer.Write(value[(int)num2]);
                }
            }
        }

        /// <summary>
        /// Replaces the list contents rather than appending: Clear runs first, then each item from
        /// DeserializeItem is added through AddInternal in wire order.
        /// </summary>
        public static void _ReadStructMySyncList_SyncTransform(NetworkReader reader, SyncTransform.MySyncList instance)
        {
            int num = (int)reader.ReadUInt16();
            // Without this Clear a repeated read would stack the new items on top of the old ones.
            instance.Clear();
            for (int i = 0; i < num; i++)
            {
                instance.AddInternal(instance.DeserializeItem(reader));
            }
        }

        public static void _WriteStructMySyncList_SyncTransform(NetworkWriter writer, SyncTransform.MySyncList value)
        {
            // Writes the list's count, then each item by index through the list's own
            // SerializeItem; DeserializeItem on the reading side must consume exactly what
            // SerializeItem writes or every later item shifts.
            ushort count = value.Count;
            writer.Write(count);
            for (ushort num = 0; num < count; num = (ushort)(num + 1))
            {
                value.SerializeItem(writer, value.GetItem((int)num));
            }
        }
    }
    #endregion
}
