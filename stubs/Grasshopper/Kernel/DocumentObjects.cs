// Stand-in for Grasshopper (the host's visual-programming add-on): names and descriptions,
// document objects, active objects with their runtime messages, the assembly info and the small
// enums. Plain: no canvas, no attributes, no preview.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    public enum GH_Exposure { primary, hidden }

    public enum GH_GetterResult { accept, cancel }

    public enum GH_ParamAccess { item, list }

    public enum GH_RuntimeMessageLevel { Warning, Error }

    // Handed to the preview members; nothing draws, so it carries nothing.
    public interface IGH_PreviewArgs
    {
    }

    public class GH_InstanceDescription
    {
        public GH_InstanceDescription(string name, string nickname, string description, string category, string subcategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subcategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
    }

    public abstract class GH_DocumentObject : GH_InstanceDescription
    {
        protected GH_DocumentObject(GH_InstanceDescription tag)
            : base(tag.Name, tag.NickName, tag.Description, tag.Category, tag.SubCategory)
        {
        }

        public abstract Guid ComponentGuid { get; }

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        protected virtual Bitmap Icon => Internal_Icon_24x24;

        protected virtual Bitmap Internal_Icon_24x24 => null;
    }

    public interface IGH_ActiveObject
    {
        void ExpireSolution(bool recompute);
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> m_messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_ActiveObject(GH_InstanceDescription tag) : base(tag)
        {
        }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            lock (m_messages)
            {
                m_messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
            }
        }

        public void ClearRuntimeMessages()
        {
            lock (m_messages)
            {
                m_messages.Clear();
            }
        }

        // The messages of one level, in the order they were added.
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            lock (m_messages)
            {
                return m_messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
            }
        }

        // Expiring tells the objects downstream; a component re-solves when a solver ran it.
        public virtual void ExpireSolution(bool recompute)
        {
            ExpireDownStreamObjects();
        }

        protected virtual void ExpireDownStreamObjects()
        {
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => string.Empty;
        public virtual string Description => string.Empty;
        public virtual Bitmap Icon => null;
        public virtual Guid Id => Guid.Empty;
        public virtual string AuthorName => string.Empty;
        public virtual string AuthorContact => string.Empty;
    }
}
