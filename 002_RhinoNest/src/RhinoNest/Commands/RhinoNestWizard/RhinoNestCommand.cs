/*
 * Rhino command that, after a license check, keeps one modeless NestingDlg per command object and
 * shows it owned by the Rhino main window. A dialog that has been disposed, as happens when a
 * modeless form is closed, is dropped and rebuilt on the next run. A live hidden one is shown
 * again, and a visible one is left as it is.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Rhino;
using Rhino.Commands;

namespace RhinoNest.Commands.RhinoNestWizard
{
    [Guid("4082554a-cfbb-4a21-9291-0b16f354e665")]
    public class RhinoNestCommand : Command
    {
        NestingDlg nestingDialog;
        static RhinoNestCommand _instance;

        public RhinoNestCommand()
        {
            Instance = this;
        }

        ///<summary>The only instance of the RhinoNestCommand command.</summary>
        public static RhinoNestCommand Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        public override string EnglishName
        {
            get {
				return RNLocalization.Common.comRhinoNest;
			}
        }

        public override string LocalName
        {
            get { 
				return RNLocalization.Localize.comRhinoNest;
			}
        }
		
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
			if(!RhinoNestPlugin.ThePlugin.licensing.EvaluateLicense())
			{
				RhinoApp.WriteLine(RNLocalization.Localize.sThereisaproblemoflicense);
				return Result.Failure;
			}
			
            // A disposed form cannot be shown again, so the stale reference is cleared and the
            // null check below creates a fresh dialog.
            if (nestingDialog != null)
            {
                if (nestingDialog.IsDisposed)
                {
                    nestingDialog = null;
                }
            }

            if (nestingDialog == null)
            {
                nestingDialog = new NestingDlg();
            }

            // Checking Visible stops a repeated run from calling Show on a form that is already
            // open.
            if (!nestingDialog.Visible)
            {
                nestingDialog.Show(RhinoApp.MainWindow());
            }
            return Result.Success;
        }
    }
}
