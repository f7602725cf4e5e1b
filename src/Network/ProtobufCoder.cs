/*
 * Converts objects to and from protobuf bytes through protobuf-net's default runtime type model.
 * Encode returns null for null input, and the generic Decode casts the result of the non-generic
 * one.
 */
namespace Network
{
    using System;
    using System.IO;
    using ProtoBuf.Meta;

    public class ProtobufCoder
    {
        public static byte[] Encode(object data)
        {
            if (data == null)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                RuntimeTypeModel.Default.Serialize(stream, data);
                // The stream is rewound to 0 before its whole content is copied out, because
                // Serialize leaves the position at the end.
                byte[] buffer = new byte[stream.Length];
                stream.Position = 0L;
                stream.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public static object Decode(byte[] bytes, Type type)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return RuntimeTypeModel.Default.Deserialize(stream, null, type);
            }
        }

        public static T Decode<T>(byte[] bytes)
        {
            return (T) Decode(bytes, typeof(T));
        }
    }
}
