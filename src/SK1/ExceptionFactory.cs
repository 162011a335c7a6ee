using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Thrown where the conversion meets a state it cannot handle; the converter reports it as
    /// ErrorID.InternalError.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class GSDMLConverterInternalErrorException : Exception
    {
    }

    /// <summary>
    /// Checks the conditions that the conversion relies on.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class ExceptionFactory
    {
        /// <summary>
        /// Throws a GSDMLConverterInternalErrorException when the condition is false.
        /// </summary>
        internal static void Assert(bool condition)
        {
            if (!condition)
            {
                throw new GSDMLConverterInternalErrorException();
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
        }
    }
}
