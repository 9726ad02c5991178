/*
 * Adds a Stream extension that returns the whole stream's content as a byte array, reading from
 * the start and restoring the caller's position afterwards.
 */
using System;
using System.IO;

namespace EvmeDex.UploadPlugin
{
    public static class ExtensionMethods
    {
        public static byte[] ReadAllBytes(this Stream source)
        {
            long originalPosition = source.Position;
            // Reading always starts at 0 whatever the current position; the finally block restores
            // it even if a read throws.
            source.Position = 0;

            try
            {
                byte[] readBuffer = new byte[4096];

                int totalBytesRead = 0;
                int bytesRead;

                while ((bytesRead = source.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    // When the buffer fills, one extra byte is probed; if there is one the buffer
                    // doubles and keeps it, so 5000 bytes grow 4096 to 8192. At exactly 4096 bytes
                    // the next Read asks for zero bytes and the loop ends.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        int nextByte = source.ReadByte();
                        if (nextByte != -1)
                        {
                            byte[] temp = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                            Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                            readBuffer = temp;
                            totalBytesRead++;
                        }
                    }
                }

                byte[] buffer = readBuffer;
                // The result is trimmed to the bytes read; an empty stream gives a zero-length
                // array.
                if (readBuffer.Length != totalBytesRead)
                {
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }
                return buffer;
            }
            finally
            {
                source.Position = originalPosition;
            }
        }
    }
}
