/*
 * Tags a CompletedAction as Ticket; all of its encoding is inherited.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Bus
{
    public class TicketCompletedLegAction : CompletedAction
    {
        public TicketCompletedLegAction()
        {
            LegActionType = LegActionTypes.Ticket;
        }
    }
}
