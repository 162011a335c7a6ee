// Stand-in for the ElreVia host's types: the interface between the host and an external
// (SDD) converter plug-in.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
  public interface IConverterFactory
  {
    ISubmoduleConverter GetSubmoduleConverter();

    ISafeSubmoduleConverter GetSafeSubmoduleConverter();
  }

  public interface ISubmoduleConverter
  {
    /// <summary>
    /// Text id -> text in the default language, filled by the host.
    /// </summary>
    IDictionary<string, string> DefaultTexts { get; }

    bool CreateSDD(string nativeDesc, string submoduleID, string deviceName, string sddFileName, string creatorInfo,
                   IODataList inputs, IODataList outputs, out uint errorId);
  }

  public interface ISafeSubmoduleConverter : ISubmoduleConverter
  {
    /// <summary>
    /// Made by the converter, filled by the host.
    /// </summary>
    IFParameterRecordData FParameterRecordData { get; }

    byte IoStructureDescVersion { get; set; }

    uint IoStructureDescCRC { get; set; }
  }

  public interface IFParameter<T>
  {
    T DefaultValue { get; set; }

    bool Changeable { get; set; }

    bool Visible { get; set; }
  }

  public interface IRangeParameter<T> : IFParameter<T>
  {
    T Min { get; set; }

    T Max { get; set; }
  }

  public interface IEnumParameter<T> : IFParameter<T>
  {
    IList<T> AllowedValues { get; }
  }

  public interface IFParameterRecordData
  {
    ushort ParamDescCRC { get; set; }

    IEnumParameter<FCheckiParValue> CheckiPar { get; }

    IEnumParameter<FSILValue> Sil { get; }

    IEnumParameter<FCRCLengthValue> CrcLength { get; }

    IRangeParameter<ushort> BlockID { get; }

    IRangeParameter<ushort> SourceAdd { get; }

    IRangeParameter<ushort> DestAdd { get; }

    IRangeParameter<ushort> WdTime { get; }

    IRangeParameter<ushort> ParCRC { get; }

    IRangeParameter<ushort> ParVersion { get; }

    bool iParCRCSpecified { get; set; }

    IRangeParameter<uint> iParCRC { get; }
  }

  /// <summary>
  /// PROFIsafe codings of F_Prm_Flag1.
  /// </summary>
  public enum FCheckiParValue { NoCheck = 0, Check = 1 }

  public enum FSILValue { V10 = 0, V20 = 1, V30 = 2, NoSIL = 3 }

  public enum FCRCLengthValue { Shortkeit3Bytes = 0, Langkeit4Bytes = 2 }

  public enum IoDataType
  {
    Bool, U8, U16, U32, U64, I16, I32, I64, Float32, Float64, AXIS_U8_U8, AXIS_CONTROL,
    Ascii, OctetString, MAC_Address, IPv4_Address, Time, PN_IPSuite, Version_1_0,
    SystemInfo_Connection_Status, SystemInfo_Device_Status, IXSUP, XSUP
  }

  public interface IDataItem
  {
    IoDataType DataType { get; }
  }

  public class IODataList : List<IDataItem>
  {
  }

  public class IODataItem : IDataItem
  {
    public IoDataType DataType { get; set; }

    public string TextID { get; set; }

    public bool UseAsBits { get; set; }

    /// <summary>
    /// Octets of an Ascii or OctetString item.
    /// </summary>
    public uint Length { get; set; }

    /// <summary>
    /// Bit offset -> text id of a named bit.
    /// </summary>
    public Dictionary<byte, string> BitItems { get; } = new Dictionary<byte, string>();

    public uint BitLength
    {
      get { return GetByteLength(this) * 8u; }
    }

    /// <summary>
    /// The octets of an item, as the layouts that the converter writes for each type take them.
    /// </summary>
    public static ushort GetByteLength(IODataItem item)
    {
      switch (item.DataType)
      {
        case IoDataType.Bool:
        case IoDataType.U8:
        case IoDataType.IXSUP:
        case IoDataType.XSUP:
        case IoDataType.SystemInfo_Connection_Status:
        case IoDataType.SystemInfo_Device_Status:
          return 1;
        case IoDataType.U16:
        case IoDataType.I16:
        case IoDataType.AXIS_U8_U8:
        case IoDataType.Version_1_0:
          return 2;
        case IoDataType.U32:
        case IoDataType.I32:
        case IoDataType.Float32:
          return 4;
        case IoDataType.AXIS_CONTROL:
          return 5;
        case IoDataType.IPv4_Address:
        case IoDataType.Time:
        case IoDataType.MAC_Address:
          return 6;
        case IoDataType.U64:
        case IoDataType.I64:
        case IoDataType.Float64:
          return 8;
        case IoDataType.PN_IPSuite:
          return 12;
        case IoDataType.Ascii:
        case IoDataType.OctetString:
          return (ushort)item.Length;
        default:
          throw new ArgumentOutOfRangeException(nameof(item));
      }
    }
  }
}
