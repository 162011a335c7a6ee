namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class TestHelperConstants
    {
        /// <summary>
        /// Holds the value 2 as a long; no code of the plug-in reads it.
        /// </summary>
        public const long TWO = 2L;
    }
}
