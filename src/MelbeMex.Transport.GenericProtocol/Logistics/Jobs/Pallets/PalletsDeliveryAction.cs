/*
 * Tags a LegAction as PalletDelivery, adding no fields.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsDeliveryAction : LegAction
    {
        public PalletsDeliveryAction()
        {
            LegActionType = LegActionTypes.PalletDelivery;
        }
    }
}
