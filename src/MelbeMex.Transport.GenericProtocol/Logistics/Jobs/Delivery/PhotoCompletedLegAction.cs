/*
 * Tags a CompletedAction as Photo, adding no fields to the inherited encoding.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs.Delivery
{
    public class PhotoCompletedLegAction : CompletedAction
    {
        public PhotoCompletedLegAction()
        {
            LegActionType = LegActionTypes.Photo;
        }
    }
}
