/*
 * Copies a seekable stream's entire content, from its start, into a byte array.
 */
using System.IO;
namespace ELVIFEN.Tools.IO
{
    public static class StreamExtensions
    {
        public static byte[] ReadFully(this Stream input, int bufferlength = 16384)
        {
            var buffer = new byte[bufferlength];
            // Rewinds the stream first, so any earlier reads are ignored; a stream that cannot
            // seek throws here. The input is left at its end and is not closed.
            input.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Each Read fills at most bufferlength bytes, and the loop stops when Read returns
                // 0. A bufferlength of 0 therefore yields an empty array.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
