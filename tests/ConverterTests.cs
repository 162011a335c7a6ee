/*
 * Drives the plug-in's converters through the host interfaces and checks the SDD they write: the
 * channel layout of a standard submodule, the F-parameter block and CRC sections of safe ones, the
 * error of each failed safe check, and the file and XML error paths. The Host helpers build
 * converters and item lists and return the written SDD as XML, or null when no file was written.
 * Describe, Param and Section flatten attributes into space-separated strings, so a whole channel
 * or section compares as one string.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;
using Xunit;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.Tests
{
  public class ConverterTests
  {
    [Fact]
    public void StandardSddDescribesTheChannels()
    {
      ISubmoduleConverter converter = Host.Factory().GetSubmoduleConverter();
      converter.DefaultTexts["T_IN"] = "Safe inputs";
      converter.DefaultTexts["T_ESTOP"] = "Emergency stop";
      converter.DefaultTexts["T_SPEED"] = "Speed";
      // Used as bits, the U8 becomes a struct of one-bit channels: bit 0 takes the text of
      // T_ESTOP, while unnamed bits are described as Bit plus their offset.
      IODataItem bits = Host.Item(IoDataType.U8, "T_IN", useAsBits: true);
      bits.BitItems[0] = "T_ESTOP";
      IODataList inputs = Host.List(bits, Host.Item(IoDataType.I16, "T_SPEED"),
                                    Host.Item(IoDataType.OctetString, "T_DATA", length: 3),
                                    Host.Item(IoDataType.XSUP, "T_STATUS"),
                                    Host.Item(IoDataType.MAC_Address, "T_MAC"));

      XElement sdd = Host.Convert(converter, inputs, new IODataList(), out bool written, out uint errorId, "old");

      Assert.True(written);
      Assert.Equal(0u, errorId);
      Assert.Equal("module.sdd", (string)sdd.Element("info").Attribute("file_id"));
      Assert.Equal("Unsafe SDD V1.0", (string)sdd.Element("protocol_info").Attribute("name"));
      // 104 bits is the sum of the octet sizes: U8 1 + I16 2 + OctetString 3 + XSUP 1 + MAC 6 = 13
      // octets, times 8.
      Assert.Equal("104", (string)sdd.Element("io_structure").Element("inputs").Attribute("bit_length"));
      XElement[] channels = Host.Channels(sdd, "inputs");
      // Five items give four channels: XSUP has no channel but still takes its 8 bits at offset
      // 48, so the MAC address starts at 56. T_DATA has no default text, so its id becomes the
      // description.
      Assert.Equal(new[] { "struct 0 8 Safe inputs", "int 8 16 Speed", "array 24 24 T_DATA", "struct 56 48 T_MAC" },
                   channels.Select(Describe));
      Assert.Equal("BYTE", (string)channels[0].Attribute("logical_type"));
      Assert.Equal(new[] { "bits 0 1 Emergency stop", "bits 1 1 Bit1" },
                   channels[0].Elements("channel").Take(2).Select(Describe));
      // elements carries the OctetString's Length of 3.
      Assert.Equal("3", (string)channels[2].Attribute("elements"));
      // A MAC address is six octets.
      Assert.Equal("0 8 16 24 32 40",
                   string.Join(" ", channels[3].Elements("channel").Select(c => (string)c.Attribute("bit_offset"))));
      Assert.Empty(Host.Channels(sdd, "outputs"));
    }

    [Fact]
    public void SafeSddCarriesTheFParameterBlock()
    {
      XElement sdd = Host.Convert(Host.SafeConverter(), Host.SafeInputs(), Host.SafeOutputs(),
                                  out bool written, out uint errorId);

      Assert.True(written);
      Assert.Equal(0u, errorId);
      XElement protocol = sdd.Element("protocol_info");
      Assert.Equal("PROFIsafe SDD V1.0", (string)protocol.Attribute("name"));
      // 80 bits are the 10 octets of the F-parameter block without an iPar CRC; compare the 112
      // bits in the next test.
      Assert.Equal("80", (string)protocol.Element("stack_params_info").Element("blob_section").Attribute("bit_length"));
      // device_info carries both checksums in decimal: F_ParamDescCRC 36541 and
      // F_IO_StructureDescCRC 3703090095.
      Assert.Equal("GSDML-V2.3-Vendor-Device.xml, IDS_F1, F_ParamDescCRC=36541, F_IO_StructureDescCRC=3703090095",
                   (string)sdd.Element("info").Attribute("device_info"));
      XElement parameters = sdd.Element("parameters");
      // No F_iPar_CRC appears here; Device Info and Creator Info follow the F-parameters.
      Assert.Equal(new[] { "F_Check_iPar", "F_SIL", "F_CRC_Length", "F_Block_ID", "F_Par_Version", "F_Source_Add",
                           "F_Dest_Add", "F_WD_Time", "F_Par_CRC", "Device Info", "Creator Info" },
                   parameters.Element("param_list").Elements("param").Select(p => (string)p.Attribute("name")));
      XElement sil = parameters.Element("param_list").Elements("param").ElementAt(1);
      Assert.Equal("enum 2 2 2", string.Join(" ", new[] { "type", "bit_offset", "bit_length", "default_value" }
                                                     .Select(a => (string)sil.Attribute(a))));
      Assert.Equal("SIL2 SIL3", (string)sil.Attribute("description"));
      XElement crc = parameters.Element("crc_info");
      // The CRC sits after the first 8 octets, and its one section covers those 64 bits.
      Assert.Equal("64", (string)crc.Attribute("bit_offset"));
      Assert.Equal(new[] { "0 64" }, crc.Elements("blob_section").Select(Section));
      Assert.Equal(new[] { "struct 0 8 Safe inputs", "float 8 32 T_PRESSURE" },
                   Host.Channels(sdd, "inputs").Select(Describe));
    }

    [Fact]
    public void SafeSddWithIParCrcInTheBlockHashesItFirst()
    {
      // Block ID 1 calls for an iPar CRC, as the iParCrcMissing case shows; both CRC arguments are
      // the values the checks compute for this record, otherwise written would be false.
      XElement sdd = Host.Convert(Host.SafeConverter(blockId: 1, iParCrc: 305419896, paramDescCrc: 10020, parCrc: 5097),
                                  Host.SafeInputs(), Host.SafeOutputs(), out bool written, out uint _);

      Assert.True(written);
      Assert.Equal("112", (string)sdd.Element("protocol_info").Element("stack_params_info").Element("blob_section")
                                     .Attribute("bit_length"));
      XElement parameters = sdd.Element("parameters");
      // 14 octets, 112 bits: the 32-bit iPar CRC is placed before F_Par_CRC, which moves from bit
      // 64 to bit 96.
      Assert.Equal("14", (string)parameters.Attribute("blob_size"));
      XElement[] list = parameters.Element("param_list").Elements("param").ToArray();
      Assert.Equal("F_iPar_CRC 64 32", Param(list[8]));
      Assert.Equal("F_Par_CRC 96 16", Param(list[9]));
      XElement crc = parameters.Element("crc_info");
      Assert.Equal("96", (string)crc.Attribute("bit_offset"));
      // The iPar CRC section comes first among the CRC sections, then the 64 bits before it.
      Assert.Equal(new[] { "64 32", "0 64" }, crc.Elements("blob_section").Select(Section));
    }

    [Fact]
    public void SafeSddWithVersion1AndHiddenWatchdogTime()
    {
      // Hidden, F_WD_Time leaves F_ParamDescCRC and enters F_Par_CRC as 0; version 1 has a 16-bit checksum.
      ISafeSubmoduleConverter converter = Host.SafeConverter(paramDescCrc: 35596, parCrc: 63099);
      converter.FParameterRecordData.WdTime.Visible = false;
      // IoStructureDescCRC 18046 fits the 16 bits that version 1 allows.
      converter.IoStructureDescVersion = 1;
      converter.IoStructureDescCRC = 18046;

      XElement sdd = Host.Convert(converter, Host.SafeInputs(), Host.SafeOutputs(), out bool written, out uint errorId);

      Assert.True(written, "error " + errorId);
      XElement wdTime = sdd.Element("parameters").Element("param_list").Elements("param").ElementAt(7);
      Assert.Equal("F_WD_Time true 0", string.Join(" ", new[] { "name", "hide", "default_value" }
                                                          .Select(a => (string)wdTime.Attribute(a))));
    }

    [Fact]
    public void SafeSddOfAPublishedFParameterRecord()
    {
      // The F-parameters of a published device file, with its F_ParamDescCRC 65037 and F_Par_CRC 49406.
      ISafeSubmoduleConverter converter = Host.SafeConverter(paramDescCrc: 65037, parCrc: 49406);
      // Each setting below is part of the record that the two CRCs passed above match; changing
      // one without new CRC values fails the checks.
      IFParameterRecordData record = converter.FParameterRecordData;
      record.CheckiPar.Visible = false;
      record.Sil.DefaultValue = FSILValue.V20;
      record.Sil.AllowedValues.Remove(FSILValue.V30);
      record.CrcLength.Visible = false;
      record.DestAdd.DefaultValue = 1;
      record.WdTime.DefaultValue = 100;
      record.WdTime.Min = 80;
      record.WdTime.Max = 10000;
      record.iParCRC.Visible = false;
      converter.IoStructureDescCRC = 4012071982;

      Host.Convert(converter, Host.List(Host.Item(IoDataType.U8, "T_IN")), new IODataList(),
                   out bool written, out uint errorId);

      Assert.True(written, "error " + errorId);
      Assert.Equal(0u, errorId);
    }

    /// <summary>
    /// Each case breaks one check of the safe converter, in the order in which they are made.
    /// </summary>
    [Theory]
    [InlineData("iParCrcMissing", ErrorID.FBlockIdIParCRCError)]
    [InlineData("paramDescCrc", ErrorID.FParameterDescCRCError)]
    [InlineData("parCrc", ErrorID.FParameterCRCError)]
    [InlineData("version3", ErrorID.FIOStructureDescVersionError)]
    [InlineData("version1WithDInt", ErrorID.GSDDataVersionInvalidChannelError)]
    [InlineData("version1Crc32", ErrorID.FIOStructureDescCRCValueRange)]
    [InlineData("ioCrc", ErrorID.FIOStructureDescCRCError)]
    [InlineData("boolChannel", ErrorID.InternalError)]
    public void SafeChecksFailWithTheirErrorAndWriteNothing(string fault, ErrorID expected)
    {
      // F_Par_CRC 35 has F_ParamDescCRC 30588, so only the F_Par_CRC check fails.
      ISafeSubmoduleConverter converter = (fault == "parCrc") ? Host.SafeConverter(paramDescCrc: 30588, parCrc: 35)
                                                              : Host.SafeConverter();
      // Each fault leaves the earlier checks passing, so the expected error shows that the checks
      // run in order.
      IODataList outputs = Host.SafeOutputs();
      IODataList inputs = Host.SafeInputs();
      switch (fault)
      {
        case "iParCrcMissing":
          converter.FParameterRecordData.BlockID.DefaultValue = 1;
          // Block ID 1 calls for an iPar CRC, which is then marked absent.
          converter.FParameterRecordData.iParCRCSpecified = false;
          break;
        case "paramDescCrc":
          // One more than the value computed for the record.
          converter.FParameterRecordData.ParamDescCRC++;
          break;
        case "version3":
          converter.IoStructureDescVersion = 3;
          break;
        case "version1WithDInt":
          converter.IoStructureDescVersion = 1;
          // An I32 output is incompatible with version 1; this check comes before the 16-bit range
          // check that the default IoStructureDescCRC would also fail.
          outputs = Host.List(Host.Item(IoDataType.I32, "T_SPEED"));
          break;
        case "version1Crc32":
          // The default IoStructureDescCRC 3703090095 is above 65535, so version 1 fails its range
          // check.
          converter.IoStructureDescVersion = 1;
          break;
        case "ioCrc":
          converter.IoStructureDescCRC++;
          break;
        case "boolChannel":
          // A Bool channel in safe I/O data ends the conversion with InternalError.
          inputs.Add(Host.Item(IoDataType.Bool, "T_FLAG"));
          break;
      }

      XElement sdd = Host.Convert(converter, inputs, outputs, out bool written, out uint errorId);

      Assert.False(written);
      Assert.Equal((uint)expected, errorId);
      // A failed check returns before WriteSDD, so there is no file to read back.
      Assert.Null(sdd);
    }

    [Fact]
    public void FileNameFolderAndXmlErrors()
    {
      ISubmoduleConverter converter = Host.Factory().GetSubmoduleConverter();
      uint errorId;

      // An empty file name is rejected before any file step.
      Assert.False(converter.CreateSDD("d", "id", "name", "", "c", new IODataList(), new IODataList(), out errorId));
      Assert.Equal((uint)ErrorID.InvalidParameter, errorId);

      // A folder that does not exist makes File.Create throw, which is reported as
      // FileCreateError.
      string missingFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "module.sdd");
      Assert.False(converter.CreateSDD("d", "id", "name", missingFolder, "c", new IODataList(), new IODataList(),
                                       out errorId));
      Assert.Equal((uint)ErrorID.FileCreateError, errorId);

      // A control character cannot be written in XML; the file begun is removed again.
      converter.DefaultTexts["T_BAD"] = "\u0001";
      // Serializing the text throws, so WriteSDD deletes the file it created and reports XMLError.
      Assert.Null(Host.Convert(converter, Host.List(Host.Item(IoDataType.I16, "T_BAD")), new IODataList(),
                               out bool written, out errorId));
      Assert.Equal((uint)ErrorID.XMLError, errorId);
    }

    private static string Describe(XElement channel)
    {
      return string.Join(" ", new[] { "type", "bit_offset", "bit_length", "description" }
                                .Select(a => (string)channel.Attribute(a)));
    }

    private static string Param(XElement param)
    {
      return string.Join(" ", new[] { "name", "bit_offset", "bit_length" }.Select(a => (string)param.Attribute(a)));
    }

    private static string Section(XElement section)
    {
      return (string)section.Attribute("bit_offset") + " " + (string)section.Attribute("bit_length");
    }
  }
}
