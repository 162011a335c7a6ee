using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// The I/O data of one conversion: the channel lists and the I/O structure description's
    /// version and checksum as the host gave them.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class IODataInternal
    {
        public byte IoStructureDescVersion { get; set; }

        public uint IoStructureDescCRC { get; set; }

        public IODataList Inputs { get; set; }

        public IODataList Outputs { get; set; }
    }
}
