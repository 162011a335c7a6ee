using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;
using Xunit;

// This is the converter's module test, which TestHelper allow-lists for DataManipulationMgr.
[assembly: PlugInGuid("8979E070-ED45-4CD3-9B14-C5F22E2E3E66")]
// DataManipulationMgr registers itself in a static slot.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.Tests
{
  /// <summary>
  /// Does the host's part: finds the factory by its TypeGuid and fills the converters.
  /// </summary>
  internal static class Host
  {
    internal static IConverterFactory Factory()
    {
      Guid factoryGuid = new Guid("{FC467070-0B50-4296-B95D-FACFDF418762}");
      Type type = typeof(ErrorID).Assembly.GetTypes()
        .Single(t => t.GetCustomAttribute<TypeGuidAttribute>()?.Guid == factoryGuid);
      return (IConverterFactory)Activator.CreateInstance(type);
    }

    /// <summary>
    /// The submodule sketched in the README's example: F_ParamDescCRC 36541, F_Par_CRC 34;
    /// with F_Block_ID 1 and F_iPar_CRC 305419896: 10020 and 5097.
    /// </summary>
    internal static ISafeSubmoduleConverter SafeConverter(ushort blockId = 0, uint iParCrc = 0,
                                                          ushort paramDescCrc = 36541, ushort parCrc = 34)
    {
      ISafeSubmoduleConverter converter = Factory().GetSafeSubmoduleConverter();
      IFParameterRecordData record = converter.FParameterRecordData;
      record.ParamDescCRC = paramDescCrc;
      Enum(record.CheckiPar, FCheckiParValue.NoCheck, FCheckiParValue.NoCheck, FCheckiParValue.Check);
      Enum(record.Sil, FSILValue.V30, FSILValue.V20, FSILValue.V30);
      Enum(record.CrcLength, FCRCLengthValue.Shortkeit3Bytes, FCRCLengthValue.Shortkeit3Bytes);
      Range<ushort>(record.BlockID, blockId, 0, 7);
      Range<ushort>(record.ParVersion, 1, 1, 1);
      Range<ushort>(record.SourceAdd, 1, 1, 65534);
      Range<ushort>(record.DestAdd, 100, 1, 65534);
      Range<ushort>(record.WdTime, 150, 1, 65535);
      record.iParCRCSpecified = true;
      Range<uint>(record.iParCRC, iParCrc, 0, uint.MaxValue);
      Range<ushort>(record.ParCRC, parCrc, 0, 65535);
      converter.IoStructureDescVersion = 2;
      converter.IoStructureDescCRC = 3703090095;
      converter.DefaultTexts["T_IN"] = "Safe inputs";
      return converter;
    }

    /// <summary>
    /// The safe inputs of the sketch: a U8 used as bits with bit 0 named, a Float32, an XSUP status.
    /// </summary>
    internal static IODataList SafeInputs()
    {
      IODataItem bits = Item(IoDataType.U8, "T_IN", useAsBits: true);
      bits.BitItems[0] = "T_ESTOP";
      return List(bits, Item(IoDataType.Float32, "T_PRESSURE"), Item(IoDataType.XSUP, "T_STATUS"));
    }

    internal static IODataList SafeOutputs()
    {
      return List(Item(IoDataType.I16, "T_SPEED"));
    }

    internal static IODataItem Item(IoDataType type, string textId, bool useAsBits = false, uint length = 0)
    {
      return new IODataItem { DataType = type, TextID = textId, UseAsBits = useAsBits, Length = length };
    }

    internal static IODataList List(params IDataItem[] items)
    {
      IODataList list = new IODataList();
      list.AddRange(items);
      return list;
    }

    /// <summary>
    /// Converts into a temporary file, which holds oldContent before where that is given; the
    /// file read back, or null where there is none.
    /// </summary>
    internal static XElement Convert(ISubmoduleConverter converter, IODataList inputs, IODataList outputs,
                                     out bool written, out uint errorId, string oldContent = null)
    {
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "module.sdd");
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      if (oldContent != null)
      {
        File.WriteAllText(file, oldContent);
      }
      try
      {
        written = converter.CreateSDD("GSDML-V2.3-Vendor-Device.xml", "IDS_F1", "F-DI 4", file, "tests",
                                      inputs, outputs, out errorId);
        return File.Exists(file) ? XElement.Load(file) : null;
      }
      finally
      {
        Directory.Delete(Path.GetDirectoryName(file), true);
      }
    }

    internal static XElement[] Channels(XElement sdd, string section)
    {
      return sdd.Element("io_structure").Element(section).Elements("channel").ToArray();
    }

    private static void Enum<T>(IEnumParameter<T> parameter, T defaultValue, params T[] allowed)
    {
      parameter.Visible = true;
      parameter.DefaultValue = defaultValue;
      foreach (T value in allowed)
      {
        parameter.AllowedValues.Add(value);
      }
    }

    private static void Range<T>(IRangeParameter<T> parameter, T defaultValue, T min, T max)
    {
      parameter.Visible = true;
      parameter.DefaultValue = defaultValue;
      parameter.Min = min;
      parameter.Max = max;
    }
  }
}
