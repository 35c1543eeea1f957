using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace RhinoNestKernel.List
{
    /// <summary>
    /// Used to save the information of the text geometry created
    /// of which will either be TexTDot or Text
    /// </summary>
    public class ListInfo
    {
        /// <summary>
        /// Initializes a new instance 
        /// </summary>
        /// <param name="textType"></param>
        /// <param name="data"></param>
        /// <param name="origin"></param>
        public ListInfo(ListType textType, string data, Point3d origin)
            : this(textType, data)
        {
            // The plane's normal is always world Z here, whatever the origin.
            Location = new Plane(origin, Vector3d.ZAxis);
            // This overload always produces a single text dot at the plane origin, so Size keeps
            // its default of zero.
            Geometry = new List<GeometryBase>(new TextDot[] { new TextDot(data, Location.Origin) });
        }

        /// <summary>
        /// Initializes a new instance 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="originPlane"></param>
        /// <param name="geom"></param>
        /// <param name="size"></param>
        public ListInfo(ListType type, string data, Plane originPlane, GeometryBase geom, double size)
            : this(type, data)
        {
            Location = originPlane;
            Geometry = new List<GeometryBase>(new GeometryBase[] { geom });
            Size = size;
        }

        /// <summary>
        /// Initializes a new instance 
        /// </summary>
        public ListInfo(ListType type, string data, Plane originPlane, List<GeometryBase> geom, double size)
            : this(type, data)
        {
            Location = originPlane;
            // The supplied list is copied, so later changes to the caller's list do not reach this
            // label.
            Geometry = new List<GeometryBase>(geom);
            Size = size;
        }

        /// <summary>
        /// Initializes a new instance 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        public ListInfo(ListType type, string data)
        {
            Type = type;
            ListData = data;
        }

        /// <summary>
        /// The Text Dot or Text Data
        /// </summary>
        public string ListData;

        /// <summary>
        /// The <see cref="Plane"/> of the text
        /// </summary>
        public Plane Location;

        /// <summary>
        /// The Curves that make up the text formatted as a single item
        /// </summary>
        public System.Collections.Generic.List<GeometryBase> Geometry;

        /// <summary>
        /// The Text Size
        /// </summary>
        public double Size;

        internal ListType Type { get; private set; }

        /// <summary>
        /// Transforms the <see cref="Geometry"/>
        /// </summary>
        /// <param name="transform"></param>
        internal void Transform(Rhino.Geometry.Transform transform)
        {
            // Location is a struct field, so it is transformed in place here.
            Location.Transform(transform);
            // Geometry is skipped when null; every item is transformed with the same matrix as
            // Location so they stay aligned.
            if (Geometry != null)
                Geometry.ForEach(tc =>
                {
                    tc.Transform(transform);
                });
        }
    }
}
