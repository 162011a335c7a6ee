// Stand-in for the ElreVia host: a short example host that loads the plug-in and converts a
// submodule description file.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.SafetyGSDMLConverter.SK1;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.Example
{
  /// <summary>
  /// Does the host's part: loads the plug-in, fills a converter from a submodule description
  /// file and lets it write the SDD.
  /// </summary>
  internal static class Program
  {
    /// <summary>
    /// Matched against each plug-in type's TypeGuidAttribute to pick the factory class.
    /// </summary>
    private static readonly Guid FactoryGuid = new Guid("{FC467070-0B50-4296-B95D-FACFDF418762}");

    /// <summary>
    /// args[0] names the submodule description file and args[1] the SDD to write; returns 0 when
    /// CreateSDD succeeds, 1 otherwise. The safe converter's F-parameters, I/O structure version
    /// and checksum must all be set before CreateSDD, which checks them.
    /// </summary>
    private static int Main(string[] args)
    {
      Assembly plugIn = Assembly.Load("PELTELOR.ElreVia.SafetyGSDMLConverter");
      // Single throws unless exactly one type both implements IConverterFactory and carries the
      // GUID; ?. turns a missing attribute into null, which never matches.
      Type factoryType = plugIn.GetTypes().Single(t => typeof(IConverterFactory).IsAssignableFrom(t) &&
                                                       t.GetCustomAttribute<TypeGuidAttribute>()?.Guid == FactoryGuid);
      IConverterFactory factory = (IConverterFactory)Activator.CreateInstance(factoryType);

      XElement submodule = XElement.Load(args[0]);
      XElement fParameters = submodule.Element("F_ParameterRecordDataItem");
      ISubmoduleConverter converter;
      // With F_ParameterRecordDataItem the safe converter is used, which checks the checksums
      // before writing; without it the standard one is used, and the F_IO_StructureDesc attributes
      // are not read.
      if (fParameters != null)
      {
        ISafeSubmoduleConverter safeConverter = factory.GetSafeSubmoduleConverter();
        FillFParameters(fParameters, safeConverter.FParameterRecordData);
        // Read as uint and narrowed unchecked to byte, so 257 would become 1; a missing attribute
        // throws on the uint cast.
        safeConverter.IoStructureDescVersion = (byte)(uint)submodule.Attribute("F_IO_StructureDescVersion");
        safeConverter.IoStructureDescCRC = (uint)submodule.Attribute("F_IO_StructureDescCRC");
        converter = safeConverter;
      }
      else
      {
        converter = factory.GetSubmoduleConverter();
      }

      // A repeated TextId overwrites the earlier text; ids without a text are written as the id
      // itself.
      foreach (XElement text in submodule.Elements("Text"))
      {
        converter.DefaultTexts[(string)text.Attribute("TextId")] = (string)text.Attribute("Value");
      }

      uint errorId;
      // Missing string attributes pass as null; missing Input or Output sections pass as empty
      // lists, since a null list fails with InvalidParameter.
      if (converter.CreateSDD((string)submodule.Attribute("NativeDesc"), (string)submodule.Attribute("ID"),
                              (string)submodule.Attribute("Name"), args[1], (string)submodule.Attribute("Creator"),
                              ReadItems(submodule.Element("Input")), ReadItems(submodule.Element("Output")), out errorId))
      {
        Console.WriteLine("SDD written to " + args[1]);
        return 0;
      }
      else
      {
        // The enum cast prints the ErrorID name, or the bare number when no member matches.
        Console.WriteLine("error 0x{0:X8} {1}", errorId, (ErrorID)errorId);
        return 1;
      }
    }

    /// <summary>
    /// Every child but F_iPar_CRC must be present, because FillEnum and FillRange read the
    /// attributes of the element they get; F_ParamDescCRC is narrowed from uint to ushort.
    /// </summary>
    private static void FillFParameters(XElement element, IFParameterRecordData record)
    {
      record.ParamDescCRC = (ushort)(uint)element.Attribute("F_ParamDescCRC");
      FillEnum(element.Element("F_Check_iPar"), record.CheckiPar);
      FillEnum(element.Element("F_SIL"), record.Sil);
      FillEnum(element.Element("F_CRC_Length"), record.CrcLength);
      FillRange(element.Element("F_Block_ID"), record.BlockID);
      FillRange(element.Element("F_Par_Version"), record.ParVersion);
      FillRange(element.Element("F_Source_Add"), record.SourceAdd);
      FillRange(element.Element("F_Dest_Add"), record.DestAdd);
      FillRange(element.Element("F_WD_Time"), record.WdTime);
      FillRange(element.Element("F_Par_CRC"), record.ParCRC);
      XElement iParCrc = element.Element("F_iPar_CRC");
      // Without F_iPar_CRC, the safe check fails with FBlockIdIParCRCError when IParCRCInBlockId
      // holds for the record.
      record.iParCRCSpecified = (iParCrc != null);
      if (iParCrc != null)
      {
        FillRange(iParCrc, record.iParCRC);
      }
    }

    private static void FillEnum<T>(XElement element, IEnumParameter<T> parameter) where T : struct, Enum
    {
      FillFlags(element, parameter);
      parameter.DefaultValue = Enum.Parse<T>((string)element.Attribute("DefaultValue"));
      // Space-separated member names: "V20 V30" appends V20 and then V30 to whatever the list
      // already holds; an unknown name throws.
      foreach (string value in ((string)element.Attribute("AllowedValues")).Split(' ', StringSplitOptions.RemoveEmptyEntries))
      {
        parameter.AllowedValues.Add(Enum.Parse<T>(value));
      }
    }

    private static void FillRange<T>(XElement element, IRangeParameter<T> parameter) where T : IParsable<T>
    {
      FillFlags(element, parameter);
      parameter.DefaultValue = T.Parse((string)element.Attribute("DefaultValue"), CultureInfo.InvariantCulture);
      // The form is min..max: "1..65534" gives Min 1 and Max 65534, parsed culture-invariant.
      string[] range = ((string)element.Attribute("AllowedValues")).Split("..");
      parameter.Min = T.Parse(range[0], CultureInfo.InvariantCulture);
      parameter.Max = T.Parse(range[1], CultureInfo.InvariantCulture);
    }

    private static void FillFlags<T>(XElement element, IFParameter<T> parameter)
    {
      // Missing flags leave a parameter visible and not changeable.
      parameter.Visible = (bool?)element.Attribute("Visible") ?? true;
      parameter.Changeable = (bool?)element.Attribute("Changeable") ?? false;
    }

    private static IODataList ReadItems(XElement section)
    {
      IODataList items = new IODataList();
      // A missing section yields an empty list.
      foreach (XElement element in section?.Elements("DataItem") ?? Enumerable.Empty<XElement>())
      {
        IODataItem item = new IODataItem();
        item.DataType = Enum.Parse<IoDataType>((string)element.Attribute("DataType"));
        item.TextID = (string)element.Attribute("TextId");
        item.UseAsBits = (bool?)element.Attribute("UseAsBits") ?? false;
        // Only Ascii and OctetString take their octet count from Length.
        item.Length = (uint?)element.Attribute("Length") ?? 0;
        foreach (XElement bit in element.Elements("BitDataItem"))
        {
          // A repeated BitOffset keeps the last text id.
          item.BitItems[(byte)(uint)bit.Attribute("BitOffset")] = (string)bit.Attribute("TextId");
        }
        items.Add(item);
      }
      return items;
    }
  }
}
