/*
 * Saves and loads nesting sheets and nesting parameters as XML files, using element names read
 * from StringTable. Each sheet is written as a flat run of child elements: X/Y pairs for its
 * outline, then thickness, comments, colour channels, optional fixed-object outlines and units.
 * Because of that flat layout, TryLoadSheets rebuilds points with pending flags. A point is
 * completed only when a later element shows that its coordinates are done. Parameters are one
 * element per setting. The loader tells the two sheet-to-sheet distances apart only by their
 * order, so SaveParameters and the private TryLoadParameters must keep the same names and
 * sequence.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Rhino;
using Rhino.Geometry;
using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;

namespace Geometry
{
	internal static class NestingXmlStore
	{
		private const string SheetXKey = "SheetX";

		private const string SheetYKey = "SheetY";

		private const string PanelThicknessKey = "PanelThickness";

		private const string CommentsKey = "KeyComments";

		private const string ColorAKey = "ColorA";

		private const string ColorRKey = "ColorR";

		private const string ColorGKey = "ColorG";

		private const string ColorBKey = "ColorB";

		private const string ParametersRootKey = "RhinoNestParameters";

		private const string DistanceItemToSheetKey = "DistanceItemToSheet";

		private const string DistanceItemToItemKey = "KeyDistanceItemToItem";

		private const string DistanceSheetToSheetXKey = "KeyDistanceSheetToSheetX";

		private const string DistanceSheetToSheetYKey = "KeyDistanceSheetToSheetX";

		private const string SheetPerRowKey = "KeySheetPerRow";

		private const string TimeOutKey = "TimeOut";

		private const string LimitVariantsKey = "LimitVariants";

		private const string CriterionKey = "Criterion";

		private const string AutomaticNestingKey = "AutomaticNesting";

		private const string RectangularShapeKey = "RectangularShape";

		private const string DeleteOriginalKey = "DeleteOriginal";

		private const string SaveLeftOversKey = "SaveLeftOvers";

		private const string FillHolesKey = "FillHoles";

		private const string PolylineToleranceKey = "PolylineTolerance";

		private const string PolylineAngleToleranceKey = "PolylineAngleTolerance";

		private const string PolylineDistanceToleranceKey = "PolylineDistanceTolerance";

		private const string OptimizePolylineKey = "OptimizePolyline";

		private const string SheetKey = "Sheet";

		private const string FixObjectsXKey = "FixObjectsX";

		private const string FixObjectsYKey = "FixObjectsY";

		private const string NextKey = "Next";

		private const string ListSheetsKey = "ListSheets";

		private const string SheetUnitsKey = "SheetUnits";

		/// <summary>
		/// Rebuilds sheets from a file written by SaveSheets, adding one RhinoNestSheet per
		/// matching child of the root. Returns false if the file is missing, any value fails to
		/// parse, or anything throws. Sheets added before an exception stay in the list.
		/// </summary>
		internal static bool TryLoadSheets(string path, out List<RhinoNestSheet> sheets)
		{
			// The list is created before the existence check, so callers get an empty list rather
			// than null on every failure path.
			sheets = new List<RhinoNestSheet>();
			if (!File.Exists(path))
			{
				return false;
			}
			try
			{
				XElement root = XElement.Load(path);
				bool success = true;
				string sheetComments = string.Empty;
				// These coordinate accumulators are shared by outline points and fixed-object
				// points. Every flush resets them so that values from one point do not leak into
				// the next.
				double ValueX = 0.0;
				double ValueY = 0.0;
				double ValueZ = 0.0;
				List<Point3d> sheet = new List<Point3d>();
				// Set once an X or Y coordinate has been read and cleared when the point is added.
				// A point is only known to be complete when a following element is not part of it.
				bool pendingSheetPoint = false;
				List<Curve> fixedCurves = new List<Curve>();
				List<Point3d> fixedPoints = new List<Point3d>();
				bool pendingFixedPoint = false;
				// Colour channels, units and comments are declared outside the sheet loop and
				// never reset. A later sheet that omits one of them keeps the previous sheet's
				// value.
				int alpha = 0;
				int red = 0;
				int green = 0;
				int blue = 0;
				UnitSystem units = UnitSystem.None;
				foreach (XElement item in root.Elements())
				{
					// Only children whose name matches the sheet element written by SaveSheets are
					// read. Any other root child is skipped.
					if (item.Name != StringTable.ReadString(2888))
					{
						continue;
					}
					RhinoNestSheet rhinoNestSheet;
					using (IEnumerator<XElement> enumerator2 = item.Elements().GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							XElement next = enumerator2.Current;
							if (pendingSheetPoint)
							{
								// The condition reduces to "the next element is neither Y nor Z".
								// For X=0, Y=0, X=100 the second X completes (0,0,ValueZ) before
								// 100 is parsed. This flush runs before the name dispatch below,
								// so the finished point is stored before its coordinates are
								// overwritten.
								if ((next.Name != StringTable.ReadString(2899) && (next.Name != StringTable.ReadString(2912) && next.Name != StringTable.ReadString(2925))) || next.Name == StringTable.ReadString(2899))
								{
									pendingSheetPoint = false;
									sheet.Add(new Point3d(ValueX, ValueY, ValueZ));
									ValueX = 0.0;
									ValueY = 0.0;
									ValueZ = 0.0;
								}
							}
							// Same completion rule for fixed-object points, with Z fixed at 0. A
							// new X or any non-coordinate element completes the pending point.
							// This includes the polyline terminator, so the last point is added
							// before the polyline is built.
							if (pendingFixedPoint && ((next.Name != StringTable.ReadString(2954) && next.Name != StringTable.ReadString(2977)) || next.Name == StringTable.ReadString(2954)))
							{
								pendingFixedPoint = false;
								fixedPoints.Add(new Point3d(ValueX, ValueY, 0.0));
								ValueX = (ValueY = 0.0);
							}
							if (next.Name == StringTable.ReadString(2899))
							{
								// A failed parse leaves ValueX at 0 and clears success. Because
								// pending is only set while success holds, no later coordinate in
								// the file is marked pending after the first failure.
								if (!double.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueX))
								{
									success = false;
								}
								if (success)
								{
									pendingSheetPoint = true;
								}
							}
							else if (next.Name == StringTable.ReadString(2912))
							{
								if (!double.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueY))
								{
									success = false;
								}
								if (success)
								{
									pendingSheetPoint = true;
								}
							}
							else if (next.Name == StringTable.ReadString(2925))
							{
								// The Z element does not set the pending flag and does not
								// complete a point. Its value is used by whichever outline point
								// is flushed next.
								if (!double.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueZ))
								{
									success = false;
								}
							}
							else if (next.Name == StringTable.ReadString(2954))
							{
								if (!double.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueX))
								{
									success = false;
								}
								if (success)
								{
									pendingFixedPoint = true;
								}
							}
							else if (next.Name == StringTable.ReadString(2977))
							{
								if (!double.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueY))
								{
									success = false;
								}
								if (success)
								{
									pendingFixedPoint = true;
								}
							}
							else if (next.Name == StringTable.ReadString(3000))
							{
								// Closes one fixed-object outline. The points collected since the
								// last terminator become a polyline curve, and collection restarts
								// for the next outline.
								fixedCurves.Add(new Polyline(fixedPoints).ToNurbsCurve());
								fixedPoints = new List<Point3d>();
								pendingFixedPoint = false;
							}
							else if (next.Name == StringTable.ReadString(3009))
							{
								sheetComments = next.Value;
							}
							else if (next.Name == StringTable.ReadString(3032))
							{
								if (!int.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out alpha))
								{
									success = false;
								}
							}
							else if (next.Name == StringTable.ReadString(3045))
							{
								if (!int.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out red))
								{
									success = false;
								}
							}
							else if (next.Name == StringTable.ReadString(3058))
							{
								if (!int.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out green))
								{
									success = false;
								}
							}
							else if (next.Name == StringTable.ReadString(3071))
							{
								if (!int.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out blue))
								{
									success = false;
								}
							}
							else if (next.Name == StringTable.ReadString(3084))
							{
								// The stored integer is cast straight to UnitSystem without a
								// range check. Any integer that parses is accepted as a unit
								// value.
								if (!int.TryParse(next.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int unitsValue))
								{
									success = false;
								}
								else
								{
									units = (UnitSystem)unitsValue;
								}
							}
						}
					}
					// Color.FromArgb throws for a channel outside 0 to 255. That exception lands
					// in the catch below, and the method returns false.
					rhinoNestSheet = new RhinoNestSheet(units)
					{
						Comments = sheetComments,
						Color = Color.FromArgb(alpha, red, green, blue)
					};
					NurbsCurve nurbsCurve = new Polyline(sheet).ToNurbsCurve();
					// The sheet outline is taken from the points gathered for this sheet. Sheet
					// size and shape come from SetValuesByCurve, not from separately stored
					// fields.
					rhinoNestSheet.SetValuesByCurve(nurbsCurve.DuplicateCurve(), true);
					// FixedSheetObj is only assigned when at least one terminated fixed outline
					// was read, so sheets without one keep whatever RhinoNestSheet sets by
					// default.
					if (fixedCurves.Count > 0)
					{
						rhinoNestSheet.FixedSheetObj = fixedCurves;
					}
					// Per-sheet collections and flags are reset here so the next sheet element
					// starts with no outline or fixed points.
					fixedCurves = new List<Curve>();
					sheet = new List<Point3d>();
					pendingSheetPoint = false;
					pendingFixedPoint = false;
					sheets.Add(rhinoNestSheet);
				}
				// True only if every numeric field in every sheet parsed. Sheets with failed
				// fields are still present in the output list.
				return success;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike the path overload, this has no guard: exceptions from XElement.Load on a
		/// malformed stream reach the caller.
		/// </summary>
		internal static bool TryLoadParameters(Stream stream, out RhinoNestNestingParameters parameters)
		{
			return TryLoadParameters(XElement.Load(stream).Elements(), out parameters);
		}

		/// <summary>
		/// Missing file yields null parameters. An existing file is parsed into a fresh parameters
		/// object even if some fields fail.
		/// </summary>
		internal static bool TryLoadParameters(string path, out RhinoNestNestingParameters parameters)
		{
			if (!File.Exists(path))
			{
				parameters = null;
				return false;
			}
			return TryLoadParameters(XElement.Load(path).Elements(), out parameters);
		}

		/// <summary>
		/// Writes the sheet layout that TryLoadSheets reads back. Null and invalid sheets are
		/// dropped silently. Returns false only when the path has no directory part; a bare file
		/// name therefore fails, and write errors propagate as exceptions.
		/// </summary>
		internal static bool SaveSheets(string fileName, List<RhinoNestSheet> sheets)
		{
			string directoryName = Path.GetDirectoryName(fileName);
			if (string.IsNullOrEmpty(directoryName))
			{
				return false;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
			// Creates the target folder, including any missing parents, so the writer can open the
			// file.
			if (!directoryInfo.Exists)
			{
				directoryInfo.Create();
			}
			string outputFileName = fileName;
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true
			};
			using (XmlWriter xmlWriter = XmlWriter.Create(outputFileName, settings))
			{
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement(StringTable.ReadString(3105));
				foreach (RhinoNestSheet item in sheets)
				{
					if (item == null)
					{
						continue;
					}
					if (!item.IsValid)
					{
						continue;
					}
					xmlWriter.WriteStartElement(StringTable.ReadString(2888));
					// Only X and Y are written per outline point. The single element that follows
					// uses the Z name but holds PanelThickness.
					foreach (Point3d point in item.OriginalCurvePolyline)
					{
						xmlWriter.WriteElementString(StringTable.ReadString(2899), point.X.ToString(CultureInfo.InvariantCulture));
						xmlWriter.WriteElementString(StringTable.ReadString(2912), point.Y.ToString(CultureInfo.InvariantCulture));
					}
					xmlWriter.WriteElementString(StringTable.ReadString(2925), item.PanelThickness.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteElementString(StringTable.ReadString(3009), item.Comments);
					xmlWriter.WriteElementString(StringTable.ReadString(3032), item.Color.A.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteElementString(StringTable.ReadString(3045), item.Color.R.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteElementString(StringTable.ReadString(3058), item.Color.G.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteElementString(StringTable.ReadString(3071), item.Color.B.ToString(CultureInfo.InvariantCulture));
					// The check is on FixedSheetObj, but the points come from FixedObjPolyLine.
					// Each polyline's points are followed by an empty terminator element that the
					// loader uses to close that outline.
					if (item.FixedSheetObj != null && item.FixedSheetObj.Count > 0)
					{
						foreach (Polyline polyline in item.FixedObjPolyLine)
						{
							foreach (Point3d fixedPoint in polyline)
							{
								xmlWriter.WriteElementString(StringTable.ReadString(2954), fixedPoint.X.ToString(CultureInfo.InvariantCulture));
								xmlWriter.WriteElementString(StringTable.ReadString(2977), fixedPoint.Y.ToString(CultureInfo.InvariantCulture));
							}
							xmlWriter.WriteElementString(StringTable.ReadString(3000), "");
						}
					}
					// Units are stored as the enum's integer value, matching the cast in
					// TryLoadSheets.
					xmlWriter.WriteElementString(StringTable.ReadString(3084), ((int)item.SheetUnits).ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
			}
			return true;
		}

		/// <summary>
		/// Writes one element per nesting setting under a single root. With null parameters the
		/// file holds an empty root, which loads back as a default parameters object.
		/// </summary>
		internal static void SaveParameters(string fileName, RhinoNestNestingParameters parameters)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true
			};
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(StringTable.ReadString(3126));
				if (parameters != null)
				{
					// The distances are formatted with the current culture and read back by
					// double.TryParse without a culture. A file only round-trips on machines with
					// the same number format, unlike the tolerance fields, which use the invariant
					// culture both ways.
					writer.WriteElementString(StringTable.ReadString(3165), parameters.DistanceItemToItem.ToString());
					writer.WriteElementString(StringTable.ReadString(3208), parameters.DistanceItemToSheet.ToString());
					// X and Y are both written under the same element name. The loader assigns the
					// first occurrence to X and the second to Y, so these two lines must stay in
					// this order.
					writer.WriteElementString(StringTable.ReadString(3247), parameters.DistanceSheetToSheetX.ToString());
					writer.WriteElementString(StringTable.ReadString(3247), parameters.DistanceSheetToSheetY.ToString());
					writer.WriteElementString(StringTable.ReadString(3296), parameters.SheetPerRow.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3325), parameters.TimeOut.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3340), parameters.LimitVariants.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3367), ((int)parameters.Criterion).ToString(CultureInfo.InvariantCulture));
					// bool.ToString produces "True"/"False", which bool.TryParse accepts
					// case-insensitively on load.
					writer.WriteElementString(StringTable.ReadString(3386), parameters.AutomaticNesting.ToString());
					writer.WriteElementString(StringTable.ReadString(3419), parameters.RectangularShape.ToString());
					writer.WriteElementString(StringTable.ReadString(3452), parameters.DeleteOriginal.ToString());
					writer.WriteElementString(StringTable.ReadString(3481), parameters.SaveSheetLeftovers.ToString());
					writer.WriteElementString(StringTable.ReadString(3508), parameters.FillHoles.ToString());
					writer.WriteElementString(StringTable.ReadString(3527), parameters.PolylineTolerance.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3562), parameters.PolylineAngleTolerance.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3607), parameters.PolylineDistanceTolerance.ToString(CultureInfo.InvariantCulture));
					writer.WriteElementString(StringTable.ReadString(3658), parameters.OptimizePolylines.ToString());
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		/// <summary>
		/// Starts from a default parameters object and overwrites only the fields whose elements
		/// are present and parse. Unknown element names are ignored, and element order matters only
		/// for the sheet-to-sheet distances. Returns false if any recognised field failed to parse,
		/// while keeping the values that did parse.
		/// </summary>
		private static bool TryLoadParameters(IEnumerable<XElement> elements, out RhinoNestNestingParameters parameters)
		{
			parameters = new RhinoNestNestingParameters();
			bool result = true;
			// Records that the first sheet-to-sheet distance element has been seen. Any later
			// element with that name goes to DistanceSheetToSheetY.
			bool sheetDistanceXRead = false;
			foreach (XElement item in elements)
			{
				if (item.Name == StringTable.ReadString(3165))
				{
					if (double.TryParse(item.Value, out double distanceItemToItem))
					{
						parameters.DistanceItemToItem = distanceItemToItem;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3208))
				{
					if (double.TryParse(item.Value, out double distanceItemToSheet))
					{
						parameters.DistanceItemToSheet = distanceItemToSheet;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3247))
				{
					if (double.TryParse(item.Value, out double distanceSheetToSheet))
					{
						if (sheetDistanceXRead)
						{
							parameters.DistanceSheetToSheetY = distanceSheetToSheet;
						}
						else
						{
							parameters.DistanceSheetToSheetX = distanceSheetToSheet;
						}
					}
					else
					{
						result = false;
					}
					// Set even when parsing fails, so a bad first value still leaves the second
					// element mapped to Y rather than shifting it into X.
					sheetDistanceXRead = true;
				}
				else if (item.Name == StringTable.ReadString(3296))
				{
					if (int.TryParse(item.Value, out int sheetPerRow))
					{
						parameters.SheetPerRow = sheetPerRow;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3325))
				{
					if (int.TryParse(item.Value, out int timeOut))
					{
						parameters.TimeOut = timeOut;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3340))
				{
					if (int.TryParse(item.Value, out int limitVariants))
					{
						parameters.LimitVariants = limitVariants;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3367))
				{
					if (int.TryParse(item.Value, out int criterion))
					{
						// Any parsed integer is cast to GlobalNestingCriterion, including values
						// that name no enum member.
						parameters.Criterion = (GlobalNestingCriterion)criterion;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3386))
				{
					if (bool.TryParse(item.Value, out bool automaticNesting))
					{
						parameters.AutomaticNesting = automaticNesting;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3419))
				{
					if (bool.TryParse(item.Value, out bool rectangularShape))
					{
						parameters.RectangularShape = rectangularShape;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3508))
				{
					if (bool.TryParse(item.Value, out bool fillHoles))
					{
						parameters.FillHoles = fillHoles;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3481))
				{
					if (bool.TryParse(item.Value, out bool saveSheetLeftovers))
					{
						parameters.SaveSheetLeftovers = saveSheetLeftovers;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3452))
				{
					if (bool.TryParse(item.Value, out bool deleteOriginal))
					{
						parameters.DeleteOriginal = deleteOriginal;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3527))
				{
					// Tolerances use the invariant culture, matching SaveParameters, so "0.01"
					// reads the same whatever the machine's decimal separator.
					if (double.TryParse(item.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double polylineTolerance))
					{
						parameters.PolylineTolerance = polylineTolerance;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3562))
				{
					if (double.TryParse(item.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double polylineAngleTolerance))
					{
						parameters.PolylineAngleTolerance = polylineAngleTolerance;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3607))
				{
					if (double.TryParse(item.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double polylineDistanceTolerance))
					{
						parameters.PolylineDistanceTolerance = polylineDistanceTolerance;
					}
					else
					{
						result = false;
					}
				}
				else if (item.Name == StringTable.ReadString(3658))
				{
					if (bool.TryParse(item.Value, out bool optimizePolylines))
					{
						parameters.OptimizePolylines = optimizePolylines;
					}
					else
					{
						result = false;
					}
				}
			}
			// False means at least one recognised element held an unparsable value. The out
			// parameter is never null here.
			return result;
		}
	}
}
