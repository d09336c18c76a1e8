/*
 * Decrypts an .lpk package into XML and writes it out as a .bbf binary bundle next to the input
 * file. All sections are appended to one byte list in a fixed order: a 512-byte header, a
 * 64-byte-headed manifest section, one section per packed file, a 64-byte valid section, then a
 * trailing block with a checksum over everything before it. After the valid section is added, the
 * two length fields in the header are rewritten from the final buffer size. Every payload is
 * zero-padded to a multiple of 16 bytes, and any missing XML node or oversized name stops the
 * conversion with an exception.
 */
using AcpCryptoLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Pritatro.Common.ProxyCore
{
    /// <summary>
    /// Builds the bundle in one shared byte list. Header, manifest, file sections, valid section,
    /// offset patching and checksum must run in that order, because later steps read bbfBuffer.Count and
    /// patch fixed positions written by earlier ones.
    /// </summary>
    public sealed class LPLPKBBFConverter
    {
        /// <summary>
        /// Shared by every step and cleared only by CreateBBFFileHeader, so calls to
        /// ConvertLpkToBbf on one instance must not overlap.
        /// </summary>
        List<byte> bbfBuffer = new List<Byte>();
        private const int byte64 = 64;
        private const int byte256 = 256;
        private const int byte512 = 512;

        /// <summary>
        /// Bytes after the 512-byte header taken up by the manifest section, and by all packed-file
        /// sections together.
        /// </summary>
        private int manifestSectionSize;
        private int lpFileSectionsSize;

        /// <summary>
        /// Writes a 512-byte file header. Any parse or length failure is rethrown, so the
        /// conversion stops instead of writing a short header.
        /// </summary>
        private void CreateBBFFileHeader(XmlDocument xml)
        {
            string id = string.Empty;
            string version = string.Empty;
            byte[] detachedPayload = Encoding.ASCII.GetBytes(xml.InnerXml);

            string errString = "Can't parse .lpk file. The program will abort.";

            bbfBuffer.Clear();
            manifestSectionSize = 0;
            lpFileSectionsSize = 0;

            try
            {
                // retrieve number of .lp files
                XmlElement root = xml.DocumentElement;

                XmlNode node = root.SelectSingleNode("//lpack/data");
                if (node == null || string.IsNullOrEmpty(node.InnerText))
                    throw new Exception(errString);
                int count = node.ChildNodes.Count;

                // retrieve id
                node = root.SelectSingleNode("//lpack/idtag/id");
                if (node == null || string.IsNullOrEmpty(node.InnerText))
                    throw new Exception(errString);
                id = node.InnerText;

                // retrieve version
                node = root.SelectSingleNode("//lpack/idtag/version");
                if (node == null || string.IsNullOrEmpty(node.InnerText))
                    throw new Exception(errString);
                version = node.InnerText;

                int dataLength = detachedPayload.Length;
                // Example: a 1000-byte payload leaves remainder 8, so 8 padding bytes would follow
                // it; an exact multiple of 16 needs none.
                int PayloadRemainder = detachedPayload.Length % 16;
                int rbSectionLength = 0;
                if (PayloadRemainder > 0)
                    rbSectionLength = 16 - PayloadRemainder;

                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("@BBFhdr@"));
                bbfBuffer.Add((byte)1);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)2);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);

                byte[] tmpBytes = new byte[4];
                tmpBytes = BitConverter.GetBytes((count + 1 + 1));	// manifest section is always "1" in this release
                                                                       // .lpk is always 1 .bbf.
                bbfBuffer.AddRange(tmpBytes);

                // id section
                if (id.Length > byte64)
                    throw new Exception();

                // The id is written into a fixed 64-byte field and padded with zeros; a longer id
                // throws above.
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes(id));
                for (int c = Encoding.ASCII.GetByteCount(id); c < byte64; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                if (version.Length > 16)
                    throw new Exception();

                // The version takes a fixed 16-byte field in the same way, which brings the header
                // to 104 bytes before the two length fields.
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes(version));
                for (int c = Encoding.ASCII.GetByteCount(version); c < 16; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                // (xml) manifest section length
                int manifestlen = (320 + byte512) + dataLength + rbSectionLength;
                // The manifest length at offset 104 and the following length at 108 are
                // provisional; UpdateFiledValues overwrites both once every section is in place.
                byte[] b4ManifestLen = new byte[4];		// four bytes to hold the converted int
                b4ManifestLen = BitConverter.GetBytes(manifestlen);
                bbfBuffer.AddRange(b4ManifestLen);
                b4ManifestLen = null; //clear the memory slot

                // other sections (of concatenated .lp files) length
                int lplen = 320 + dataLength + rbSectionLength;
                byte[] b4LPLen = new byte[4];		// four bytes to hold the converted int
                b4LPLen = BitConverter.GetBytes(lplen);
                bbfBuffer.AddRange(b4LPLen);
                b4LPLen = null; //clear the memory slot

                // Zeros and 0xFF filler bring the header from 124 to exactly 512 bytes (12 + 144 +
                // 244 bytes), which later steps rely on as byte512.
                for (int c = 0; c < 12; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                for (int c = 0; c < 144; c++) 
                {
                    bbfBuffer.Add((byte)255);
                }
                for (int c = 0; c < 244; c++)
                { 
                    bbfBuffer.Add((byte)255);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends the manifest as a 64-byte section header followed by the inner XML of the
        /// manifest node as ASCII, zero-padded to a multiple of 16.
        /// </summary>
        private void CreateBBFManifest(XmlDocument xml)
        {
            _ = string.Empty;
            string manifest = string.Empty;
            byte[] detachedPayload = null;
            string errString = "Can't parse .lpk file. The program will abort.";

            try
            {
                XmlElement root = xml.DocumentElement;

                XmlNode node = root.SelectSingleNode("//lpack/manifest");
                if (node == null || string.IsNullOrEmpty(node.InnerText))
                    throw new Exception(errString);
                manifest = node.InnerXml;

                detachedPayload = Encoding.ASCII.GetBytes(manifest);

                // Counts characters, which equals the ASCII byte count here because ASCII encoding
                // gives one byte per character.
                int len = manifest.Length;
                int PayloadRemainder = detachedPayload.Length % 16;
                int rbSectionLength = 0;
                if (PayloadRemainder > 0)
                    rbSectionLength = 16 - PayloadRemainder;

                // Section header layout, 64 bytes in all: 8-byte tag, 8 type bytes, 8 bytes,
                // length, 4 bytes 0xFF, 8-byte name, 16-byte field starting with "0", 4 zeros, 4
                // bytes 0xFF.
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("@BBFimg@"));
                bbfBuffer.Add((byte)64);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)1);
                bbfBuffer.Add((byte)0);

                for (int c = 0; c < 8; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                byte[] b4len = new byte[4];
                b4len = BitConverter.GetBytes(len);
                bbfBuffer.AddRange(b4len);
                b4len = null; //clear the memory slot

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

                if (Encoding.ASCII.GetByteCount("mfest") > 8)
                    throw new Exception();

                // "mfest" is 5 bytes, so 3 zeros pad the name field to 8.
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("mfest"));
                for (int c = Encoding.ASCII.GetByteCount("mfest"); c < 8; c++)
                    bbfBuffer.Add((byte)0);

                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("0"));
                for (int c = 0; c < 15; c++)
                    bbfBuffer.Add((byte)0);

                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

                bbfBuffer.AddRange(detachedPayload);
                if (PayloadRemainder > 0)
                {
                    for (int c = 0; c < rbSectionLength; c++)
                        bbfBuffer.Add((byte)0);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Everything past the header belongs to the manifest. Example: a 100-byte manifest
            // pads to 112, so the section is 64 + 112 = 176 bytes.
            manifestSectionSize = bbfBuffer.Count - byte512;
        }

        /// <summary>
        /// Appends one packed file: the same 64-byte section header layout as the manifest, then a
        /// 256-byte "id/name" field, then the payload padded to 16. Since 256 is a multiple of 16,
        /// the section stays 16-aligned.
        /// </summary>
        private void CreateBBFLPFile(int lpFileOrder, string filedid, string filedname, byte[] payload)
        {
            byte[] detachedPayload = null;

            try
            {
                detachedPayload = payload;

                int datalen = detachedPayload.Length;
                int PayloadRemainder = detachedPayload.Length % 16;
                int rbSectionLength = 0;
                if (PayloadRemainder > 0)
                    rbSectionLength = 16 - PayloadRemainder;

                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("@BBFimg@"));
                bbfBuffer.Add((byte)64);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)3);
                bbfBuffer.Add((byte)0);
                for (int c = 0; c < 8; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                byte[] b4len = new byte[4];
                b4len = BitConverter.GetBytes(byte256 + datalen);		// each LPFile has its "id" as 256 bytes + the actually data.
                bbfBuffer.AddRange(b4len);
                b4len = null; //clear the memory slot

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

                // Section names run lp1, lp2 and so on. Names over 8 bytes throw, and the
                // conversion stops.
                string tmp = "lp" + lpFileOrder;
                if (Encoding.ASCII.GetByteCount(tmp) > 8)		// limit length from CPS
                    throw new Exception();
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes(tmp));
                for (int c = Encoding.ASCII.GetByteCount(tmp); c < 8; c++)
                    bbfBuffer.Add((byte)0);

                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("0"));
                for (int c = 0; c < 15; c++)
                    bbfBuffer.Add((byte)0);

                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

                // The combined "id/name" string must fit in 256 bytes, or the conversion stops.
                if (Encoding.ASCII.GetByteCount(filedid + "/" + filedname) > byte256)
                    throw new Exception();
                bbfBuffer.AddRange(Encoding.ASCII.GetBytes(filedid + "/" + filedname));
                for (int c = Encoding.ASCII.GetByteCount(filedid + "/" + filedname); c < byte256; c++)
                    bbfBuffer.Add((byte)0);

                bbfBuffer.AddRange(detachedPayload);

                if (PayloadRemainder > 0)
                {
                    for (int c = 0; c < rbSectionLength; c++)
                        bbfBuffer.Add((byte)0);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the child nodes of the data element in document order, decodes each payload from
        /// Base64 and appends a section for it; the size element is read but its value is not used.
        /// </summary>
        private void CreateBBFLPFiles(XmlDocument xml)
        {
            string fileid = string.Empty;
            _ = string.Empty;
            string filename = string.Empty;
            _ = string.Empty;
            string errString = "Can't parse .lpk file. The program will abort.";

            try
            {
                // retrieve number of .lp files
                XmlElement root = xml.DocumentElement;

                XmlNode node = root.SelectSingleNode("//lpack/data");
                if (node == null || string.IsNullOrEmpty(node.InnerText))
                    throw new Exception(errString);
                XmlNodeList lpNodeLists = node.ChildNodes;

                int count = lpNodeLists.Count;

                // Files are numbered from 1 in document order. A missing attribute or child
                // element throws, and the conversion stops.
                for (int i = 0; i < count; i++)
                {
                    XmlNode tmpNode = lpNodeLists[i];
                    fileid = tmpNode.Attributes["id"].Value;
                    filename = tmpNode.SelectSingleNode("filename").InnerText;
                    _ = tmpNode.SelectSingleNode("size").InnerText;

                    byte[] data = Convert.FromBase64String(tmpNode.SelectSingleNode("payload").InnerText);
                    CreateBBFLPFile(i+1, fileid, filename, data);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Example: one 1000-byte payload pads to 1008, so this holds 64 + 256 + 1008 = 1328
            // bytes.
            lpFileSectionsSize = bbfBuffer.Count - manifestSectionSize - byte512;
        }

        /// <summary>
        /// Must run right after CreateBBFValidSection, because the offset is taken from the end of
        /// the buffer. RemoveRange and InsertRange of 4 bytes keep the buffer length unchanged.
        /// </summary>
        private void UpdateFiledValues()
        {
            // The valid section is the last 64 bytes, so this is where it starts. With the example
            // sizes: 512 + 176 + 1328 + 64 = 2080 bytes, so the offset is 2016 and the value after
            // the first block is 1504.
            int offset = (bbfBuffer.Count - byte64);
            int afterFirstBlockOffset = offset - byte512;

            byte[] b4offset = new byte[4];
            b4offset = BitConverter.GetBytes(offset);

            bbfBuffer.RemoveRange(104, 4);
            bbfBuffer.InsertRange(104, b4offset);

            byte[] b4afterFirstBlockOffset = new byte[4];
            b4afterFirstBlockOffset = BitConverter.GetBytes(afterFirstBlockOffset);

            bbfBuffer.RemoveRange(108, 4);
            bbfBuffer.InsertRange(108, b4afterFirstBlockOffset);
        }

        /// <summary>
        /// Appends a fixed 64-byte section with the same field layout as the others but constant
        /// contents; nothing in it depends on the input.
        /// </summary>
        private void CreateBBFValidSection()
        {

            try
            {

                bbfBuffer.AddRange(Encoding.ASCII.GetBytes("@BBFimg@"));
                bbfBuffer.Add((byte)64);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)236);
                bbfBuffer.Add((byte)0);

                for (int c = 0; c < 8; c++)
                {
                    bbfBuffer.Add((byte)255);
                }

                bbfBuffer.Add((byte)144);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);
                bbfBuffer.Add((byte)0);

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

                for (int c = 0; c < 28; c++)
                {
                    bbfBuffer.Add((byte)0);
                }

                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);
                bbfBuffer.Add((byte)255);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends 140 fixed bytes (108 zeros and 32 bytes 0xFF), then a 4-byte checksum computed
        /// over the whole buffer including those bytes, so it must be the last step before writing.
        /// </summary>
        private void CreateBBFValidationBlock()
        {
            byte[] totalData = null;
            bbfBuffer.Add((byte)0);
            bbfBuffer.Add((byte)0);
            bbfBuffer.Add((byte)0);
            bbfBuffer.Add((byte)0);

            for (int c = 0; c < 104; c++)
            {
                bbfBuffer.Add((byte)0);
            }

            for (int c = 0; c < 32; c++)
            {
                bbfBuffer.Add((byte)255);
            }

            // Snapshot of every byte written so far; the checksum covers exactly this array.
            totalData = bbfBuffer.ToArray();

            byte[] checksumbytes = new byte[4];

            checksumbytes = CalculateCheckSum(totalData);

            totalData = null;

            bbfBuffer.AddRange(checksumbytes);

            totalData = bbfBuffer.ToArray();
        }

        /// <summary>
        /// Copies the hash bytes from the library's Crc32 in the order ComputeHash returns them
        /// into a 4-byte array.
        /// </summary>
        private byte[] CalculateCheckSum(byte[] totalData)
        {
            byte[] checksumbytes = new byte[4];
            try
            {
                using (Crc32 crc32Calc = new Crc32())
                {
                    int i = 0;
                    foreach (byte b in crc32Calc.ComputeHash(totalData))
                    {
                        checksumbytes[i] = b;
                        i++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return checksumbytes;
        }

        /// <summary>
        /// Returns 1 for any string other than "" or "0", and 0 otherwise; null also gives 1
        /// because it differs from both.
        /// </summary>
        private int checksumcount(string checkString)
        {
            int checksum = 0;
            if ((checkString != string.Empty) && (checkString != "") && (checkString != "0"))
            {
                checksum = 1;
            }
            return checksum;
        }

        /// <summary>
        /// Runs the whole conversion and returns the path of the written .bbf file. Each step
        /// appends to or patches bbfBuffer, so the order of the calls below is required.
        /// </summary>
        public string ConvertLpkToBbf(string lpkFileName)
        {
            
            AcpXMLEncryptDecrypt acpXMLEncyptDecrypt = new AcpXMLEncryptDecrypt();

            // Decryption is done by AcpCryptoLib, and this method only sees the resulting XML
            // document.
            XmlDocument xml = acpXMLEncyptDecrypt.DecryptXMLFile(lpkFileName);

            CreateBBFFileHeader(xml);
            CreateBBFManifest(xml);
            CreateBBFLPFiles(xml);
            CreateBBFValidSection();
            UpdateFiledValues();
            CreateBBFValidationBlock();

            string bbfFileName=string.Empty;

            // The extension check ignores case, so "pkg.LPK" becomes "pkg.bbf", while "pkg.dat"
            // becomes "pkg.dat.bbf".
            if (lpkFileName.EndsWith(".lpk", StringComparison.OrdinalIgnoreCase))
                bbfFileName = lpkFileName.Substring(0, lpkFileName.Length - ".lpk".Length) + ".bbf";
            else
                bbfFileName = lpkFileName + ".bbf";

            // An existing output is deleted first because FileMode.CreateNew throws when the file
            // is already there.
            if (File.Exists(bbfFileName))
                File.Delete(bbfFileName);

            using (FileStream stream = new FileStream(bbfFileName, FileMode.CreateNew, FileAccess.Write))
			{
                stream.Write(bbfBuffer.ToArray(), 0, bbfBuffer.Count);
            }
         return  bbfFileName;
     

        }
    }
}
