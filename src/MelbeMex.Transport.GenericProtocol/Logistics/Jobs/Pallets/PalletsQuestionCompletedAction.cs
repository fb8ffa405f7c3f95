/*
 * Completed pallet questions, tagged PalletQuestions just as PalletsQuestionAction is.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsQuestionCompletedAction : CompletedAction
    {
        public PalletsQuestionCompletedAction()
        {
            LegActionType = LegActionTypes.PalletQuestions;
        }
    }
}
