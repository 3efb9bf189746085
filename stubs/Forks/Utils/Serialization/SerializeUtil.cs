// Stand-in for Forks.Utils.Serialization.SerializeUtil, binary serialisation helpers.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Forks.Utils.Serialization {

    public static class SerializeUtil {

        /// <summary>A deep copy, through binary serialization.</summary>
        public static T Clone<T>(T obj) {
            return (T)BinDeserialize(BinSerialize(obj));
        }

        public static byte[] BinSerialize(object obj) {
            using (var stream = new MemoryStream()) {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static object BinDeserialize(byte[] data) {
            using (var stream = new MemoryStream(data)) {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
