/*
 * Tags a LegAction as PalletQuestions, adding no fields.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Pallets
{
    public class PalletsQuestionAction : LegAction
    {
        public PalletsQuestionAction()
        {
            LegActionType = LegActionTypes.PalletQuestions;
        }
    }
}
