/*
 * Tags a LegAction as Questions, adding no fields.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class QuestionAction : LegAction
    {
        public QuestionAction()
        {
            LegActionType = LegActionTypes.Questions;
        }
    }
}
