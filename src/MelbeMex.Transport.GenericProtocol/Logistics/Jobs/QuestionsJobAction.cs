/*
 * Adds a question list id to a job action and writes both inside one versioned, length-framed
 * body.
 */
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
	public class QuestionsJobAction : JobAction
	{
		private ListId _questionListId;

		public ListId QuestionListId
		{
			get { return _questionListId; }
			set { _questionListId = value; }
		}

		int _versionNumber = 1;
		public QuestionsJobAction() : base()
		{
			_questionListId = new ListId ();
		}
		
		/// <summary>
		/// This constructor also runs the parameterless base constructor before it sets the type.
		/// </summary>
		public QuestionsJobAction (JobActionTypes jobActionType)
		{
			_questionListId = new ListId ();
			this.JobActionType = jobActionType;
		}

		public override void Decode(byte[] data, ref int index)
		{
			int expectedBytes = 0;
			int startIndex = 0;

			// Only the second flag, the body length, is kept, for the skip below.
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;
 
			// Base fields come before the question list id, the same order in which Encode writes
			// them.
			base.Decode(data, ref index);
			_questionListId.Decode (data, ref index);

			// Unread body bytes are skipped so the next item starts where this body ends.
			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public override void Encode(MemoryStream stream)
		{
			using (MemoryStream tmpStream = new MemoryStream())
			{
				base.Encode(tmpStream);
				_questionListId.Encode (tmpStream);
			
				BaseLayer.WriteMoreFlag (stream, _versionNumber);
				BaseLayer.WriteMoreFlag (stream, (int)tmpStream.Length);
				BaseLayer.CopyStream (tmpStream, stream);
			}
		}
	}
}
