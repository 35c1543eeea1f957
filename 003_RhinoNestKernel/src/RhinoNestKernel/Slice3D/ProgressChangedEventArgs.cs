using System;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace RhinoNestKernel.Slice3D
{
    /// <summary>
    /// Provides data for the ProgressChanged event.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Create an instance of the ProgressChangedEventArgs class.
        /// </summary>
        public ProgressChangedEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets the progress value.
        /// </summary>
        public int Progress { get; set; }
    }
}
