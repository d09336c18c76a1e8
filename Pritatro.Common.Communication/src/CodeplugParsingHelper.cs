/*
 * Reads and rewrites fields inside the codeplug data blocks of a PbaObject. Each public method
 * gets the block collection from GetCodeplugInIshItemCollection, picks blocks by their IshType
 * number, and reads or edits bytes at fixed offsets in that block's Data array. After any edit,
 * UpdateIshItemCRC rewrites the block's last two bytes with a CRC-16. Password fields pass through
 * AESCryptography as hex strings: the WiFi and external data modem routines decrypt each stored
 * record, check it is printable ASCII, and re-encrypt it with encryptKey in the same place. Edits
 * go directly into the Data arrays of the collection items; no copies are made here.
 */
using authAES;

using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.Utility;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pritatro.Common.Communication
{
    /// <summary>
    /// A stateless set of static helpers. Block types are matched by their numeric IshType, and
    /// every writer finishes by recalculating the CRC of the block it changed.
    /// </summary>
    internal class CodeplugParsingHelper
    {
        // =======================================
        // OOBE: Out Of Box Experience (Wizard)
        // ---------------------------------------
        // OOBE byte location in DB1026
        //
        private const int OobeByteOffset = 164;
        /// <summary>
        /// Used as a shift count, so the mask is 1 &lt;&lt; 2 = 0x04; a byte of 0x06 at offset 164
        /// reads as set, and 0x02 reads as clear.
        /// </summary>
        private const int OobeBitOffset = 2;  // OOBE flag is at 3rd bit (right to left, range 0~7) in OobeByteOffset byte      

        /// <summary>
        /// Returns the low bit of Data[1] from the first block of type 903. Returns false when the
        /// collection is empty or has no such block. For example, Data[1] = 0x03 gives true and
        /// 0x02 gives false.
        /// </summary>
        public static bool ReadEncryptPasswordFlag(PbaObject pba)
        {
            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();

            bool res = false;
            if (codePlug.Count > 0)
            {
                foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
                {
                    if ((uint)item.Key.IshType == 903)
                    {
                        int length = item.Value.Data.Length;

                        CalcuateCRC16(item.Value.Data, 1, length - 3);
                        int ishValOffset = 1;
                        {
                            if ((item.Value.Data[ishValOffset] & (byte)0x01) != 0)
                            {
                                res = true;
                            }
                            else
                            {
                                res = false;
                            }
                        }
                        // Only the first block of type 903 is read; any later ones are ignored.
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Tests one bit counted from the least significant end, for example b = 0x04 with
        /// bitOffset 2 gives 0x04 &amp; 0x04 != 0, so true.
        /// </summary>
        private static bool GetBit(byte b, int bitOffset)
        {
            return (b & (1 << bitOffset)) != 0;
        }
        /// <summary>
        /// Looks at the first block of type 0x402 and reports the OOBE bit of its byte 164.
        /// </summary>
        public static bool ReadOutOfBoxExperienceFlag(PbaObject pba)
        {
            KeyValuePair<IshHeader, IshItem> item = pba.GetCodeplugInIshItemCollection().FirstOrDefault(x => x.Key.IshType == 0x402);  //DB1026

            byte[] codePlug = item.Value.Data;
            // Index 164 must exist, so Data needs at least 165 bytes; a shorter or null array
            // reads as false instead of throwing.
            if (codePlug == null || codePlug.Length <= OobeByteOffset)
            {
                return false;
            }

            return GetBit(codePlug[OobeByteOffset], OobeBitOffset);
        }

        /// <summary>
        /// Clears the OOBE bit in the first block of type 0x402 and re-stamps that block's CRC. A
        /// null or too-short Data array leaves the block unchanged.
        /// </summary>
        public static void UpdateOutOfBoxExperienceFlagToFalse(PbaObject pba)
        {
            KeyValuePair<IshHeader, IshItem> item = pba.GetCodeplugInIshItemCollection().FirstOrDefault(x => x.Key.IshType == 0x402);  //DB1026

            if (item.Value.Data == null || item.Value.Data.Length <= OobeByteOffset)
            {
                return;
            }

            // ~(1 << 2) cast to byte is 0xFB, so only bit 2 is cleared; for example 0x06 & 0xFB =
            // 0x02.
            int mask = ~(1 << OobeBitOffset);
            item.Value.Data[OobeByteOffset] &= (byte)(mask);
            byte[] data = item.Value.Data;
            // This block's CRC covers bytes 0 through Length-3, so the range starts at 0 and takes
            // everything except the two CRC bytes.
            UpdateIshItemCRC(ref data, 0x0, item.Value.Data.Length - 2); // Recompute 'OOBE database' Crc Bytes !
        }

        /// <summary>
        /// Returns the 48 bytes at offsets 1..48 of the first block of type 0x47E, formatted by
        /// HEXString. Returns an empty string when no such block exists.
        /// </summary>
        public static string ReadEncryptPassword(PbaObject pba)
        {
            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();

            string retString = string.Empty;
            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x47E)  // DB1150=0x47E, pin/psw                
                {
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    int ishValOffset = 1;
                    int len = 0x30;  //48

                    byte[] tmpVal = new byte[len];
                    // Array.Copy throws if Data holds fewer than 49 bytes, because the copy needs
                    // offsets 1 through 48.
                    System.Array.Copy(item.Value.Data, ishValOffset, tmpVal, 0, len);
                    retString = AESCryptography.HEXString(tmpVal);
                    break;
                }
            }

            return retString;
        }
        /// <summary>
        /// Reads two 34-byte slices of the first 0x404 block and returns their hex forms joined,
        /// head slice first. Returns an empty string if the block is absent.
        /// </summary>
        public static string ReadClearPassword(PbaObject pba)
        {
            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();

            string retString = string.Empty;

            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x404)  // DB1028=0x404, wifi clear text password                
                {
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    int ishValOffset = 103;     // 34 bytes
                    int len = CLEAR_PASSWORD_LEN; //34

                    byte[] tmpVal = new byte[len];
                    System.Array.Copy(item.Value.Data, ishValOffset, tmpVal, 0, len);
                    retString = AESCryptography.HEXString(tmpVal);

                    // The second slice ends at 155 + 34 = 189, so Data must be at least 189 bytes
                    // long or Array.Copy throws.
                    ishValOffset = 155;    // 34 bytes
                    byte[] tmpVal2 = new byte[len];
                    System.Array.Copy(item.Value.Data, ishValOffset, tmpVal2, 0, len);
                    retString += AESCryptography.HEXString(tmpVal2);
                    break;
                }
            }

            return retString;
        }
        /// <summary>
        /// Re-encrypts every 64-byte password record in each block of type 1160, 3676, 3665 or 3664
        /// under encryptKey. It does not stop at the first match. Each record is decrypted first
        /// with encryptKey when outOfBoxExperience is true, or with decryptKey otherwise. Unset or
        /// invalid records are rewritten as the encryption of an empty string.
        /// </summary>
        public static void UpdateWiFiEncryptPassword(PbaObject pba, byte[] decryptKey, byte[] encryptKey,
                                                    bool outOfBoxExperience)
        {
            string hexPwdCodeString = string.Empty;
            int recOffset = 0, recLength = 0, recCount = 0;
            byte[] chunk_in = null;

            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();
            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if (item.Key.IshType == 1160 ||
                    item.Key.IshType == 3676)
                {
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 0, length - 2);

                    // Defaults for type 3676: records start at 0x13 (19), but that is replaced
                    // below with 0x07, and the stride stays at 99.
                    recLength = 99;
                    recOffset = 0x13;
                    if (item.Key.IshType == 1160)
                    {
                        // Stride and count are big-endian 16-bit header values, for example
                        // Data[1] = 0x00 and Data[2] = 0x63 give 99. Record i then starts at 0x13
                        // + i * recLength, so i = 2 starts at byte 217.
                        recLength = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                        recCount = item.Value.Data[11] * 0x100 + item.Value.Data[12];
                    }
                    else
                    {
                        recOffset = 0x07;
                        recCount = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                    }

                    // we only need 0x40/64 characters for WiFi password as encrypted password in database
                    chunk_in = new byte[0x40];

                    hexPwdCodeString = string.Empty;

                    string plainText = string.Empty;

                    // A recCount of zero skips the loop, but the CRC is still recomputed
                    // afterwards.
                    for (int i = 0; i < recCount; i++)
                    {
                        Array.Clear(chunk_in, 0, 0x40);
                        System.Array.Copy(item.Value.Data, recOffset + (i * recLength), chunk_in, 0, 0x40);

                        hexPwdCodeString = AESCryptography.HEXString(chunk_in);

                        // A record whose hex form is made only of '0' characters counts as unset
                        // and becomes an empty password, with no decryption attempted.
                        bool hpv = true;
                        foreach (char c in hexPwdCodeString)
                        {
                            if (c != '0')
                            {
                                hpv = false;
                                break;
                            }
                        }
                        if (hpv)
                        {
                            plainText = string.Empty;
                        }
                        else if (outOfBoxExperience)
                        {
                            // With outOfBoxExperience set, the record is decrypted with the same
                            // key it is re-encrypted with below.
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, encryptKey, 0, 0x04);
                        }
                        else
                        {
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, decryptKey, 0, 0x04);
                        }

                        // A plaintext longer than 63 characters, or one with a character outside
                        // 0x20..0x7E, is replaced by an empty string, so that record is rewritten
                        // as an encrypted empty password.
                        if (!IsValidASCIIPwdString(plainText, 63))
                        {
                            plainText = string.Empty;
                        }

                        byte[] tempOutBuffer = AESCryptography.HexString2Bytes(AESCryptography.AESEncrypt_Ex(plainText, encryptKey, 0, 0x04));

                        // The ciphertext must decode to exactly 64 bytes to fill the record;
                        // otherwise EncryptPassWordFailed is thrown before this record is
                        // overwritten.
                        if (tempOutBuffer.Length != 0x40)
                        {
                            throw new CommonException(CommonErrorCode.EncryptPassWordFailed);
                        }

                        int tempOutBufferOffset = 0;

                        System.Array.Copy(tempOutBuffer, tempOutBufferOffset, item.Value.Data, recOffset + (i * recLength), 0x40);
                    }

                    byte[] data = item.Value.Data;
                    // length was taken before the loop and the copies do not change the array
                    // size, so the CRC still covers bytes 0 through Length-3.
                    UpdateIshItemCRC(ref data, 0x0, length - 2); // Recompute 'WiFi' Crc Bytes !                    
                }
                else if (item.Key.IshType == 3665 ||
                        item.Key.IshType == 3664)
                {
                    // Same re-encryption as above for types 3665 and 3664. Type 3665 records start
                    // at 0x5e (94) with stride and count taken from the header. Type 3664 records
                    // start at 0x07 with a fixed stride of 139 and the count in Data[1..2].
                    recLength = 139;
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 0, length - 2);

                    if (item.Key.IshType == 3665)
                    {
                        recOffset = 0x5e;
                        recLength = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                        recCount = item.Value.Data[11] * 0x100 + item.Value.Data[12];
                    }
                    else
                    {
                        recOffset = 0x07;
                        recCount = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                    }

                    // we only need 0x40/64 characters for WiFi password as encrypted password in database
                    chunk_in = new byte[0x40];

                    hexPwdCodeString = string.Empty;

                    string plainText = string.Empty;

                    for (int i = 0; i < recCount; i++)
                    {
                        Array.Clear(chunk_in, 0, 0x40);
                        System.Array.Copy(item.Value.Data, recOffset + (i * recLength), chunk_in, 0, 0x40);

                        hexPwdCodeString = AESCryptography.HEXString(chunk_in);

                        bool hpv = true;
                        foreach (char c in hexPwdCodeString)
                        {
                            if (c != '0')
                            {
                                hpv = false;
                                break;
                            }
                        }
                        if (hpv)
                        {
                            plainText = string.Empty;
                        }
                        else if (outOfBoxExperience)
                        {
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, encryptKey, 0, 0x04);
                        }
                        else
                        {
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, decryptKey, 0, 0x04);
                        }

                        if (!IsValidASCIIPwdString(plainText, 63))
                        {
                            plainText = string.Empty;
                        }

                        byte[] tempOutBuffer = AESCryptography.HexString2Bytes(AESCryptography.AESEncrypt_Ex(plainText, encryptKey, 0, 0x04));

                        if (tempOutBuffer.Length != 0x40)
                        {
                            throw new CommonException(CommonErrorCode.EncryptPassWordFailed);
                        }

                        int tempOutBufferOffset = 0;

                        System.Array.Copy(tempOutBuffer, tempOutBufferOffset, item.Value.Data, recOffset + (i * recLength), 0x40);
                    }

                    byte[] data = item.Value.Data;
                    UpdateIshItemCRC(ref data, 0x0, length - 2); // Recompute 'WiFi' Crc Bytes !
                }
            }
        }

        /// <summary>
        /// Re-encrypts 33-byte (0x21) external data modem passwords under encryptKey. Type 1027
        /// holds one field at 0x18c, and types 3665 and 3664 hold one field per record. Unset or
        /// invalid values are replaced by a fixed default string before encryption.
        /// </summary>
        public static void UpdateExternalDataModemEncryptPassword(PbaObject pba, byte[] decryptKey, byte[] encryptKey, bool outOfBoxExperience)
        {
            string hexPwdCodeString = string.Empty;

            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();

            // Field size shared by both branches; it is also the byte count copied back after
            // encryption.
            int recLength = 0x21;

            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if (item.Key.IshType == 1027)
                {
                    string plainText = string.Empty;
                    int length = item.Value.Data.Length;
                    // The field spans bytes 396 to 428, so shorter blocks are not touched. Blocks
                    // later in the collection are still processed.
                    if (length < 430)
                        continue;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    // 0x18c is offset 396.
                    int ishValOffset = 0x18c;

                    byte[] tmpVal = new byte[recLength];
                    System.Array.Copy(item.Value.Data, ishValOffset, tmpVal, 0, recLength);
                    hexPwdCodeString = AESCryptography.HEXString(tmpVal);

                    bool hpv = true;
                    foreach (char c in hexPwdCodeString)
                    {
                        if (c != '0')
                        {
                            hpv = false;
                            break;
                        }
                    }
                    // Unlike the WiFi routine, an all-zero field becomes the fixed default
                    // password rather than an empty one.
                    if (hpv)
                    {
                        plainText = "12345";
                    }
                    else if (outOfBoxExperience)
                    {
                        plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, encryptKey, 0, 0x03);
                    }
                    else
                    {
                        plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, decryptKey, 0, 0x03);
                    }

                    // The limit here is 32 characters of 0x20..0x7E, compared with 63 for WiFi
                    // passwords.
                    if (!IsValidASCIIPwdString(plainText, 32))
                    {
                        plainText = "12345";
                    }

                    // Only the first 2 * 33 = 66 hex characters of the ciphertext are kept, giving
                    // 33 bytes. Substring throws ArgumentOutOfRangeException if the encrypted hex
                    // is shorter than 66 characters.
                    byte[] tempOutBuffer = AESCryptography.HexString2Bytes(AESCryptography.AESEncrypt_Ex(plainText, encryptKey, 0, 0x03).Substring(0, (2 * recLength)));

                    int tempOutBufferOffset = 0;

                    System.Array.Copy(tempOutBuffer, tempOutBufferOffset, item.Value.Data, ishValOffset, recLength);

                    byte[] data = item.Value.Data;
                    // For type 1027 the CRC range starts at byte 1 and spans length-3 bytes, so
                    // byte 0 and the two CRC bytes are left out.
                    UpdateIshItemCRC(ref data, 1, length - 3); // Recompute 'WiFi' Crc Bytes !                    
                }
                else if (item.Key.IshType == 3665 ||
                        item.Key.IshType == 3664)
                {
                    string plainText = string.Empty;
                    int length = item.Value.Data.Length;
                    int recSize = 139;
                    int recOffset, recCount;
                    if (item.Key.IshType == 3665)
                    {
                        // Type 3665 fields start at 0x3d (61) within each record, with stride and
                        // count read big-endian from the header. Type 3664 uses offset 0x07 and
                        // the default stride of 139.
                        recOffset = 0x3d;
                        recSize = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                        recCount = item.Value.Data[11] * 0x100 + item.Value.Data[12];
                    }
                    else
                    {
                        recOffset = 0x07;
                        recCount = item.Value.Data[1] * 0x100 + item.Value.Data[2];
                    }

                    CalcuateCRC16(item.Value.Data, 1, length - 3);

                    // tmpVal is sized by the 33-byte field, while recSize is the distance between
                    // records.
                    byte[] tmpVal = new byte[recLength];
                    for (int i = 0; i < recCount; i++)
                    {
                        Array.Clear(tmpVal, 0, recLength);
                        System.Array.Copy(item.Value.Data, recOffset + (i * recSize), tmpVal, 0, recLength);
                        hexPwdCodeString = AESCryptography.HEXString(tmpVal);

                        bool hpv = true;
                        foreach (char c in hexPwdCodeString)
                        {
                            if (c != '0')
                            {
                                hpv = false;
                                break;
                            }
                        }
                        if (hpv)
                        {
                            plainText = "12345";
                        }
                        else if (outOfBoxExperience)
                        {
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, encryptKey, 0, 0x03);
                        }
                        else
                        {
                            plainText = AESCryptography.AESDecrypt_Ex(hexPwdCodeString, decryptKey, 0, 0x03);
                        }

                        if (!IsValidASCIIPwdString(plainText, 32))
                        {
                            plainText = "12345";
                        }

                        byte[] tempOutBuffer = AESCryptography.HexString2Bytes(AESCryptography.AESEncrypt_Ex(plainText, encryptKey, 0, 0x03).Substring(0, (2 * recLength)));

                        int tempOutBufferOffset = 0;

                        System.Array.Copy(tempOutBuffer, tempOutBufferOffset, item.Value.Data, recOffset + (i * recSize), recLength);
                    }

                    byte[] data = item.Value.Data;
                    // For these block types the CRC covers bytes 0 through Length-3, unlike type
                    // 1027 above.
                    UpdateIshItemCRC(ref data, 0x0, length - 2); // Recompute 'WiFi' Crc Bytes !                    
                }
            }
        }

        /// <summary>
        /// Accepts strings of at most length characters, all in the range space (0x20) to tilde
        /// (0x7E). An empty string passes.
        /// </summary>
        private static bool IsValidASCIIPwdString(string pwd, int length)
        {
            if (pwd.Length > length)
                return false;

            foreach (char c in pwd)
            {
                if (c > 0x7E || c < 0x20)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any block of type 0x47E is found, and false for an empty
        /// collection.
        /// </summary>
        public static bool IsPINPSWBlockExist(PbaObject pba)
        {
            bool exist = false;           
            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();
            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x47E)  // DB1150=0x47E, pin/psw 
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }
        /// <summary>
        /// Writes a hex-encoded 48-byte value into offsets 1..48 of the first 0x47E block and
        /// re-stamps its CRC. Nothing is written if no such block exists.
        /// </summary>
        public static void WriteEncryptPassword(PbaObject pbaToWrite, string encryptedPwd)
        {
            IshItemCollection codePlug = pbaToWrite.GetCodeplugInIshItemCollection();
            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x47E)  // DB1150=0x47E, pin/psw 
                { 
                    int ishValOffset = 1;
                    int len = 0x30;  //48
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    byte[] pinByte = AESCryptography.HexString2Bytes(encryptedPwd);
                    // The hex string must decode to exactly 48 bytes (0x30); any other size throws
                    // EncryptPassWordFailed and leaves the block unchanged.
                    if (pinByte.Length != len)
                    {
                        throw new CommonException(CommonErrorCode.EncryptPassWordFailed);
                    }
                    else
                    {
                        System.Array.Copy(pinByte, 0, item.Value.Data, ishValOffset, len);
                        byte[] data = item.Value.Data;
                        // The CRC for this block starts at byte 1, matching the range that
                        // ReadEncryptPassword uses.
                        UpdateIshItemCRC(ref data, 1, length - 3);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Stores head and tail as big-endian UTF-16 in the first 0x404 block, at offsets 103 and
        /// 155, then re-stamps its CRC from byte 1.
        /// </summary>
        public static void WriteClearPassword(PbaObject pbaToWrite, string targetPwdHead, string targetPwdTail)
        {
            IshItemCollection codePlug = pbaToWrite.GetCodeplugInIshItemCollection();

            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x404)  // DB1028=0x404, wifi clear text password
                {
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    int ishValOffset = 103;     // 34 bytes
                    int ishValOffset2 = 155; // for second portion


                    // Each character takes two bytes here, for example "abcd" gives 8 bytes and
                    // fits, while "abcde" gives 10 bytes and throws.
                    byte[] pwdByte = System.Text.Encoding.BigEndianUnicode.GetBytes(targetPwdHead);
                    byte[] pwdByte2 = System.Text.Encoding.BigEndianUnicode.GetBytes(targetPwdTail);
                    // The head allows at most 4 characters (8 bytes) and the tail at most 17
                    // characters (34 bytes). Both regions are cleared first, so shorter values
                    // leave no older bytes after them.
                    if ((pwdByte.Length > 8) || (pwdByte2.Length > 34))
                    {
                        throw new CommonException(CommonErrorCode.EncryptPassWordFailed);
                    }
                    else
                    {
                        System.Array.Clear(item.Value.Data, ishValOffset, 8);
                        System.Array.Clear(item.Value.Data, ishValOffset2, 34);
                        //First 8 bytes
                        System.Array.Copy(pwdByte, 0, item.Value.Data, ishValOffset, pwdByte.Length);
                        //Second 34 bytes
                        System.Array.Copy(pwdByte2, 0, item.Value.Data, ishValOffset2, pwdByte2.Length);
                        byte[] data = item.Value.Data;
                        UpdateIshItemCRC(ref data, 1, length - 3);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a fixed value into bytes 18 and 34 of the given block data and re-stamps its CRC
        /// over bytes 0 through Length-3. Data must be at least 35 bytes long.
        /// </summary>
        public static void UpdateIPAddress(ref byte[] Data)
        {
            Data[18] = 111;
            // Set DHCP mode to manual
            Data[34] = 111;
            UpdateIshItemCRC(ref Data, 0x0, Data.Length - 2);
            // Recompute 'WiFi' Crc Bytes !   
        }
        /// <summary>
        /// Decodes the two 34-byte clear password regions of the first 0x404 block as big-endian
        /// UTF-16 text and trims trailing NUL characters. For example, bytes 00 61 00 62 00 00 ...
        /// give "ab". Both outputs stay empty if the block is absent.
        /// </summary>
        private static void ReadClearPassword(PbaObject pba, out string head, out string tail)
        {
            IshItemCollection codePlug = pba.GetCodeplugInIshItemCollection();
            head = string.Empty;
            tail = string.Empty;
            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x404)  // DB1028=0x404, wifi clear text password
                {
                    int length = item.Value.Data.Length;

                    CalcuateCRC16(item.Value.Data, 1, length - 3);
                    int ishValOffset = 103;     // Start
                    int ishValOffset2 = 155; // End

                    byte[] tmpVal = new byte[CLEAR_PASSWORD_LEN];
                    byte[] tmpVal2 = new byte[CLEAR_PASSWORD_LEN];
                    System.Array.Copy(item.Value.Data, ishValOffset, tmpVal, 0, tmpVal.Length);
                    System.Array.Copy(item.Value.Data, ishValOffset2, tmpVal2, 0, tmpVal2.Length);

                    head = Encoding.BigEndianUnicode.GetString(tmpVal).TrimEnd(new char[] { '\0' });
                    tail = Encoding.BigEndianUnicode.GetString(tmpVal2).TrimEnd(new char[] { '\0' });
                    break;
                }
            }
        }
        /// <summary>
        /// Copies address into the first 0x384 block that is long enough, starting at index, and
        /// re-stamps that block's CRC from byte 1.
        /// </summary>
        public static void WriteMacAddress(PbaObject pbaToWrite, byte[] address, int index)
        {
            IshItemCollection codePlug = pbaToWrite.GetCodeplugInIshItemCollection();

            foreach (KeyValuePair<IshHeader, IshItem> item in codePlug)
            {
                if ((uint)item.Key.IshType == 0x384)  // DB900=0x384, RadioID
                {
                    // Needs Data.Length strictly greater than index + address.Length, for example
                    // 20 > 10 + 6 passes. A block that is too short is skipped and the search goes
                    // on; if none fit, nothing is written and no error is raised.
                    if ((item.Value.Data.Length) > (index + address.Length))
                    {
                        int length = item.Value.Data.Length;

                        System.Array.Copy(address, 0, item.Value.Data, index, address.Length);
                        byte[] data = item.Value.Data;
                        UpdateIshItemCRC(ref data, 1, length - 3);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the CRC-16 of data[start .. start+length-1] and stores it big-endian in the
        /// last two bytes, for example 0x1A2B gives data[^2] = 0x1A and data[^1] = 0x2B. The range
        /// passed in must not include those two bytes.
        /// </summary>
        private static void UpdateIshItemCRC(ref byte[] data, int start, int length)
        {
            int index = data.Length;
            // Recompute ISH Crc Bytes !
            ushort crcByte = CalcuateCRC16(data, start, length);
            data[index - 2] = (byte)(crcByte >> (8));
            data[index - 1] = (byte)(crcByte);
        }

        /// <summary>
        /// Starts the CRC from zero, lets RcmpBaseMessage.CalculateCRC16 run over the range, and
        /// keeps the low 16 bits of the result.
        /// </summary>
        private static ushort CalcuateCRC16(byte[] data, int start, int length)
        {
            uint crc16 = 0;
            crc16 = RcmpBaseMessage.CalculateCRC16(ref crc16, data, start, length);
            return (ushort)crc16;
        }

        /// <summary>
        /// Byte size of each clear password region, used by both clear password readers.
        /// </summary>
        private static int CLEAR_PASSWORD_LEN = 34;
    }
}
