/*
 * Decodes a packed byte stream. The stream starts with three skipped bytes and a flag byte whose
 * bits, once inverted, choose DES decryption (bit value 2) and then deflate decompression (bit
 * value 8). The inflate stage reads the decrypted data when both flags are set; with neither flag,
 * the remaining input bytes are returned as they are. Both stages write into shared static
 * MemoryStreams and rewind them to position 0, so DecodeStream holds syncRoot for the whole
 * decode. DecodeSafe falls back to calling DecodeCore without the lock when a
 * HostProtectionException is raised. The input must be seekable, because Length and Position are
 * read throughout.
 */
namespace Geometry
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Threading;

    internal class StreamDecoder
    {
        // Fields
        private static readonly object syncRoot;
        /// <summary>
        /// These values are compared in DecodeCore when it chooses a buffer capacity.
        /// </summary>
        private static readonly int decryptCapacity;
        private static readonly int inflateCapacity;
        /// <summary>
        /// Created empty by the static constructor and reused by every decode.
        /// </summary>
        private static readonly MemoryStream decryptBuffer;
        private static readonly MemoryStream inflateBuffer;

        // Methods
        static StreamDecoder()
        {
            decryptBuffer = null;
            inflateBuffer = null;
            decryptCapacity = 0x7fffffff;
            inflateCapacity = -2147483648;
            decryptBuffer = new MemoryStream(0);
            inflateBuffer = new MemoryStream(0);
            syncRoot = new object();
        }

        public StreamDecoder()
        {
        }

        /// <summary>
        /// Returns assembly name from FullName which is a string that expresses the deployment name for the assembly.
        /// </summary>
        /// <param name="assembly">Assembly to be accessed in this class</param>
        /// <returns>Returns Assembly Name (string)</returns>
        private static string GetAssemblyName(Assembly assembly)
        {
            string text = assembly.FullName;
            int index = text.IndexOf(',');
            if (index >= 0)
            {
                text = text.Substring(0, index);
            }
            return text;
        }

        /// <summary>
        /// Looks for the token key first in the given casing and then in lowercase, and skips its
        /// 15 characters. A value starting with n or N gives null. Otherwise the 16 hex characters
        /// are parsed as a long and converted to bytes; on a little-endian host the reversal makes
        /// the byte order match the hex text. Any exception, such as a short string or invalid hex,
        /// also gives null.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return null;
                }
                index += 15;
                if ((fullName[index] == 'n') || (fullName[index] == 'N'))
                {
                    return null;
                }
                string s = fullName.Substring(index, 0x10);
                long value = long.Parse(s, NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] DecodeStream(Stream input)
        {
            object lockObject;
            // Equivalent to a lock statement. It keeps concurrent callers from interleaving writes
            // into the shared static buffers.
            Monitor.Enter(lockObject = syncRoot);
            try
            {
                return DecodeCore(0x61L, input);
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        internal static byte[] DecodeSafe(long magic, Stream input)
        {
            try
            {
                return DecodeStream(input);
            }
            catch (System.Security.HostProtectionException)
            {
                return DecodeCore(0x61L, input);
            }
        }

        /// <summary>
        /// Reads a packed stream, decrypting and deflate-decompressing it as its header flags require.
        /// </summary>
        /// <param name="magic"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static byte[] DecodeCore(long magic, Stream input)
        {
            int read;
            Stream stream = input;
            MemoryStream result = null;
            // Skips three bytes, so the flag is always taken from the fourth byte of the stream.
            for (read = 1; read < 4; read++)
            {
                int ignored = ((Stream)stream).ReadByte();
            }
            ushort flags = (ushort)((Stream)input).ReadByte();
            // The byte is stored inverted. For example, a stored 0xF5 gives low bits 0x0A, so both
            // the decrypt and inflate flags are set. At end of stream, ReadByte returns -1, which
            // becomes 0xFFFF and then inverts to 0, selecting neither stage.
            flags = (ushort)~((int)flags);
            if ((flags & 2) != 0)
            {
                // Layout after the flag byte: an 8-byte IV, then an 8-byte key, then the
                // ciphertext up to the end of the stream.
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                int ivRead = input.Read(iv, 0, 8);
                provider.IV = iv;
                byte[] key = new byte[8];
                int keyRead = input.Read(key, 0, 8);
                bool keyIsEmpty = true;
                foreach (byte keyByte in key)
                {
                    if (keyByte != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When all eight key bytes read are zero, the key comes from the executing
                // assembly's public key token instead.
                if (keyIsEmpty)
                {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                provider.Key = key;
                if (decryptBuffer == null)
                {
                    if (decryptCapacity == 0x7fffffff)
                    {
                        decryptBuffer.Capacity = (int)input.Length;
                    }
                    else
                    {
                        decryptBuffer.Capacity = decryptCapacity;
                    }
                }
                decryptBuffer.Position = 0L;
                int lastRead = 0;
                ICryptoTransform transform = provider.CreateDecryptor();
                int inputBlockSize = transform.InputBlockSize;
                int outputBlockSize = transform.OutputBlockSize;
                byte[] outputBlock = new byte[transform.OutputBlockSize];
                byte[] inputBlock = new byte[transform.InputBlockSize];
                int position = (int)input.Position;
                // Decrypts whole blocks while more than one block remains. The final 1 to 8 bytes
                // go through TransformFinalBlock, which also strips the padding.
                while ((position + inputBlockSize) < input.Length)
                {
                    input.Read(inputBlock, 0, inputBlockSize);
                    int written = transform.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    decryptBuffer.Write(outputBlock, 0, written);
                    position += inputBlockSize;
                }
                lastRead = input.Read(inputBlock, 0, (int)(input.Length - position));
                byte[] finalBlock = transform.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
                decryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                // Rewinds the decrypted buffer so the inflate stage, if flagged, reads the
                // plaintext from its start rather than from the original input.
                stream = decryptBuffer;
                stream.Position = 0L;
                result = decryptBuffer;
            }
            if ((flags & 8) != 0)
            {
                if (inflateBuffer == null)
                {
                    if (inflateCapacity == -2147483648)
                    {
                        inflateBuffer.Capacity = ((int)stream.Length) * 2;
                    }
                    else
                    {
                        inflateBuffer.Capacity = inflateCapacity;
                    }
                }
                inflateBuffer.Position = 0L;
                // Decompresses raw deflate data in 1000-byte chunks and stops at the first read
                // that returns fewer bytes than a full chunk.
                var dstream = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress);
                int chunkSize = 0x3e8;
                byte[] chunk = new byte[chunkSize];
                do
                {
                    read = dstream.Read(chunk, 0, chunkSize);
                    if (read > 0)
                    {
                        inflateBuffer.Write(chunk, 0, read);
                    }
                }
                while (read >= chunkSize);
                result = inflateBuffer;
            }
            if (result != null)
            {
                // ToArray copies the buffer, so the caller never holds a reference to the shared
                // static stream.
                return result.ToArray();
            }
            // With neither flag set, the result is whatever follows the four header bytes.
            byte[] remaining = new byte[input.Length - input.Position];
            input.Read(remaining, 0, remaining.Length);
            return remaining;
        }

    }

}
