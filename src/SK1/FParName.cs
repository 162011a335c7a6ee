/*
 * Holds the F-parameter names as string constants, each equal to its own identifier, so other code
 * can refer to parameters by name without repeating literals.
 */
namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal static class FParName
    {
        public const string F_Check_iPar = "F_Check_iPar";
        public const string F_SIL = "F_SIL";
        public const string F_CRC_Length = "F_CRC_Length";
        public const string F_Block_ID = "F_Block_ID";
        public const string F_Source_Add = "F_Source_Add";
        public const string F_Dest_Add = "F_Dest_Add";
        public const string F_WD_Time = "F_WD_Time";
        public const string F_Par_CRC = "F_Par_CRC";
        public const string F_Par_Version = "F_Par_Version";
        public const string F_iPar_CRC = "F_iPar_CRC";
    }
}
