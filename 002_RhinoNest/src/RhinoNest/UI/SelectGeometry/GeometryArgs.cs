using System;

namespace RhinoNest.UI.SelectGeometry {
    /// <summary>
    /// GeometryArgs
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class GeometryArgs : EventArgs {

        /// <summary><see cref="Flip"/></summary>
        public bool Flip;
        /// <summary><see cref="SelectSimilar"/></summary>
        public bool SelectSimilar;
        /// <summary><see cref="SelectAll"/></summary>
        public bool SelectAll;

        /// <summary>
        /// <see cref="CalledFromEventWatcher"/>
        /// </summary>
        public bool CalledFromEventWatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryArgs"/> class.
        /// </summary>
        /// <param name="flip">if set to <c>true</c> [flip].</param>
        public GeometryArgs(bool flip) {
            // Only Flip is set here; SelectSimilar, SelectAll and CalledFromEventWatcher stay
            // false unless assigned after construction, since they are public fields.
            Flip = flip;
        }
    }
}
