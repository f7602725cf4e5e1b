/*
 * Turns one value into AMF3 bytes and back, one message per call. Encode wraps a fresh Writer
 * around a MemoryStream, and WriteValue recurses through objects and arrays. Each non-empty string
 * goes through a table for that message, so a repeat is written as a back-reference. Decode gives
 * a fresh Reader a cursor over the byte array. The Reader rebuilds its string, object and traits
 * tables in the order items appear, which is what lets later references index earlier items. No
 * table outlives a call, so a reference never points into another message.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// AMF3, the body format of the server's messages.
/// Encode writes ASObject (an anonymous dynamic object), object[] (a dense array), string, int,
/// long, float, double, bool and null. Decode also reads references, typed objects (into ASObject),
/// associative arrays (into ASObject when they have no dense part), dates (UTC DateTime) and byte
/// arrays. Decoded whole numbers that fit an int come back as int, other numbers as double.
/// </summary>
public static class AMFCoder
{
    /// <summary>
    /// The first byte of every encoded value. ReadValue throws NotSupportedException for any marker
    /// not listed here, such as 0x07.
    /// </summary>
    private const byte UNDEFINED_MARKER = 0x00;
    private const byte NULL_MARKER = 0x01;
    private const byte FALSE_MARKER = 0x02;
    private const byte TRUE_MARKER = 0x03;
    private const byte INTEGER_MARKER = 0x04;
    private const byte DOUBLE_MARKER = 0x05;
    private const byte STRING_MARKER = 0x06;
    private const byte DATE_MARKER = 0x08;
    private const byte ARRAY_MARKER = 0x09;
    private const byte OBJECT_MARKER = 0x0A;
    private const byte BYTE_ARRAY_MARKER = 0x0C;

    /// <summary>
    /// The signed 29-bit range runs from -268435456 to 268435455. WriteNumber sends anything
    /// outside it as a double.
    /// </summary>
    private const int INTEGER_MIN = -0x10000000;    //29位整数范围
    private const int INTEGER_MAX = 0x0FFFFFFF;
    private const int DYNAMIC_TRAITS = 0x0B;        //内联对象+内联特征+动态,无固定成员

    /// <summary>
    /// Throws NotSupportedException from WriteValue for any unhandled type, including one nested
    /// inside an ASObject or object[].
    /// </summary>
    public static byte[] Encode(object data)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            new Writer(stream).WriteValue(data);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reads only the first value and leaves any bytes after it unread. Too few bytes throw
    /// EndOfStreamException from Skip.
    /// </summary>
    public static object Decode(byte[] bytes)
    {
        return new Reader(bytes).ReadValue();
    }

    private class Writer
    {
        /// <summary>
        /// Maps each non-empty string to the order in which it was first written. That number
        /// equals the position at which Reader appends the string to its own list.
        /// </summary>
        private MemoryStream mStream;
        private Dictionary<string, int> mStrings = new Dictionary<string, int>();

        public Writer(MemoryStream stream)
        {
            mStream = stream;
        }

        public void WriteValue(object value)
        {
            if (value == null)
            {
                mStream.WriteByte(NULL_MARKER);
            }
            else if (value is bool)
            {
                mStream.WriteByte((bool)value ? TRUE_MARKER : FALSE_MARKER);
            }
            else if (value is int)
            {
                // The int widens to long and takes the same range test. For example, 300 goes out
                // under the integer marker, while int.MaxValue goes out as a double.
                WriteNumber((int)value);
            }
            else if (value is long)
            {
                WriteNumber((long)value);
            }
            else if (value is float)
            {
                // The float is widened to double before writing. Decoding a whole value such as
                // 2.0f gives back int 2 through ToNumber.
                WriteDouble((float)value);
            }
            else if (value is double)
            {
                WriteDouble((double)value);
            }
            else if (value is string)
            {
                mStream.WriteByte(STRING_MARKER);
                WriteString((string)value);
            }
            else if (value is ASObject)
            {
                mStream.WriteByte(OBJECT_MARKER);
                // 0x0B sets bit 0 (inline object) and bit 1 (inline traits), clears bit 2
                // (externalizable) and sets bit 3 (dynamic). header >> 4 is then zero sealed
                // members, which is how ReadObject takes the header apart.
                WriteU29(DYNAMIC_TRAITS);
                // The empty class name is written as U29 1 and never enters the string table.
                WriteString(string.Empty);
                foreach (KeyValuePair<string, object> pair in (ASObject)value)
                {
                    // Keys go through WriteString, so a key repeated across objects in one message
                    // becomes a reference. Keys must be non-empty, because an empty key is written
                    // exactly like the closing empty string and reading would stop there.
                    WriteString(pair.Key);
                    WriteValue(pair.Value);
                }
                WriteString(string.Empty);
            }
            else if (value is object[])
            {
                // The Writer keeps no object table, so arrays and objects are always written
                // inline, and the same array passed twice is encoded twice.
                object[] array = (object[])value;
                mStream.WriteByte(ARRAY_MARKER);
                // The header is the count shifted left with bit 0 set, so 3 items give 7. The
                // empty string after it declares no associative part, so ReadArray returns an
                // object[].
                WriteU29((array.Length << 1) | 1);
                WriteString(string.Empty);
                for (int k = 0; k < array.Length; k++)
                {
                    WriteValue(array[k]);
                }
            }
            else
            {
                throw new NotSupportedException("AMF3 cannot encode " + value.GetType().FullName);
            }
        }

        private void WriteNumber(long value)
        {
            // Example: -1 passes the test, and its low 29 bits, 0x1FFFFFFF, are written in four
            // bytes. Reader subtracts 0x20000000 to get -1 back.
            if (value < INTEGER_MIN || value > INTEGER_MAX)
            {
                WriteDouble(value);
                return;
            }
            mStream.WriteByte(INTEGER_MARKER);
            WriteU29((int)value & 0x1FFFFFFF);
        }

        private void WriteDouble(double value)
        {
            byte[] bytes = new byte[8];
            // An AMF3 double is eight bytes, most significant byte first.
            BinaryPrimitives.WriteDoubleBigEndian(bytes, value);
            mStream.WriteByte(DOUBLE_MARKER);
            mStream.Write(bytes, 0, 8);
        }

        //非空字符串第二次出现时写入引用
        private void WriteString(string value)
        {
            int index;
            // On both sides an empty string is always inline with header 1 and never numbered, so
            // table indexes count non-empty strings only.
            if (value.Length == 0)
            {
                WriteU29(1);
            }
            else if (mStrings.TryGetValue(value, out index))
            {
                // A reference header is index << 1 with bit 0 clear. For example, repeating the
                // second distinct string gives header 2.
                WriteU29(index << 1);
            }
            else
            {
                mStrings.Add(value, mStrings.Count);
                byte[] bytes = Encoding.UTF8.GetBytes(value);
                // The length counts UTF-8 bytes, not chars. For example, "é" takes two bytes and
                // gives header 5.
                WriteU29((bytes.Length << 1) | 1);
                mStream.Write(bytes, 0, bytes.Length);
            }
        }

        private void WriteU29(int value)
        {
            // Values are written as big-endian groups of 7 bits, with the high bit marking that
            // another byte follows. For example, 300 = 2*128 + 44 gives 0x82 0x2C.
            if (value < 0x80)
            {
                mStream.WriteByte((byte)value);
            }
            else if (value < 0x4000)
            {
                mStream.WriteByte((byte)((value >> 7) | 0x80));
                mStream.WriteByte((byte)(value & 0x7F));
            }
            else if (value < 0x200000)
            {
                mStream.WriteByte((byte)((value >> 14) | 0x80));
                mStream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
                mStream.WriteByte((byte)(value & 0x7F));
            }
            else
            {
                // The four-byte form covers 0x200000 up to 0x1FFFFFFF, and its last byte carries
                // eight full bits. For example, 0x200000 becomes 80 C0 80 00, and ReadU29 rebuilds
                // it as (0x40 << 7) << 8.
                mStream.WriteByte((byte)((value >> 22) | 0x80));
                mStream.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
                mStream.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
                mStream.WriteByte((byte)(value & 0xFF));
            }
        }
    }

    /// <summary>
    /// A class layout read once and reused by later objects that reference it. Members holds the
    /// sealed member names in stream order, and Dynamic says whether name-value pairs follow them.
    /// </summary>
    private class Traits
    {
        public bool Dynamic;
        public string[] Members;
    }

    private class Reader
    {
        private byte[] mBytes;
        /// <summary>
        /// The read cursor into mBytes, moved only by Skip.
        /// </summary>
        private int mPosition;
        private List<string> mStrings = new List<string>();
        /// <summary>
        /// Dates, arrays, objects and byte arrays all go into this one list in order of appearance,
        /// so the four kinds share a single index space. Traits are kept apart in mTraits.
        /// </summary>
        private List<object> mObjects = new List<object>();
        private List<Traits> mTraits = new List<Traits>();

        public Reader(byte[] bytes)
        {
            mBytes = bytes;
        }

        public object ReadValue()
        {
            byte marker = ReadByte();
            switch (marker)
            {
                case UNDEFINED_MARKER:
                case NULL_MARKER:
                    return null;
                case FALSE_MARKER:
                    return false;
                case TRUE_MARKER:
                    return true;
                case INTEGER_MARKER:
                    int value = ReadU29();
                    // Bit 28 is the sign bit: 0x1FFFFFFF decodes to -1, and 0x0FFFFFFF stays
                    // 268435455.
                    return (value & 0x10000000) != 0 ? value - 0x20000000 : value;
                case DOUBLE_MARKER:
                    return ToNumber(ReadDouble());
                case STRING_MARKER:
                    return ReadString();
                case DATE_MARKER:
                    return ReadDate();
                case ARRAY_MARKER:
                    return ReadArray();
                case OBJECT_MARKER:
                    return ReadObject();
                case BYTE_ARRAY_MARKER:
                    return ReadByteArray();
                default:
                    throw new NotSupportedException("AMF3 marker 0x" + marker.ToString("X2") + " is not supported");
            }
        }

        /// <summary>
        /// 5.0 comes back as int 5, while 5.5 and 3e9 stay double. NaN fails the equality test and
        /// the infinities fail the range test, so they also stay double.
        /// </summary>
        private static object ToNumber(double value)
        {
            if (value == Math.Floor(value) && value >= int.MinValue && value <= int.MaxValue)
            {
                return (int)value;
            }
            return value;
        }

        private string ReadString()
        {
            int header = ReadU29();
            // Bit 0 clear marks a reference into mStrings at index header >> 1.
            if ((header & 1) == 0)
            {
                return mStrings[header >> 1];
            }
            int length = header >> 1;
            if (length == 0)
            {
                return string.Empty;
            }
            // Skip hands GetString the old cursor and moves past the bytes, throwing first if the
            // string would run past the end.
            string value = Encoding.UTF8.GetString(mBytes, Skip(length), length);
            mStrings.Add(value);
            return value;
        }

        private object ReadDate()
        {
            int header = ReadU29();
            if ((header & 1) == 0)
            {
                return mObjects[header >> 1];
            }
            // Once the inline bit is set, the rest of the header is not used. The double counts
            // milliseconds from the Unix epoch, so 1000 gives one second after it, in UTC.
            DateTime date = DateTime.UnixEpoch.AddMilliseconds(ReadDouble());
            mObjects.Add(date);
            return date;
        }

        private object ReadByteArray()
        {
            int header = ReadU29();
            if ((header & 1) == 0)
            {
                return mObjects[header >> 1];
            }
            int length = header >> 1;
            byte[] bytes = new byte[length];
            // The length is in bytes. The bytes are copied out, so the result does not share
            // storage with mBytes.
            Array.Copy(mBytes, Skip(length), bytes, 0, length);
            mObjects.Add(bytes);
            return bytes;
        }

        //只有关联部分的数组读成ASObject,否则读成object[]并丢弃关联部分
        private object ReadArray()
        {
            int header = ReadU29();
            if ((header & 1) == 0)
            {
                return mObjects[header >> 1];
            }
            int count = header >> 1;
            string key = ReadString();
            // A dense count of zero followed by a first key means a pure map, for example header 1
            // then key "a". A zero count with an empty key gives an empty object[].
            if (count == 0 && key.Length > 0)
            {
                ASObject map = new ASObject();
                // The map is registered before its members are read, so a nested value that refers
                // back to it gets the right index. Registering it after the loop would shift every
                // later object reference.
                mObjects.Add(map);
                while (key.Length > 0)
                {
                    map[key] = ReadValue();
                    key = ReadString();
                }
                return map;
            }

            object[] array = new object[count];
            mObjects.Add(array);
            while (key.Length > 0)
            {
                // Associative values are read only to move the cursor and to keep the string and
                // object tables in step with the writer. The values themselves are dropped.
                ReadValue();
                key = ReadString();
            }
            for (int k = 0; k < count; k++)
            {
                array[k] = ReadValue();
            }
            return array;
        }

        //类型对象的固定成员和动态成员都读入ASObject
        private object ReadObject()
        {
            int header = ReadU29();
            if ((header & 1) == 0)
            {
                return mObjects[header >> 1];
            }

            Traits traits;
            if ((header & 2) == 0)
            {
                // Bit 1 clear marks a traits reference at index header >> 2 into mTraits.
                traits = mTraits[header >> 2];
            }
            else
            {
                if ((header & 4) != 0)
                {
                    throw new NotSupportedException("AMF3 externalizable objects are not supported");
                }
                traits = new Traits();
                traits.Dynamic = (header & 8) != 0;
                // The sealed member count sits above the four flag bits. For example, header 0x23
                // means two members and not dynamic.
                traits.Members = new string[header >> 4];
                // The class name is dropped but still enters the string table, so later string
                // indexes stay aligned.
                ReadString();   //类名
                for (int k = 0; k < traits.Members.Length; k++)
                {
                    traits.Members[k] = ReadString();
                }
                mTraits.Add(traits);
            }

            ASObject result = new ASObject();
            // The object is registered before its members, as in ReadArray, so self-references
            // resolve.
            mObjects.Add(result);
            for (int k = 0; k < traits.Members.Length; k++)
            {
                // Sealed values arrive in Members order with no names in the stream.
                result[traits.Members[k]] = ReadValue();
            }
            if (traits.Dynamic)
            {
                string key = ReadString();
                while (key.Length > 0)
                {
                    result[key] = ReadValue();
                    key = ReadString();
                }
            }
            return result;
        }

        private int ReadU29()
        {
            int value = 0;
            // Reads up to three 7-bit groups, each with a continuation bit. If a fourth byte is
            // reached, all eight of its bits count.
            for (int k = 0; k < 3; k++)
            {
                byte b = ReadByte();
                if ((b & 0x80) == 0)
                {
                    return (value << 7) | b;
                }
                value = (value << 7) | (b & 0x7F);
            }
            return (value << 8) | ReadByte();
        }

        private double ReadDouble()
        {
            return BinaryPrimitives.ReadDoubleBigEndian(new ReadOnlySpan<byte>(mBytes, Skip(8), 8));
        }

        private byte ReadByte()
        {
            return mBytes[Skip(1)];
        }

        //返回读取起点并前移,数据不够时抛出异常
        private int Skip(int count)
        {
            // The check comes before the move, so a failed read leaves mPosition unchanged.
            if (mPosition + count > mBytes.Length)
            {
                throw new EndOfStreamException("AMF3 data ends early");
            }
            int start = mPosition;
            mPosition += count;
            return start;
        }
    }
}
