/*
 * Converts one job history record to and from bytes: dispatch id, two summary lines, job type and
 * status. Encode writes a version flag, then the body length, then the body. Decode reads the same
 * framing from a shared buffer and index, so several records can be read back to back.
 */
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.History
{
	public class JobHistory : IPacketEncode
	{
		int _dispatchId;

		public int DispatchId
		{
			get { return _dispatchId; }
			set { _dispatchId = value; }
		}
		string _summaryLine1;

		public string SummaryLine1
		{
			get { return _summaryLine1; }
			set { _summaryLine1 = value; }
		}
		string _summaryLine2;

		public string SummaryLine2
		{
			get { return _summaryLine2; }
			set { _summaryLine2 = value; }
		}
		JobStatus _status;
		JobTypes _jobType;

		public JobTypes JobType
		{
			get { return _jobType; }
			set { _jobType = value; }
		}

		public JobStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		/// <summary>
		/// This version is the first flag Encode writes ahead of every body.
		/// </summary>
		int _versionNumber = 1;

		/// <summary>
		/// The defaults are -1 for an unset dispatch id and empty rather than null summary lines.
		/// </summary>
		public JobHistory()
		{
			_dispatchId = -1;
			_summaryLine1 = string.Empty;
			_summaryLine2 = string.Empty;
		}

		public void Decode(byte[] data, ref int index)
		{
			int expectedBytes = 0;
			int startIndex = 0;

			// The first flag is the version written by Encode and the second is the body length;
			// startIndex marks where the body begins.
			BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;

			_dispatchId = BaseLayer.Read4ByteInteger(data, ref index);
			_summaryLine1 = BaseLayer.ReadString(data, ref index, 18);
			_summaryLine2 = BaseLayer.ReadString(data, ref index, 18);

			_jobType = (JobTypes) data[index++];
			_status = (JobStatus) data[index++];
	
			// Skip any body bytes left unread so the caller's index lands on the next record. If
			// the length said 50 and 42 bytes were read, index moves on 8. A body shorter than
			// what was read leaves index where reading stopped.
			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public void Encode(MemoryStream stream)
		{
			// The body goes to a scratch stream first because its length has to be written before
			// it.
			using (MemoryStream tmpStream = new MemoryStream())
			{
				BaseLayer.Write4ByteInteger(tmpStream, _dispatchId);
				BaseLayer.WriteString(tmpStream, _summaryLine1, 18);
				BaseLayer.WriteString(tmpStream, _summaryLine2, 18);

				// Each enum is cast to a single byte, so only its low byte goes on the wire.
				tmpStream.WriteByte((byte) _jobType);
				tmpStream.WriteByte((byte) _status);

				BaseLayer.WriteMoreFlag(stream, _versionNumber);
				BaseLayer.WriteMoreFlag(stream, (int)tmpStream.Length);
				BaseLayer.CopyStream(tmpStream, stream);
			}
		}
	}
}
