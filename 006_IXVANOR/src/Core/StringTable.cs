using System;
using System.IO;
using System.Reflection;

namespace Core
{
    /// <summary>
    /// Holds length-prefixed UTF-16 strings that are read by byte offset.
    /// </summary>
    internal class StringTable {
        internal static readonly byte[] StringData;
        /// <summary>
        /// Runs once, before the first Decode, and loads the whole table from an embedded resource.
        /// </summary>
        static StringTable() {
            if (StringData == null) {
                string s = "VERNJA==";
                byte[] bytes = Convert.FromBase64String(s);
                s = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(s);
                StringData = PayloadDecoder.DecodeWithFallback(97L, manifestResourceStream);
            }
        }

        /// <summary>
        /// The index is a byte offset into StringData, not an ordinal. The prefix takes one byte
        /// when bit 7 is clear (up to 127), two when the top bits are 10 (up to 16383), otherwise
        /// four. For example, 0x81 0x00 gives 256.
        /// </summary>
        internal static string Decode(int index) {
            int count = 0;
            if ((StringData[index] & 128) == 0) {
                count = StringData[index];
                index++;
            } else if ((StringData[index] & 64) == 0) {
                count = (StringData[index] & ~128) << 8;
                count |= StringData[index + 1];
                index += 2;
            } else {
                count = (StringData[index] & ~192) << 24;
                count |= StringData[index + 1] << 16;
                count |= StringData[index + 2] << 8;
                count |= StringData[index + 3];
                index += 4;
            }
            // A zero length returns an empty string without reading further.
            if (count < 1)
                return string.Empty;
            // The count is a number of bytes, so it is twice the number of characters.
            string str = System.Text.Encoding.Unicode.GetString(StringData, index, count);
            // Interned, so repeated lookups share one string instance.
            return string.Intern(str);
        }
    }
}
