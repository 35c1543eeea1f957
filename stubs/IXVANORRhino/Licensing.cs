// Stand-in for the maker's host-side library IXVANORRhino (not in the first commit): its licence
// and sign-in client (AccountManager.UI). The licence service is not rebuilt: every check answers
// unlicensed, always, and nothing (setting, key, date) can change that; the sign-in dialogs are
// not shown (DialogHost.ShowModal says that the service is not available).
using System.Drawing;
using System.Windows.Forms;
using IXVANOR.Product;
using Rhino;

namespace AccountManager.UI
{
    public enum LicenseDialogMode
    {
        Login,
        SelectLicense
    }

    /// <summary>The product the licences are asked for.</summary>
    public class ProductInfo
    {
        public static ProductInfo Default2 { get; } = new ProductInfo { ApplicationName = "RhinoNest" };

        public string ApplicationName { get; private set; }
    }

    /// <summary>The licence client: no one is signed in and no licence is held.</summary>
    public class LicenseManager
    {
        public LicenseManager(ProductInfo productInfo, IxvanorProduct product)
        {
        }

        public bool IsLicensed() => false;

        public bool IsValid() => false;

        public bool EvaluateLicense() => false;

        public bool IsLoggedIn() => false;

        public bool NeedsPackaging() => false;

        public string GetSerialNumber(int index) => string.Empty;

        // No licence data is taken: the licence stays off.
        public void SetLicenseData(string serialNumber, string firstName, string key)
        {
        }
    }

    public static class LicenseKeyParser
    {
        public static string GetSerialNumber(string key) => string.Empty;
    }

    public class LicenseSelectDialog : Form
    {
        public LicenseSelectDialog(LicenseManager licensing, IxvanorProduct product, LicenseDialogMode mode, Image logo)
        {
        }
    }

    public class PackagingDialog : Form
    {
        public PackagingDialog(LicenseManager licensing, Image logo)
        {
        }
    }

    public static class DialogHost
    {
        // The sign-in service is not rebuilt: the dialog is not shown.
        public static void ShowModal(Form dialog)
        {
            RhinoApp.WriteLine("The sign-in service is not available: no licence can be had.");
            dialog.Dispose();
        }
    }
}
