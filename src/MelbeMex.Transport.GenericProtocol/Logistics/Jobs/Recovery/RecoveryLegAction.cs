/*
 * Tags a LegAction as Recovery, adding no fields of its own.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Recovery
{
    public class RecoveryLegAction : LegAction
    {
        public RecoveryLegAction()
        {
            LegActionType = LegActionTypes.Recovery;
        }
    }
}
