/// <summary>
/// The plug-in's texts stand in the common string table.
/// </summary>
internal static class StringTable
{
    internal static string GetString(int index) => Core.StringTable.Decode(index);
}
