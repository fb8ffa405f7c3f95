/*
 * Tags a CompletedAction as Recovery, the same tag that RecoveryLegAction uses.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Recovery
{
    public class RecoveryCompletedLegAction : CompletedAction
    {
        public RecoveryCompletedLegAction()
        {
            LegActionType = LegActionTypes.Recovery;
        }
    }
}
