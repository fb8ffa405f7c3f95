/*
 * Reports a change in the status of one action on a job. The body holds the dispatch id and the
 * action id, then the action type and its new status as one byte each. GetBytes builds the body
 * and lets SegmentLayer wrap it. Decode and the copying constructor let SegmentLayer unwrap it and
 * parse Data from the start.
 */
using System;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
	public class JobActionStatusChangedSegment : SegmentLayer
	{
//		ID	Length	Contents
//		Job Dispatch Id	4	Integer
//		Action Id	4	Integer
//		Action Type	1
//		Action Status	1

		int _jobDispatchId;
		int _actionId;
		JobActionTypes _actionType;
		JobActionStatus _actionStatus;

		public int JobDispatchId
		{
			get { return _jobDispatchId; }
			set { _jobDispatchId = value; }
		}

		public int ActionId
		{
			get{ return _actionId; }
			set{ _actionId = value; }
		}

		public JobActionTypes ActionType
		{
			get{ return _actionType; }
			set{ _actionType = value; }
		}
	
		public JobActionStatus ActionStatus
		{
			get{ return _actionStatus; }
			set{ _actionStatus = value; }
		}

		public JobActionStatusChangedSegment()
		{
			Version = LogisticsGlobals.ProtocolVersion;
			Type = LogisticsSegmentTypes.JobActionStatusChanged;
		}

		/// <summary>
		/// Throws if the given segment is of another type, so a segment routed here by mistake is
		/// never parsed as this one.
		/// </summary>
		public JobActionStatusChangedSegment(SegmentLayer segment)
		{
			if (segment.Type != LogisticsSegmentTypes.JobActionStatusChanged)
				throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.JobActionStatusChanged, segment.Type));

			this.Version = segment.Version;
			this.Type = LogisticsSegmentTypes.JobActionStatusChanged;
			this.Data = segment.Data;

			DecodeData ();
		}
		
		public override byte[] GetBytes()
		{
			
			using (MemoryStream stream = new MemoryStream ())
			{
				BaseLayer.Write4ByteInteger (stream, _jobDispatchId);
				BaseLayer.Write4ByteInteger (stream, _actionId);
				// Both enums are cast to byte, so only their low byte is sent.
				stream.WriteByte ((byte)_actionType);
				stream.WriteByte ((byte)_actionStatus);
						
				base.Data = stream.ToArray ();
				stream.Close ();

				return base.GetBytes ();
			}
		}

		public override int Decode(byte[] payload)
		{
			int index = base.Decode(payload);

			DecodeData ();

			return index;
		}

		private void DecodeData()
		{
			int index = 0;
			byte[] data = base.Data;

			// The body has no version or length framing, so this read order has to match GetBytes
			// exactly.
			_jobDispatchId = BaseLayer.Read4ByteInteger (data, ref index);
			_actionId = BaseLayer.Read4ByteInteger (data, ref index);
			_actionType = (JobActionTypes) data[index++];
			_actionStatus = (JobActionStatus) data[index++];
		}
	}
}
