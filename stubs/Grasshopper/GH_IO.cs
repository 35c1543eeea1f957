// Stand-in for Grasshopper (the host's visual-programming add-on): GH_IO's reader and writer
// interfaces, which goo Read/Write receive. Plain: no canvas, no files; nothing is serialized.
namespace GH_IO.Serialization
{
    public interface GH_IReader
    {
    }

    public interface GH_IWriter
    {
    }
}
