/*
 * Adds answered questions to a completed job action. The base action's fields and the answers are
 * framed together under one version and body length.
 */
using MelbeMex.Transport.GenericProtocol.Logistics.Lists;
using System.IO;

namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
	public class QuestionsCompletedJobAction : CompletedJobAction
	{
		private AnsweredQuestions _answeredQuestions;

		public AnsweredQuestions AnsweredQuestions
		{
			get { return _answeredQuestions; }
			set { _answeredQuestions = value; }
		}

		int _versionNumber = 1;

		public QuestionsCompletedJobAction()
		{
			_answeredQuestions = new AnsweredQuestions ();
		}

		/// <summary>
		/// The base constructor takes the type first and the id second, the reverse of this
		/// constructor's order.
		/// </summary>
		public QuestionsCompletedJobAction(int actionId, AnsweredQuestions answers, JobActionTypes jobActionType)
			: base(jobActionType,actionId)
		{
			_answeredQuestions = answers;
		}

		public override void Decode(byte[] data, ref int index)
		{
			int expectedBytes = 0;
			int startIndex = 0;

			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			expectedBytes = BaseLayer.ReadMoreFlag(data, ref index);
			startIndex = index;
 
			// The base action is decoded inside the framed body, matching Encode, which writes it
			// to the scratch stream first.
			base.Decode(data, ref index);

			_answeredQuestions.Decode (data, ref index);

			// Leftover body bytes are skipped so the enclosing index ends after this action.
			int bytesDecoded = index - startIndex;
			if (expectedBytes > bytesDecoded)
				index += expectedBytes - bytesDecoded;
		}

		public override void Encode(MemoryStream stream)
		{
			using (MemoryStream tmpStream = new MemoryStream())
			{
				base.Encode(tmpStream);

				_answeredQuestions.Encode (tmpStream);
			
				BaseLayer.WriteMoreFlag (stream, _versionNumber);
				BaseLayer.WriteMoreFlag (stream, (int)tmpStream.Length);
				BaseLayer.CopyStream (tmpStream, stream);
			}
		}
	}
}
