using System.Globalization;
using Rhino;
using Rhino.DocObjects;

namespace RhinoNestKernel.List
{
    /// <summary>
    /// Names the parts of a remap for their labels.
    /// </summary>
    public static class ListTools
    {
        public enum OneByOneType
        {
            Order,
            Name,
            Layer,
            Block,
            OneByOne
        }

        /// <summary>
        /// Sets each item's Name: by its object's name, layer or block name, or (Order, one by one,
        /// or when the object has no such name) by its number in the list; after the prefix and a
        /// space when there is a prefix.
        /// </summary>
        public static void GetItemsNames(OneByOneType type, Tools.Remap remap, string prefix, bool oneByOne)
        {
            if (remap?.RemapItems == null)
                return;
            var doc = RhinoDoc.ActiveDoc;
            foreach (var item in remap.RemapItems)
            {
                var obj = item.InputObjectsIds != null && item.InputObjectsIds.Count > 0 ? doc.Objects.Find(item.InputObjectsIds[0]) : null;
                string name = null;
                if (obj != null && !oneByOne)
                {
                    if (type == OneByOneType.Name)
                        name = obj.Attributes.Name;
                    else if (type == OneByOneType.Layer)
                        name = doc.Layers[obj.Attributes.LayerIndex].Name;
                    else if (type == OneByOneType.Block)
                        name = (obj as InstanceObject)?.InstanceDefinition?.Name;
                }
                if (string.IsNullOrEmpty(name))
                    name = item.Index.ToString(CultureInfo.InvariantCulture);
                item.Name = string.IsNullOrEmpty(prefix) ? name : prefix + " " + name;
            }
        }
    }
}
