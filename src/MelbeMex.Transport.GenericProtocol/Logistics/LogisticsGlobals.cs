/*
 * Collects the protocol version and named Bin version values as constants. Const values are
 * compiled into their callers, so changing one needs those callers rebuilt.
 */
namespace MelbeMex.Transport.GenericProtocol.Logistics
{
    public static class LogisticsGlobals
    {
        public const int ProtocolVersion = 1;

        public const int BinJobVersion2 = 2;
        public const int BinJobVersion3 = 3;

        public const int BinPickupActionVersion2 = 2;
        public const int BinPickupActionVersion3 = 3;

        public const int BinPickupCompletedActionVersion2 = 2;

        public const int BinTransferStationCompletedActionVersion2 = 2;
    }
}
