/*
 * Holds one byte-valued code for each named F-parameter type as a compile-time constant.
 */
namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class FParType
    {
        public const byte Bit = 0x00;
        public const byte BitArea = 0x00;
        public const byte Unsigned16 = 0x02;
        public const byte Unsigned32 = 0x03;
    }
}
