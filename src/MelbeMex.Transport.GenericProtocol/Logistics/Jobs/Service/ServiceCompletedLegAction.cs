/*
 * Tags a CompletedAction as Service, the same tag that ServiceLegAction uses.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Service
{
    public class ServiceCompletedLegAction : CompletedAction
    {
        public ServiceCompletedLegAction()
        {
            LegActionType = LegActionTypes.Service;
        }
    }
}
