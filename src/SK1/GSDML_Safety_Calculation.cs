/*
 * Condenses a module's safety input and output item lists into a fixed set of byte and channel
 * counts, then turns those counts into a PROFIsafe I/O structure checksum. The IOStructureDesc
 * constructor walks Inputs and then Outputs once. It adds each item's byte length to an address
 * range and, by data type, to a composite, U8U8, bool, int, dint or real counter.
 * IOStructureDescCRC.CreateCRC feeds the finished counts, in a fixed order, into a
 * ProfiSafeCRCCalculator: VERSION2 gives a 32-bit CRC over extra fields, any other version a
 * 16-bit CRC. CheckCompatible tells whether the counts fit a given version.
 */
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Stores PROFIsafe data which depends from the safety data supplied.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class IOStructureDesc
    {
        #region Members
        /// <summary>
        /// Copied from the input data rather than derived. It picks the CRC width and the fields
        /// covered in CreateCRC, and it is the only field set outside the two loops.
        /// </summary>
        private readonly byte _version;

        /// <summary>
        /// Sum of GetByteLength over every input item, including IXSUP and XSUP items, which add to
        /// no other counter.
        /// </summary>
        private readonly ushort _inAddressRange;
        /// <summary>
        /// Each counter starts at zero and only grows in the constructor, so an empty Inputs list
        /// leaves all input counts at zero.
        /// </summary>
        private readonly ushort _countInputBytesComposite;
        private readonly ushort _countInputBytesU8U8;
        private readonly ushort _countInputChannelsBoolMax;
        private readonly ushort _countInputBytesBoolMax;
        private readonly ushort _countInputChannelsInt;
        private readonly ushort _countInputChannelsDInt;
        private readonly ushort _countInputChannelsReal;

        /// <summary>
        /// The output counters mirror the input ones and are filled by the second loop with the
        /// same rules. The bool pair has no Max suffix but is summed the same way.
        /// </summary>
        private readonly ushort _outAddressRange;
        private readonly ushort _countOutputBytesComposite;
        private readonly ushort _countOutputBytesU8U8;
        private readonly ushort _countOutputChannelsBool;
        private readonly ushort _countOutputBytesBool;
        private readonly ushort _countOutputChannelsInt;
        private readonly ushort _countOutputChannelsDInt;
        private readonly ushort _countOutputChannelsReal;
        #endregion

        #region Properties
        /// <summary>
        /// All properties are read-only views of the fields, so a descriptor cannot change once it
        /// is constructed.
        /// </summary>
        public byte Version
        {
            get { return _version; }
        }

        public ushort InAddressRange
        {
            get { return _inAddressRange; }
        }

        public ushort CountInputBytesComposite
        {
            get { return _countInputBytesComposite; }
        }

        public ushort CountInputBytesU8U8
        {
            get { return _countInputBytesU8U8; }
        }

        public ushort CountInputChannelsBoolMax
        {
            get { return _countInputChannelsBoolMax; }
        }

        public ushort CountInputBytesBoolMax
        {
            get { return _countInputBytesBoolMax; }
        }

        public ushort CountInputChannelsInt
        {
            get { return _countInputChannelsInt; }
        }

        public ushort CountInputChannelsDInt
        {
            get { return _countInputChannelsDInt; }
        }

        public ushort CountInputChannelsReal
        {
            get { return _countInputChannelsReal; }
        }

        public ushort OutAddressRange
        {
            get { return _outAddressRange; }
        }

        public ushort CountOutputBytesComposite
        {
            get { return _countOutputBytesComposite; }
        }

        public ushort CountOutputBytesU8U8
        {
            get { return _countOutputBytesU8U8; }
        }

        public ushort CountOutputChannelsBool
        {
            get { return _countOutputChannelsBool; }
        }

        public ushort CountOutputBytesBool
        {
            get { return _countOutputBytesBool; }
        }

        public ushort CountOutputChannelsInt
        {
            get { return _countOutputChannelsInt; }
        }

        public ushort CountOutputChannelsDInt
        {
            get { return _countOutputChannelsDInt; }
        }

        public ushort CountOutputChannelsReal
        {
            get { return _countOutputChannelsReal; }
        }
        #endregion

        /// <summary>
        /// CreateCRC tests only for VERSION2, so every other value, VERSION_INVALID included, takes
        /// the 16-bit path there.
        /// </summary>
        public static readonly byte VERSION_INVALID = 0x00;
        public static readonly byte VERSION1 = 0x01;
        public static readonly byte VERSION2 = 0x02;

        /// <summary>
        /// An item whose DataType is missing from the switch aborts construction with
        /// GSDMLConverterInternalErrorException. This includes types such as Bool or Float64 that
        /// SDDBuilder.GetChannelType accepts.
        /// </summary>
        internal IOStructureDesc(IODataInternal ioData)
        {
            _version = ioData.IoStructureDescVersion;

            foreach (IDataItem da in ioData.Inputs)
            {
                IODataItem item = da as IODataItem;

                ushort byteLength = IODataItem.GetByteLength(item);

                // Every item counts toward the address range whatever its type; for example, a
                // two-byte U16 and a one-byte XSUP give 3. The ushort compound addition wraps past
                // 65535 unless arithmetic is checked.
                _inAddressRange += byteLength;

                switch (item.DataType)
                {
                    // A composite axis item adds five bytes to the composite count, whatever its
                    // own byte length is.
                    case IoDataType.AXIS_CONTROL:
                        _countInputBytesComposite += 5;
                        break;
                    case IoDataType.AXIS_U8_U8:
                        // Adds two bytes per AXIS_U8_U8 item regardless of the item's own length.
                        // Any non-zero count here makes CheckCompatible return false for VERSION1.
                        _countInputBytesU8U8 += 2;
                        break;
                    case IoDataType.U8:
                    case IoDataType.U16:
                    case IoDataType.U32:
                        // By default there is one bool channel per bit, byteLength times
                        // BITS_PER_BYTE. A non-empty BitItems list replaces that with the number
                        // of named bits, while the byte count still uses the full length. For
                        // example, a two-byte U16 with three bit items adds 3 channels and 2
                        // bytes.
                        ushort channels = (ushort)(byteLength * TestHelper.BITS_PER_BYTE);
                        if (item.BitItems.Count > 0)
                        {
                            // Guards the narrowing cast on the next line so the channel count
                            // cannot be truncated.
                            ExceptionFactory.Assert(item.BitItems.Count <= ushort.MaxValue);
                            channels = (ushort) item.BitItems.Count;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        _countInputChannelsBoolMax += channels;
                        _countInputBytesBoolMax += byteLength;
                        break;
                    case IoDataType.I16:
                        // Int, DInt and real counters grow by one per item, not per byte.
                        _countInputChannelsInt++;
                        break;
                    case IoDataType.I32:
                        _countInputChannelsDInt++;
                        break;
                    case IoDataType.Float32:
                        _countInputChannelsReal++;
                        break;
                    case IoDataType.IXSUP:
                    // Status items contribute only to the address range.
                    case IoDataType.XSUP:
                        //Nothing
                        break;
                    default:
                        throw new GSDMLConverterInternalErrorException();
                }
            }

            // Same per-type rules as the input loop, written to the output counters.
            foreach (IDataItem da in ioData.Outputs)
            {
                IODataItem item = da as IODataItem;

                ushort byteLength = IODataItem.GetByteLength(item);

                _outAddressRange += byteLength;

                switch (item.DataType)
                {
                    case IoDataType.AXIS_CONTROL:
                        _countOutputBytesComposite += 5;
                        break;
                    case IoDataType.AXIS_U8_U8:
                        _countOutputBytesU8U8 += 2;
                        break;
                    case IoDataType.U8:
                    case IoDataType.U16:
                    case IoDataType.U32:
                        ushort channels = (ushort)(byteLength * TestHelper.BITS_PER_BYTE);

                        if (item.BitItems.Count > 0)
                        {
                            ExceptionFactory.Assert(item.BitItems.Count <= ushort.MaxValue);
                            channels = (ushort)item.BitItems.Count;
                        }
                        else
                        {
                            TestHelper.DoNothingButRespectCodingRules();
                        }

                        _countOutputChannelsBool += channels;
                        _countOutputBytesBool += byteLength;
                        break;
                    case IoDataType.I16:
                        _countOutputChannelsInt++;
                        break;
                    case IoDataType.I32:
                        _countOutputChannelsDInt++;
                        break;
                    case IoDataType.Float32:
                        _countOutputChannelsReal++;
                        break;
                    case IoDataType.IXSUP:
                    case IoDataType.XSUP:
                        //Nothing
                        break;
                    default:
                        throw new GSDMLConverterInternalErrorException();
                }
            }
        }

        internal bool CheckCompatible(byte version)
        {
            // The 16-bit CRC has no fields for U8U8 bytes or DInt channels, so any such item in
            // either direction makes the descriptor incompatible with VERSION1. The ushort "<= 0"
            // tests amount to "== 0". Every other version, VERSION_INVALID included, returns true.
            if (version == VERSION1)
            {
                return (CountInputBytesU8U8 <= 0 && CountOutputBytesU8U8 <= 0 && CountInputChannelsDInt <= 0 &&
                       CountOutputChannelsDInt <= 0);
            }

            return true;
        }

    }

    /// <summary>
    /// Stateless helper: each CreateCRC call builds its own calculator starting from zero, so
    /// results do not depend on earlier calls.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class IOStructureDescCRC
    {
        /// <summary>
        /// Calculates the CRC value of a given F-I/O-Strucure.
        /// </summary>
        /// <param name="desc">The F-I/O-Strucure to calulate the CRC for.</param>
        /// <returns>The CRC value of the F-I/O-Strucure.</returns>
        internal static uint CreateCRC(IOStructureDesc desc)
        {
            // VERSION2 selects the 32-bit CRC, which also covers the version byte and the U8U8 and
            // DInt counts. The 16-bit path leaves those out, matching what CheckCompatible forbids
            // for VERSION1.
            bool b32Bit = (desc.Version == IOStructureDesc.VERSION2);

            // Start value zero with big-endian order, so each ushort below is fed high byte first.
            // For example, an InAddressRange of 12 enters as 0x00 then 0x0C, each byte processed
            // most significant bit first.
            ProfiSafeCRCCalculator calc = new ProfiSafeCRCCalculator(0x00000000, b32Bit, true);

            if (b32Bit)
            {
                // Version goes in as a single byte through the byte overload, ahead of every
                // count.
                calc.AddData(desc.Version);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            // The CRC depends on the order of the AddData calls: swapping any two fields changes
            // the result. The sequence must stay inputs first, then outputs, each in this order.
            calc.AddData(desc.InAddressRange);
            calc.AddData(desc.CountInputBytesComposite);
            if (b32Bit)
            {
                calc.AddData(desc.CountInputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            calc.AddData(desc.CountInputChannelsBoolMax);
            calc.AddData(desc.CountInputBytesBoolMax);
            calc.AddData(desc.CountInputChannelsInt);
            if (b32Bit)
            {
                calc.AddData(desc.CountInputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountInputChannelsReal);

            calc.AddData(desc.OutAddressRange);
            calc.AddData(desc.CountOutputBytesComposite);
            if (b32Bit)
            {
                calc.AddData(desc.CountOutputBytesU8U8);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            calc.AddData(desc.CountOutputChannelsBool);
            calc.AddData(desc.CountOutputBytesBool);
            calc.AddData(desc.CountOutputChannelsInt);
            if (b32Bit)
            {
                calc.AddData(desc.CountOutputChannelsDInt);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            calc.AddData(desc.CountOutputChannelsReal);

            // Crc32 and Crc16 assert the width chosen at construction, so the getter used must
            // match b32Bit. The 16-bit value is widened to uint on return.
            if (b32Bit)
            {
                return calc.Crc32;
            }
            else
            {
                return calc.Crc16;
            }            
        }
    }
}
