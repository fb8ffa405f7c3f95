/*
 * Carries a request for the detailed job history of one dispatch. The segment body is just the
 * 4-byte dispatch id, and SegmentLayer wraps and unwraps it.
 */
using System;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History
{
	public class RequestJobHistoryDetailedSegment : SegmentLayer
	{
		int _dispatchId;

		public int DispatchId
		{
			get { return _dispatchId; }
			set { _dispatchId = value; }
		}


		public RequestJobHistoryDetailedSegment()
		{
			Version = LogisticsGlobals.ProtocolVersion;
			Type = LogisticsSegmentTypes.RequestJobHistoryDetailed;
		}

		/// <summary>
		/// Builds from a generic segment already read off the wire. It throws if that segment's
		/// Type is not RequestJobHistoryDetailed, then parses the copied Data.
		/// </summary>
		public RequestJobHistoryDetailedSegment(SegmentLayer segment)
		{
			if (segment.Type != LogisticsSegmentTypes.RequestJobHistoryDetailed)
				throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.RequestJobHistoryDetailed, segment.Type));

			this.Version = segment.Version;
			this.Type = LogisticsSegmentTypes.RequestJobHistoryDetailed;
			this.Data = segment.Data;

			DecodeData();
		}

		public override byte[] GetBytes()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BaseLayer.Write4ByteInteger(stream, _dispatchId);
				
				// Data has to be set before base.GetBytes, which wraps it into the outgoing
				// segment.
				base.Data = stream.ToArray();
				stream.Close();
				return base.GetBytes ();
			}
		}

		public override int Decode(byte[] payload)
		{
			// base.Decode fills Data and returns the index past the segment; DecodeData then reads
			// Data from offset 0.
			int index = base.Decode (payload);

			DecodeData();

			return index;
		}

		private void DecodeData()
		{
			int index = 0;
			_dispatchId = BaseLayer.Read4ByteInteger(base.Data, ref index);
		}
	}
}
