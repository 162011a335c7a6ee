/*
 * Models the F-parameters of a safety record. Each parameter has a name, a type code, a default,
 * visibility and changeability. It has either a range (RangeParameter) or a list of allowed enum
 * values (AbstractEnumParameter subclasses for F_Check_iPar, F_SIL and F_CRC_Length). Bit-field
 * parameters carry a BitField of inclusive bit positions, from which BitOffset and BitLength are
 * derived for packing values and feeding CRCs. FParameterRecordDataInternal assembles the fixed
 * parameter set with names, types and bit positions, and InitData then overwrites only the
 * settable values from an IFParameterRecordData.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
  /// <summary>
  /// Inclusive bit positions within one byte of packed parameter data. F_Check_iPar, F_SIL and
  /// F_CRC_Length share one byte at bits 1, 2-3 and 4-5. F_Block_ID and F_Par_Version share another
  /// at bits 3-5 and 6-7, as CreateCRC1 packs them.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class BitField
  {
    #region Constants
    /// <summary>
    /// 1 Bit F_Par
    /// </summary>
    public const byte F_Check_iPar_FirstBit = 1;


    /// <summary>
    /// 1 Bit F_Par
    /// </summary>
    public const byte F_Check_iPar_LastBit = 1;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_SIL_FirstBit = 2;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_SIL_LastBit = 3;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_CRC_Length_FirstBit = 4;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_CRC_Length_LastBit = 5;


    /// <summary>
    /// 3 Bit F_Par
    /// </summary>
    public const byte F_Block_ID_FirstBit = 3;


    /// <summary>
    /// 3 Bit F_Par
    /// </summary>
    public const byte F_Block_ID_LastBit = 5;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_Par_Version_FirstBit = 6;


    /// <summary>
    /// 2 Bit F_Par
    /// </summary>
    public const byte F_Par_Version_LastBit = 7;
    #endregion 


    internal byte FirstBit { get; private set; }


    internal byte LastBit { get; private set; }


    /// <summary>
    /// Both positions are inclusive, so equal values describe a one-bit field.
    /// </summary>
    internal BitField(byte firstBit, byte lastBit)
    {
      FirstBit = firstBit;
      LastBit = lastBit;
    }
  }


  //*************************************************************************************************************


  [ConditionalActivateMessages("AP.Safety")]
  internal class FParameterRecordDataInternal
  {
    /// <summary>
    /// Holds a CRC value copied in by InitData; this class does not compute it.
    /// </summary>
    public ushort ParamDescCRC { get; set; }


    public AbstractEnumParameter<FCheckiParValue> CheckiPar { get; private set; }


    public AbstractEnumParameter<FSILValue> Sil { get; private set; }


    public AbstractEnumParameter<FCRCLengthValue> CrcLength { get; private set; }


    public RangeParameter<ushort> BlockID { get; private set; }


    public RangeParameter<ushort> SourceAdd { get; private set; }


    public RangeParameter<ushort> DestAdd { get; private set; }


    public RangeParameter<ushort> WdTime { get; private set; }


    public RangeParameter<ushort> ParCRC { get; private set; }


    public RangeParameter<ushort> ParVersion { get; private set; }


    /// <summary>
    /// iParCRC keeps its settings even when this flag is false. The description CRC checks this
    /// flag before looking at the parameter at all.
    /// </summary>
    public bool iParCRCSpecified { get; set; }


    public RangeParameter<uint> iParCRC { get; private set; }
    /// <summary>
    /// Names, type codes and bit fields are fixed here; InitData never changes them, so they
    /// survive every copy.
    /// </summary>
    internal FParameterRecordDataInternal()
    {
      CheckiPar = new FCheckiPar();
      Sil = new FSil();
      CrcLength = new FCRCLength();
      // Bit and BitArea mark a bit-field parameter, Unsigned16 a 16-bit parameter and Unsigned32 a
      // 32-bit parameter, as BitLength maps them. Setting BitField requires Bit or BitArea.
      BlockID  = new RangeParameter<ushort>(FParName.F_Block_ID, FParType.BitArea);
      BlockID.BitField = new BitField(BitField.F_Block_ID_FirstBit, BitField.F_Block_ID_LastBit);
      SourceAdd = new RangeParameter<ushort>(FParName.F_Source_Add, FParType.Unsigned16);
      DestAdd = new RangeParameter<ushort>(FParName.F_Dest_Add, FParType.Unsigned16);
      WdTime = new RangeParameter<ushort>(FParName.F_WD_Time, FParType.Unsigned16);
      ParCRC = new RangeParameter<ushort>(FParName.F_Par_CRC, FParType.Unsigned16);
      ParVersion = new RangeParameter<ushort>(FParName.F_Par_Version, FParType.BitArea);
      ParVersion.BitField = new BitField(BitField.F_Par_Version_FirstBit, BitField.F_Par_Version_LastBit);
      iParCRC = new RangeParameter<uint>(FParName.F_iPar_CRC, FParType.Unsigned32);
    }


    /// <summary>
    /// copy the F-Parameter Data, for example needed by the GSDML Save
    /// </summary>
    internal void InitData(IFParameterRecordData recordData)
    {
      // Only settable values are copied: visibility, changeability, defaults, limits and allowed
      // values. The source's parameters therefore need no names, types or bit fields of their own.
      ParamDescCRC = recordData.ParamDescCRC;
      CheckiPar.InitData(recordData.CheckiPar);
      Sil.InitData(recordData.Sil);
      CrcLength.InitData(recordData.CrcLength);
      BlockID.InitData(recordData.BlockID);
      SourceAdd.InitData(recordData.SourceAdd);
      DestAdd.InitData(recordData.DestAdd);
      WdTime.InitData(recordData.WdTime);
      ParCRC.InitData(recordData.ParCRC);
      ParVersion.InitData(recordData.ParVersion);
      iParCRCSpecified = recordData.iParCRCSpecified;
      iParCRC.InitData(recordData.iParCRC);
    }

    /// <summary>
    /// is F_iPar_CRC defined by F_BlockID
    /// </summary>
    /// <param name="fparData"></param>
    /// <returns></returns>
    internal static bool IParCRCInBlockId(FParameterRecordDataInternal fparData)
    {
      // Bit 0 of the BlockID default decides. For example, a default of 1 or 3 gives true and 0 or
      // 2 gives false. An invisible BlockID always gives false, whatever its default.
      return ((fparData.BlockID.DefaultValue & 1) == 1) && (fparData.BlockID.Visible);
    }
  }


  //*************************************************************************************************************


  [ConditionalActivateMessages("AP.Safety")]
  internal abstract class AbstractFParameter<T> : IFParameter<T>
  {
    #region Members
    /// <summary>
    /// Null for parameters built with the parameterless constructor.
    /// </summary>
    private readonly string _name;


    /// <summary>
    /// FParType code, 0 for parameters built with the parameterless constructor.
    /// </summary>
    private readonly byte _type;


    private BitField _bitField;
    #endregion


    #region Properties
    public T DefaultValue { get; set; }


    public bool Changeable { get; set; }


    /// <summary>
    /// Invisible parameters are left out of the description CRC and count as zero in CreateCRC1.
    /// </summary>
    public bool Visible { get; set; }

  
    public string Name
    {
      get
      {
        return _name;
      }
    }


    internal byte Type
    {
      get
      {
        return _type;
      }
    }
    #endregion


    protected AbstractFParameter()
    {
    }


    protected AbstractFParameter(string name, byte type)
    {
      _name = name;
      _type = type;     
    }


    #region Methods
    /// <summary>
    /// F_Bitfield (F_Par) only valid for 1 byte(bit) parameter-types  
    /// </summary>
    internal BitField BitField
    {
      get
      {
        return _bitField;
      }
      set
      {
        // A bit field is allowed only on Bit and BitArea parameters, which share one code, so the
        // assert fails if it is set on a 16- or 32-bit parameter.
        ExceptionFactory.Assert(Type == FParType.Bit);
        _bitField = value;
      }
    }


    /// <summary>
    /// Offset of the field's lowest bit. Parameters with no bit field, such as the 16- and 32-bit
    /// ones, return 0, so shifting by this leaves their value unchanged.
    /// </summary>
    internal byte BitOffset
    {
      get
      {
        if (BitField == null)
        {
          return 0;
        }
        return BitField.FirstBit;
      }
    }


    /// <summary>
    /// Width in bits: the bit-field span when one is set, otherwise 16 or 32 from the type code;
    /// for example, F_SIL spans 3 - 2 + 1 = 2 bits.
    /// </summary>
    internal uint BitLength
    {
      get
      {
        if (BitField != null)
        {
          //(+1) all needed bits: for example 2 = 1 - 0 + 1 (bit 1 and bit 0)
          return (uint)BitField.LastBit - BitField.FirstBit + 1;
        }

        if (Type == FParType.Unsigned16)
        {
          return 16;
        }

        // Any type other than a bit field or Unsigned16 must be Unsigned32; an unnamed parameter
        // from the default constructor has type 0 and no bit field, so it fails here.
        ExceptionFactory.Assert(Type == FParType.Unsigned32);
        return 32;
      }
    }
    #endregion
  }


  //*************************************************************************************************************


  [ConditionalActivateMessages("AP.Safety")]
  internal class RangeParameter<T> : AbstractFParameter<T>, IRangeParameter<T>
  {
    /// <summary>
    /// Min and Max feed the description CRC only; CreateCRC1 uses just DefaultValue.
    /// </summary>
    public T Max { get; set; }


    public T Min { get; set; }


    internal RangeParameter() 
      : base()
    {
    }


    internal RangeParameter(string name, byte type)
      : base(name, type)
    {
    }


    /// <summary>
    /// copy data from RangeParameter to this
    /// </summary>
    internal void InitData(IRangeParameter<T> other)
    {
      Visible = other.Visible;
      Changeable = other.Changeable;
      DefaultValue = other.DefaultValue;
      Min = other.Min;
      Max = other.Max;
    }
  }


  //*************************************************************************************************************


  [ConditionalActivateMessages("AP.Safety")]
  internal abstract class AbstractEnumParameter<T> : AbstractFParameter<T>, IEnumParameter<T>
  {
    /// <summary>
    /// InitData replaces this list rather than editing it, so a reference taken earlier keeps the
    /// old contents.
    /// </summary>
    public IList<T> AllowedValues { get; private set; }


    protected AbstractEnumParameter(string name, byte type)
      : base(name, type)
    {
      AllowedValues = new List<T>();
    }


    /// <summary>
    /// copy data from enumParameter to this
    /// </summary>
    internal void InitData(IEnumParameter<T> other)
    {
      Visible = other.Visible;
      Changeable = other.Changeable;
      DefaultValue = other.DefaultValue;
      ExceptionFactory.Assert(other.AllowedValues != null);
      // The copy keeps later changes to the source's list from reaching this parameter, and the
      // reverse.
      AllowedValues = new List<T>(other.AllowedValues);
    }


    /// <summary>
    /// Returns the text hashed for a value, or null for an enum member the subclass does not list.
    /// </summary>
    internal abstract string GetSymbol(T enumValue); 


    /// <summary>
    /// Numeric form of the value, used both in the description CRC and as the bits packed by
    /// CreateCRC1.
    /// </summary>
    internal abstract ushort GetValue(T enumValue);
  }


  //*************************************************************************************************************


  /// <summary>
  /// FCheckiPar der .gsdml
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class FCheckiPar : AbstractEnumParameter<FCheckiParValue>
  {
    internal FCheckiPar()
      : base(FParName.F_Check_iPar, FParType.Bit)
    {
       // A one-bit field at bit 1, so its value is shifted left by one when packed.
       BitField = new BitField(BitField.F_Check_iPar_FirstBit, BitField.F_Check_iPar_LastBit);
    }


    internal override string GetSymbol(FCheckiParValue enumValue)
    {
      switch (enumValue)
      {
        case FCheckiParValue.NoCheck: 
          return "NoCheck";

        case FCheckiParValue.Check:
          return "Check";

        default:
          return null;
      }
    }


    internal override ushort GetValue(FCheckiParValue enumValue)
    {
      return (ushort)enumValue;
    }
  }


  #region FSil
  /// <summary>
  /// FSIL der .gsdml
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class FSil : AbstractEnumParameter<FSILValue>
  {
    internal FSil()
      : base(FParName.F_SIL, FParType.BitArea)
    {
      BitField = new BitField(BitField.F_SIL_FirstBit, BitField.F_SIL_LastBit);
    }


    internal override string GetSymbol(FSILValue enumValue)
    {
      switch (enumValue)
      {
        case FSILValue.NoSIL:
          return "NoSIL";

        case FSILValue.V10:
          return "SIL1";

        case FSILValue.V20:
          return "SIL2";

        case FSILValue.V30:
          return "SIL3";

        default:
          return null;
      }
    }


    internal override ushort GetValue(FSILValue enumValue)
    {
      return (ushort)enumValue;
    }
  }
  #endregion


  #region FCRCLength
  /// <summary>
  /// FCRC_Length der .gsdml
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal class FCRCLength : AbstractEnumParameter<FCRCLengthValue>
  {
    internal FCRCLength()
      : base(FParName.F_CRC_Length, FParType.BitArea)
    {
      BitField = new BitField(BitField.F_CRC_Length_FirstBit, BitField.F_CRC_Length_LastBit);
    }


    /// <summary>
    /// Any member not listed here yields null, which the description CRC rejects by assertion when
    /// that member is an allowed value.
    /// </summary>
    internal override string GetSymbol(FCRCLengthValue enumValue)
    {
      switch (enumValue)
      {
        case FCRCLengthValue.Shortkeit3Bytes:
          return "3-Byte-CRC";

        case FCRCLengthValue.Langkeit4Bytes:
          return "4-Byte-CRC";

        default:
          return null;
      }
    }


    internal override ushort GetValue(FCRCLengthValue enumValue)
    {
      return (ushort)enumValue;
    }
  }
  #endregion
}
