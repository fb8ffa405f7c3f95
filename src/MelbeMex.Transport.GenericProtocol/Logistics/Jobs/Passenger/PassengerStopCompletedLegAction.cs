/*
 * Tags a CompletedAction as PassengerStop; its encoding is the inherited CompletedAction one.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Passenger
{
    public class PassengerStopCompletedLegAction : CompletedAction
    {
        public PassengerStopCompletedLegAction()
        {
            LegActionType = LegActionTypes.PassengerStop;
        }
    }
}
