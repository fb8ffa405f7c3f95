/*
 * Tags a CompletedAction as TagLocation; its encoding is fully inherited.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public class TagLocationCompletedAction : CompletedAction
    {
        public TagLocationCompletedAction()
        {
            LegActionType = LegActionTypes.TagLocation;
        }
    }
}
