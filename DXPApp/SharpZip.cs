/*
 * Compresses a whole byte array in memory and restores it with SharpZipLib. The two static methods
 * keep no state, and DecompressA reads the zlib stream that CompressA writes.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Eport.Common
{
    /// <summary>
    /// zlib deflate of the messages that DXPApp.Service sends with CompressType 1.
    /// </summary>
    public class SharpZip
    {
        public static byte[] CompressA(byte[] data)
        {
            Deflater deflater = new Deflater();
            deflater.SetInput(data);
            deflater.Finish();
            MemoryStream output = new MemoryStream();
            byte[] buffer = new byte[4096];
            // Deflate hands back at most 4096 bytes per call, so the loop drains output until the
            // stream end asked for by Finish has been written; 10000 compressed bytes take three
            // rounds.
            while (!deflater.IsFinished)
            {
                int count = deflater.Deflate(buffer);
                output.Write(buffer, 0, count);
            }
            return output.ToArray();
        }

        public static byte[] DecompressA(byte[] data)
        {
            InflaterInputStream input = new InflaterInputStream(new MemoryStream(data));
            MemoryStream output = new MemoryStream();
            input.CopyTo(output);
            return output.ToArray();
        }
    }
}
