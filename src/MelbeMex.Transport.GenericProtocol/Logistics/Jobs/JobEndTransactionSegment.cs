using System;
using System.Linq;
using System.Text;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    /// <summary>
    /// This is an implementation of a logistics message
    /// </summary>
    public class JobEndTransactionSegment : SegmentLayer
    {

        #region variables

        /// <summary>
        /// This is the only field, so Data is exactly 4 bytes.
        /// </summary>
        private int _dispatchedId;

        #endregion variables

        #region properties

        /// <summary>
        /// These have the same meaning as for a job control message
        /// </summary>
        public int DispatchId { get { return this._dispatchedId; } set { this._dispatchedId = value; } }

        #endregion properties
        #region constructors

        /// <summary>
        /// This is the base segment
        /// Create a default empty message to be sent. All zero Ids and required to be set before sending
        /// </summary>
        public JobEndTransactionSegment()
        {
            // set the base segment properties
            this.Version = LogisticsGlobals.ProtocolVersion;
            this.Type = LogisticsSegmentTypes.JobEndTransaction;
        }

        /// <summary>
        /// Construct from a segment layer. We'll check we can construct and then decode the fields
        /// </summary>
        /// <param name="segment"></param>
        public JobEndTransactionSegment(SegmentLayer segment)
        {
            // The type is checked before decoding, so a payload of another segment type is never
            // read as a dispatch id.
            if (segment.Type != LogisticsSegmentTypes.JobEndTransaction)
                throw new Exception(String.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.JobEndTransaction, segment.Type));

            // otherwise initialize from the fields
            this.Version = segment.Version;
            this.Type = LogisticsSegmentTypes.JobEndTransaction;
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
            using (MemoryStream data = new MemoryStream())
            {
                BaseLayer.Write4ByteInteger(data, this._dispatchedId);

                // save the data to the segment and let the segment build the URL encoded byte packet
                this.Data = data.ToArray();

                data.Close();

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

            // This is the base decode's count for the whole segment. It is not the 4 bytes read
            // from Data.
            return read;
        }

        /// <summary>
        /// Decode the data
        /// </summary>
        private void DecodeData()
        {
            // decode the data if any
            int index = 0;
            // Only the first 4 bytes are read. Any further bytes in Data are ignored. Data shorter
            // than 4 bytes cannot supply the id.
            this._dispatchedId = BaseLayer.Read4ByteInteger(this.Data, ref index);
        }

        #endregion overrides
    }
}
