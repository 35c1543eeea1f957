/*
 * Runs the nesting dialog's preview and single-sheet nesting flow. Hover handlers wait 800 ms on a
 * worker and then show a preview, but only if the same list item is still hovered and its context
 * menu is closed. Small scope classes carry state into callbacks: showing or hiding objects,
 * writing count and progress labels, and drawing each sheet result with its nested objects.
 * StartPreview adds the selected objects, minus the internal root ids, to the object manager. It
 * then calls StartEvaluation, which shows the setup state, runs StartNestingCommand off the UI
 * thread and refreshes the sheet list.
 */
using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ButtonEffects;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using RhinoKernel.NestingInput;
using RhinoNestKernel.Kernel.Items;
using RhinoNestKernel.Kernel.Nesting;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using NestingResults = Geometry.SheetLayout;
using RNLocalization;
using Extension = Extension_Library.Controls;

namespace RhinoNest.Commands.RhinoNestWizard
{
    public partial class NestingDlg : Form
    {
        #region Delegates

        private delegate void ControlPointHandler(object control, Point p);

        #endregion

        private sealed partial class DropPointContext
        {
            /// <summary>
            /// Runs on a background worker, so the sleep blocks only that thread. After the delay
            /// the argument is compared with Owner.hoveredItem, and the preview is dropped if the
            /// pointer has since moved to another item.
            /// </summary>
            internal void ShowPreviewAfterDelay(object sender, DoWorkEventArgs e)
            {
                var item = e.Argument as ListViewItem;
                Thread.Sleep(800);
                if (item == Owner.hoveredItem)
                {
                    if (!Owner.listContextMenu.Visible)
                        Owner.ShowPreviewAtPoint(Owner.sheetListView, Location);
                }
            }
        }

        private sealed class PanelPreviewDelayScope
        {
            public Point Location;
            public NestingDlg Owner;

            /// <summary>
            /// Same delayed check as the sheet list, applied to the parameters list and gated on
            /// presetContextMenu instead of listContextMenu.
            /// </summary>
            internal void ShowPanelPreviewAfterDelay(object sender, DoWorkEventArgs e)
            {
                var item = e.Argument as ListViewItem;
                Thread.Sleep(800);
                if (item == Owner.hoveredItem)
                {
                    if (!Owner.presetContextMenu.Visible)
                        Owner.ShowPreviewAtPoint(Owner.parametersListView, Location);
                }
            }
        }

        private sealed class ObjectVisibilityToggler
        {
            public RhinoDoc Document;

            /// <summary>
            /// The boolean results of Show here and of Hide in the method below are discarded, so
            /// failures are not reported.
            /// </summary>
            internal void ShowObject(Guid id)
            {
                bool a = Document.Objects.Show(id, true);
            }

            internal void HideObject(Guid id)
            {
                Document.Objects.Hide(id, true);
            }
        }

        private sealed class LockedObjectHider
        {
            public List<Guid> LockedIds;

            /// <summary>
            /// Locked objects are unlocked before being hidden, and their ids are appended to
            /// LockedIds, which must be set before use. This works on RhinoDoc.ActiveDoc rather
            /// than on a document field.
            /// </summary>
            internal void LockAndHide(RhinoObject obj)
            {
                if (obj.IsLocked)
                {
                    LockedIds.Add(obj.Id);
                    bool b = RhinoDoc.ActiveDoc.Objects.Unlock(obj, true);
                }

                bool t = RhinoDoc.ActiveDoc.Objects.Hide(obj, true);
            }
        }

        private sealed class NestedCountLabelUpdater
        {
            public NestingDlg Owner;
            public int NestedCount;
            public int TotalCount;

            /// <summary>
            /// Both labels derive from two counts. With NestedCount 7 and TotalCount 10, sortLabel
            /// shows 7 and statusLabel shows 10 - 7 = 3.
            /// </summary>
            internal void UpdateCountLabels()
            {
                Owner.sortLabel.Text = string.Format(Localize.sObjects_Nesteds_0_,
                    NestedCount);

                Owner.statusLabel.Text = string.Format(Localize.sObjects_No_Nesteds_0_,
                    TotalCount - NestedCount);
            }
        }

        private sealed class ProgressUpdateScope
        {
            public NestingDlg Owner;
            public double Fraction;

            /// <summary>
            /// Update the progressBar in the middle of the calculation
            /// </summary>
            internal void UpdateProgress()
            {
                // Fraction is read as the share of work still left, so 0.25 gives a bar value of
                // 75. The text shows nested copies as the total minus the remaining copies.
                Owner.progressBar.Value = (int)((1.0 - Fraction) * 100);
                int totalCopies = Owner.objectManager.TotalCopies();
                int remainingCopies = Owner.objectManager.TotalRemainingCopies();
                Owner.progressBar.Text = string.Format(Localize.s0_of_1_objects_nested,
                  totalCopies - remainingCopies,
                  totalCopies);
            }
        }

        private sealed class SheetDrawScope
        {
            public DrawEventArgs DrawArgs;
            public NestingDlg Owner;

