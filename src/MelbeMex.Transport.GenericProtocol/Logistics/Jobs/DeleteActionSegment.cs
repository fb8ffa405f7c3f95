using System;
using System.Linq;
using System.Text;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// This is an implementation of a logistics message
    /// </summary>
    public class DeleteActionSegment : SegmentLayer
    {
        #region variables

        private int _allocationId;
        private int _dispatchId;
        private int _legId;
        private LegTypes _legType;
        private int _actionId;

        #endregion variables

        #region properties

        /// <summary>
        /// These have the same meaning as for a job control message
        /// </summary>
        public int AllocationId { get { return this._allocationId; } set { this._allocationId = value; } }
        public int DispatchId { get { return this._dispatchId; } set { this._dispatchId = value; } }

        public int LegId { get { return this._legId; } set { this._legId = value; } }
        public LegTypes LegType { get { return this._legType; } set { this._legType = value; } }

        /// <summary>
        /// this is the action id in the leg
        /// </summary>
        public int ActionId { get { return this._actionId; } set { this._actionId = value; } }

        #endregion properties

        #region constructors

        /// <summary>
        /// This is the base segment
        /// Create a default empty message to be sent. All zero Ids and required to be set before sending
        /// </summary>
        public DeleteActionSegment()
        {
            // set the base segment properties
            this.Version = LogisticsGlobals.ProtocolVersion;
            this.Type = LogisticsSegmentTypes.DeleteAction;
        }

        /// <summary>
        /// Construct from a segment layer. We'll check we can construct and then decode the fields
        /// </summary>
        /// <param name="segment"></param>
        public DeleteActionSegment(SegmentLayer segment)
        {
            // Only a segment already tagged as DeleteAction can be decoded as one.
            if (segment.Type != LogisticsSegmentTypes.DeleteAction)
                throw new Exception(String.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.DeleteAction, segment.Type));

            // otherwise initialize from the fields
            this.Version = segment.Version;
            this.Type = LogisticsSegmentTypes.DeleteAction;
            // DecodeData reads from Data, so Data must be set before the call below.
            this.Data = segment.Data;

            // decode the data
            DecodeData();
        }

        #endregion constructors
        #region overrides

        /// <summary>
        /// Overide to build our data
        /// </summary>
        /// <returns></returns>
        public override byte[] GetBytes()
        {
            // Fixed 17-byte body with no version or length header: three 4-byte ids, a 1-byte leg
            // type and a 4-byte action id. DecodeData must read in exactly this order.
            using (MemoryStream data = new MemoryStream())
            {
                BaseLayer.Write4ByteInteger(data, this._allocationId);
                BaseLayer.Write4ByteInteger(data, this._dispatchId);
                BaseLayer.Write4ByteInteger(data, this._legId);
                // The leg type travels as a single byte, so only values 0..255 survive.
                data.WriteByte((byte)this._legType);
                BaseLayer.Write4ByteInteger(data, this._actionId);

                // save the data to the segment and let the segment build the URL encoded byte packet
                this.Data = data.ToArray();

                data.Close();

                // Data must be assigned before base.GetBytes, which builds the packet from it.
                return base.GetBytes();
            }
        }

        /// <summary>
        /// Decode the segment
        /// </summary>
        /// <param name="payload">binary decoded segment</param>
        /// <returns>number of bytes read from the buffer</returns>
        public override int Decode(byte[] payload)
        {
            // call the base
            int read = base.Decode(payload);

            // decode our fields
            DecodeData();

            // The count of bytes consumed comes from the base segment only. DecodeData reads from
            // Data, not from payload.
            return read;
        }

        /// <summary>
        /// Decode the data
        /// </summary>
        private void DecodeData()
        {
            // decode the data if any
            int index = 0;
            // Data shorter than 17 bytes makes these reads throw.
            this._allocationId = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._dispatchId = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._legId = BaseLayer.Read4ByteInteger(this.Data, ref index);
            this._legType = (LegTypes)this.Data[index++];
            this._actionId = BaseLayer.Read4ByteInteger(this.Data, ref index);
        }

        #endregion overrides
    }
}
