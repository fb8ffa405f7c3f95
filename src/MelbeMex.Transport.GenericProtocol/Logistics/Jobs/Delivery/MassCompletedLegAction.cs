/*
 * Tags a CompletedAction as Mass; encoding comes unchanged from CompletedAction.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery
{
    public class MassCompletedLegAction : CompletedAction
    {
        public MassCompletedLegAction()
        {
            LegActionType = LegActionTypes.Mass;
        }
    }
}
