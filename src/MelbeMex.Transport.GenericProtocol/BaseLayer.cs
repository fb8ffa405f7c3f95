using System;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol
{
    /// <summary>
    /// The field encodings that every layer of the protocol is written with
    /// </summary>
    public static class BaseLayer
    {
        /// <summary>
        /// Byte limit for text fields. The length prefix written by WriteString is one byte, so any
        /// limit passed there must stay within 0..255.
        /// </summary>
        public const byte MaxStringBytes64Bytes = 64;

        /// <summary>
        /// Writes a non-negative integer in 7 bit groups, most significant first, the more flag (0x80) set on all but the last
        /// </summary>
        public static void WriteMoreFlag(MemoryStream stream, int value)
        {
            // Finds the shift of the highest non-empty 7-bit group. For example, 300 stops at
            // shift 7 and is written as 0x82 then 0x2C.
            int shift = 0;
            while ((value >> (shift + 7)) > 0)
            {
                shift += 7;
            }
            for (; shift > 0; shift -= 7)
            {
                stream.WriteByte((byte)(0x80 | ((value >> shift) & 0x7F)));
            }
            stream.WriteByte((byte)(value & 0x7F));
        }

        /// <summary>
        /// Reverses WriteMoreFlag. Each byte shifts the running value left by 7 and adds its low 7
        /// bits, stopping at the first byte without the 0x80 flag.
        /// </summary>
        public static int ReadMoreFlag(byte[] data, ref int index)
        {
            int value = 0;
            byte current;
            do
            {
                current = data[index++];
                value = (value << 7) | (current & 0x7F);
            }
            while ((current & 0x80) != 0);
            return value;
        }

        /// <summary>
        /// Big-endian, and only the low 16 bits are kept. Read2ByteInteger returns 0..65535, so
        /// only values in that range round-trip.
        /// </summary>
        public static void Write2ByteInteger(MemoryStream stream, int value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        public static int Read2ByteInteger(byte[] data, ref int index)
        {
            int value = (data[index] << 8) | data[index + 1];
            index += 2;
            return value;
        }

        public static void Write4ByteInteger(MemoryStream stream, int value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        public static int Read4ByteInteger(byte[] data, ref int index)
        {
            // Shifting the top byte left by 24 restores the sign bit, so every int round-trips
            // through Write4ByteInteger.
            int value = (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
            index += 4;
            return value;
        }

        public static void WriteBool(MemoryStream stream, bool value)
        {
            stream.WriteByte((byte)(value ? 1 : 0));
        }

        public static bool ReadBool(byte[] data, ref int index)
        {
            return data[index++] != 0;
        }

        /// <summary>
        /// Writes a length byte and then the UTF-8 bytes of the text, keeping at most maxBytes of them and no part of a character
        /// </summary>
        public static void WriteString(MemoryStream stream, string value, byte maxBytes)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            int length = Math.Min(bytes.Length, maxBytes);
            // Steps back over UTF-8 continuation bytes (10xxxxxx) so the cut lands on the start of
            // a character. For example, "é" is two bytes, and with maxBytes 1 the length drops to
            // 0.
            while (length < bytes.Length && (bytes[length] & 0xC0) == 0x80)
            {
                length--;
            }
            stream.WriteByte((byte)length);
            stream.Write(bytes, 0, length);
        }

        public static string ReadString(byte[] data, ref int index, byte maxBytes)
        {
            // The length byte alone decides how many bytes are taken.
            int length = data[index++];
            string value = Encoding.UTF8.GetString(data, index, length);
            index += length;
            return value;
        }

        /// <summary>
        /// Seven bytes: a 2-byte year, then one byte each for month, day, hour, minute and second.
        /// Milliseconds and Kind are not written.
        /// </summary>
        public static void WriteDateTime(MemoryStream stream, DateTime value)
        {
            Write2ByteInteger(stream, value.Year);
            stream.WriteByte((byte)value.Month);
            stream.WriteByte((byte)value.Day);
            stream.WriteByte((byte)value.Hour);
            stream.WriteByte((byte)value.Minute);
            stream.WriteByte((byte)value.Second);
        }

        public static DateTime ReadDateTime(byte[] data, ref int index)
        {
            int year = Read2ByteInteger(data, ref index);
            // The DateTime constructor throws if the bytes do not form a valid date. The result
            // has Kind Unspecified.
            DateTime value = new DateTime(year, data[index], data[index + 1], data[index + 2], data[index + 3], data[index + 4]);
            index += 5;
            return value;
        }

        /// <summary>
        /// Appends all of the source's bytes, from its start whatever its position, to the destination
        /// </summary>
        public static void CopyStream(MemoryStream source, MemoryStream destination)
        {
            // MemoryStream.WriteTo writes the whole buffer regardless of Position, so the source
            // need not be rewound after it was written.
            source.WriteTo(destination);
        }
    }
}
