namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class FParType
    {
        /// <summary>
        /// The type codes that each parameter adds to F_ParamDescCRC.
        /// </summary>
        public const byte Bit = 0x00;
        public const byte BitArea = 0x01;
        public const byte Unsigned16 = 0x02;
        public const byte Unsigned32 = 0x03;
    }
}
