/*
 * Reports that a driver finished an action on a job, with odometer and fuel totals, followed by
 * the action's own encoded data. The action type byte is written just before the action body. On
 * decode, CreateNewItem uses that byte to choose the matching ICompletedJobAction class, and that
 * object reads the rest. SegmentLayer wraps and unwraps the body around these steps.
 */
using System;
using System.IO;
using System.Text;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
	public class JobActionCompletedSegment : SegmentLayer
	{
//		ID	Length	Contents
//		Job Dispatch Id	4	Integer
//		Odometer	4	Integer
//		Total Diesel Fuel	4	Integer
//		Action Type	1

		int _jobDispatchId;
		ICompletedJobAction _completedAction;
		int _odometer;
		int _totalFuel;

		public int JobDispatchId
		{
			get { return _jobDispatchId; }
			set { _jobDispatchId = value; }
		}

		public ICompletedJobAction CompletedAction
		{
			get{ return _completedAction; }
			set{ _completedAction = value; }
		}
	
		public int Odometer
		{
			get{ return _odometer; }
			set{ _odometer = value; }
		}

		public int TotalFuel
		{
			get{ return _totalFuel; }
			set{ _totalFuel = value; }
		}

		public JobActionCompletedSegment()
		{
			Version = LogisticsGlobals.ProtocolVersion;
			Type = LogisticsSegmentTypes.JobActionComplete;
		}

		/// <summary>
		/// Throws unless the segment is a JobActionComplete. DecodeData then throws as well if Data
		/// holds an action type CreateNewItem does not handle.
		/// </summary>
		public JobActionCompletedSegment(SegmentLayer segment)
		{
			if (segment.Type != LogisticsSegmentTypes.JobActionComplete)
				throw new Exception(string.Format("Can only create a segment of type {0}, not {1}", LogisticsSegmentTypes.JobActionComplete, segment.Type));

			this.Version = segment.Version;
			this.Type = LogisticsSegmentTypes.JobActionComplete;
			this.Data = segment.Data;

			DecodeData ();
		}
		
		public override byte[] GetBytes()
		{
			
			using (MemoryStream stream = new MemoryStream ())
			{
				BaseLayer.Write4ByteInteger (stream, _jobDispatchId);
				BaseLayer.Write4ByteInteger (stream, _odometer);
				BaseLayer.Write4ByteInteger (stream, _totalFuel);
				// CompletedAction has to be set before GetBytes. Its type byte goes first so the
				// decoder can pick a class before it reads the action body.
				stream.WriteByte ((byte)_completedAction.JobActionType);

				_completedAction.Encode (stream);
						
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

			_jobDispatchId = BaseLayer.Read4ByteInteger (data, ref index);
			_odometer = BaseLayer.Read4ByteInteger (data, ref index);
			_totalFuel = BaseLayer.Read4ByteInteger (data, ref index);

			// The type byte read here decides which class decodes the remaining bytes.
			JobActionTypes jobActionType = (JobActionTypes) data[index++];
			_completedAction = CreateNewItem(jobActionType);
			_completedAction.Decode (data, ref index);
		}

		/// <summary>
		/// Maps an action type to an empty object that is ready to decode. Reject, Accept,
		/// DispatchedQuestion and Delay share the questions form, and RequestCancel uses the plain
		/// form; these five get the type stamped here. AdditionalInfo and EditDocketNumber return
		/// their own classes without setting the type here. Any other value throws, which stops
		/// decoding of the whole segment.
		/// </summary>
		private ICompletedJobAction CreateNewItem(JobActionTypes t)
		{
			switch(t)
			{
					case JobActionTypes.Reject:
					case JobActionTypes.Accept:
					case JobActionTypes.DispatchedQuestion:
					case JobActionTypes.Delay:
					{
						QuestionsCompletedJobAction action = new QuestionsCompletedJobAction ();
						action.JobActionType = t;
					
						return action;
					}
					
					case JobActionTypes.RequestCancel:
					{
						CompletedJobAction action = new CompletedJobAction();
						action.JobActionType = t;
						return action;
					}

					case JobActionTypes.AdditionalInfo:
						return new AdditionalInfoJobCompletedAction();

					case JobActionTypes.EditDocketNumber:
						return new EditDocketNumberJobCompletedAction();

					default:
						throw new Exception(string.Format("Unknown Leg Action Type {0}", t));
			}
		}
	}
}
