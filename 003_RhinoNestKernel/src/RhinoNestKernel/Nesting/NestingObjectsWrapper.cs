/*
 * Plain struct with public fields laid out for interop marshalling, one per item to nest:
 * identifier, quantity, orientations, priority, KpRotate, vertex and an inline array of doubles.
 */
using System.Runtime.InteropServices;

namespace RhinoNestKernel.Nesting
{
    public struct NestingObjectsWrapper
    {
        public int ident;
        public int quantity;
        public int orientations;
        public double priority;
        public int KpRotate;
        public int vertex;

        /// <summary>
        /// ByValArray with SizeConst 2000 fixes the inline length, and the marshaller rejects an
        /// array of any other length, while both constructors start punts empty.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2000)]
        public double[] punts;

        public NestingObjectsWrapper(int id, int objectCopies, int objectRotation, int objectPriority, int objectCriterion, int vertices)
        {
            this.ident = id;
            this.quantity = objectCopies;
            this.orientations = objectRotation;
            // The int argument is widened into the double field.
            this.priority = objectPriority;
            this.KpRotate = objectCriterion;
            this.vertex = vertices;
            this.punts = new double[0];
        }

        /// <summary>
        /// Only the identifier is set; every count and the priority start at zero.
        /// </summary>
        public NestingObjectsWrapper(int id)
        {
            this.ident = id;
            this.quantity = 0;
            this.orientations = 0;
            this.priority = 0.0;
            this.KpRotate = 0;
            this.vertex = 0;
            this.punts = new double[0];
        }
    }
}
