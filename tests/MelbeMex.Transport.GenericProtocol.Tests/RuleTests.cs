/*
 * Tests pin down the byte format of the generic protocol and how its jobs, actions and segments
 * read older, newer and wrong input. Small helpers build byte arrays by hand: Written collects
 * what a delegate writes to a stream, Layer wraps fields in a version-and-length header, and
 * Decoded checks that a decode uses every byte. The BaseLayer tests fix the primitive encodings,
 * and the later tests build version 1 layers field by field to check which values decoding resets.
 * Wire, in the second file, joins encoding to decoding for round trips and segment receipt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelbeMex.Transport.GenericProtocol.Logistics;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bin;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Container;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History;
using MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Trailer;
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using Xunit;

namespace MelbeMex.Transport.GenericProtocol.Tests
{
    /// <summary>
    /// The rules the jobs rest on
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Runs the delegate on a fresh MemoryStream and returns every byte it wrote, so each test
        /// can build its input from the same primitives the production code uses.
        /// </summary>
        static byte[] Written(Action<MemoryStream> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                write(stream);
                return stream.ToArray();
            }
        }

        // a layer as the given version wrote it: version, length, then its fields
        static byte[] Layer(int version, Action<MemoryStream> writeFields)
        {
            // The fields are written first because the header needs their byte count before they
            // are copied after it.
            byte[] fields = Written(writeFields);
            return Written(delegate (MemoryStream stream)
            {
                BaseLayer.WriteMoreFlag(stream, version);
                BaseLayer.WriteMoreFlag(stream, fields.Length);
                stream.Write(fields, 0, fields.Length);
            });
        }

        /// <summary>
        /// Fails the test unless decoding stops exactly at the end of the data, so a reader that
        /// skips or overruns a field is caught even when the field values look right.
        /// </summary>
        static T Decoded<T>(byte[] data, T item) where T : IPacketEncode
        {
            int index = 0;
            item.Decode(data, ref index);
            Assert.Equal(data.Length, index);
            return item;
        }

        /// <summary>
        /// Each byte holds seven bits with the high bit set on every byte but the last, for example
        /// 300 = 2 × 128 + 44 gives 0x82 then 0x2C, and 16384 = 1 × 128² gives 0x81, 0x80, 0x00.
        /// </summary>
        [Theory]
        [InlineData(127, new byte[] { 0x7F })]
        [InlineData(300, new byte[] { 0x82, 0x2C })]
        [InlineData(16384, new byte[] { 0x81, 0x80, 0x00 })]
        public void BaseLayer_MoreFlag_SevenBitGroupsMostSignificantFirst(int value, byte[] expected)
        {
            Assert.Equal(expected, Written(delegate (MemoryStream s) { BaseLayer.WriteMoreFlag(s, value); }));
            int index = 0;
            Assert.Equal(value, BaseLayer.ReadMoreFlag(expected, ref index));
            // Reading must consume exactly the bytes written, as the length prefixes in later
            // tests depend on it.
            Assert.Equal(expected.Length, index);
        }

        [Fact]
        public void BaseLayer_IntegersAreHighByteFirst_FourByteSigned_TwoByteUnsigned()
        {
            byte[] data = Written(delegate (MemoryStream s) { BaseLayer.Write4ByteInteger(s, -2); BaseLayer.Write2ByteInteger(s, 0xABCD); });

            // Minus two appears as its four-byte two's complement, FF FF FF FE, and 0xABCD takes
            // two bytes with the high byte first.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE, 0xAB, 0xCD }, data);
            int index = 0;
            Assert.Equal(-2, BaseLayer.Read4ByteInteger(data, ref index));
            Assert.Equal(0xABCD, BaseLayer.Read2ByteInteger(data, ref index));
        }

        [Fact]
        public void BaseLayer_StringIsCutAtItsMaxBytes()
        {
            byte[] data = Written(delegate (MemoryStream s) { BaseLayer.WriteString(s, "Warehouse 12", 9); BaseLayer.WriteString(s, "Zürich", 2); BaseLayer.WriteBool(s, true); });

            int index = 0;
            Assert.Equal("Warehouse", BaseLayer.ReadString(data, ref index, 9));
            // never a part of a character: the first two bytes would split the ü
            Assert.Equal("Z", BaseLayer.ReadString(data, ref index, 2));
            Assert.True(BaseLayer.ReadBool(data, ref index));
            // Both cut strings and the bool are read back in order with no bytes left over, so a
            // cut string takes up only the bytes it actually wrote.
            Assert.Equal(data.Length, index);
        }

        [Fact]
        public void BaseLayer_DateTimeTravelsToTheSecond()
        {
            byte[] data = Written(delegate (MemoryStream s) { BaseLayer.WriteDateTime(s, new DateTime(2026, 12, 10, 23, 59, 58, 750)); });

            int index = 0;
            // The 750 milliseconds are dropped, not rounded up, so the value read back is the same
            // second.
            Assert.Equal(new DateTime(2026, 12, 10, 23, 59, 58), BaseLayer.ReadDateTime(data, ref index));
            // A date and time always takes seven bytes on the wire.
            Assert.Equal(7, index);
        }

        [Fact]
        public void BaseLayer_CopyStreamCopiesFromTheStartWhateverThePosition()
        {
            MemoryStream source = new MemoryStream();
            source.Write(new byte[] { 1, 2, 3 }, 0, 3);
            MemoryStream destination = new MemoryStream();
            destination.WriteByte(9);

            // The source's position is at its end after the write, yet all three bytes arrive, and
            // they are appended after the 9 already in the destination.
            BaseLayer.CopyStream(source, destination);

            Assert.Equal(new byte[] { 9, 1, 2, 3 }, destination.ToArray());
        }

        /// <summary>
        /// One instance of each layered type, with some fields set away from their defaults so the
        /// re-encoded bytes show the values survived.
        /// </summary>
        public static IEnumerable<object[]> Layers()
        {
            yield return new object[] { new DeliveryJob { AutoComplete = true, RejectQuestionsId = new ListId(1, 8) } };
            yield return new object[] { new BinPickupAction { Material = "Glass", MaterialDescription = "Clear" } };
            yield return new object[] { new AlertLegAction { TimeLimit = 600, Repeat = true } };
            yield return new object[] { new JobHistory { DispatchId = 501, SummaryLine1 = "Bin run" } };
            yield return new object[] { new CompletedAction { LegActionType = LegActionTypes.Mass, Distance = 12 } };
        }

        [Theory]
        [MemberData(nameof(Layers))]
        public void VersionLayer_ExtraBytesOfANewerVersionAreSkipped(IPacketEncode item)
        {
            // The encoding starts with the version and length headers, which are read off so the
            // body can be copied under a changed header.
            byte[] encoded = Wire.Bytes(item);
            int index = 0;
            int version = BaseLayer.ReadMoreFlag(encoded, ref index);
            int length = BaseLayer.ReadMoreFlag(encoded, ref index);
            byte[] newer = Written(delegate (MemoryStream s)
            {
                BaseLayer.WriteMoreFlag(s, version + 1);
                // The header claims three more bytes than the body holds, for example 40 becomes
                // 43, and those three 0xEE bytes stand in for fields a later version would add.
                BaseLayer.WriteMoreFlag(s, length + 3);
                s.Write(encoded, index, length);
                s.Write(new byte[] { 0xEE, 0xEE, 0xEE }, 0, 3);
                BaseLayer.Write4ByteInteger(s, 12345);
            });

            // Each type in Layers needs a public parameterless constructor for this to work.
            IPacketEncode received = (IPacketEncode)Activator.CreateInstance(item.GetType());
            int read = 0;
            received.Decode(newer, ref read);

            // The trailing integer can only be read if decoding jumped over the three unknown
            // bytes using the header's length.
            Assert.Equal(12345, BaseLayer.Read4ByteInteger(newer, ref read));
            // Re-encoding matches the original bytes, so the unknown bytes are not kept and the
            // decoder writes its own version number.
            Assert.Equal(encoded, Wire.Bytes(received));
        }

        [Fact]
        public void VersionLayer_DeliveryJobVersion1ReadsTheDefaults()
        {
            byte[] v1 = Layer(1, delegate (MemoryStream s)
            {
                // Version 1 of a delivery job has a job layer, one bool and five list ids, with
                // list tokens 0 to 4 here.
                new Job { JobType = JobTypes.Delivery }.Encode(s);
                BaseLayer.WriteBool(s, true);
                for (int i = 0; i < 5; i++)
                {
                    new ListId(1, i).Encode(s);
                }
            });
            // These flags start away from their defaults so the asserts prove decoding resets
            // them, not that they were never set.
            DeliveryJob job = new DeliveryJob { DriverCanCreateLegs = true, DriverCanCreateActions = true, TotalWeightRequired = true, MassDecRequired = MassDeclarationRequired.Yes };

            Decoded(v1, job);

            Assert.True(job.AutoComplete);
            // Token 4 is the fifth id written, so the last version 1 list id becomes
            // DeliveryQuestionsId.
            Assert.Equal(4, job.DeliveryQuestionsId.ListToken);
            // Ids missing from version 1 come out as zone -1 and list -1.
            Wire.Same(new ListId(-1, -1), job.DelayQuestionsId);
            Wire.Same(new ListId(-1, -1), job.RejectQuestionsId);
            Assert.Equal(MassDeclarationRequired.No, job.MassDecRequired);
            Assert.False(job.DriverCanCreateLegs || job.DriverCanCreateActions || job.TotalWeightRequired);
        }

        [Fact]
        public void VersionLayer_BinJobVersion1ReadsTheDefaults()
        {
            byte[] v1 = Layer(1, delegate (MemoryStream s)
            {
                new Job { JobType = JobTypes.Bin }.Encode(s);
                // Version 1 bin fields in order: a prepopulate flag, a tolerance integer, a bool,
                // a list id, a transfer station id and a second list id.
                s.WriteByte((byte)PrepopulateActualWeightFlag.Yes);
                BaseLayer.Write4ByteInteger(s, 250);
                BaseLayer.WriteBool(s, true);
                new ListId(1, 50).Encode(s);
                BaseLayer.Write4ByteInteger(s, 3);
                new ListId(1, 51).Encode(s);
            });
            BinJob job = new BinJob { MaxHours = 8, FutileListId = new ListId(1, 52), MissedListId = new ListId(1, 53), MiscellaneousListId = new ListId(1, 54) };

            Decoded(v1, job);

            // The integer 250 reads as 2.5, so the tolerance travels as hundredths.
            Assert.Equal(2.5f, job.WeighbridgeTolerance);
            Assert.Equal(3, job.PreferredTransferStationId);
            Wire.Same(new ListId(1, 51), job.TagLocationListId);
            // MaxHours, missing from version 1, becomes float.MaxValue instead of keeping the 8 it
            // had, and the three later list ids fall back to a default ListId.
            Assert.Equal(float.MaxValue, job.MaxHours);
            Wire.Same(new ListId(), job.FutileListId);
            Wire.Same(new ListId(), job.MissedListId);
            Wire.Same(new ListId(), job.MiscellaneousListId);
        }

        [Fact]
        public void VersionLayer_AlertLegActionVersion1ReadsNoRepeat()
        {
            byte[] v1 = Layer(1, delegate (MemoryStream s)
            {
                new LegAction { LegActionType = LegActionTypes.Alert }.Encode(s);
                // After the leg action layer come two status bytes, of which the second becomes
                // StopStatus, then the time limit.
                s.WriteByte((byte)LegStatus.Started);
                s.WriteByte((byte)LegStatus.Complete);
                BaseLayer.Write4ByteInteger(s, 300);
            });
            AlertLegAction alert = new AlertLegAction { Repeat = true };

            Decoded(v1, alert);

            Assert.Equal(LegStatus.Complete, alert.StopStatus);
            Assert.Equal(300, alert.TimeLimit);
            Assert.False(alert.Repeat);
        }

        [Fact]
        public void VersionLayer_LegActionVersion1HasNoCustomData()
        {
            byte[] v1 = Layer(1, delegate (MemoryStream s)
            {
                // Version 1 of a leg action has no inner layer: a type byte, three integers, two
                // strings of at most 18 bytes, a status byte and a reference string.
                s.WriteByte((byte)LegActionTypes.Photo);
                BaseLayer.Write4ByteInteger(s, 7);
                BaseLayer.Write4ByteInteger(s, 70);
                BaseLayer.Write4ByteInteger(s, 2);
                BaseLayer.WriteString(s, "Depot", 18);
                BaseLayer.WriteString(s, "Dock 4", 18);
                s.WriteByte((byte)LegActionStatus.Complete);
                BaseLayer.WriteString(s, "PO-55", 18);
            });
            LegAction action = new LegAction();
            action.CustomData["door"] = "B";

            Decoded(v1, action);

            Assert.Equal(LegActionTypes.Photo, action.LegActionType);
            // LegActionId comes from the second integer written.
            Assert.Equal(70, action.LegActionId);
            Assert.Equal(LegActionStatus.Complete, action.Status);
            Assert.Equal("PO-55", action.ExternalReference);
            // A version 1 leg action carries no custom data, so entries set before decoding are
            // cleared.
            Assert.Empty(action.CustomData);
        }

        [Theory]
        [InlineData(LegActionStatus.NotStarted, false)]
        [InlineData(LegActionStatus.Complete, true)]
        [InlineData(LegActionStatus.CompleteWithChanges, true)]
        public void UpdateLegAction_CarriesTheCompletedActionOnlyWhenComplete(LegActionStatus status, bool carried)
        {
            UpdateLegActionSegment sent = new UpdateLegActionSegment
            {
                DispatchId = 501, LegAction = new BinPickupAction { Status = status }, CompletedLegAction = new BinPickupCompletedAction { Comments = "Done" }, Odometer = 152000, TotalFuel = 420
            };

            // The segment is encoded and read back as a plain segment layer of the expected type
            // before the typed segment is built from it.
            UpdateLegActionSegment received = new UpdateLegActionSegment(Wire.Receive(sent, LogisticsSegmentTypes.UpdateLegAction));

            // A completed action is sent only for Complete and CompleteWithChanges, while odometer
            // and fuel arrive either way, so the reader must not expect the completed action's
            // bytes before them for other statuses.
            Assert.Equal(carried, received.CompletedLegAction != null);
            Assert.Equal(152000, received.Odometer);
            Assert.Equal(420, received.TotalFuel);
        }

        public static IEnumerable<object[]> SegmentConstructors()
        {
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new JobStatusChangedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new JobActionStatusChangedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new JobActionCompletedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new JobLegActionCompletedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new LegStatusChangedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new UpdateLegActionSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new SendCreatedLegActionIdSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new DeleteActionSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new JobEndTransactionSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new RequestJobHistoryDetailedSegment(s); }) };
            yield return new object[] { new Func<SegmentLayer, SegmentLayer>(delegate (SegmentLayer s) { return new SendJobHistorySegment(s); }) };
        }

        [Theory]
        [MemberData(nameof(SegmentConstructors))]
        public void Errors_ASegmentOfAnotherTypeIsRefused(Func<SegmentLayer, SegmentLayer> construct)
        {
            // Type 99 is not one of the checked types, and the 64 zero bytes give the constructor
            // data to read.
            SegmentLayer other = new SegmentLayer { Type = 99, Version = 1, Data = new byte[64] };

            Exception refused = Assert.ThrowsAny<Exception>(delegate { construct(other); });

            Assert.StartsWith("Can only create a segment of type", refused.Message);
            // The message must end with the segment's actual type, here 99.
            Assert.EndsWith("not 99", refused.Message);
        }

        [Fact]
        public void Errors_UnknownActionTypesAreRefused()
        {
            // The unknown action type 200 sits after 16 zero bytes in leg action completion data
            // and after 12 in job action completion data, followed by zero padding.
            byte[] legData = Written(delegate (MemoryStream s) { s.Write(new byte[16], 0, 16); s.WriteByte(200); s.Write(new byte[64], 0, 64); });
            byte[] jobData = Written(delegate (MemoryStream s) { s.Write(new byte[12], 0, 12); s.WriteByte(200); s.Write(new byte[64], 0, 64); });

            Exception legRefused = Assert.ThrowsAny<Exception>(delegate { new JobLegActionCompletedSegment(new SegmentLayer { Type = LogisticsSegmentTypes.JobLegActionComplete, Data = legData }); });
            Exception jobRefused = Assert.ThrowsAny<Exception>(delegate { new JobActionCompletedSegment(new SegmentLayer { Type = LogisticsSegmentTypes.JobActionComplete, Data = jobData }); });

            // Both refusals name the unknown type number.
            Assert.Contains("Type 200", legRefused.Message);
            Assert.Contains("Type 200", jobRefused.Message);
        }

        [Fact]
        public void StatusEvents_FireOnceOnAChangeAndNotForTheSameStatus()
        {
            LegAction legAction = new LegAction();
            JobAction jobAction = new JobAction();
            int raised = 0;
            legAction.OnLegActionStatusChanged += delegate (ILegAction action) { raised++; };
            jobAction.OnJobActionStatusChanged += delegate (IJobAction action) { raised++; };

            // A new action counts as NotStarted already, since setting that status raises nothing.
            legAction.Status = LegActionStatus.NotStarted;
            jobAction.Status = JobActionStatus.NotStarted;
            Assert.Equal(0, raised);

            legAction.Status = LegActionStatus.Complete;
            legAction.Status = LegActionStatus.Complete;
            jobAction.Status = JobActionStatus.Complete;
            jobAction.Status = JobActionStatus.Complete;
            // Setting Complete twice raises once for each action, two in all.
            Assert.Equal(2, raised);
        }

        [Fact]
        public void AutoComplete_SetsCompleteJobWhenAllLegsAreComplete_AfterDecodingToo()
        {
            DeliveryJob delivery = new DeliveryJob { AutoComplete = true };
            TrailerJob trailer = new TrailerJob { AutoComplete = true };
            // Setting AutoComplete also sets CompleteJobWhenAllLegsAreComplete.
            Assert.True(delivery.CompleteJobWhenAllLegsAreComplete);
            Assert.True(trailer.CompleteJobWhenAllLegsAreComplete);

            // the job layer below now says false: the AutoComplete that follows it decides
            delivery.CompleteJobWhenAllLegsAreComplete = false;
            trailer.CompleteJobWhenAllLegsAreComplete = false;

            // Encoding writes AutoComplete after the job layer's false, and decoding it sets the
            // flag again, so the round trip reads true.
            Assert.True(Wire.RoundTrip(delivery, new DeliveryJob()).CompleteJobWhenAllLegsAreComplete);
            Assert.True(Wire.RoundTrip(trailer, new TrailerJob()).CompleteJobWhenAllLegsAreComplete);
        }
    }
}
