using System;
using System.Text;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Builds a PROFIsafe checksum bit by bit, 16 or 32 bits wide, with no final XOR and no bit
    /// reversal.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class ProfiSafeCRCCalculator
    {
        private uint _uiCrc;
        private readonly bool _bigEndian;
        private readonly bool _b32bit;

        /// <summary>
        /// x^16+x^14+x^11+x^10+x^9+x^7+x^5+x^3+x+1
        /// </summary>
        public const ushort CRC_POLYNOM16 = 0x4EAB;

        /// <summary>
        /// x^32+x^31+x^30+x^29+x^28+x^26+x^23+x^21+x^19+x^18+x^15+x^14+x^13+x^12+x^11+x^9+x^8+x^4+x+1
        /// </summary>
        public const uint CRC_POLYNOM32 = 0xF4ACFB13;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfiSafeCRCCalculator"/> class.
        /// </summary>
        /// <param name="uiCrc">The ui CRC.</param>
        /// <param name="b32bit">if set to <c>true</c> [b32bit].</param>
        /// <param name="bigEndian">if set to <c>true</c> [big endian].</param>
        internal ProfiSafeCRCCalculator(uint uiCrc, bool b32bit, bool bigEndian)
        {
            // The current register value; it starts at the given start value and carries over
            // between AddData calls.
            this._uiCrc = uiCrc;
            this._bigEndian = bigEndian;
            this._b32bit = b32bit;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ProfiSafeCRCCalculator"/> class.
        /// </summary>
        /// <param name="uiCrc">The ui CRC.</param>
        internal ProfiSafeCRCCalculator(uint uiCrc)
        {
            this._uiCrc = uiCrc;
        }

        /// <summary>
        /// Valid only in 32-bit mode; reading it from a 16-bit calculator fails the assertion.
        /// </summary>
        public uint Crc32
        {
            get
            {
                ExceptionFactory.Assert(_b32bit);
                return _uiCrc;
            }
        }

        /// <summary>
        /// Valid only in 16-bit mode; the register never holds more than 16 bits there, so the cast
        /// loses nothing.
        /// </summary>
        public ushort Crc16
        {
            get
            {
                ExceptionFactory.Assert(!_b32bit);
                return (ushort)_uiCrc;
            }
        }

        /// <summary>
        /// Adds the data of a data set (string) to CRC calculation.
        /// </summary>
        /// <param name="stValue">String that is to be added to the crc generation. ASCII coding is assumed</param>
        internal void AddData(string stValue)
        {
            // Encodes as UTF-8; this matches ASCII only for plain ASCII text, and other characters
            // add several bytes each.
            byte[] data = Encoding.UTF8.GetBytes(stValue);
            AddData(data);
        }


        /// <summary>
        /// Adds the data of a data set to CRC calculation.
        /// </summary>
        /// <param name="data">Data set that is to be added to the crc generation</param>
        internal void AddData(byte data)
        {
            this._uiCrc = this.CalcCRC(this._uiCrc, data);
        }

        /// <summary>
        /// Adds the data of a data set to CRC calculation.
        /// </summary>
        /// <param name="data">Data set that is to be added to the crc generation</param>
        internal void AddData(byte[] data)
        {
            foreach (byte b in data)
            {
                this._uiCrc = this.CalcCRC(this._uiCrc, b);
            }
        }

        /// <summary>
        /// Adds the data of a short value to CRC calculation.
        /// </summary>
        /// <param name="sValue">Data set that is to be added to the crc generation</param>
        internal void AddData(ushort sValue)
        {
            // BitConverter gives the bytes in machine order, which is little-endian on common
            // platforms; reversing turns them into big-endian. For example, 0x1234 is added as
            // 0x12, 0x34.
            byte[] data = BitConverter.GetBytes(sValue);
            if (this._bigEndian)
            {
                Array.Reverse(data);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            AddData(data);
        }

        /// <summary>
        /// Adds the data of a 32 bit integer value to CRC calculation.
        /// </summary>
        /// <param name="uiValue">Data set that is to be added to the crc generation</param>
        internal void AddData(uint uiValue)
        {
            // 0x11223344 is added as 0x11, 0x22, 0x33, 0x44 in big-endian mode.
            byte[] data = BitConverter.GetBytes(uiValue);
            if (this._bigEndian)
            {
                Array.Reverse(data);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }
            AddData(data);

        }


        private uint CalcCRC(uint uiCrc, byte byData)
        {
            if (this._b32bit)
            {
                return CalcCRC32(uiCrc, byData);
            }
            else
            {
                return CalcCRC16((ushort)uiCrc, byData);
            }
        }

        /// <summary>
        /// Processes the byte most significant bit first and shifts the register left; the
        /// polynomial is applied when the register's top bit differs from the current data bit.
        /// </summary>
        private uint CalcCRC32(uint uiCrc, byte byData)
        {
            byte byCompare = byData;
            uint uiAct;

            for (int n = 1; n <= 8; n++)
            {
                // Comparing top bits this way equals XORing the data bit into the register and
                // testing the result, so no separate input XOR is needed.
                if (((uiCrc & 0x80000000) == 0x80000000) != ((byCompare & 0x80) == 0x80))
                {
                    uiAct = CRC_POLYNOM32;
                    // The bit shifted out is dropped by the shift, and the polynomial adds the
                    // remaining terms below x^32.
                    uiCrc = uiCrc << 1;
                    uiCrc = uiCrc ^ uiAct;
                }
                else
                {
                    uiCrc = uiCrc << 1;
                }

                byCompare = (byte)(byCompare << 1);
            }

            return uiCrc;
        }

        /// <summary>
        /// Same bit-serial scheme with a 16-bit register; the ushort casts keep bits above 15 from
        /// building up.
        /// </summary>
        private ushort CalcCRC16(ushort usCrc, byte byData)
        {
            byte byCompare = byData;

            for (int n = 1; n <= 8; n++)
            {
                if (((usCrc & 0x8000) == 0x8000) != ((byCompare & 0x80) == 0x80))
                {
                    usCrc = (ushort)(usCrc << 1);
                    usCrc = (ushort)(usCrc ^ CRC_POLYNOM16);
                }
                else
                {
                    usCrc = (ushort)(usCrc << 1);
                }

                byCompare = (byte)(byCompare << 1);
            }

            return usCrc;
        }
    }
}
