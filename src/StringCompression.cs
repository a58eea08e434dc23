/*
 * Gzip-compresses data behind a 4-byte header that holds the uncompressed length, written with
 * BitConverter in the machine's byte order. CompressString also UTF-8 encodes the text and
 * Base64-encodes the result, and DecompressString reverses both steps. Compress returns raw bytes,
 * so its output needs Base64 encoding before DecompressString can read it.
 */
using System;
using System.IO;
using System.Text;
using Unity.IO.Compression;

public static class StringCompression
{
    public static byte[] Compress(byte[] buffer)
    {
        var stream = new MemoryStream();

        // leaveOpen is true so the memory stream survives disposal; disposing the gzip stream
        // flushes its last block, so the read must come after this block.
        using (var gzipStream = new GZipStream(stream, CompressionMode.Compress, true))
        {
            gzipStream.Write(buffer, 0, buffer.Length);
        }

        stream.Position = 0;

        var compressedData = new byte[stream.Length];
        stream.Read(compressedData, 0, compressedData.Length);

        var gZipBuffer = new byte[compressedData.Length + 4];
        Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
        Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
        return gZipBuffer;
    }

    public static string CompressString(string text)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(text);
        var stream = new MemoryStream();

        using (var gzipStream = new GZipStream(stream, CompressionMode.Compress, true))
        {
            gzipStream.Write(buffer, 0, buffer.Length);
        }

        stream.Position = 0;

        var compressedData = new byte[stream.Length];
        stream.Read(compressedData, 0, compressedData.Length);

        var gZipBuffer = new byte[compressedData.Length + 4];
        Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
        Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
        return Convert.ToBase64String(gZipBuffer);
    }

    public static string DecompressString(string compressedText)
    {
        byte[] gZipBuffer = Convert.FromBase64String(compressedText);
        using (var memoryStream = new MemoryStream())
        {
            int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
            memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

            // The buffer is sized from the header, so "hello" stores 5. If the stream ends early,
            // the unread tail stays zero and decodes as NUL characters.
            var buffer = new byte[dataLength];

            memoryStream.Position = 0;
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
            {
                int offset = 0;
                int read;
                while (offset < buffer.Length && (read = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
                {
                    offset += read;
                }
            }

            return Encoding.UTF8.GetString(buffer);
        }
    }
}
