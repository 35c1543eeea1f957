/*
 * Drives a panel that splits one set of curves where a second set crosses them, previews the
 * pieces in the viewport, and writes them into the active Rhino document on acceptance. Two
 * geometry pickers fill duplicated copies of the curves and their object ids; each new pick marks
 * the intersections as stale and makes the preview button blink once both sets exist. Preview
 * hides the curves to trim, asks the kernel object for intersections only when they are stale,
 * applies the tab length, and stores the trimmed and tab curve groups, which the draw handler
 * paints on every redraw. Accept adds those groups to the chosen layers inside one undo record,
 * while revert shows the hidden originals again and closes without adding anything. The display
 * handlers are attached on load and detached in KillControl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ButtonEffects;
using DevComponents.DotNetBar;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using RhinoNest.UI.Panels;
using RhinoNest.UI.SelectGeometry;

namespace RhinoNest.Commands.Tabsbycurves
{
    public partial class TabsByCurvesControl : PanelUserControl
    {
    
        /// <summary>
        /// Kept for the panel's lifetime, so intersections computed once can be reused by later
        /// previews that change only the tab length.
        /// </summary>
        private readonly RhinoNestKernel.TabsByCurves.TabsByCurves tabsByCurves;
        /// <summary>
        /// Filled with DuplicateCurve copies, so kernel work never touches the geometry of the
        /// document objects.
        /// </summary>
        private List<Rhino.Geometry.Curve> cuttingCurves;
        private List<Rhino.Geometry.Curve> curvesToTrim;
        /// <summary>
        /// Object ids of the picked curves. The curvesToTrimIds list is what preview hides, revert
        /// and accept show again, and accept may delete.
        /// </summary>
        private List<Guid> cuttingCurveIds;
        private List<Guid> curvesToTrimIds;
        /// <summary>
        /// Set whenever either selection changes and cleared once preview has run the kernel's
        /// intersection step.
        /// </summary>
        private bool needsIntersections;
        /// <summary>
        /// Accept writes to the document only when this is true, that is, after at least one
        /// successful preview.
        /// </summary>
        private bool hasPreview;

        public TabsByCurvesControl()
        {
            this.InitializeComponent();
            this.tabsByCurves = new RhinoNestKernel.TabsByCurves.TabsByCurves();
            this.needsIntersections = true;
            this.hasPreview = false;
            this.ApplyLocalization();
        }

        /// <summary>
        /// Detaches the three handlers attached in the load event. Without this, the static
        /// DisplayPipeline events would keep calling into a closed panel and drawing its old
        /// preview.
        /// </summary>
        public override void KillControl(bool addToDoc = true)
        {
            DisplayPipeline.PostDrawObjects -= new EventHandler<DrawEventArgs>(this.OnPostDrawObjects);
            DisplayPipeline.CalculateBoundingBox -= new EventHandler<CalculateBoundingBoxEventArgs>(this.OnCalculateBoundingBox);
            DisplayPipeline.CalculateBoundingBoxZoomExtents -= new EventHandler<CalculateBoundingBoxEventArgs>(this.OnCalculateBoundingBox);
            base.KillControl(addToDoc);
        }

        /// <summary>
        /// Called only from accept, inside an undo record. Index 0 of each layer combo is the
        /// placeholder entry created by FillLayerCombos.
        /// </summary>
        private void AddResultsToDocument()
        {
            int tabsLayerIndex;
            // With the placeholder selected, the trimmed pieces are not added at all, unlike the
            // tabs below.
            if (this.cbTrimmedLayer.SelectedIndex != 0)
            {
                // Starts from the current layer, which is used if the selected item carries no int
                // tag.
                int currentLayerIndex = RhinoDoc.ActiveDoc.Layers.CurrentLayerIndex;
                if (this.cbTrimmedLayer.SelectedItem is ComboBoxItem)
                {
                    ComboBoxItem selectedItem = this.cbTrimmedLayer.SelectedItem as ComboBoxItem;
                    if (selectedItem.Tag is int)
                    {
                        currentLayerIndex = (int) selectedItem.Tag;
                    }
                }
                ObjectAttributes trimmedAttributes = new ObjectAttributes {
                    LayerIndex = currentLayerIndex
                };
                // Each inner list becomes its own group, and null pieces are skipped. The curves
                // are added to the document as the group call enumerates the query.
                foreach (List<Curve> curves in this.trimmedCurves)
                {
                    RhinoDoc.ActiveDoc.Groups.Add(from curve in curves
                        where curve != null
                        select RhinoDoc.ActiveDoc.Objects.AddCurve(curve, trimmedAttributes));
                }
            }
            // Tabs are always added. With the placeholder selected they go to the current layer.
            tabsLayerIndex = RhinoDoc.ActiveDoc.Layers.CurrentLayerIndex;
            if (this.cbTabsLayer.SelectedIndex != 0)
            {
                if ((this.cbTabsLayer.SelectedItem is ComboBoxItem) && (this.cbTabsLayer.SelectedItem as ComboBoxItem).Tag is int)
                {
                    tabsLayerIndex = (int) (this.cbTabsLayer.SelectedItem as ComboBoxItem).Tag;
                }
            }
            ObjectAttributes tabAttributes = new ObjectAttributes {
                LayerIndex = tabsLayerIndex
            };
            // An explicit object colour makes the added tabs look like the chartreuse preview
            // drawn in OnPostDrawObjects.
            tabAttributes.ObjectColor = Color.Chartreuse;
            tabAttributes.ColorSource = ObjectColorSource.ColorFromObject;
            // Tab curves from every group are flattened into a single document group.
            RhinoDoc.ActiveDoc.Groups.Add(from curve in this.tabCurves.SelectMany(g => g.Where(c => c != null))
                select RhinoDoc.ActiveDoc.Objects.AddCurve(curve, tabAttributes));
            // Originals are removed by their stored ids inside the same undo record, so undo
            // brings them back.
            if (this.swDeleteOriginal.Value)
            {
                foreach (Guid guid in this.curvesToTrimIds)
                {
                    RhinoDoc.ActiveDoc.Objects.Delete(guid, true);
                }
            }
        }

        /// <summary>
        /// Preview hides the curves to trim, so revert has to show them before closing. Passing
        /// false to KillControl asks it not to add anything.
        /// </summary>
        private void btnRevert_Click(object sender, EventArgs e)
        {
            if (this.curvesToTrimIds != null)
            {
                foreach (Guid guid in this.curvesToTrimIds)
                {
                    RhinoDoc.ActiveDoc.Objects.Show(guid, true);
                }
            }
            this.KillControl(false);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            bool opened = HelpLauncher.Open("https://torvazo.sharepoint.com/sites/RhinoNestDoc/SitePages/Curve-Projection-Tool.aspx");
        }

        /// <summary>
        /// Originals are shown first, so they stay visible when the delete switch is off. When it
        /// is on, AddResultsToDocument deletes them afterwards.
        /// </summary>
        private void btnAccept_Click(object sender, EventArgs e)
        {
            if (this.curvesToTrimIds != null)
            {
                foreach (Guid guid in this.curvesToTrimIds)
                {
                    RhinoDoc.ActiveDoc.Objects.Show(guid, true);
                }
            }
            if (this.hasPreview)
            {
                // A single undo record wraps all additions and deletions, so one undo reverts the
                // whole operation.
                uint serialNumber = RhinoDoc.ActiveDoc.BeginUndoRecord(RNLocalization.Localize.sTabs_By_Curves);
                this.AddResultsToDocument();
                RhinoDoc.ActiveDoc.EndUndoRecord(serialNumber);
            }
            this.KillControl(true);
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Both result lists are reset before the check, so a click while either set is missing
            // clears the drawn preview.
            this.trimmedCurves = new List<List<Curve>>();
            this.tabCurves = new List<List<Curve>>();
            if ((this.curvesToTrim != null) && (this.cuttingCurves != null))
            {
                ButtonBlinker.StopBlinking(this.btnPreview);
                if (this.cuttingCurveIds != null)
                {
                    foreach (Guid guid in this.curvesToTrimIds)
                    {
                        RhinoDoc.ActiveDoc.Objects.Hide(guid, true);
                    }
                }
                // The decimal from the numeric box is narrowed to float, e.g. 5 becomes 5f, before
                // it is passed to the kernel.
                float lengthOfTabs = (float) this.nudTabLength.Value;
                // Intersections are computed only after a selection change. Repeated previews with
                // a new tab length reuse the earlier result.
                if (this.needsIntersections)
                {
                    this.tabsByCurves.Intersections(this.curvesToTrim, this.cuttingCurves);
                    this.needsIntersections = false;
                }
                this.tabsByCurves.SetLenghtPoints(lengthOfTabs);
                // Trims become the black preview, and internal trims become the chartreuse tabs.
                this.trimmedCurves.AddRange(this.tabsByCurves.GetTrims());
                this.tabCurves.AddRange(this.tabsByCurves.GetInternalTrims());
                // Focus goes back to the main window, and the redraw makes OnPostDrawObjects paint
                // the new results at once.
                RhinoApp.SetFocusToMainWindow();
                RhinoDoc.ActiveDoc.Views.Redraw();
                this.hasPreview = true;
            }
        }

        private void OnCalculateBoundingBox(object sender, CalculateBoundingBoxEventArgs e)
        {
        }

        /// <summary>
        /// Draws trimmed pieces in black and tabs in chartreuse on each redraw. Nothing exists in
        /// the document until accept.
        /// </summary>
        private void OnPostDrawObjects(object sender, DrawEventArgs e)
        {
            if (this.trimmedCurves != null)
            {
                foreach (List<Curve> curves in this.trimmedCurves)
                {
                    foreach (Curve curve in curves)
                    {
                        e.Display.DrawCurve(curve, Color.Black);
                    }
                }
            }
            if (this.tabCurves != null)
            {
                foreach (List<Curve> curves in this.tabCurves)
                {
                    foreach (Curve curve in curves)
                    {
                        e.Display.DrawCurve(curve, Color.Chartreuse);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the set of curves to trim from the picker each time its selection changes.
        /// </summary>
        private void selectCurvesToTrim_SelectedGeometry(object sender, GeometryArgs e)
        {
            if (this.selectCurvesToTrim.CurvesID != null)
            {
                this.curvesToTrim = new List<Curve>();
                if (this.curvesToTrimIds == null)
                {
                    this.curvesToTrimIds = new List<Guid>();
                }
                // Curves dropped from the selection may still be hidden by an earlier preview.
                foreach (Guid guid in this.curvesToTrimIds)
                {
                    RhinoDoc.ActiveDoc.Objects.Show(guid, true);
                }
                // The id list is rebuilt from the picker's current ids rather than appended to, so
                // it reflects only the latest selection.
                this.curvesToTrimIds.Clear();
                this.needsIntersections = true;
                foreach (Curve curve in this.selectCurvesToTrim.Curves)
                {
                    if (curve != null)
                    {
                        // Null curves from the picker are skipped, so curvesToTrim can hold fewer
                        // entries than curvesToTrimIds.
                        this.curvesToTrim.Add(curve.DuplicateCurve());
                    }
                }
                foreach (Guid guid in this.selectCurvesToTrim.CurvesID)
                {
                    this.curvesToTrimIds.Add(guid);
                }
            }
            // Blinking marks the preview as out of date. Preview stops it once it runs with both
            // sets present.
            if ((this.curvesToTrim != null) && (this.cuttingCurves != null))
            {
                ButtonBlinker.StartBlinking(this.btnPreview);
            }
        }

        /// <summary>
        /// Mirrors the trim picker, but cutting curves are never hidden, so nothing is shown again
        /// here.
        /// </summary>
        private void selectCuttingCurves_SelectedGeometry(object sender, GeometryArgs e)
        {
            if (this.selectCuttingCurves.CurvesID != null)
            {
                this.needsIntersections = true;
                this.cuttingCurves = new List<Curve>();
                if (this.cuttingCurveIds == null)
                {
                    this.cuttingCurveIds = new List<Guid>();
                }
                foreach (Curve curve in this.selectCuttingCurves.Curves)
                {
                    if (curve != null)
                    {
                        this.cuttingCurves.Add(curve.DuplicateCurve());
                    }
                }
                foreach (Guid guid in this.selectCuttingCurves.CurvesID)
                {
                    this.cuttingCurveIds.Add(guid);
                }
            }
            if ((this.curvesToTrim != null) && (this.cuttingCurves != null))
            {
                ButtonBlinker.StartBlinking(this.btnPreview);
            }
        }

        /// <summary>
        /// Handlers attached here are the ones KillControl removes. Both combos start on their
        /// placeholder entry.
        /// </summary>
        private void TabsByCurvesControl_Load(object sender, EventArgs e)
        {
            DisplayPipeline.PostDrawObjects += new EventHandler<DrawEventArgs>(this.OnPostDrawObjects);
            DisplayPipeline.CalculateBoundingBox += new EventHandler<CalculateBoundingBoxEventArgs>(this.OnCalculateBoundingBox);
            DisplayPipeline.CalculateBoundingBoxZoomExtents += new EventHandler<CalculateBoundingBoxEventArgs>(this.OnCalculateBoundingBox);
            this.FillLayerCombos();
            this.cbTrimmedLayer.SelectedIndex = 0;
            this.cbTabsLayer.SelectedIndex = 0;
        }

        private void ApplyLocalization()
        {
            this.grpCurvesToTrim.Text = RNLocalization.Localize.sCurves_To_Trim;
            this.grpCuttingCurves.Text = RNLocalization.Localize.sCutting_Curves;
            this.grpParameters.Text = RNLocalization.Localize.sParameters;
            this.lblTabLength.Text = RNLocalization.Localize.sTab_Length;
            this.lblDeleteOriginal.Text = RNLocalization.Localize.sDelete_Original;
            this.lblTrimmedInLayers.Text = RNLocalization.Localize.sTrimmed_in_Layers;
            this.lblTabsInLayers.Text = RNLocalization.Localize.sTabs_in_Layers;
            base.SetTopic(RNLocalization.Localize.sTabs_By_Curves);
            // AutoPopDelay is written in hex. 0x1388 is 5000, so tips stay up for five seconds.
            System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip {
                AutoPopDelay = 0x1388,
                InitialDelay = 500,
                ReshowDelay = 500,
                ShowAlways = true
            };
            tip.SetToolTip(this.btnAccept, RNLocalization.Localize.sAccept_tabs);
            tip.SetToolTip(this.btnRevert, RNLocalization.Localize.sRevert_all);
            tip.SetToolTip(this.btnHelp, RNLocalization.Localize.sHelp);
            tip.SetToolTip(this.btnPreview, RNLocalization.Localize.sPreview);
            tip.SetToolTip(this.cbTrimmedLayer, RNLocalization.Localize.sOn_click_accept_move_Trimed_Curves_to_the_selected_Layer);
            tip.SetToolTip(this.cbTabsLayer, RNLocalization.Localize.sOn_click_accept_move_Tabs_to_the_selected_Layer);
        }

        /// <summary>
        /// Refills the combos on click so that layers created since load appear. The previous
        /// selections are restored by layer, falling back to the placeholder if that layer is gone.
        /// </summary>
        private void cbTrimmedLayer_MouseClick(object sender, MouseEventArgs e)
        {
            object selectedItem = this.cbTrimmedLayer.SelectedItem;
            object tabsItem = this.cbTabsLayer.SelectedItem;
            this.FillLayerCombos();
            SelectItemWithSameTag(this.cbTrimmedLayer, selectedItem);
            SelectItemWithSameTag(this.cbTabsLayer, tabsItem);
        }

        /// <summary>
        /// Matches on Tag, which holds the layer index, instead of item identity, because
        /// FillLayerCombos creates new item objects. For example, a previous tag of 3 reselects the
        /// entry for layer 3 if that layer still exists, and otherwise the combo stays at index 0.
        /// A null previous item gives a null tag, which no entry carries, so index 0 stays
        /// selected.
        /// </summary>
        private static void SelectItemWithSameTag(DevComponents.DotNetBar.Controls.ComboBoxEx combo, object previousItem)
        {
            object tag = previousItem is ComboBoxItem ? (previousItem as ComboBoxItem).Tag : null;
            combo.SelectedIndex = 0;
            for (int i = 0; i < combo.Items.Count; i++)
            {
                if ((combo.Items[i] is ComboBoxItem) && object.Equals((combo.Items[i] as ComboBoxItem).Tag, tag))
                {
                    combo.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Each combo gets a placeholder tagged -1, followed by one entry for every layer that is
        /// not deleted, tagged with its layer table index. Tags can therefore skip numbers. With
        /// layers 0, 1 and 2 where 1 is deleted, combo index 2 holds layer 2 with tag 2.
        /// </summary>
        private void FillLayerCombos()
        {
            this.cbTrimmedLayer.Items.Clear();
            this.cbTabsLayer.Items.Clear();
            ComboBox.ObjectCollection items = this.cbTrimmedLayer.Items;
            ComboBoxItem item = new ComboBoxItem("<Do Not Move>", "<Do Not Move>") {
                Tag = -1
            };
            items.Add(item);
            ComboBox.ObjectCollection objects2 = this.cbTabsLayer.Items;
            ComboBoxItem item2 = new ComboBoxItem("<Leave Unchange>", "<Leave Unchange>") {
                Tag = -1
            };
            objects2.Add(item2);
            for (int i = 0; i < RhinoDoc.ActiveDoc.Layers.Count; i++)
            {
                Layer layer = RhinoDoc.ActiveDoc.Layers[i];
                if (!layer.IsDeleted)
                {
                    ComboBoxItem item3 = new ComboBoxItem(layer.Name, layer.Name) {
                        Tag = i
                    };
                    this.cbTrimmedLayer.Items.Add(item3);
                    // The same item object is added to both combos, and each combo keeps its own
                    // selection.
                    this.cbTabsLayer.Items.Add(item3);
                }
            }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.ButtonX btnAccept;
        private DevComponents.DotNetBar.ButtonX btnRevert;
        private DevComponents.DotNetBar.ButtonX btnHelp;
        private DevComponents.DotNetBar.ButtonX btnPreview;
        /// <summary>
        /// Starts as an empty list, so the draw handler has nothing to paint before the first
        /// preview.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.List<Rhino.Geometry.Curve>> trimmedCurves = new List<List<Rhino.Geometry.Curve>>();
        private System.Collections.Generic.List<System.Collections.Generic.List<Rhino.Geometry.Curve>> tabCurves = new List<List<Rhino.Geometry.Curve>>();
        private DevComponents.DotNetBar.Controls.GroupPanel grpParameters;
        private DevComponents.DotNetBar.LabelX lblTrimmedInLayers;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbTrimmedLayer;
        private DevComponents.DotNetBar.LabelX lblTabsInLayers;
        private System.Windows.Forms.NumericUpDown nudTabLength;
        private DevComponents.DotNetBar.LabelX lblTabLength;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbTabsLayer;
        private RhinoNest.UI.SelectGeometry.SelectGeometry selectCuttingCurves;
        private DevComponents.DotNetBar.Controls.GroupPanel grpCuttingCurves;
        private DevComponents.DotNetBar.Controls.GroupPanel grpCurvesToTrim;
        private RhinoNest.UI.SelectGeometry.SelectGeometry selectCurvesToTrim;
        private DevComponents.DotNetBar.StyleManager styleManager;
        private DevComponents.DotNetBar.LabelX lblDeleteOriginal;
        private DevComponents.DotNetBar.Controls.SwitchButton swDeleteOriginal;
        private System.Windows.Forms.Panel panelLayers;
        private System.Windows.Forms.TableLayoutPanel tlpDeleteOriginal;
        private System.Windows.Forms.TableLayoutPanel tlpTabLength;
        private System.Windows.Forms.Panel panelButtons;
    }
}
