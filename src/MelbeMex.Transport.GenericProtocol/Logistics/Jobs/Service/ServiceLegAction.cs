/*
 * Tags a LegAction as Service, adding no fields of its own.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Service
{
    public class ServiceLegAction : LegAction
    {
        public ServiceLegAction()
        {
            LegActionType = LegActionTypes.Service;
        }
    }
}
