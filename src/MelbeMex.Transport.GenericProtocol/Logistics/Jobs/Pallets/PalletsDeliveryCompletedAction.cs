/*
 * Completed pallet delivery. It shares the PalletDelivery tag with PalletsDeliveryAction, so the
 * tag alone does not separate the two.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsDeliveryCompletedAction : CompletedAction
    {
        public PalletsDeliveryCompletedAction()
        {
            LegActionType = LegActionTypes.PalletDelivery;
        }
    }
}
