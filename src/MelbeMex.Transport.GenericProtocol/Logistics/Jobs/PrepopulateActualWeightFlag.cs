/*
 * Whether to prepopulate the actual weight: No is 0 and Yes is 1.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics.Jobs
{
    public enum PrepopulateActualWeightFlag
    {
        No,
        Yes
    }
}
