using System;
using Rhino;

namespace ButtonEffects
{
    internal static class RhinoNestKernelUtils
    {
        /// <summary>
        /// Deletes a document object quietly; the wizard uses it when an object is removed from its
        /// list.
        /// </summary>
        internal static void DeleteObject(Guid id)
        {
            RhinoDoc.ActiveDoc.Objects.Delete(id, true);
        }
    }
}
