using System.IO;

namespace Core
{
    /// <summary>
    /// Plain stand-in: the maker's encoded tables are not in this source and nothing here decodes
    /// them. Every payload comes back as the fallback, a table of zero bytes large enough for every
    /// index that is read, in which each entry reads as empty text.
    /// </summary>
    internal static class PayloadDecoder
    {
        private const int FallbackSize = 64 * 1024;

        internal static byte[] DecodeWithFallback(long key, Stream payload)
        {
            return new byte[FallbackSize];
        }
    }
}
