// Stand-in for Forks.Utils.IO.ForksBinaryWriter/ForksBinaryReader: binary writing of values and lists.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Forks.Utils.IO {

    /// <summary>Writes strings, booleans, tagged values and lists (each element after a 1, the end a 0).</summary>
    public class ForksBinaryWriter {

        internal const byte Null = 0, String = 1, Boolean = 2, Int32 = 3, Int64 = 4, Decimal = 5, DateTime = 6, Other = 7;

        private readonly BinaryWriter mWriter;

        public ForksBinaryWriter(Stream stream) {
            mWriter = new BinaryWriter(stream);
        }

        /// <summary>Writes a string; null is kept apart from the empty string.</summary>
        public void Write(string value) {
            mWriter.Write(value != null);
            if (value != null) {
                mWriter.Write(value);
            }
            mWriter.Flush();
        }

        public void Write(bool value) {
            mWriter.Write(value);
            mWriter.Flush();
        }

        public void Write(byte value) {
            mWriter.Write(value);
            mWriter.Flush();
        }

        public void Write(int value) {
            mWriter.Write(value);
            mWriter.Flush();
        }

        public void Write(long value) {
            mWriter.Write(value);
            mWriter.Flush();
        }

        public void Write(DateTime value) {
            mWriter.Write(value.ToBinary());
            mWriter.Flush();
        }

        /// <summary>Writes a value with its type, for <see cref="ForksBinaryReader.Read"/>.</summary>
        public void Write(object value) {
            if (value == null) mWriter.Write(Null);
            else if (value is string) { mWriter.Write(String); mWriter.Write((string)value); }
            else if (value is bool) { mWriter.Write(Boolean); mWriter.Write((bool)value); }
            else if (value is int) { mWriter.Write(Int32); mWriter.Write((int)value); }
            else if (value is long) { mWriter.Write(Int64); mWriter.Write((long)value); }
            else if (value is decimal) { mWriter.Write(Decimal); mWriter.Write((decimal)value); }
            else if (value is DateTime) { mWriter.Write(DateTime); mWriter.Write(((DateTime)value).ToBinary()); }
            else {
                mWriter.Write(Other);
                mWriter.Flush();
                new BinaryFormatter().Serialize(mWriter.BaseStream, value);
            }
            mWriter.Flush();
        }

        public void WriteListBegin() {
        }

        public void NextElement() {
            mWriter.Write((byte)1);
        }

        public void WriteListEnd() {
            mWriter.Write((byte)0);
            mWriter.Flush();
        }
    }

    public class ForksBinaryReader {

        private readonly BinaryReader mReader;

        public ForksBinaryReader(Stream stream) {
            mReader = new BinaryReader(stream);
        }

        public string ReadString() {
            return ReadBoolean() ? Read(mReader.ReadString) : null;
        }

        public bool ReadBoolean() {
            return Read(mReader.ReadBoolean);
        }

        public byte ReadByte() {
            return Read(mReader.ReadByte);
        }

        public int ReadInt32() {
            return Read(mReader.ReadInt32);
        }

        public long ReadInt64() {
            return Read(mReader.ReadInt64);
        }

        public DateTime ReadDateTime() {
            return System.DateTime.FromBinary(ReadInt64());
        }

        /// <summary>Reading past the end of the data is a ForksLibException.</summary>
        private static T Read<T>(Func<T> read) {
            try {
                return read();
            } catch (EndOfStreamException e) {
                throw new ForksLibException("unexpected end of binary data", e);
            }
        }

        public object Read() {
            switch (mReader.ReadByte()) {
                case ForksBinaryWriter.Null: return null;
                case ForksBinaryWriter.String: return mReader.ReadString();
                case ForksBinaryWriter.Boolean: return mReader.ReadBoolean();
                case ForksBinaryWriter.Int32: return mReader.ReadInt32();
                case ForksBinaryWriter.Int64: return mReader.ReadInt64();
                case ForksBinaryWriter.Decimal: return mReader.ReadDecimal();
                case ForksBinaryWriter.DateTime: return System.DateTime.FromBinary(mReader.ReadInt64());
                case ForksBinaryWriter.Other: return new BinaryFormatter().Deserialize(mReader.BaseStream);
                default: throw new ForksLibException("bad value tag in binary data");
            }
        }

        public void ReadListBegin() {
        }

        /// <summary>True before each element of a list, false at its end.</summary>
        public bool HasMoreElement() {
            return mReader.ReadByte() != 0;
        }

        public void ReadListEnd() {
        }
    }
}
