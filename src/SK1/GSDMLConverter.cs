using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Turns the description of one submodule into an SDD file. The safe variant checks the
    /// F-parameter and I/O structure checksums before it writes.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class GSDMLConverter : ISafeSubmoduleConverter
    {
        private readonly bool _safe;

        /// <summary>
        /// The flag selects the safe (PROFIsafe) variant; the F-parameter record is made here and
        /// filled by the host.
        /// </summary>
        internal GSDMLConverter(bool safe)
        {
            _safe = safe;
            DefaultTexts = new Dictionary<string, string>();
            FParameterRecordData = new SK1.FParameterRecordData();
        }

        public IDictionary<string, string> DefaultTexts { get; private set; }

        public IFParameterRecordData FParameterRecordData { get; private set; }

        public byte IoStructureDescVersion { get; set; }

        public uint IoStructureDescCRC { get; set; }

        /// <summary>
        /// The text of the id in the default language, or the id itself where no text is known.
        /// </summary>
        internal string GetDefaultText(string textId)
        {
            string text;
            if ((textId != null) && DefaultTexts.TryGetValue(textId, out text))
            {
                return text;
            }
            else
            {
                return textId;
            }
        }

        /// <summary>
        /// Writes the SDD to sddFileName; false, with the number of the ErrorID in errorId, when a
        /// check or a file step fails.
        /// </summary>
        public bool CreateSDD(string nativeDesc, string submoduleID, string deviceName, string sddFileName, string creatorInfo,
                              IODataList inputs, IODataList outputs, out uint errorId)
        {
            ErrorID? error;
            try
            {
                error = Convert(nativeDesc, submoduleID, deviceName, sddFileName, creatorInfo, inputs, outputs);
            }
            catch (GSDMLConverterInternalErrorException)
            {
                error = ErrorID.InternalError;
            }

            errorId = (uint)error.GetValueOrDefault();
            return (error == null);
        }

        private ErrorID? Convert(string nativeDesc, string submoduleID, string deviceName, string sddFileName, string creatorInfo,
                                 IODataList inputs, IODataList outputs)
        {
            inputs = ManipulateIncomingObject(inputs, "Inputs") as IODataList;
            outputs = ManipulateIncomingObject(outputs, "Outputs") as IODataList;
            if (string.IsNullOrEmpty(sddFileName) || (inputs == null) || (outputs == null))
            {
                return ErrorID.InvalidParameter;
            }

            IODataInternal ioData = new IODataInternal();
            ioData.IoStructureDescVersion = IoStructureDescVersion;
            ioData.IoStructureDescCRC = IoStructureDescCRC;
            ioData.Inputs = inputs;
            ioData.Outputs = outputs;

            SDDBuilder builder = new SDDBuilder(this);
            string fileId = Path.GetFileName(sddFileName);
            safety_device_facet sdd;
            if (_safe)
            {
                FParameterRecordDataInternal fParamData = new FParameterRecordDataInternal();
                fParamData.InitData(ManipulateIncomingObject(FParameterRecordData, "FParameterRecordData") as IFParameterRecordData);
                ErrorID? error = CheckSafeData(fParamData, ioData);
                if (error != null)
                {
                    return error;
                }
                sdd = builder.CreateSafeXML(nativeDesc, submoduleID, deviceName, fileId, creatorInfo, fParamData, ioData);
            }
            else
            {
                sdd = builder.CreateXML(nativeDesc, submoduleID, deviceName, fileId, creatorInfo, ioData);
            }

            return WriteSDD(sddFileName, sdd);
        }

        /// <summary>
        /// Hands an object taken in from the host to the registered test driver's manager, which
        /// may swap it; without a manager the object stays as it is.
        /// </summary>
        private static object ManipulateIncomingObject(object objectData, string dataIdentifier)
        {
            DataManipulationMgr manager = TestHelper.DataManipulationManager;
            if (manager != null)
            {
                return manager.ManipulateIncomingObject(objectData, dataIdentifier);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
                return objectData;
            }
        }

        /// <summary>
        /// The checks in the order in which they are made; the first that fails gives the error.
        /// </summary>
        private static ErrorID? CheckSafeData(FParameterRecordDataInternal fParamData, IODataInternal ioData)
        {
            byte version = ioData.IoStructureDescVersion;
            if (FParameterRecordDataInternal.IParCRCInBlockId(fParamData) && !fParamData.iParCRCSpecified)
            {
                return ErrorID.FBlockIdIParCRCError;
            }
            if (FParameterCRC.CreateFParameterDescCRC(fParamData) != fParamData.ParamDescCRC)
            {
                return ErrorID.FParameterDescCRCError;
            }
            if (FParameterCRC.CreateCRC1(fParamData) != fParamData.ParCRC.DefaultValue)
            {
                return ErrorID.FParameterCRCError;
            }
            if ((version != IOStructureDesc.VERSION1) && (version != IOStructureDesc.VERSION2))
            {
                return ErrorID.FIOStructureDescVersionError;
            }

            IOStructureDesc desc = new IOStructureDesc(ioData);
            if (!desc.CheckCompatible(version))
            {
                return ErrorID.GSDDataVersionInvalidChannelError;
            }
            // Version 1 has a 16-bit checksum.
            if ((version == IOStructureDesc.VERSION1) && (ioData.IoStructureDescCRC > ushort.MaxValue))
            {
                return ErrorID.FIOStructureDescCRCValueRange;
            }
            if (IOStructureDescCRC.CreateCRC(desc) != ioData.IoStructureDescCRC)
            {
                return ErrorID.FIOStructureDescCRCError;
            }
            return null;
        }

        /// <summary>
        /// Replaces an existing file; a file that could not be written whole is removed again.
        /// </summary>
        private static ErrorID? WriteSDD(string sddFileName, safety_device_facet sdd)
        {
            if (File.Exists(sddFileName))
            {
                try
                {
                    File.Delete(sddFileName);
                }
                catch (Exception)
                {
                    return ErrorID.FileDeleteError;
                }
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            FileStream stream;
            try
            {
                stream = File.Create(sddFileName);
            }
            catch (Exception)
            {
                return ErrorID.FileCreateError;
            }

            try
            {
                using (stream)
                {
                    new XmlSerializer(typeof(safety_device_facet)).Serialize(stream, sdd);
                }
            }
            catch (Exception)
            {
                File.Delete(sddFileName);
                return ErrorID.XMLError;
            }
            return null;
        }
    }
}
