/*
 * Computes two 16-bit CRCs over the F-parameters of an FParameterRecordDataInternal.
 * CreateFParameterDescCRC hashes how each visible parameter is described: name, type code, bit
 * offset, default, and either limits or allowed values. C# overload resolution sends each
 * parameter to the matching AddFParamDescData overload. CreateCRC1 hashes the default values laid
 * out as record data: an optional 32-bit F_iPar_CRC, two bit-field bytes, then source address,
 * destination address and watchdog time. Each method feeds one ProfiSafeCRCCalculator in a fixed
 * order, so moving any AddData call changes the result.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;


namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
  [ConditionalActivateMessages("AP.Safety")]
  internal static class FParameterCRC
  {
    /// <summary>
    /// Enum parameters use the generic overload, the ushort ranges use the ushort one and iParCRC
    /// uses the uint one. The order of these calls is part of the CRC.
    /// </summary>
    internal static ushort CreateFParameterDescCRC(FParameterRecordDataInternal fparData)
    {
      ProfiSafeCRCCalculator crcCalc = new ProfiSafeCRCCalculator(0);
      AddFParamDescData(crcCalc, fparData.CheckiPar);
      AddFParamDescData(crcCalc, fparData.Sil);
      AddFParamDescData(crcCalc, fparData.CrcLength);
      AddFParamDescData(crcCalc, fparData.BlockID);
      AddFParamDescData(crcCalc, fparData.ParVersion);
      AddFParamDescData(crcCalc, fparData.SourceAdd);
      AddFParamDescData(crcCalc, fparData.DestAdd);
      AddFParamDescData(crcCalc, fparData.WdTime);
      // F_iPar_CRC contributes only when this flag and the parameter's own Visible setting are
      // both true.
      if (fparData.iParCRCSpecified)
      {
        AddFParamDescData(crcCalc, fparData.iParCRC);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      AddFParamDescData(crcCalc, fparData.ParCRC);
      return crcCalc.Crc16;
    }


    /// <summary>
    /// An invisible parameter adds nothing, not even its name. A visible one adds six fields in the
    /// order name, type code, bit offset, default, min, max.
    /// </summary>
    private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<ushort> rangeParameter)
    {
      if (rangeParameter.Visible)
      {
        calc.AddData(rangeParameter.Name);
        calc.AddData(rangeParameter.Type);
        calc.AddData(rangeParameter.BitOffset);
        calc.AddData(rangeParameter.DefaultValue);
        calc.AddData(rangeParameter.Min);
        calc.AddData(rangeParameter.Max);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
    }


    /// <summary>
    /// Same sequence as the ushort overload, with default, min and max added as uint values.
    /// </summary>
    private static void AddFParamDescData(ProfiSafeCRCCalculator calc, RangeParameter<uint> rangeParameter)
    {
      if (rangeParameter.Visible)
      {
        calc.AddData(rangeParameter.Name);
        calc.AddData(rangeParameter.Type);
        calc.AddData(rangeParameter.BitOffset);
        calc.AddData(rangeParameter.DefaultValue);
        calc.AddData(rangeParameter.Min);
        calc.AddData(rangeParameter.Max);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
    }


    /// <summary>
    /// Enum parameters have no min or max, so their allowed values stand in for them. The default
    /// is added as its number from GetValue, not as its symbol.
    /// </summary>
    private static void AddFParamDescData<T>(ProfiSafeCRCCalculator calc, AbstractEnumParameter<T> enumParameter)
    {
      if (enumParameter.Visible)
      {
        calc.AddData(enumParameter.Name);
        calc.AddData(enumParameter.Type);
        calc.AddData(enumParameter.BitOffset);
        ushort defaultValue = enumParameter.GetValue(enumParameter.DefaultValue);
        calc.AddData(defaultValue);

        // A single allowed value is added twice, as both min and max, which gives the same shape
        // as a range parameter.
        if (enumParameter.AllowedValues.Count == 1)
        {
          //min = max = F_Default_Value
          ushort min_max = enumParameter.GetValue(enumParameter.AllowedValues[0]);
          calc.AddData(min_max);
          calc.AddData(min_max);
        }
        else
        {
          // An empty AllowedValues list fails here.
          ExceptionFactory.Assert(enumParameter.AllowedValues.Count > 1);
          List<T> valueList = new List<T>();
          valueList.AddRange(enumParameter.AllowedValues);
          // Sorting a copy makes the CRC depend on which values are allowed, not on the order they
          // were listed in, and leaves the parameter's own list untouched.
          valueList.Sort();
          foreach (T elem in valueList)
          {
            // GetSymbol returns null for enum members outside its switch, which the following
            // assert rejects.
            string symbol = enumParameter.GetSymbol(elem);
            ushort value = enumParameter.GetValue(elem);
            //Defensive Coding
            ExceptionFactory.Assert(symbol != null);
            calc.AddData(symbol);
            calc.AddData(value);
          }
        }
      } 
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
    }


    /// <summary>
    /// Hashes the values the record carries rather than their description. Unlike the description
    /// CRC, an invisible parameter still takes its place in the layout and contributes zero.
    /// </summary>
    internal static ushort CreateCRC1(FParameterRecordDataInternal fparData)
    {
      ProfiSafeCRCCalculator crcCalc = new ProfiSafeCRCCalculator(0, false, true);


      //F_iPar_CRC
      if (FParameterRecordDataInternal.IParCRCInBlockId(fparData))
      {
        IRangeParameter<uint> iParCrc;
        uint iParCrcVal = 0;
        iParCrc = fparData.iParCRC;
        //DefensiveCoding
        ExceptionFactory.Assert(fparData.iParCRCSpecified);
        if (iParCrc.Visible)
        {
          iParCrcVal = iParCrc.DefaultValue;
        }
        else
        {
          TestHelper.DoNothingButRespectCodingRules();
        }
        crcCalc.AddData(iParCrcVal);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }


      // First byte: F_Check_iPar at bit 1, F_SIL at bits 2-3 and F_CRC_Length at bits 4-5. Each
      // numeric default is shifted by its BitOffset and ORed in; for example, a value of 2 at
      // offset 2 gives 0x08. The byte cast drops any bits shifted past bit 7.
      byte fParBool = 0;

      //F_Check_iPar
      AbstractEnumParameter<FCheckiParValue> checkiParValue = fparData.CheckiPar;
      if (checkiParValue.Visible)
      {
        ushort value = checkiParValue.GetValue(checkiParValue.DefaultValue);
        fParBool |= (byte)(value << checkiParValue.BitOffset);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      //F_SIL
      AbstractEnumParameter<FSILValue> sil = fparData.Sil;
      if (sil.Visible)
      {
        ushort value = sil.GetValue(sil.DefaultValue);
        fParBool |= (byte)(value << sil.BitOffset);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      //F_CRC_Length
      AbstractEnumParameter<FCRCLengthValue> fcrcLength = fparData.CrcLength;
      if (fcrcLength.Visible)
      {
        ushort value = fcrcLength.GetValue(fcrcLength.DefaultValue);
        fParBool |= (byte)(value << fcrcLength.BitOffset);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      //F_Block_ID , F_Par_Version
      byte fParBool2 = 0;
      //F_Block_ID
      RangeParameter<ushort> fBlockId = fparData.BlockID;
      // Second byte: F_Block_ID at bits 3-5 and F_Par_Version at bits 6-7; for example, defaults
      // of 1 and 1 give 0x08 | 0x40 = 0x48.
      if (fBlockId.Visible)
      {
        fParBool2 |= (byte)(fBlockId.DefaultValue << fBlockId.BitOffset);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      //F_Par_Version
      RangeParameter<ushort> fparVersion = fparData.ParVersion;
      if (fparVersion.Visible)
      {
        fParBool2 |= (byte)(fparVersion.DefaultValue << fparVersion.BitOffset);
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }

      //Add F_Par                     
      crcCalc.AddData(fParBool);
      crcCalc.AddData(fParBool2);

      //F_Source_Add
      RangeParameter<ushort> sourceAdd = fparData.SourceAdd;
      // Addresses and watchdog time follow as 16-bit values, each 0 when invisible. F_Par_CRC is
      // not part of this CRC.
      ushort valueSA = 0;
      if (sourceAdd.Visible)
      {
        valueSA = sourceAdd.DefaultValue;
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      crcCalc.AddData(valueSA);

      //F_Dest_Add
      RangeParameter<ushort> destAdd = fparData.DestAdd;
      ushort valueDA = 0;
      if (destAdd.Visible)
      {
        valueDA = destAdd.DefaultValue;
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      crcCalc.AddData(valueDA);

      //F_WD_Time
      RangeParameter<ushort> wdTime = fparData.WdTime;
      ushort valueWd = 0;
      if (wdTime.Visible)
      {
        valueWd = wdTime.DefaultValue;
      }
      else
      {
        TestHelper.DoNothingButRespectCodingRules();
      }
      crcCalc.AddData(valueWd);

      return crcCalc.Crc16;
    }
  }


  //*************************************************************************************************************


  [ConditionalActivateMessages("AP.Safety")]
  internal class FParameterRecordData : IFParameterRecordData
  {
    public ushort ParamDescCRC { get; set; }


    public IEnumParameter<FCheckiParValue> CheckiPar { get; private set; }


    public IEnumParameter<FSILValue> Sil { get; private set; }


    public IEnumParameter<FCRCLengthValue> CrcLength { get; private set; }


    public IRangeParameter<ushort> BlockID { get; private set; }


    public IRangeParameter<ushort> SourceAdd { get; private set; }


    public IRangeParameter<ushort> DestAdd { get; private set; }


    public IRangeParameter<ushort> WdTime { get; private set; }


    public IRangeParameter<ushort> ParCRC { get; private set; }


    public IRangeParameter<ushort> ParVersion { get; private set; }


    public bool iParCRCSpecified { get; set; }


    public IRangeParameter<uint> iParCRC { get; private set; }
    /// <summary>
    /// The range parameters here use the parameterless constructor, so unlike those in
    /// FParameterRecordDataInternal they have no name, type code or bit field.
    /// </summary>
    internal FParameterRecordData()
    {
      CheckiPar = new FCheckiPar();
      Sil = new FSil();
      CrcLength = new FCRCLength();
      BlockID = new RangeParameter<ushort>();
      SourceAdd = new RangeParameter<ushort>();
      DestAdd = new RangeParameter<ushort>();
      WdTime = new RangeParameter<ushort>();
      ParCRC = new RangeParameter<ushort>();
      ParVersion = new RangeParameter<ushort>();
      iParCRC = new RangeParameter<uint>();
    }
  }
}
