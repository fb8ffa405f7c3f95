/*
 * Tags a LegAction as PalletPickup, adding no fields.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsPickupAction : LegAction
    {
        public PalletsPickupAction()
        {
            LegActionType = LegActionTypes.PalletPickup;
        }
    }
}
