using System.IO;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using Xunit;

namespace MelbeMex.Transport.GenericProtocol.Tests
{
    /// <summary>
    /// The sender's and the receiver's sides of the wire, as a program joins them
    /// </summary>
    internal static class Wire
    {
        // a receiver decodes a plain segment layer from the bytes and looks at its type
        public static SegmentLayer Receive(SegmentLayer sent, int expectedType)
        {
            SegmentLayer received = new SegmentLayer();
            byte[] bytes = sent.GetBytes();
            // Decode returns the bytes it consumed. That must be all of them, so the sent bytes
            // hold exactly one segment.
            Assert.Equal(bytes.Length, received.Decode(bytes));
            // The receiver learns the segment kind only from this type. Typed segment constructors
            // refuse any other type.
            Assert.Equal(expectedType, received.Type);
            return received;
        }

        public static byte[] Bytes(IPacketEncode item)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                item.Encode(stream);
                return stream.ToArray();
            }
        }

        public static T RoundTrip<T>(IPacketEncode sent, T received) where T : IPacketEncode
        {
            // Decodes into the instance it is given, which may be preset. Fields that decoding
            // does not touch show up in the result.
            byte[] data = Bytes(sent);
            int index = 0;
            received.Decode(data, ref index);
            Assert.Equal(data.Length, index);
            return received;
        }

        public static void Same(ListId expected, ListId actual)
        {
            // Two list ids count as the same only when both the zone and the list tokens match.
            Assert.Equal(expected.ZoneToken, actual.ZoneToken);
            Assert.Equal(expected.ListToken, actual.ListToken);
        }
    }
}
