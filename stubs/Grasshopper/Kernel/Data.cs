// Stand-in for Grasshopper (the host's visual-programming add-on): data paths and data trees.
// Plain: no canvas; a tree keeps its items in the order they were appended, each with its path.
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path
    {
        readonly int[] m_indices;

        public GH_Path(int index)
        {
            m_indices = new[] { index };
        }

        public override string ToString()
        {
            return "{" + string.Join(";", m_indices) + "}";
        }
    }

    public class GH_Structure<T> where T : IGH_Goo
    {
        readonly List<KeyValuePair<GH_Path, T>> m_items = new List<KeyValuePair<GH_Path, T>>();

        public void Append(T data, GH_Path path)
        {
            m_items.Add(new KeyValuePair<GH_Path, T>(path, data));
        }

        public void Clear()
        {
            m_items.Clear();
        }

        internal IEnumerable<T> AllData()
        {
            return m_items.Select(i => i.Value).ToList();
        }
    }
}
