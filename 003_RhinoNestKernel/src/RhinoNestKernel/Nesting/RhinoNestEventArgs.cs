/*
 * Carries progress counters for nesting (current index, nested, remaining and total objects)
 * together with a Cancel flag, each exposed as a plain get/set property over a private field.
 */
using System;

namespace RhinoNestKernel.Nesting {
    public class RhinoNestEventArgs : EventArgs {
        private bool _cancel;
        private int _currentObjectIndex;
        private int _nestedObjects;
        private int _remainingObjects;
        private int _totalObjects;

        /// <summary>
        /// Cancel starts false; here it is only stored.
        /// </summary>
        public bool Cancel { get { return _cancel; } set { _cancel = value; } }

        public int CurrentObjectIndex { get { return _currentObjectIndex; } set { _currentObjectIndex = value; } }

        public int NestedObjects { get { return _nestedObjects; } set { _nestedObjects = value; } }

        public int RemainingObjects { get { return _remainingObjects; } set { _remainingObjects = value; } }

        public int TotalObjects { get { return _totalObjects; } set { _totalObjects = value; } }
    }
}
