/*
 * Completed pallet pickup, tagged PalletPickup just as PalletsPickupAction is.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsPickupCompletedAction : CompletedAction
    {
        public PalletsPickupCompletedAction()
        {
            LegActionType = LegActionTypes.PalletPickup;
        }
    }
}
