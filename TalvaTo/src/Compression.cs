/*
 * Decompresses a GZip byte array by reading the GZipStream in 4096-byte chunks and appending each
 * chunk to a MemoryStream, then returns that stream's contents as one array.
 */
using System.IO.Compression;
using System.IO;

namespace TalvaTo
{
    public static class Compression
    {
        public static byte[] Decompress(byte[] CompressedData)
        {
            byte[] buffer = null;
            // The input must be GZip data; anything else makes Read throw InvalidDataException
            // instead of returning bytes.
            using (var DeflatedStream = new GZipStream(new MemoryStream(CompressedData),
                                       CompressionMode.Decompress)) {
                int size = 4096;
                byte[] bytes = new byte[size];

                using (MemoryStream ms = new MemoryStream()) {
                    int count = 0;
                    do {
                        // Read can return fewer bytes than asked for, and only a return of 0 marks
                        // the end, so the loop keeps copying until then.
                        count = DeflatedStream.Read(bytes, 0, size);
                        if (count > 0) {
                            ms.Write(bytes, 0, count);
                        }
                    }
                    while (count > 0);
                    buffer = ms.ToArray();
                }
            }
            return buffer;
        }
    }
}
