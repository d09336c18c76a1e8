// Stand-in for the outside AcpCryptoLib library's CRC-32 hash, which the job engine uses to checksum
// firmware bundles and language-pack BBF files. Standard CRC-32 (polynomial 0xEDB88320, initial and
// final value 0xFFFFFFFF); the four hash bytes are most significant first.
using System.Security.Cryptography;

namespace AcpCryptoLib
{
    public class Crc32 : HashAlgorithm
    {
        private static readonly uint[] Table = BuildTable();
        private uint _crc;

        public Crc32()
        {
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize()
        {
            _crc = 0xFFFFFFFF;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int i = ibStart; i < ibStart + cbSize; i++)
            {
                _crc = (_crc >> 8) ^ Table[(_crc ^ array[i]) & 0xFF];
            }
        }

        protected override byte[] HashFinal()
        {
            uint value = ~_crc;
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
