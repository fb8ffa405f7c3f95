/*
 * Carries a driver's job history for a time range: driver id, start and end times, a 2-byte record
 * count, and that many JobHistory records. Each record sits in its own versioned, length-framed
 * block. GetBytes builds this body and hands it to SegmentLayer to wrap. Decode and the copying
 * constructor let SegmentLayer unwrap it, then parse the records in order from one shared index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History
{
	public class SendJobHistorySegment : SegmentLayer
	{
		int _driverId;
		DateTime _startTime;
		DateTime _endTime;
		List<JobHistory> _jobHistory;

		public int DriverId
		{
			get { return _driverId; }
			set { _driverId = value; }
		}

		public DateTime StartTime
		{
			get { return _startTime; }
			set { _startTime = value; }
		}

		public DateTime EndTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}

		public List<JobHistory> JobHistory
		{
			get{ return _jobHistory; }
			set{ _jobHistory = value; }
		} 

		public SendJobHistorySegment()
		{
			Version = LogisticsGlobals.ProtocolVersion;
			Type = LogisticsSegmentTypes.SendJobHistory;

			_jobHistory = new List<JobHistory>();
		}

		public SendJobHistorySegment(SegmentLayer segment)
		{
			if (segment.Type != LogisticsSegmentTypes.SendJobHistory)
				throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.SendJobHistory, segment.Type));

			this.Version = segment.Version;
			this.Type = LogisticsSegmentTypes.SendJobHistory;
			this.Data = segment.Data;

			// The list has to exist before DecodeData runs, because DecodeData clears it and adds
			// to it.
			_jobHistory = new List<JobHistory>();

			DecodeData ();
		}

		public override byte[] GetBytes()
		{	
			using (MemoryStream stream = new MemoryStream())
			{
				BaseLayer.Write4ByteInteger(stream, _driverId);
				BaseLayer.WriteDateTime(stream, _startTime);
				BaseLayer.WriteDateTime(stream, _endTime);
				// The count tells the decoder how many records follow; each record's Encode
				// appends its own version and length framing.
				BaseLayer.Write2ByteInteger(stream, _jobHistory.Count);
				foreach(JobHistory history in _jobHistory)
				{
					history.Encode(stream);
				}

				base.Data = stream.ToArray();
				stream.Close();
				return base.GetBytes();
			}
		}

		public override int Decode(byte[] payload)
		{
			int index = base.Decode(payload);

			DecodeData();

			return index;
		}

		private void DecodeData()
		{
			int index = 0;
			byte[] data = base.Data;
			_driverId = BaseLayer.Read4ByteInteger(data, ref index);
			_startTime = BaseLayer.ReadDateTime(data, ref index);
			_endTime = BaseLayer.ReadDateTime(data, ref index);
			int jobCount = BaseLayer.Read2ByteInteger(data, ref index);
			// Clearing first stops a second decode from appending to the records of an earlier
			// one.
			_jobHistory.Clear();
			for(int i = 0; i < jobCount; i++)
			{
				JobHistory history = new JobHistory();
				// Each record moves the shared index past its whole framed block, including bytes
				// it did not read, so the next record starts in the right place.
				history.Decode(data, ref index);
				_jobHistory.Add(history);
			}
		}
	}
}
