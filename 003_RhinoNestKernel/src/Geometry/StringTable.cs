namespace Geometry
{
    /// <summary>
    /// The kernel's texts stand in the common string table.
    /// </summary>
    internal static class StringTable
    {
        internal static string ReadString(int index) => Core.StringTable.Decode(index);
    }
}
