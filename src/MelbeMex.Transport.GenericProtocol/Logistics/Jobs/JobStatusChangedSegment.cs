/*
 * Reports a job's new status. The body is the 4-byte dispatch id followed by the status as one
 * byte, and SegmentLayer wraps and unwraps it.
 */
using System;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
	public class JobStatusChangedSegment : SegmentLayer
	{
		int _jobDispatchId;
		JobStatus _jobStatus;

		public int JobDispatchId
		{
			get { return _jobDispatchId; }
			set { _jobDispatchId = value; }
		}

		public JobStatus Status
		{
			get{ return _jobStatus; }
			set{ _jobStatus = value; }
		}

		public JobStatusChangedSegment()
		{
			Version = LogisticsGlobals.ProtocolVersion;
			Type = LogisticsSegmentTypes.JobStatusChanged;
		}

		/// <summary>
		/// Throws on any other segment type, then parses the copied Data straight away.
		/// </summary>
		public JobStatusChangedSegment(SegmentLayer segment)
		{
			if (segment.Type != LogisticsSegmentTypes.JobStatusChanged)
				throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.JobStatusChanged, segment.Type));

			this.Version = segment.Version;
			this.Type = LogisticsSegmentTypes.JobStatusChanged;
			this.Data = segment.Data;

			DecodeData ();
		}
		
		public override byte[] GetBytes()
		{
			
			using (MemoryStream stream = new MemoryStream ())
			{
				BaseLayer.Write4ByteInteger (stream, _jobDispatchId);
				// Status is sent as a single byte, and DecodeData reads it back right after the
				// dispatch id.
				stream.WriteByte ((byte)_jobStatus);
						
				base.Data = stream.ToArray ();
				stream.Close ();

				return base.GetBytes ();
			}
		}

		public override int Decode(byte[] payload)
		{
			// base.Decode has to run first because DecodeData works on the Data it sets.
			int index = base.Decode(payload);

			DecodeData ();

			return index;
		}

		private void DecodeData()
		{
			int index = 0;
			byte[] data = base.Data;

			_jobDispatchId = BaseLayer.Read4ByteInteger (data, ref index);
			_jobStatus = (JobStatus) data[index++];			
		}
	}
}
