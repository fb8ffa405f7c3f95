/*
 * Numbers the logistics message kinds. Sender and receiver must agree on these values, because
 * Program's Print picks the segment class from them.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics
{
    /// <summary>
    /// The segment types of the logistics messages, carried in SegmentLayer.Type
    /// </summary>
    public static class LogisticsSegmentTypes
    {
        /// <summary>
        /// Because these are const, they can serve as switch case labels, as Print uses them.
        /// </summary>
        public const int JobStatusChanged = 1;
        public const int JobActionStatusChanged = 2;
        public const int JobActionComplete = 3;
        public const int JobLegActionComplete = 4;
        public const int LegStatusChanged = 5;
        public const int UpdateLegAction = 6;
        public const int SendCreatedLegActionId = 7;
        public const int DeleteAction = 8;
        public const int JobEndTransaction = 9;
        public const int RequestJobHistoryDetailed = 10;
        public const int SendJobHistory = 11;
    }
}
