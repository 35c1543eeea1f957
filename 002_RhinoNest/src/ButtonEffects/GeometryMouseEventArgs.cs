/*
 * Carries a Windows Forms mouse button, a Rhino geometry object and an integer index as event
 * data.
 */
using System;
using System.Windows.Forms;
using Rhino.Geometry;

namespace ButtonEffects
{
    internal class GeometryMouseEventArgs : EventArgs
    {
        public GeometryMouseEventArgs()
        {
        }

        internal MouseButtons Button { get; set; }

        internal GeometryBase Geometry { get; set; }

        internal int Index { get; set; }
    }
}
