/*
 * Tags a LegAction as Container; it adds no fields of its own.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Container
{
    public class ContainerLegAction : LegAction
    {
        public ContainerLegAction()
        {
            LegActionType = LegActionTypes.Container;
        }
    }
}
