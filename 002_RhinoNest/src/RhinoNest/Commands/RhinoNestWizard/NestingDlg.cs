/*
 * A Windows Forms wizard that collects nesting settings, runs a nesting engine and, on Finish,
 * writes the resulting sheet layouts into the active Rhino document. The constructor builds the
 * designer controls, fills in localized texts and hides the Back button; once the form is on
 * screen it opens the sheet selector. Presets come from the plugin's parameters folder and decide
 * whether the presets tab or the custom tab opens first. Cancel and Finish both start by
 * cancelling the shared cancellation source and unhooking the progress and partial-result
 * handlers. Finish then exports reports, adds the sheets, deletes originals and saves leftovers as
 * configured, and closing the form resets the plugin's object manager and removes the viewport
 * overlay handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ButtonEffects;
using RhinoNest.UI;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;
using NestingResults = Geometry.SheetLayout;

namespace RhinoNest.Commands.RhinoNestWizard
{
	public partial class NestingDlg : Form
	{
		/// <summary>
		/// Colors are fixed once in the constructor and never reassigned; the first is a light blue
		/// and the second is plain white.
		/// </summary>
		private readonly Color highlightColor;
		private readonly Color whiteColor;
		/// <summary>
		/// The list object is created once in the constructor and kept for the dialog's lifetime,
		/// so code may clear or refill it but never replaces it.
		/// </summary>
		private readonly List<int> selectedIndices;

		/// <summary>
		/// The source that CancelAndDetach cancels; while it is null, the null-conditional call
		/// there cancels nothing.
		/// </summary>
		private CancellationTokenSource cancelSource;
		private RhinoNestSheet sourceSheet;
		private RhinoNestSheet currentSheet;

		private bool cancelled;
		private bool isRunning;
		private ListViewItem hoveredItem;
		/// <summary>
		/// Set only by LoadPresets, so LoadPresetList depends on LoadPresets having run first, or
		/// it dereferences null.
		/// </summary>
		private NestingParameterCache parametersRepository;
		private Progress<double> progressReporter;
		/// <summary>
		/// Finish exports anything only when this holds at least one layout; a null value counts as
		/// empty, because `?.Count &gt; 0` on null is false.
		/// </summary>
		private NestingResults nestingResults;
		private RhinoNestNestingFull nestingEngine;
		private List<Guid> sourceObjectIds;
		private List<Guid> resultObjectIds;
		private int sheetIndex;
		private RhinoNestNestingParameters nestingParameters;
		private List<int> selectedSheetIndices;
		private SheetSelector sheetSelector;

		/// <summary>
		/// Set to true by CancelAndDetach once the progress and partial-result handlers have been
		/// removed.
		/// </summary>
		private bool handlersDetached;
		private bool layoutApplied;

		private IContainer components;
		private DevComponents.DotNetBar.Wizard wizard;
		private DevComponents.DotNetBar.WizardPage introPage;
		private DevComponents.DotNetBar.WizardPage resultsPage;
		private DevComponents.DotNetBar.SuperTabControl mainTabs;
		private DevComponents.DotNetBar.SuperTabControlPanel parameterTabPanel;
		internal Label ItemToItemDistanceLabel;
		internal NumericUpDown ItemToItemDistance;
		internal CheckBox UseRectangularShape;
		internal NumericUpDown ItemToSheetDistance;
		internal NumericUpDown NestingTimeBySheet;
		internal NumericUpDown LimitOfVariants;
		internal NumericUpDown PolyLineTolerance;
		internal CheckBox DeleteOriginal;
		internal Label ItemToSheetDistanceLabel;
		internal CheckBox AutomaticNesting;
		internal Label NestingTimeLabel;
		internal NumericUpDown PolyLineAngleTolerance;
		internal NumericUpDown NestingCriterionValue;
		internal Label LimitOfVariantsLabel;
		internal Label NestingCriterionLabel;
		private DevComponents.DotNetBar.SuperTabItem customTab;
		private DevComponents.DotNetBar.StyleManager styleManager;
		private DevComponents.DotNetBar.Controls.ListViewEx objectListView;
		private ImageList iconList;
		private Panel listPanel;
		private DevComponents.DotNetBar.ButtonX selectObjectsButton;
		private DevComponents.DotNetBar.ButtonX importButton;
		private DevComponents.DotNetBar.PanelEx priorityPanel;
		private DevComponents.Editors.IntegerInput priorityInput;
		private DevComponents.DotNetBar.LabelX priorityLabel;
		private DevComponents.DotNetBar.PanelEx copiesPanel;
		private DevComponents.Editors.IntegerInput copiesInput;
		private DevComponents.DotNetBar.LabelX copiesLabel;
		private DevComponents.DotNetBar.PanelEx rotationPanel;
		private DevComponents.DotNetBar.Controls.ComboBoxEx rotationCombo;
		private DevComponents.DotNetBar.LabelX rotationLabel;
		private DevComponents.DotNetBar.PanelEx criterionPanel;
		private DevComponents.DotNetBar.LabelX criterionLabel;
		private DevComponents.DotNetBar.Controls.ComboBoxEx criterionCombo;
		private DevComponents.DotNetBar.SuperTabControl detailTabs;
		private DevComponents.DotNetBar.SuperTabControlPanel detailTabPanel;
		private DevComponents.DotNetBar.SuperTabItem panelTab;
		private Button runButton;
		private DevComponents.DotNetBar.Controls.ProgressBarX progressBar;
		private DevComponents.DotNetBar.SuperTabControl reportTabs;
		private DevComponents.DotNetBar.SuperTabControlPanel reportTabPanel;
		private DevComponents.DotNetBar.Controls.DataGridViewX panelGrid;
		private DevComponents.DotNetBar.SuperTabItem overviewTab;
		private Button savePresetButton;
		private ImageList sheetImageList;
		private Button removeButton;
		private Button addButton;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn panelColumn;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn panelSizeColumn;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn panelAreaColumn;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn objectsNumColumn;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn objectAreaColumn;
		private DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn optimizationColumn;
		private DevComponents.DotNetBar.SuperTabControlPanel gridTabPanel;
		private DevComponents.DotNetBar.SuperTabItem presetsTab;
		internal CheckBox OptimizePolylines;
		internal NumericUpDown OptimizeTolerance;
		internal Label PolyLineAngleToleranceLabel;
		internal Label PolyLineToleranceLabel;
		internal NumericUpDown OptimizeIterations;
		private DevComponents.DotNetBar.Controls.ProgressBarX loadingBar;
		private DevComponents.DotNetBar.SuperTooltip superTooltip;
		private Panel bottomPanel;
		private Panel buttonPanel;
		private Button helpButton;
		private Button previewButton;
		private Panel sheetPanel;
		private Panel previewPanel;
		private Panel leftoverPanel;
		private DevComponents.DotNetBar.ButtonX invertSelectionButton;
		private DevComponents.DotNetBar.ButtonX deselectAllButton;
		private DevComponents.DotNetBar.ButtonX selectAllButton;
		private DevComponents.DotNetBar.LabelX countLabel;
		private DevComponents.DotNetBar.LabelX helpLabel;
		private DevComponents.DotNetBar.LabelX sortLabel;
		private DevComponents.DotNetBar.LabelX statusLabel;
		private ContextMenuStrip listContextMenu;
		private ToolStripMenuItem deleteSheetMenuItem;
		private ToolStripMenuItem addSheetMenuItem;
		private ToolStripMenuItem editSheetMenuItem;
		private ContextMenuStrip presetContextMenu;
		private ToolStripMenuItem deletePresetItem;
		private ToolStripMenuItem deleteParametersMenuItem;
		private ImageList rowImages;
		private ListView sheetListView;
		private ListView parametersListView;
		internal Label SheetCountLabel;
		internal Label SheetAreaLabel;
		internal Label SheetSizeLabel;
		internal Label SheetNameLabel;
		private DevComponents.DotNetBar.Controls.ComboBoxEx sheetCombo;
		private CheckBox reportHpglCheck;
		private CheckBox reportDxfCheck;
		private CheckBox report3dmCheck;
		private CheckBox undoRecordCheck;
		private CheckBox reportSvgCheck;
		private CheckBox reportJpgCheck;
		private CheckBox includeHiddenCheck;
		internal CheckBox SaveSheetLeftovers;
		private Panel reportPanel;
		private DevComponents.DotNetBar.SuperTabControl exportTabs;
		private DevComponents.DotNetBar.SuperTabControlPanel exportTabPanel;
		private DevComponents.DotNetBar.SuperTabItem exportTab;
		private DevComponents.DotNetBar.SuperTabControl sheetTabs;
		private DevComponents.DotNetBar.SuperTabControlPanel sheetTabPanel;
		private DevComponents.DotNetBar.SuperTabItem sheetTab;
		private Label ExportingFormatsLabel;
		private TableLayoutPanel exportLayout;
		private TableLayoutPanel reportLayout;
		private TableLayoutPanel sheetLayout;
		private CheckBox reportPdfCheck;
		private CheckBox reportDwgCheck;
		internal NumericUpDown SheetSpacing;
		internal Label SheetSpacingLabel;

		/// <summary>
		/// Expression-bodied, so each access reads the plugin's current manager; after
		/// ResetObjectManager it returns whatever the plugin holds then, not a cached instance.
		/// </summary>
		private RhinoNestKernel.ObjectManager objectManager => RhinoNestPlugin.ThePlugin.Objects;
		public NestingDlg()
		{
			// InitializeComponent must run first, because LocalizeTexts and the Back-button line
			// below write to controls that it creates.
			InitializeComponent();
			highlightColor = Color.FromArgb(167, 205, 240);
			whiteColor = Color.FromArgb(255, 255, 255);
			selectedIndices = new List<int>();

			LocalizeTexts();
			// The wizard opens on its first page, where there is nothing to go back to;
			// HandlePageChanged shows the button again on later pages.
			wizard.BackButtonControl.Visible = false;
		}

		/// <summary>
		/// Header texts are assigned by column position 0 to 5, so reordering the grid's columns in
		/// the designer would put headers over the wrong data.
		/// </summary>
		private void LocalizeTexts()
		{
			//Кнопки и заголовки
			wizard.NextButtonText = RNLocalization.Localize.sNext;
			wizard.BackButtonText = RNLocalization.Localize.sBack;
			wizard.FinishButtonText = RNLocalization.Localize.sFinish;
			wizard.CancelButtonText = RNLocalization.Localize.sCancel;
			wizard.HelpButtonText = RNLocalization.Localize.sHelp;
			panelTab.Text = RNLocalization.Localize.sPanel;
			presetsTab.Text = RNLocalization.Localize.sPresets;
			customTab.Text = RNLocalization.Localize.sCustom;
			overviewTab.Text = RNLocalization.Localize.sOverview;

			//Пользовательские настройки
			ItemToItemDistanceLabel.Text = RNLocalization.Localize.sDistance_Item_to_Item_;
			ItemToSheetDistanceLabel.Text = RNLocalization.Localize.sDistance_Item_to_Sheet_;
			NestingTimeLabel.Text = RNLocalization.Localize.sNesting_Time_by_Sheet_;
			LimitOfVariantsLabel.Text = RNLocalization.Localize.sLimit_of_Variants_;
			PolyLineToleranceLabel.Text = RNLocalization.Localize.sPolyLine_Tolerance_;
			PolyLineAngleToleranceLabel.Text = RNLocalization.Localize.sPolyLine_Angle_Tolerance_;
			AutomaticNesting.Text = RNLocalization.Localize.sAutomatic_Nesting_;
			UseRectangularShape.Text = RNLocalization.Localize.sUse_rectangular_shape;
			DeleteOriginal.Text = RNLocalization.Localize.sDelete_Original;
			OptimizePolylines.Text = RNLocalization.Localize.sOptimize_Polylines;
			NestingCriterionLabel.Text = RNLocalization.Localize.sNesting_Criterion_;
			ExportingFormatsLabel.Text = RNLocalization.Localize.sExportingFormats;
			SaveSheetLeftovers.Text = RNLocalization.Localize.sSave_Sheet_Leftovers_;

			//Заголовки в таблице
			panelGrid.Columns[0].HeaderText = RNLocalization.Localize.sPanel;
			panelGrid.Columns[1].HeaderText = RNLocalization.Localize.sPanel_Size;
			panelGrid.Columns[2].HeaderText = RNLocalization.Localize.sPanel_Area;
			panelGrid.Columns[3].HeaderText = RNLocalization.Localize.sObjects_Num;
			panelGrid.Columns[4].HeaderText = RNLocalization.Localize.sObject_Area;
			panelGrid.Columns[5].HeaderText = RNLocalization.Localize.sOptimization;

			//ToopTips
			var toolTip = new ToolTip()
			{
				AutoPopDelay = 5000,
				InitialDelay = 500,
				ReshowDelay = 500,
				ShowAlways = true
			};
			toolTip.SetToolTip(selectAllButton, RNLocalization.Localize.sSelect_All_Items);
			toolTip.SetToolTip(deselectAllButton, RNLocalization.Localize.sDeselect_all_items);
			toolTip.SetToolTip(invertSelectionButton, RNLocalization.Localize.sInvert_Selection_Items);
			toolTip.SetToolTip(selectObjectsButton, RNLocalization.Localize.sSelect_Objects);
			toolTip.SetToolTip(importButton, RNLocalization.Localize.sImport);
			toolTip.SetToolTip(copiesPanel, RNLocalization.Localize.sCopies);
			toolTip.SetToolTip(copiesLabel, RNLocalization.Localize.sCopies);
			toolTip.SetToolTip(copiesInput, RNLocalization.Localize.sCopies);
			toolTip.SetToolTip(priorityPanel, RNLocalization.Localize.sPriority);
			toolTip.SetToolTip(priorityLabel, RNLocalization.Localize.sPriority);
			toolTip.SetToolTip(priorityInput, RNLocalization.Localize.sPriority);
			toolTip.SetToolTip(rotationPanel, RNLocalization.Localize.sRotation);
			toolTip.SetToolTip(rotationLabel, RNLocalization.Localize.sRotation);
			toolTip.SetToolTip(rotationCombo, RNLocalization.Localize.sRotation);
			toolTip.SetToolTip(criterionLabel, RNLocalization.Localize.sCriterion);
			toolTip.SetToolTip(criterionPanel, RNLocalization.Localize.sCriterion);
			toolTip.SetToolTip(criterionCombo, RNLocalization.Localize.sCriterion);
			toolTip.SetToolTip(savePresetButton, RNLocalization.Localize.sSave_Preset);
			toolTip.SetToolTip(report3dmCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_3DM_on_Finish);
			toolTip.SetToolTip(reportDxfCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_DXF_on_Finish);
			toolTip.SetToolTip(reportSvgCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_SVG_on_Finish);
			toolTip.SetToolTip(reportHpglCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_HPGL_on_Finish);
			toolTip.SetToolTip(reportJpgCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_JPG_on_Finish);
			toolTip.SetToolTip(reportDwgCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_DWG_on_Finish);
			toolTip.SetToolTip(reportPdfCheck, RNLocalization.Localize.sCheck_to_generate_the_report_in_PDF_on_Finish);
		}

		/// <summary>
		/// Cancels the running job, then unhooks the progress and partial-result handlers, so
		/// events raised later no longer call into this form; both the Cancel and the Finish paths
		/// go through here.
		/// </summary>
		private void CancelAndDetach()
		{
			cancelSource?.Cancel();
			// Each handle is null-checked, because the method can run before any engine or
			// progress reporter has been created.
			if (progressReporter != null)
			{
				progressReporter.ProgressChanged -= NestingProgress_ProgressChanged;
			}

			if (nestingEngine != null)
			{
				nestingEngine.OnNestingPartialResult -= NestingOnNestingPartialResult;
			}

			handlersDetached = true;
		}

		/// <summary>
		/// The list is cleared first, so calling this again after a preset is saved or deleted does
		/// not duplicate entries. Each entry's first item becomes the row text with image index 0,
		/// and the second is kept in the row's Tag for later lookup.
		/// </summary>
		private void LoadPresetList()
		{
			parametersListView.Items.Clear();
			foreach (var tuple in parametersRepository.GetFileEntries())
			{
				parametersListView.Items.Add(tuple.Item1, 0).Tag = tuple.Item2;
			}
		}

		private void LoadPresets()
		{
			// A new cache is built on every call, so it reflects the folder contents at that
			// moment.
			parametersRepository = new NestingParameterCache(RhinoNestPlugin.ThePlugin.ParametersFolder);
			// For example, with saved presets on disk the user lands on the presets list; with
			// none, on the custom settings tab, and the list is not filled.
			if (parametersRepository.HasFiles())
			{
				mainTabs.SelectedTab = presetsTab;
				LoadPresetList();
			}
			else
			{
				mainTabs.SelectedTab = customTab;
			}
		}

		//Закрытие интерфейса
		private void HandleFormClosed(object sender, FormClosedEventArgs e)
		{
			// Releases the plugin's object manager, unhooks the overlay drawer and redraws all
			// views so the overlay disappears from the viewports once the dialog is gone.
			RhinoNestPlugin.ThePlugin.ResetObjectManager();
			Rhino.Display.DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
			Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
		}

		//Закрытие интерфейта по кнопке Cancel
		//Если была нажата кнопка Cancel
		//	то отменяем задачу
		//	Переходим на закрытие (форма закрывается безусловно)
		private void HandleClosing(object sender, CancelEventArgs e)
		{
			// The event's Cancel flag is never set, so the close cannot be vetoed here; handlers
			// are unhooked before Close so none of this form's engine callbacks run while it shuts
			// down.
			CancelAndDetach();
			Close();
		}

		//Если была нажата кнопка Finish
		//	Отменяем задачу
		//Если было построено решения одного листа и больше
		//	то
		//	Если нужно сохранить этот результат, то сохраняем его
		//	Если нужно, создаём отчёт и экспортируем в указанные форматы
		//	Если включён флаг удаления объектов, удаляем объекты из активного слоя
		//	Если включён флаг создания листов остатков, то создаём их
		private void HandleFinish(object sender, CancelEventArgs e)
		{
			// Stopping and unhooking first means no further progress or partial-result events
			// reach this form while the results are being exported.
			CancelAndDetach();
			// With no results, or with a null result set, nothing is written to the document and
			// the dialog simply closes below.
			if (nestingResults?.Count > 0)
			{
				// The Finish button is forced on during export; if report generation fails, it is
				// returned to Auto and the method exits without closing, so the user stays in the
				// wizard and no sheets are added to the document.
				wizard.WizardPages[1].FinishButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.True;
				// A report is produced only if at least one of the seven format boxes is checked;
				// with none checked the report step is skipped entirely.
				if (report3dmCheck.Checked ||
					reportDxfCheck.Checked ||
					reportHpglCheck.Checked ||
					reportJpgCheck.Checked ||
					reportSvgCheck.Checked ||
					reportPdfCheck.Checked ||
					reportDwgCheck.Checked)
				{
					if (!GenerateReport())
					{
						wizard.WizardPages[1].FinishButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.Auto;
						return;
					}
				}

				// With the undo option, adding the sheets sits inside one undo record, so a single
				// undo removes the whole addition; BeginUndoRecord and EndUndoRecord must stay paired.
				// The sheets are added either way.
				uint commandUndoRecord = 0;
				if (undoRecordCheck.Checked)
				{
					commandUndoRecord =
						Rhino.RhinoDoc.ActiveDoc.BeginUndoRecord(StringTable.GetString(8540));
				}
				// Sheets are written through the object manager into the active document whether
				// or not the undo option is on; only the grouping into one undo record depends on
				// the checkbox.
				var sheetsMovedToObjectWithResult = nestingResults.ExportToDocument(Rhino.RhinoDoc.ActiveDoc, objectManager);
				if (undoRecordCheck.Checked)
					Rhino.RhinoDoc.ActiveDoc.EndUndoRecord(commandUndoRecord);

				//Если было установлено удалить оригиналы
				if (nestingParameters.DeleteOriginal)
				{
					// Deletion uses the ids the object manager returns for the argument true, runs
					// after the sheets have been added, and then clears the document selection.
					var guidDeleteObjects = objectManager.GetObjectIds(true);
					var countDeleted = Rhino.RhinoDoc.ActiveDoc.Objects.Delete(guidDeleteObjects, true);
					Rhino.RhinoDoc.ActiveDoc.Objects.UnselectAll();
					// The overlay handler is removed here as well as in HandleFormClosed; removing
					// a delegate that is no longer attached has no effect, so the second removal
					// does nothing.
					Rhino.Display.DisplayPipeline.DrawOverlay -= DisplayPipeline_DrawOverlay;
					Rhino.RhinoDoc.ActiveDoc.Views.Redraw();

				}
				//Если установлен флаг сохранения остатков листа
				if (nestingParameters.SaveSheetLeftovers)
				{
					// Leftover sheets are created last, after any originals were deleted, and only
					// when the run's parameters asked for them.
					CreateSheetLeftovers();
				}
			}

			// Reached both on the empty-results path and after a successful export; only a failed
			// report skips it.
			Close();
		}

		private void HandleHelp(object sender, CancelEventArgs e)
		{
			// The help topic is looked up from the plugin's string table by its entry number.
			HelpLauncher.Show(StringTable.GetString(8597));
		}

		//Кнопка Back скрывается, если открыта первая страница
		private void HandlePageChanged(object sender, DevComponents.DotNetBar.WizardPageChangeEventArgs e)
		{
			// Index 0 is the first page, so Back shows only from the second page onward.
			wizard.BackButtonControl.Visible = wizard.SelectedPageIndex > 0;
		}

		private void HandleShown(object sender, EventArgs e)
		{
			// The sheet selector is opened from Shown rather than the constructor, so it appears
			// over a form that is already visible.
			ShowSheetSelector(null, true, true);
		}
	}
}
