/*
 * Builds the safety device facet objects that describe a submodule's parameters and I/O layout, in
 * either a fail-safe PROFIsafe form or an unsafe form. CreateSafeXML lays out the F-parameter
 * block, whose length and CRC offset grow by IPAR_CRC_LENGTH when the block ID calls for an
 * iParCRC. It asks CreateParameters for one entry per F-parameter plus two read-only text entries,
 * then attaches a 16-bit CRC description over the block. Both forms share CreateIoStructure, which
 * packs each direction's channels back to back through CreateIOChannels and GetChannelType.
 * Channel and bit descriptions are looked up through the converter passed to the constructor.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using System.Text;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Its only state is the converter; each build call creates new facet objects.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class SDDBuilder
    {
        #region Constants
        /// <summary>
        /// Used for the byte-to-bit conversions in CreateSafeXML; the helper methods use
        /// TestHelper.BITS_PER_BYTE instead.
        /// </summary>
        private const ushort BITS = 8;

        // F-Parameter definitions
        private const uint MIN_F_PARAM_LENGTH = 10;
        /// <summary>
        /// Byte offsets inside the F-parameter block. The checksum offset applies only without an
        /// iParCRC; with one it moves up by IPAR_CRC_LENGTH.
        /// </summary>
        private const uint F_PRM_FLAG1_OFFSET = 0;
        private const uint F_PRM_FLAG2_OFFSET = 1;
        private const uint F_SOURCE_ADD_OFFSET = 2;
        private const uint F_DEST_ADD_OFFSET = 4;
        private const uint F_WD_TIME_OFFSET = 6;
        /// <summary>
        /// In the default layout the block is 10 bytes: flag bytes at 0 and 1, two-byte source and
        /// destination addresses at 2 and 4, a two-byte watchdog time at 6 and the two-byte CRC at
        /// 8. This is why MIN_F_PARAM_LENGTH is 10.
        /// </summary>
        private const uint DEFAULT_F_PAR_CRC_OFFSET = 8;

        // F-Block Id
        private const uint IPAR_CRC_LENGTH = 4;

        #endregion

        #region Members
        /// <summary>
        /// Used only for GetDefaultText lookups of channel and bit descriptions.
        /// </summary>
        private readonly GSDMLConverter _converter;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SDDBuilder"/> class.
        /// </summary>
        /// <param name="converter">The converter.</param>
        internal SDDBuilder(GSDMLConverter converter)
        {
            // A null converter is rejected here rather than at the first text lookup.
            ExceptionFactory.Assert(converter != null);

            _converter = converter;
        }

        /// <summary>
        /// Creates a safe SDD XML file.
        /// </summary>
        /// <param name="nativeDesc">The native desc.</param>
        /// <param name="submoduleID">The submodule ID.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="sddFileName">Name of the SDD file.</param>
        /// <param name="creatorInfo">The creator info.</param>
        /// <param name="fParamData">The F parameter data.</param>
        /// <param name="ioData">The io data.</param>
        /// <returns></returns>
        internal safety_device_facet CreateSafeXML(string nativeDesc,
                                                    string submoduleID,
                                                    string deviceName,
                                                    string sddFileName,
                                                    string creatorInfo,
                                                    FParameterRecordDataInternal fParamData,
                                                    IODataInternal ioData)
        {
            safety_device_facet sdDevice = new safety_device_facet();

            sdDevice.name = deviceName;
            // The device info string embeds both descriptor CRCs, so it changes whenever either
            // one does. It is reused below as the default value of the read-only Device Info
            // parameter.
            string deviceInfo = string.Format("{0}, {1}, F_ParamDescCRC={2}, F_IO_StructureDescCRC={3}",
                                               nativeDesc,
                                               submoduleID,
                                               fParamData.ParamDescCRC,
                                               ioData.IoStructureDescCRC);
            sdDevice.info = new safety_device_facetInfo();
            sdDevice.info.file_id = sddFileName;
            sdDevice.info.device_info = deviceInfo;
            sdDevice.info.creator_info = creatorInfo;

            safety_device_facetProtocol_info protocol_info = new safety_device_facetProtocol_info();
            protocol_info.name = "PROFIsafe SDD V1.0";
            protocol_info.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
            // Fixed protocol identification for the fail-safe form; CreateXML writes 0xFF00 with
            // fail_safe false instead.
            protocol_info.protocol_type.Value = 0x101;
            protocol_info.protocol_type.fail_safe = true;
            protocol_info.protocol_params_facet = 0;
            sdDevice.protocol_info = protocol_info;

            // Starts from the 10-byte default block with the CRC at byte 8. An iParCRC in the
            // block ID inserts four bytes before the CRC, giving a 14-byte block with the CRC at
            // byte 12.
            uint fParamLength = MIN_F_PARAM_LENGTH;
            uint fCrcOffset = DEFAULT_F_PAR_CRC_OFFSET;
            bool iParCrcInBlock = FParameterRecordDataInternal.IParCRCInBlockId(fParamData);
            if (iParCrcInBlock)
            {
                // A block ID that calls for an iParCRC requires the record to actually specify
                // one.
                ExceptionFactory.Assert(fParamData.iParCRCSpecified);
                fParamLength += IPAR_CRC_LENGTH;
                fCrcOffset += IPAR_CRC_LENGTH;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            safety_device_facetProtocol_infoBlob_section protocol_blob_section = new safety_device_facetProtocol_infoBlob_section();
            protocol_blob_section.bit_offset = 0;
            // Byte length converted to bits: 10 bytes give 80 bits and 14 bytes give 112.
            protocol_blob_section.bit_length = fParamLength * BITS;
            protocol_blob_section.name = "F-Parameter";
            protocol_blob_section.type = "protocol_config";
            sdDevice.protocol_info.stack_params_info = new safety_device_facetProtocol_infoBlob_section[] { protocol_blob_section };
            // The module address is F_Dest_Add, the parameter with id 6 in the list below.
            sdDevice.protocol_info.module_adr_param = 6;
            sdDevice.protocol_info.module_adr_paramSpecified = true;

            // Same I/O layout that CreateXML produces for the unsafe form.
            sdDevice.io_structure = CreateIoStructure(ioData);

            // Receives the already widened fParamLength, so blob_size equals the protocol section
            // length.
            params_facetType protocol_params = this.CreateParameters(fParamData, fParamLength, deviceName, deviceInfo, creatorInfo);
            sdDevice.parameters = new params_facetType[] { protocol_params };

            params_facetTypeCrc_info crc_info = new params_facetTypeCrc_info();
            // Describes the block checksum with the same 16-bit polynomial ProfiSafeCRCCalculator
            // uses and a start value of 0. The checksum sits at fCrcOffset in bits: 64 normally,
            // 96 with an iParCRC.
            crc_info.start_value = 0;
            crc_info.polynom = ProfiSafeCRCCalculator.CRC_POLYNOM16;
            crc_info.bit_offset = fCrcOffset * BITS;
            crc_info.bit_length = 16;
            crc_info.null_substitute = 1;
            crc_info.modification = params_facetTypeCrc_infoModification.none;
            crc_info.xor_mask = 0;
            crc_info.direction = params_facetTypeCrc_infoDirection.forward;
            params_facetTypeCrc_infoBlob_section blob_section_crc_0 = new params_facetTypeCrc_infoBlob_section();
            blob_section_crc_0.bit_offset = 0;
            // This section always spans bytes 0 to 7 (flags, addresses and watchdog time), which
            // is 64 bits.
            blob_section_crc_0.bit_length = DEFAULT_F_PAR_CRC_OFFSET * BITS;

            if (iParCrcInBlock)
            {
                ExceptionFactory.Assert(fParamData.iParCRCSpecified);
                params_facetTypeCrc_infoBlob_section blob_section_crc_1 = new params_facetTypeCrc_infoBlob_section();
                blob_section_crc_1.bit_offset = DEFAULT_F_PAR_CRC_OFFSET * BITS;
                blob_section_crc_1.bit_length = IPAR_CRC_LENGTH * BITS;
                // The iParCRC section, bits 64 to 95, is placed ahead of the fixed 64-bit section
                // in the array.
                crc_info.blob_section = new params_facetTypeCrc_infoBlob_section[] { blob_section_crc_1,
                                                                                     blob_section_crc_0 };
            }
            else
            {
                crc_info.blob_section = new params_facetTypeCrc_infoBlob_section[] { blob_section_crc_0 };
            }

            protocol_params.crc_info = crc_info;

            return sdDevice;
        }

        /// <summary>
        /// Creates an unsafe SDD XML file.
        /// </summary>
        /// <param name="nativeDesc">The native desc.</param>
        /// <param name="submoduleID">The submodule ID.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="sddFileName">Name of the SDD file.</param>
        /// <param name="creatorInfo">The creator info.</param>
        /// <param name="ioData">The io data.</param>
        /// <returns></returns>
        internal safety_device_facet CreateXML(string nativeDesc,
                                                string submoduleID,
                                                string deviceName,
                                                string sddFileName,
                                                string creatorInfo,
                                                IODataInternal ioData)
        {
            safety_device_facet sdDevice = new safety_device_facet();
            sdDevice.name = deviceName;

            // The unsafe form has no F-parameter block, parameters or CRC info, and its device
            // info carries no descriptor CRCs.
            string deviceInfo = string.Format("{0}, {1}", nativeDesc, submoduleID);

            sdDevice.info = new safety_device_facetInfo();
            sdDevice.info.file_id = sddFileName;
            sdDevice.info.device_info = deviceInfo;
            sdDevice.info.creator_info = creatorInfo;

            safety_device_facetProtocol_info protocol_info = new safety_device_facetProtocol_info();
            protocol_info.name = "Unsafe SDD V1.0";
            protocol_info.protocol_type = new safety_device_facetProtocol_infoProtocol_type();
            protocol_info.protocol_type.Value = 0xFF00;
            protocol_info.protocol_type.fail_safe = false;
            sdDevice.protocol_info = protocol_info;

            sdDevice.io_structure = CreateIoStructure(ioData);

            return sdDevice;
        }

        /// <summary>
        /// Creates the F-parameter parameters.
        /// </summary>
        /// <param name="fParamData">The f parameter data.</param>
        /// <param name="fParamLength">Length of the f parameter.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="creatorInfo">The creator info.</param>
        /// <returns></returns>
        private params_facetType CreateParameters(FParameterRecordDataInternal fParamData,
                                                  uint fParamLength,                                                                                                         
                                                  string deviceName,
                                                  string deviceInfo, 
                                                  string creatorInfo)
        {
            // blob_size is the whole F-parameter block in bytes, 10 or 14.
            params_facetType type = new params_facetType()
            {
                name = "F-Parameter",
                blob_size = fParamLength,
                motorola = true,
                has_unit = false
            };

            // Ids follow the order of addition from 0: CheckiPar 0, Sil 1, CrcLength 2, BlockID 3,
            // ParVersion 4, SourceAdd 5, DestAdd 6, WdTime 7, then iParCRC if present, ParCRC,
            // Device Info and Creator Info. Reordering these calls shifts the ids, including the
            // id 6 that CreateSafeXML sets as module_adr_param.
            uint id = 0;
            List<params_facetTypeParam> paramList = new List<params_facetTypeParam>();
            uint byteOffset;

            byteOffset = F_PRM_FLAG1_OFFSET;
            params_facetTypeParam paraType;
            params_facetTypeParam iParCRCType;
            params_facetTypeParam crcType;

            // F_PrmFlag1
            paraType = CreateParamType(byteOffset, fParamData.CheckiPar);
            paraType.id = id++;
            paramList.Add(paraType);
            // All three flag-1 parameters share byte offset 0. Their position inside the byte
            // comes from each parameter's BitField in the matching CreateParamType overload.
            paraType = CreateParamType(byteOffset, fParamData.Sil);
            paraType.id = id++;
            paramList.Add(paraType);
            paraType = CreateParamType(byteOffset, fParamData.CrcLength);
            paraType.id = id++;
            paramList.Add(paraType);

            // F_PrmFlag2
            byteOffset = F_PRM_FLAG2_OFFSET;
            paraType = CreateParamType(byteOffset, fParamData.BlockID);
            paraType.id = id++;
            paramList.Add(paraType);

            paraType = CreateParamType(byteOffset, fParamData.ParVersion);
            paraType.id = id++;
            paramList.Add(paraType);            

            // F_SourceAdd       
            byteOffset = F_SOURCE_ADD_OFFSET;
            paraType = CreateParamType(byteOffset, fParamData.SourceAdd);
            paraType.id = id++;
            paramList.Add(paraType);

            //  F_DestAdd
            byteOffset = F_DEST_ADD_OFFSET;
            paraType = CreateParamType(byteOffset, fParamData.DestAdd);
            paraType.id = id++;
            paramList.Add(paraType);

            // F_WD_Time
            byteOffset = F_WD_TIME_OFFSET;
            paraType = CreateParamType(byteOffset, fParamData.WdTime);
            paraType.id = id++;
            paramList.Add(paraType);

            // iParCrc
            byteOffset = DEFAULT_F_PAR_CRC_OFFSET;
            // Decided again from the block ID, so it agrees with the length and CRC offset chosen
            // in CreateSafeXML.
            if (FParameterRecordDataInternal.IParCRCInBlockId(fParamData))
            {
                ExceptionFactory.Assert(fParamData.iParCRCSpecified);
                iParCRCType = CreateParamType(byteOffset, fParamData.iParCRC);
                iParCRCType.id = id++;
                paramList.Add(iParCRCType);

                // Moves past the four iParCRC bytes so ParCRC lands at byte 12 instead of 8,
                // matching fCrcOffset.
                byteOffset += IPAR_CRC_LENGTH;
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            

            // ParCRC is always the last blob parameter, at byte 8 or 12.
            crcType = CreateParamType(byteOffset, fParamData.ParCRC);
            crcType.id = id++;
            paramList.Add(crcType);

            params_facetTypeParam deviceInfoParam, creatorInfoParam;
            // Two text entries follow ParCRC with the next ids: 10 and 11 with an iParCRC,
            // otherwise 9 and 10.
            deviceInfoParam = CreateImplicitParam(id++, "Device Info", deviceInfo);
            deviceInfoParam.description = deviceName;
            paramList.Add(deviceInfoParam);

            // id is not incremented because Creator Info is the last entry.
            creatorInfoParam = CreateImplicitParam(id, "Creator Info", creatorInfo);
            paramList.Add(creatorInfoParam);

            type.param_list = paramList.ToArray();

            return type;
        }

        /// <summary>
        /// Maps a numeric range parameter to an int_32 entry; its range item and description both
        /// carry Min and Max. A hidden parameter gets the default "0" instead of its DefaultValue.
        /// </summary>
        private params_facetTypeParam CreateParamType<T>(uint byteOffset, RangeParameter<T> rangeParameter)
        {
            params_facetTypeParam paramType = new params_facetTypeParam();
            paramType.name = rangeParameter.Name;
            paramType.hide = !rangeParameter.Visible;
            paramType.read_only = !rangeParameter.Changeable;
            paramType.description = string.Format("{0}..{1}", rangeParameter.Min, rangeParameter.Max);
            if (rangeParameter.Visible)
            {
                paramType.default_value = rangeParameter.DefaultValue.ToString();
            }
            else
            {
                paramType.default_value = "0";
            }

            // A BitField is optional here. Without one, the parameter starts at the first bit of
            // its byte; with one, FirstBit is added to the byte's start in bits.
            if (rangeParameter.BitField != null)
            {
                paramType.bit_offset = byteOffset * TestHelper.BITS_PER_BYTE + rangeParameter.BitField.FirstBit;
            }
            else
            {
                paramType.bit_offset = byteOffset * TestHelper.BITS_PER_BYTE;
            }

            paramType.bit_length = rangeParameter.BitLength;
            paramType.type = params_facetTypeParamType.int_32;
            params_facetTypeParamRange range = new params_facetTypeParamRange();
            // Convert.ToInt64 throws if Min or Max cannot be converted or lies outside the long
            // range.
            range.lower = Convert.ToInt64(rangeParameter.Min);
            range.upper = Convert.ToInt64(rangeParameter.Max);
            paramType.Items = new object[] { range };

            return paramType;
        }

        /// <summary>
        /// Unlike the range overload, a BitField is required here, and the default is written as
        /// the numeric value from GetValue rather than as the symbol.
        /// </summary>
        private params_facetTypeParam CreateParamType<T>(uint byteOffset, AbstractEnumParameter<T> enumParameter)
        {
            params_facetTypeParam paramType = new params_facetTypeParam();
            paramType.name = enumParameter.Name;
            paramType.hide = !enumParameter.Visible;
            paramType.read_only = !enumParameter.Changeable;
            if (enumParameter.Visible)
            {
                paramType.default_value = enumParameter.GetValue(enumParameter.DefaultValue).ToString();
            }
            else
            {
                paramType.default_value = "0";
            }
         
            ExceptionFactory.Assert(enumParameter.BitField != null);
            paramType.bit_offset = byteOffset * TestHelper.BITS_PER_BYTE + enumParameter.BitField.FirstBit;
            paramType.bit_length = enumParameter.BitLength;
            paramType.type = params_facetTypeParamType.@enum;

            List<params_facetTypeParamEnum_value> enumList = new List<params_facetTypeParamEnum_value>();
            StringBuilder allowedValues = new StringBuilder();
            // Each allowed value becomes a name/value enum item. The symbols are also joined into
            // the description, so three symbols S1, S2, S3 give "S1 S2 S3".
            foreach (T aValue in enumParameter.AllowedValues)
            {
                // A space goes only before the second and later symbols, so there is no leading
                // space. An empty AllowedValues gives an empty description and no enum items.
                if (allowedValues.Length > 0)
                {
                    allowedValues.Append(" ");
                }
                else
                {
                    TestHelper.DoNothingButRespectCodingRules();
                }
                params_facetTypeParamEnum_value enumValue = new params_facetTypeParamEnum_value();
                enumValue.name = enumParameter.GetSymbol(aValue);
                enumValue.value = enumParameter.GetValue(aValue);
                enumList.Add(enumValue);
                allowedValues.Append(enumValue.name);
            }
            paramType.Items = enumList.ToArray();
            paramType.description = allowedValues.ToString();
            return paramType;

        }

        /// <summary>
        /// Text entries have zero bit offset and length, so they take no space in the parameter
        /// blob; the caller's text becomes their read-only default value.
        /// </summary>
        private params_facetTypeParam CreateImplicitParam(uint id, string name, string infoTxt)
        {
            return new params_facetTypeParam()
            {
                id = id,
                type = params_facetTypeParamType.text,
                bit_offset = 0,
                bit_length = 0,
                name = name,
                description = string.Empty,
                hide = false,
                read_only = true,
                default_value = infoTxt
            };
        }

        /// <summary>
        /// Inputs and outputs are laid out independently, each starting at bit 0.
        /// </summary>
        private safety_device_facetIo_structure CreateIoStructure(IODataInternal ioData)
        {
            safety_device_facetIo_structure ios = new safety_device_facetIo_structure();
            ios.motorola = true;

            io_sectionType safetyInputs = new io_sectionType();
            uint inputBitLength = 0;
            List<channelType> inputChannels = CreateIOChannels(ioData.Inputs, out inputBitLength);
            safetyInputs.channel = inputChannels.ToArray();
            safetyInputs.bit_length = inputBitLength;
            ios.inputs = safetyInputs;

            io_sectionType safetyOutputs = new io_sectionType();
            uint outputBitLength = 0;
            List<channelType> outputChannels = CreateIOChannels(ioData.Outputs, out outputBitLength);
            safetyOutputs.channel = outputChannels.ToArray();
            safetyOutputs.bit_length = outputBitLength;
            ios.outputs = safetyOutputs;

            return ios;
        }

        private List<channelType> CreateIOChannels(IODataList items, out uint bitLength)
        {
            bitLength = 0;

            List<channelType> channelList = new List<channelType>();
            foreach (IDataItem da in items)
            {
                IODataItem item = da as IODataItem;

                // IXSUP and XSUP items produce no channel, but their bits still advance the offset
                // so later channels keep their true position. For example, a 16-bit channel, an
                // 8-bit XSUP and a 32-bit channel give offsets 0 and 24 and a section length of
                // 56.
                if (item.DataType != IoDataType.IXSUP && item.DataType != IoDataType.XSUP)
                {
                    channelType channel = GetChannelType(item);
                    // Offsets accumulate each channel's bit_length, which GetChannelType copies
                    // from the item's BitLength.
                    channel.bit_offset = bitLength;
                    bitLength += channel.bit_length;
                    channel.description = _converter.GetDefaultText(item.TextID);

                    channelList.Add(channel);
                }
                else
                {
                    bitLength += item.BitLength;
                }
            }

            return channelList;
        }

        /// <summary>
        /// Gets the type of the channel.
        /// </summary>
        /// <param name="ioDataItem">The io data item.</param>
        /// <returns></returns>
        /// <exception cref="GSDMLConverterInternalErrorException"></exception>
        private channelType GetChannelType(IODataItem ioDataItem)
        {
            channelType channel = new channelType();
            // The outer length always comes from the item; the sub-channels built below for struct
            // and array types do not change it.
            channel.bit_length = ioDataItem.BitLength;
            bool useAsBits = ioDataItem.UseAsBits;
            bool useBitItems = (ioDataItem.BitItems.Count > 0);
          
            switch (ioDataItem.DataType)
            {
                case IoDataType.Bool:
                case IoDataType.I16:
                case IoDataType.I32:
                case IoDataType.I64:
                    channel.type = channelTypeType.@int;
                    break;
                case IoDataType.U8:
                case IoDataType.U16:
                case IoDataType.U32:
                case IoDataType.U64:
                    // Unsigned items are plain uint unless UseAsBits is set. Then they become a
                    // bits channel or, with named bit items, a struct holding one 1-bit
                    // sub-channel per bit.
                    if (useAsBits)
                    {
                        if (useBitItems)
                        {
                            channel.type = channelTypeType.@struct;
                            channel.logical_type = GetLogicalTypeOfUnsignedInt(ioDataItem.DataType);
                            List<channelType> bitChannelList = new List<channelType>();
                            // Bit0 to Bit(BitLen-1)
                            for (byte i = 0; i < ioDataItem.BitLength; i++)
                            {
                                string desc = null;
                                string tID = null;
                                // Every bit below BitLength gets a sub-channel. Named bits take
                                // their text through the converter and the rest get "Bit" plus the
                                // index, so an 8-bit item with only bit 2 named yields Bit0, Bit1,
                                // bit 2's text, then Bit3 to Bit7.
                                if (ioDataItem.BitItems.TryGetValue(i, out tID))
                                {
                                    desc = _converter.GetDefaultText(tID);
                                }
                                else
                                {
                                    desc = string.Format("Bit{0}", i);
                                }

                                channelType bitChannel = new channelType();
                                bitChannel.bit_length = 1;
                                bitChannel.bit_offset = i;
                                bitChannel.description = desc;
                                bitChannel.type = channelTypeType.bits;

                                bitChannelList.Add(bitChannel);
                            }

                            channel.channel = bitChannelList.ToArray();
                            
                        }
                        else
                        {
                            channel.type = channelTypeType.bits;
                        }
                    }
                    else
                    {
                        channel.type = channelTypeType.@uint;
                    }
                    break;
                case IoDataType.Float32:
                case IoDataType.Float64:
                    channel.type = channelTypeType.@float;
                    break;
                case IoDataType.AXIS_U8_U8:
                    {
                        // Two 8-bit unsigned sub-channels at bits 0 and 8.
                        channel.type = channelTypeType.@struct;
                        channelType item0 = new channelType();
                        item0.type = channelTypeType.@uint;
                        item0.bit_offset = 0;
                        item0.bit_length = 8;

                        channelType item1 = new channelType();
                        item1.type = channelTypeType.@uint;
                        item1.bit_offset = 8;
                        item1.bit_length = 8;

                        channel.channel = new channelType[]
                        {
                            item0, item1
                        };
                    }
                    break;
                case IoDataType.AXIS_CONTROL:
                    {
                        // A 32-bit float at bit 0 followed by an 8-bit unsigned at bit 32. That is
                        // 40 bits, matching the five bytes IOStructureDesc counts per AXIS_CONTROL
                        // item.
                        channel.type = channelTypeType.@struct;
                        channelType item0 = new channelType();
                        item0.type = channelTypeType.@float;
                        item0.bit_offset = 0;
                        item0.bit_length = 32;

                        channelType item1 = new channelType();
                        item1.type = channelTypeType.@uint;
                        item1.bit_offset = 32;
                        item1.bit_length = 8;

                        channel.channel = new channelType[]
                        {
                            item0, item1
                        };
                    }
                    break;
                case IoDataType.Ascii:
                case IoDataType.OctetString:
                    // An array of Length elements, described by a single 8-bit unsigned element
                    // template with no offset.
                    channel.type = channelTypeType.array;
                    channel.elements = ioDataItem.Length;
                    channel.elementsSpecified = true;
                    channelType uintItem = new channelType();
                    uintItem.type = channelTypeType.@uint;
                    uintItem.bit_length = 8;

                    channel.channel = new channelType[]
                        {
                            uintItem
                        };
                    break;
                // Six sub-channels of 8 bits, one per octet, ending at bit 48.
                case IoDataType.MAC_Address:
                    {
                        channel.type = channelTypeType.@struct;
                        channelType uintItem0 = new channelType();
                        uintItem0.type = channelTypeType.@uint;
                        uintItem0.bit_offset = 0;
                        uintItem0.bit_length = 8;

                        channelType uintItem1 = new channelType();
                        uintItem1.type = channelTypeType.@uint;
                        uintItem1.bit_offset = 8;
                        uintItem1.bit_length = 8;

                        channelType uintItem2 = new channelType();
                        uintItem2.type = channelTypeType.@uint;
                        uintItem2.bit_offset = 16;
                        uintItem2.bit_length = 8;

                        channelType uintItem3 = new channelType();
                        uintItem3.type = channelTypeType.@uint;
                        uintItem3.bit_offset = 24;
                        uintItem3.bit_length = 8;

                        channelType uintItem4 = new channelType();
                        uintItem4.type = channelTypeType.@uint;
                        uintItem4.bit_offset = 32;
                        uintItem4.bit_length = 8;

                        channelType uintItem5 = new channelType();
                        uintItem5.type = channelTypeType.@uint;
                        uintItem5.bit_offset = 40;
                        uintItem5.bit_length = 8;

                        channel.channel = new channelType[]
                        {
                            uintItem0, uintItem1, uintItem2, uintItem3, uintItem4, uintItem5
                        };
                    }
                    break;
                case IoDataType.IPv4_Address:
                case IoDataType.Time: 
                    {
                        // IPv4_Address and Time share one layout: a 32-bit unsigned at bit 0 and a
                        // 16-bit unsigned at bit 32.
                        channel.type = channelTypeType.@struct;
                        channelType uintItem0 = new channelType();
                        uintItem0.type = channelTypeType.@uint;
                        uintItem0.bit_offset = 0;
                        uintItem0.bit_length = 32;

                        channelType uintItem1 = new channelType();
                        uintItem1.type = channelTypeType.@uint;
                        uintItem1.bit_offset = 32;
                        uintItem1.bit_length = 16;

                        channel.channel = new channelType[]
                        {
                            uintItem0, uintItem1
                        };
                    }
                    break;
                case IoDataType.PN_IPSuite:
                    channel.type = channelTypeType.@uint;
                    break;
                case IoDataType.Version_1_0:
                    channel.type = channelTypeType.@uint;
                    break;
                case IoDataType.SystemInfo_Connection_Status:
                    channel.type = channelTypeType.@uint;
                    break;
                case IoDataType.SystemInfo_Device_Status:
                    channel.type = channelTypeType.@int;
                    break;
                // Any type not listed throws. IXSUP and XSUP never reach this switch because
                // CreateIOChannels filters them out first.
                default:
                    throw new GSDMLConverterInternalErrorException();
            }

            return channel;
        }

        /// <summary>
        /// Called only for U8 to U64 items with named bit items, so GetChannelType never reaches
        /// the default branch.
        /// </summary>
        private string GetLogicalTypeOfUnsignedInt(IoDataType dataType)
        {
            switch (dataType)
            {
                case IoDataType.U8:
                    return "BYTE";
                case IoDataType.U16:
                    return "WORD";
                case IoDataType.U32:
                    return "DWORD";
                case IoDataType.U64:
                    return "LWORD";
                default:
                    throw new GSDMLConverterInternalErrorException();
            }
        }
    }
}
