/*
 * Tags a CompletedJobAction as EditDocketNumber; it adds no members of its own.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class EditDocketNumberJobCompletedAction : CompletedJobAction
    {
        public EditDocketNumberJobCompletedAction()
        {
            JobActionType = JobActionTypes.EditDocketNumber;
        }
    }
}