            /// <summary>
            /// The sheet outline and any fixed sheet curves are drawn while the sheet transform is
            /// pushed. That transform is popped before the objects are drawn, because each object
            /// is drawn with its own full transform built in DrawResult.
            /// </summary>
            internal void DrawSheet(SheetResult sheetResult)
            {
                var scope = new SheetResultDrawScope { Parent = this, Result = sheetResult };
                DrawArgs.Display.PushModelTransform(scope.Result.SheetTransform);
                DrawArgs.Display.DrawCurve(scope.Result.Sheet.OriginalCurve,
                  scope.Result.Sheet.Color, 3);
                if (scope.Result.Sheet.FixedSheetObj != null)
                {
                    if (scope.Result.Sheet.FixedSheetObj.Count > 0)
                        foreach (var fixedCurve in scope.Result.Sheet.FixedSheetObj)
                            DrawArgs.Display.DrawCurve(fixedCurve,
                              scope.Result.Sheet.Color, 3);
                }

                DrawArgs.Display.PopModelTransform();
                scope.Result.ObjectResults.ForEach(scope.DrawResult);
            }
        }

        private sealed class SheetResultDrawScope
        {
            public SheetResult Result;
            public SheetDrawScope Parent;

            internal void DrawResult(ResultKernel resultKernel)
            {
                // The transform combines the sheet transform with the item's placement. In Rhino's
                // matrix product the right-hand placement acts first, then the sheet transform.
                var scope = new ResultObjectDrawScope
                {
                    Parent = this,
                    Transform = Result.SheetTransform * resultKernel.ToTransform()
                };
                // A result whose ItemIdent is missing from the plugin's object table is skipped
                // without drawing anything.
                if (RhinoNestPlugin.ThePlugin.Objects.Objects.ContainsKey(
                  resultKernel.ItemIdent))
                {
                    RhinoNestObject rno =
                      RhinoNestPlugin.ThePlugin.Objects.Objects[resultKernel.ItemIdent];
                    Parent.Owner.objectManager.GetRhinoObjects(rno).ForEach(
                      scope.DrawResultObject);
                }
            }
        }

        private sealed class ResultObjectDrawScope
        {
            public Rhino.Geometry.Transform Transform;
            public SheetResultDrawScope Parent;

            internal void DrawResultObject(RhinoObject obj)
            {
                Parent.Parent.DrawArgs.Display.DrawObject(obj, Transform);
            }
        }

        /// <summary>
        /// Invoke marshals the setup and the refresh onto the UI thread. Awaiting the task keeps
        /// the sheet list from refreshing until StartNestingCommand has returned.
        /// </summary>
        private async void StartEvaluation()
        {
            Invoke(new Action(ShowSetupState));
            await Task.Run(new Action(StartNestingCommand));
            Invoke(new Action(RefreshSheetList));
        }

        /// <summary>
        /// The UI is switched into a loading state with the wizard disabled before the background
        /// work begins. StartEvaluation is called without await because it returns void.
        /// </summary>
        private async void StartPreview(IEnumerable<ObjRef> objects)
        {
            Invoke(new Action(() =>
            {
                wizard.NextButtonControl.Enabled = true;
                countLabel.Visible = false;
                helpLabel.Visible = false;
                Visible = true;
                loadingBar.Visible = true;
                wizard.Enabled = false;
                loadingBar.ProgressType = eProgressItemType.Standard;
                loadingBar.Text = Localize.sComputing_preview;
                loadingBar.TextVisible = true;
            }));

            await Task.Run(() =>
            {
                // Objects whose ids are among the object manager's internal root ids are filtered
                // out before being added to the selection and joined.
                var parameters = objectManager.GetInternalRootIds();
                var objToNest = new DocumentObjectSelection(RhinoDoc.ActiveDoc);
                var paramListObj = objects.Select(x => x.Object())
                    .Where(o => !parameters.Contains(o.Id));
                objToNest.AddObjects(paramListObj);
                objectManager.Join(objToNest.ObjectsToNest);
            });
            StartEvaluation();
        }

        private async Task StartNestingAsync()
        {
            // Results are rebuilt from the three numeric controls. The tolerance is cast to int,
            // which truncates, so 2.7 becomes 2.
            nestingResults = new NestingResults(
                (int)PolyLineTolerance.Value,
                (double)NestingTimeBySheet.Value,
                (double)LimitOfVariants.Value);

            if (nestingParameters == null)
                nestingParameters = new RhinoNestNestingParameters();

            Extension.TextThreadSafe(runButton,
              Localize.sStop_Working_on_panel_ + sheetIndex.ToString(CultureInfo.InvariantCulture));

            // A new engine and progress reporter are created for each run, so the handlers
            // attached below sit on fresh instances.
            nestingEngine = new RhinoNestNestingFull();
            progressReporter = new Progress<double>();
            progressBar.Value = 0;
            progressBar.Maximum = 100;
            nestingEngine.OnNestingPartialResult +=
                NestingOnNestingPartialResult;
            progressReporter.ProgressChanged +=
                NestingProgress_ProgressChanged;
            // Only currentSheet is passed, so each call nests onto one sheet. The run can be
            // stopped through cancelSource's token.
            int result =
                await nestingEngine.NestAsync(
                    RhinoNestPlugin.ThePlugin.Objects, new List<RhinoNestSheet> { currentSheet },
                    nestingParameters, cancelSource.Token, progressReporter);

            // After a cancelled run, the partial results are replaced with a zeroed result.
            if (cancelSource.IsCancellationRequested)
              nestingResults = new NestingResults(0, 0, 0);

            // The page state is reset on the UI thread only while handlersDetached is false.
            if (!handlersDetached)
            {
              Invoke(new Action(ResetWizardPageState));
            }
        }
    }
}
