// Stand-in for Forks.Utils.Serialization.SerializeUtil, binary serialisation helpers.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Forks.Utils.Serialization {

    public static class SerializeUtil {

        public static byte[] BinSerialize(object obj) {
            using (var stream = new MemoryStream()) {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>A deep copy, made by serialising and deserialising.</summary>
        public static object Clone(object obj) {
            return BinDeserialize(BinSerialize(obj));
        }

        public static object BinDeserialize(byte[] data) {
            using (var stream = new MemoryStream(data)) {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
