// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System;
using System.IO;

namespace Aspose
{
    /// <summary>
    /// Tells what kind of file is on disk from its first bytes, and refuses the kinds this
    /// replacement does not read.
    /// </summary>
    internal static class OfficeFile
    {
        /// <summary>
        /// Whether the file is a ZIP package (the Office Open XML formats are).
        /// </summary>
        public static bool IsZipPackage(string path)
        {
            byte[] head = ReadHead(path, 4);
            return head.Length == 4 && head[0] == 0x50 && head[1] == 0x4B && head[2] == 0x03 && head[3] == 0x04;
        }

        /// <summary>
        /// Whether the file is an OLE compound file (.doc, .xls, .ppt) or RTF.
        /// </summary>
        public static bool IsBinaryOfficeFile(string path)
        {
            byte[] head = ReadHead(path, 5);
            bool ole = head.Length >= 4 && head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0;
            bool rtf = head.Length == 5 && head[0] == (byte)'{' && head[1] == (byte)'\\' && head[2] == (byte)'r' && head[3] == (byte)'t' && head[4] == (byte)'f';
            return ole || rtf;
        }

        public static NotSupportedException NotReadable(string path, string formats)
        {
            return new NotSupportedException("This replacement for Aspose reads only " + formats + "; the file " + path + " is in another format and its text is not read.");
        }

        private static byte[] ReadHead(string path, int count)
        {
            using (var stream = File.OpenRead(path))
            {
                var head = new byte[count];
                int read = stream.Read(head, 0, count);
                Array.Resize(ref head, read);
                return head;
            }
        }
    }
}
