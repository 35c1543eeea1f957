/*
 * Describes the plugin assembly to Grasshopper: its author fields, a one-line description, an
 * icon, a fixed identifying GUID and the display name.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using RhinoNestHelpers;

namespace rn_grasshopper
{
    public class Rn_grasshopperInfo : GH_AssemblyInfo
    {
        public override string AuthorContact
        {
            get
            {
                return "info@vendor.example";
            }
        }

        public override string AuthorName
        {
            get
            {
                return "Example Software";
            }
        }

        public override string Description
        {
            get
            {
                return "RhinoNest Grasshopper components";
            }
        }

        public override Bitmap Icon
        {
            get
            {
                return ImageResources.IconRhinoNestObject;
            }
        }

        /// <summary>
        /// Grasshopper identifies the assembly by this GUID, so it must stay the same from build to
        /// build.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return new Guid("74f3776a-05da-4eeb-b60a-db6e235d2155");
            }
        }

        public override string Name
        {
            get
            {
                return "RhinoNest";
            }
        }
    }
}
