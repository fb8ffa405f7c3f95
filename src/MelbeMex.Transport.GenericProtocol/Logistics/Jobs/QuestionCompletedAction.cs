/*
 * Completed questions action, sharing the Questions tag with QuestionAction.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class QuestionCompletedAction : CompletedAction
    {
        public QuestionCompletedAction()
        {
            LegActionType = LegActionTypes.Questions;
        }
    }
}
