using System;

namespace RhinoNestHelpers
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class ImageResources
    {
        internal ImageResources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                bool flag = RhinoNestHelpers.ImageResources.resourceMan == null;
                if (flag)
                {
                    RhinoNestHelpers.ImageResources.resourceMan = new global::System.Resources.ResourceManager("A.c5df653274d1ae89be9acda4825d68973", typeof(RhinoNestHelpers.ImageResources).Assembly);
                }

                return RhinoNestHelpers.ImageResources.resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return RhinoNestHelpers.ImageResources.resourceCulture;
            }
            set
            {
                RhinoNestHelpers.ImageResources.resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_Matrix
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_Matrix", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_Output
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_Output", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_remap
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_remap", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_Report
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_Report", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_slice3D
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_slice3D", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap ICO_RN_Smart_Object
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("ICO_RN_Smart_Object", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconButtonDown
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconButtonDown", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconButtonUp
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconButtonUp", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestNesting
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestNesting", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestNestingGlobalCriterion
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestNestingGlobalCriterion", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestObject
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestObject", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestObjectCriterion
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestObjectCriterion", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestObjectFreedom
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestObjectFreedom", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestObjectOrientation
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestObjectOrientation", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestParameters
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestParameters", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconRhinoNestReport
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconRhinoNestReport", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap IconSheetBySize
        {
            get
            {
                return (global::System.Drawing.Bitmap)RhinoNestHelpers.ImageResources.ResourceManager.GetObject("IconSheetBySize", RhinoNestHelpers.ImageResources.resourceCulture);
            }
        }

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
    }

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
         
        }
    }

    internal class ProductLicense
    {
        internal static RhinoNestHelpers.ProductLicense Instance
        {
            get
            {
                bool flag = RhinoNestHelpers.ProductLicense.instance == null;
                if (flag)
                {
                    RhinoNestHelpers.ProductLicense.instance = new RhinoNestHelpers.ProductLicense
                    {
                        Validator = new RhinoNestHelpers.LicenseValidator(ccdf675eddb88830260f824a82f947214.c2c1c4d36e24514d307c30754d289788c, new IXVANOR.Product.IxvanorProduct("RhinoNest", typeof(RhinoNestHelpers.ProductLicense).Assembly.GetName().Version.ToString()), true)
                    };
                }

                return RhinoNestHelpers.ProductLicense.instance;
            }
        }

        internal RhinoNestHelpers.LicenseValidator Validator;

        private const string ProductId = "YOUR-PRODUCT-ID";

        private static RhinoNestHelpers.ProductLicense instance;
    }
}
