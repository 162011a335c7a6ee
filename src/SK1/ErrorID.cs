namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    public enum ErrorID : uint
    {
        // General error ids
        Undefined = 0x00000000,     // Implementierung bzw. Applikation melden für "unkonkretisierte" Fehler immer diese ID
        /// <summary>
        /// Values are fixed numbers that callers may store or compare, so renumbering changes what
        /// existing codes mean.
        /// </summary>
        InvalidParameter = 0x00000001, // Ungültiger Parameter an API übergeben
        InvalidProperty = 0x00000002, // Ungültige Eigenschaft übergeben

        // fGSD error ids
        FileCreateError = 0x0000000B,     // Datei kann nicht angelegt werden
        FileDeleteError = 0x0000000C,     // Datei kann nicht gelöscht werden
        XMLError = 0x0000000D,     //Es konnten nicht alle Daten in die XML-Datei geschrieben werden.

        FParameterDescCRCError = 0x00000015,     // FParameterDescCRC wird nicht unterstützt
        FIOStructureDescCRCError = 0x00000016,     // FIOStructureDescCRC wird nicht unterstützt
        FIOStructureDescVersionError = 0x00000017,     // FIOStructureDescVersion wird nicht unterstützt
        FParameterCRCError = 0x00000018,     // FParameterCRC ist falsch
        FIOStructureDescCRCValueRange = 0x00000019,     // Ungültiger Wertebereich für FIOStructureDescCRC

        GSDDataVersionInvalidChannelError = 0x0000001A,
        FBlockIdIParCRCError = 0x0000001B, // Error Id when CRC Error occured in generated iParameters 
        /// <summary>
        /// 0xFF sits apart from the running codes, so new codes fit in below it.
        /// </summary>
        InternalError = 0x000000FF  // reserviert für Implementierung
    }
}
