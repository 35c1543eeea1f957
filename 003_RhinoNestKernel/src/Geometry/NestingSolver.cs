/*
 * Runs a strip-based nesting search. TryNest repeats packing passes under different stages or
 * criteria, keeps the better result set after each pass through RankedResults.SelectBetter, and
 * turns the winner into a result list. Each pass goes from RunPacking to PreparePacking to
 * PackObjects, which hands objects to PlaceInStrips in the order held in packing.UsedIndices.
 * PlaceInStrips scans strip columns for each linked variant of an item, scores the feasible spans
 * through EvaluateStripPosition, commits the best one and can then try to fill holes next to it.
 * Cancellation through nestingValues.CancelToken is checked between steps, and any cancellation
 * makes the callers return false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.DocObjects.Tables;

namespace Geometry
{
	/// <summary>
	/// Holds only static methods; instances carry no state.
	/// </summary>
	class NestingSolver
	{
		
		public NestingSolver () {}
		
		/// <summary>
		/// Returns false as soon as a packing pass is cancelled; results is then empty. On success,
		/// results is built from the best ranked set and ItemCount receives that set's Generation.
		/// One packing object is reused for every pass, so PreparePacking initializes it only on
		/// the first pass.
		/// </summary>
		internal static bool TryNest (int objectCount, int criterion, RhinoNestKernel.ObjectManager objectManager, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, out List<RhinoNestKernel.Kernel.Nesting.ResultKernel> results) {
			// Assigned first so the out parameter is set even on the early false returns.
			results = new List<RhinoNestKernel.Kernel.Nesting.ResultKernel> ();
			
			nestingValues.InitializePacking (objectCount);
			RhinoNestKernel.Kernel.MObject.AssignChainIndices (nestingValues.Objects);
			RhinoNestKernel.Kernel.Nesting.Allocate.SetCriterion (nestingValues, criterion);
			RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing = new RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues (objectCount);
			
			// An iteration count of zero means no limit, so only the time budget or cancellation
			// can end the loop.
			if (nestingValues.Iteration == 0)
				nestingValues.Iteration = int.MaxValue;
			RankedResults best = new RankedResults (objectCount);
			// Whole seconds since the Unix epoch; the value is only used as a difference from
			// later readings.
			int startTime = (int) System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1)).TotalSeconds;
			int currentTime = startTime;
			// IsFinished selects staged runs, with six stages per iteration and RunNumber taken
			// from GetCriterionAutomaticNesting. Otherwise the runs are driven by SheetCount.
			if (nestingValues.IsFinished) {
				
				for (int iteration = 0; iteration < nestingValues.Iteration; iteration++) {
					
					// PreparePacking rebuilds the object order only when Stage is 0, so stages 1
					// to 5 reuse the order chosen at stage 0 of the same iteration.
					for (int stage = 0; stage < 6; stage++) {
						
						packing.Stage = stage;
						packing.RunNumber = RhinoNestKernel.Kernel.Nesting.Allocate.GetCriterionAutomaticNesting (stage);
						
						if (!RunPacking (objectCount, nestingValues, packing))
							return false;
						
						best = RankedResults.SelectBetter (best, packing.Results);
						// A nonzero Rotations acts as a time budget in seconds. For example, with
						// Rotations 30 the run stops once more than 30 seconds have passed; this
						// break leaves the stage loop and the check below leaves the iteration
						// loop.
						if (nestingValues.Rotations != 0) {
							currentTime = (int) System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1)).TotalSeconds;
							if (currentTime - startTime > nestingValues.Rotations)
								break;
						}
					}
					// With Rotations 0, currentTime is never updated, so the difference stays 0
					// and this check never breaks.
					if (currentTime - startTime > nestingValues.Rotations)
						break;
				}
			} else {
				
				for (int iteration = 0; iteration < nestingValues.Iteration; iteration++) {
					
					// A SheetCount below 12 is used directly as the packing criterion. A value of
					// 12 tries criteria 0 to 4 in turn, and anything above 12 tries criteria 8 to
					// 11; every pass is compared against best.
					if (nestingValues.SheetCount < 12) {
						RhinoNestKernel.Kernel.Nesting.Allocate.SetCriterion (packing, nestingValues.SheetCount);
						if (!RunPacking (objectCount, nestingValues, packing))
							return false;
						best = RankedResults.SelectBetter (best, packing.Results);
					} else if (nestingValues.SheetCount == 12) {
						
						for (int criterionIndex = 0; criterionIndex < 5; criterionIndex++) {
							RhinoNestKernel.Kernel.Nesting.Allocate.SetCriterion (packing, criterionIndex);
							if (!RunPacking (objectCount, nestingValues, packing))
								return false;
							best = RankedResults.SelectBetter (best, packing.Results);
						}
					} else {
						
						for (int criterionIndex = 8; criterionIndex < 12; criterionIndex++) {
							RhinoNestKernel.Kernel.Nesting.Allocate.SetCriterion (packing, criterionIndex);
							if (!RunPacking (objectCount, nestingValues, packing))
								return false;
							best = RankedResults.SelectBetter (best, packing.Results);
						}
					}
					// In this branch the time budget is checked only once per iteration, after all
					// its passes.
					if (nestingValues.Rotations != 0) {
						currentTime = (int) System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1)).TotalSeconds;
						if (currentTime - startTime > nestingValues.Rotations)
							break;
					}
				}
			}
			// Only the best ranked set reaches the result list; the set from the last pass is
			// discarded unless it won.
			RhinoNestKernel.Kernel.Nesting.ResultKernel.BuildResultList (ref objectManager.Objects, nestingValues, best, out results);
			
			nestingValues.ItemCount = best.Generation;
			return true;
		}
		/// <summary>
		/// Converts each polyline into zero or more kernel objects, passing the list index as its
		/// source index and skipping polylines that TryNestPolyline rejects. Returns false when no
		/// polyline converts or when the optimization is cancelled.
		/// </summary>
		internal static bool PackPolylines (List<Polyline> polylines, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues) {
			List<RhinoNestKernel.Kernel.MObject> objects = new List<RhinoNestKernel.Kernel.MObject> ();
			int index = 0;
			while (index < polylines.Count) {
				
				List<RhinoNestKernel.Kernel.MObject> nested = new List<RhinoNestKernel.Kernel.MObject> ();
				if (RhinoNestKernel.Kernel.Items.RhinoNestObject.TryNestPolyline (nestingValues, polylines[index], index, ref nested))
					objects.AddRange (nested);
				index++;
			}
			
			if (objects.Count == 0)
				return false;
			if (!OptimizeObjects (objects, nestingValues))
				return false;
			return true;
		}
		
		/// <summary>
		/// Returns 1 at the first column where CanPlaceStrip accepts the item, and 0 otherwise; it
		/// records nothing. When PlacedCount is above 7 the scan starts near the centre column:
		/// with StepX 100, GridX 10 and Width 4 the start is 10 + 2 - 2 = 10.
		/// </summary>
		internal static int FindStripFit (RhinoNestKernel.Kernel.MObject item, int limit, int minStrip, int stripCount, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues) {
			int startStrip = -1;
			if (nestingValues.PlacedCount > 7)
				startStrip = (int) (nestingValues.StepX / nestingValues.GridX + 2 - item.Width * 0.5);
			else if (nestingValues.SheetCount > 7 && nestingValues.AllowFlip)
				startStrip = stripCount - item.Width - 1;
			// Spacing is converted to grid rows and rounded up by adding 0.99. For example,
			// Spacing 25 with GridY 10 gives 3.49, which exceeds a FirstIndex of 3, so the item is
			// rejected.
			if (item.Spacing / nestingValues.GridY + 0.99 > nestingValues.Packing.FirstIndex)
				return 0;
			// With a limit set and no usable start, the scan resumes from the larger of minStrip
			// and the item's stored Offset.
			if (startStrip < 2 && limit != 0)
				startStrip = minStrip > item.Offset ? minStrip : item.Offset;
			int strip, candidate;
			// With AllowFlip the scan moves downward from the start and stops above column 1;
			// otherwise it moves upward while the item still fits before stripCount. Pass 1, used
			// only when SheetCount is 8 or more, tests a mirrored column and skips it when that
			// column is below 2.
			if (nestingValues.AllowFlip) {
				
				for (strip = startStrip; strip > 1; strip--)
					for (int pass = 0; pass < 2; pass++) {
						if (pass != 0) {
							if (nestingValues.SheetCount < 8)
								continue;
							// Example: StepX 100, GridX 10, Width 4, stripCount 30 and strip 20
							// give 20 - 4 - 9 = 7.
							candidate = (int) (2 * nestingValues.StepX / nestingValues.GridX - item.Width - (stripCount - 1 - strip));
							if (candidate < 2)
								continue;
						} else
							candidate = strip;
						if (RhinoNestKernel.Kernel.Sheet.FeasibleStrip.CanPlaceStrip (item, candidate, limit, nestingValues.Packing))
							return 1;
					}
			} else {
				
				for (strip = startStrip; strip < stripCount - item.Width; strip++)
					for (int pass = 0; pass < 2; pass++) {
						if (pass != 0) {
							if (nestingValues.SheetCount < 8)
								continue;
							candidate = (int) (2 * nestingValues.StepX / nestingValues.GridX - item.Width - strip);
							if (candidate < 2)
								continue;
						} else
							candidate = strip;
						if (RhinoNestKernel.Kernel.Sheet.FeasibleStrip.CanPlaceStrip (item, candidate, limit, nestingValues.Packing))
							return 1;
					}
			}
			return 0;
		}
		
		/// <summary>
		/// Tries each linked variant of the item by following Next, scanning columns as
		/// FindStripFit does, while EvaluateStripPosition records the best column, row span and
		/// variant in placement and bestObject. Returns 0 when nothing fits or the chosen column is
		/// 0. Otherwise it commits the copies, raises the pass totals and returns 1.
		/// </summary>
		internal static int PlaceInStrips (RhinoNestKernel.Kernel.MObject item, ref List<RhinoNestKernel.Kernel.Strip> strips, int limit, int minStrip, int stripCount, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing, bool skipHoles = false) {
			int rowFactor = 1;
			int strip = 0;
			int found = 0;
			int step = 0;
			int bestIndex = 0;
			int itemIndex = 0;
			int copy;
			int centered = 1;
			int maxAttempts = 100;
			int[] placement = new int[4];
			RhinoNestKernel.Kernel.MObject bestObject = new RhinoNestKernel.Kernel.MObject ();
			double bestScore = double.MaxValue;
			double bestCost = double.MaxValue;
			// Vertical step between committed copies, in grid rows; for example, Scale 15 with
			// GridY 10 gives (int)2.7 = 2.
			if (item.Scale > 0)
				step = (int) (item.Scale / nestingValues.GridY + 1.2);
			// The smaller of Layer and Path[0] divided by SheetIndex must not be zero; if it is,
			// nothing is placed.
			if ((item.Layer < item.Path [0] / item.SheetIndex ? item.Layer : item.Path [0] / item.SheetIndex) == 0)
				return 0;
			
			// Column that lies on StepX, offset by 2 to match the column numbering; columns below
			// 2 are never tested.
			double center = nestingValues.StepX / nestingValues.GridX + 2;
			double halfGridY = 0.5 * nestingValues.GridY;
			
			int baseY;
			for (RhinoNestKernel.Kernel.MObject current = item; current != null; current = current.Next) {
				int start = -1;
				double yOffset = 0;
				
				// A RunNumber above 7 starts each variant centred on that column. Otherwise, a
				// SheetCount above 7 still measures yOffset and, with AllowFlip, starts at the
				// right edge.
				if (packing.RunNumber > 7) {
					start = (int) (center - current.Width * 0.5);
					// Half the difference between Weight and Height, converted to world units by
					// GridY.
					yOffset = (current.Weight - current.Height) * halfGridY;
				} else if (nestingValues.SheetCount > 7) {
					if (nestingValues.AllowFlip)
						start = stripCount - item.Width - 1;
					yOffset = (current.Weight - current.Height) * halfGridY;
				}
				// Same spacing test as in FindStripFit, but here it only skips this variant and
				// moves on to the next.
				if (current.Spacing / nestingValues.GridY + 0.99 > packing.FirstIndex)
					continue;
				
				if (start < 2 && limit != 0)
					start = minStrip > current.Offset ? minStrip : current.Offset;
				int stripIndex;
				
				if (nestingValues.AllowFlip) {
					
					stripIndex = start;
					// Pass 0 tests the column itself. Pass 1 tests the mirrored column, and its
					// xOffset is measured from the column's left edge instead of its right edge.
					for (; stripIndex > 1; stripIndex--) {
						int pass;
						int done = 0;
						for (pass = 0; pass < 2; pass++) {
							double xOffset;
							if (pass != 0) {
								if (nestingValues.SheetCount < 8)
									continue;
								strip = (int) (2 * nestingValues.StepX / nestingValues.GridX - current.Width - (stripCount - 1 - stripIndex));
								if (strip < 2)
									continue;
								xOffset = nestingValues.StepX - (strip - 2) * nestingValues.GridX;
							} else {
								strip = stripIndex;
								// Right-edge distance from StepX; for example, strip 12, Width 4,
								// GridX 10 and StepX 100 give 14 * 10 - 100 = 40.
								xOffset = (strip + current.Width - 2) * nestingValues.GridX - nestingValues.StepX;
							}
							
							// A true result ends the pass loop, and a done flag of 1 also ends the
							// column scan, so the next variant is tried.
							if (EvaluateStripPosition (nestingValues, packing, limit, itemIndex, ref bestIndex, ref found, ref done, ref centered, ref bestCost, ref bestScore, ref bestObject, ref placement, ref current, ref strips, xOffset, yOffset, strip, rowFactor))
								break;
						}
						if (done != 0)
							break;
					}
				} else {
					
					stripIndex = start;
					for (; stripIndex < stripCount - current.Width; stripIndex++) {
						int pass;
						int done = 0;
						for (pass = 0; pass < 2; pass++) {
							double xOffset;
							
							if (pass != 0) {
								if (nestingValues.SheetCount < 8)
									continue;
								// Without AllowFlip and with RunNumber below 8, the mirror is
								// taken around StepX / GridX + 2 with no width term.
								if (packing.RunNumber < 8)
									strip = (int) (nestingValues.StepX / nestingValues.GridX + 2 - stripIndex);
								else
									strip = (int) (2 * nestingValues.StepX / nestingValues.GridX - current.Width - stripIndex);
								if (strip < 2)
									continue;
								xOffset = nestingValues.StepX - (strip - 2) * nestingValues.GridX;
							} else {
								strip = stripIndex;
								xOffset = (strip + current.Width - 2) * nestingValues.GridX - nestingValues.StepX;
							}
						
							if (EvaluateStripPosition (nestingValues, packing, limit, itemIndex, ref bestIndex, ref found, ref done, ref centered, ref bestCost, ref bestScore, ref bestObject, ref placement, ref current, ref strips, xOffset, yOffset, strip, rowFactor))
									break;
						}
						if (done != 0)
							break;
					}
				}
				// When the last column tested equals stripCount minus the item width and a limit
				// is set, the variant's Offset is moved past LastIndex.
				if (strip == stripCount - item.Width && limit != 0) {
					current.Offset = packing.LastIndex + 1;
					continue;
				}
			}
			
			// found is set only when EvaluateStripPosition finds a feasible span; a chosen column
			// of 0 is also treated as failure.
			if (found == 0 || placement [0] == 0)
				return 0;
			
			baseY = placement [1];
			// Each copy is raised step rows above the chosen start row. The loop stops early once
			// Path[0] is below SheetIndex.
			for (copy = 0; copy < bestIndex + 1; copy++) {
				
				if (item.Path [0] < item.SheetIndex)
					break;
				placement [1] = baseY + copy * step;
				// SortOrder is post-incremented, so each committed copy gets its own order value.
				RhinoNestKernel.Kernel.Nesting.ResultKernel.FillPlacement (placement, item.SortOrder++, bestObject, nestingValues, packing);
				RhinoNestKernel.Kernel.Sheet.StripBox.CommitPlacement (item, bestObject, placement, limit, nestingValues.Generation, packing);
			}
			// Cost, BestBound and RetryCount track the largest right column, the highest top row
			// and the largest start column in this pass; PackObjects resets them to 0.
			if (packing.Results.Cost < placement [0] + bestObject.Width)
				packing.Results.Cost = placement [0] + bestObject.Width;
			if (packing.Results.BestBound < placement [1] + bestObject.Weight)
				packing.Results.BestBound = placement [1] + bestObject.Weight;
			if (packing.RetryCount < placement [0])
				packing.RetryCount = placement [0];
			// Holes are filled only with a limit set, a SheetCount of 7 or less and skipHoles
			// false. PackObjects passes skipHoles as !IsFinished.
			if (limit != 0 && nestingValues.SheetCount <= 7 && !skipHoles) {
				int attempts;
				
				// Starts at the right edge of the placement, clamped to LastIndex + 1.
				int lowStrip = placement [0] + bestObject.Width;
				if (lowStrip > packing.LastIndex + 1)
					lowStrip = packing.LastIndex + 1;
				int highStrip = lowStrip;
				
				// The elements from column placement[0] - 1 onward are saved and put back into the
				// same slots after MarkOverlappingStrips.
				List<RhinoNestKernel.Kernel.Strip> savedStrips = strips.GetRange (placement [0] - 1, strips.Count - (placement [0] - 1));
				RhinoNestKernel.Kernel.Hole.MarkOverlappingStrips (strips, placement [1], bestObject);
				
				int restoreIndex = placement [0] - 1;
				while (restoreIndex < strips.Count) {
					strips [restoreIndex] = savedStrips [restoreIndex - (placement [0] - 1)];
					restoreIndex++;
				}
				// Moves lowStrip left while overlaps remain or while it is still at or past
				// placement[0] - 1, so it ends left of the placed item.
				while (RhinoNestKernel.Kernel.Hole.ResolveStripOverlaps (lowStrip, packing) != 0 || lowStrip >= placement [0] - 1)
					lowStrip--;
				
				attempts = 0;
				found = 1;
				// The sign of found flips between tries, and maxAttempts caps the loop at 100
				// rounds even if the helper keeps reporting success.
				while (RhinoNestKernel.Kernel.Hole.TryMarkStripsInRange (ref lowStrip, ref highStrip, found, packing) > 0 && attempts < maxAttempts) {
					found = - found;
					attempts++;
				}
				
				attempts = 0;
				found = 1;
				while (RhinoNestKernel.Kernel.Hole.TryFillStripRange (lowStrip, highStrip, found, packing) != 0 && attempts < maxAttempts) {
					found = - found;
					attempts++;
				}
				RhinoNestKernel.Kernel.Hole.ComputeStripLevels (lowStrip, highStrip, packing);
				int placedMore;
				// Collects the marked strips and places objects into them, repeating until a round
				// places nothing.
				do {
					RhinoNestKernel.Kernel.Hole.CollectMarkedStrips (lowStrip, placement [0] + bestObject.Width, packing);
					placedMore = RhinoNestKernel.Kernel.Hole.TryPlaceObjects (nestingValues, packing);
				} while (placedMore != 0);
			}
			return 1;
		}

		/// <summary>
		/// Uses the same conversion as PackPolylines but registers the objects with true. It
		/// returns true even when no polyline converts; false means only that the run was
		/// cancelled.
		/// </summary>
		internal static bool OptimizePolylines (List<Polyline> polylines, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues) {
			List<RhinoNestKernel.Kernel.MObject> objects = new List<RhinoNestKernel.Kernel.MObject> ();
			
			int index = 0;
			while (index < polylines.Count) {
				List<RhinoNestKernel.Kernel.MObject> nested = new List<RhinoNestKernel.Kernel.MObject> ();
				if (RhinoNestKernel.Kernel.Items.RhinoNestObject.TryNestPolyline (nestingValues, polylines[index], index, ref nested))
					objects.AddRange (nested);
				index++;
			}
			
			RhinoNestKernel.Kernel.Nesting.Optimization.RegisterItems(true, objects, nestingValues);
			
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			return true;
		}
		/// <summary>
		/// Checks for cancellation before and after each step, so TryNest stops after the current
		/// step finishes.
		/// </summary>
		internal static bool RunPacking (int objectCount, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing) {
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			
			PreparePacking (objectCount, nestingValues, packing);
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			
			if (!PackObjects (nestingValues, packing))
				return false;
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			return true;
		}
		
		static bool OptimizeObjects (List<RhinoNestKernel.Kernel.MObject> objects, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues) {
			RhinoNestKernel.Kernel.Nesting.Optimization.RegisterItems(false, objects, nestingValues);
			
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			
			return true;
		}
		/// <summary>
		/// The first call, while IsComplete is false, fills Results with objectCount fresh entries,
		/// sets Cost and BestBound to double.MaxValue and initializes the permutation. Later calls
		/// skip this. On stage 0 a new sequence is built, and MutateOrder is used when
		/// BuildSequence returns 0.
		/// </summary>
		static void PreparePacking (int objectCount, RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing) {
			if (!packing.IsComplete) {
				
				packing.Results.Clear ();
				for (int index = 0; index < objectCount; index++) {
					packing.Results.Add (new RhinoNestKernel.Kernel.Nesting.ResultKernel ());
				}
				
				packing.Results.Generation = 0;
				packing.Results.Fill = 0;
				packing.Results.Penalty = 0;
				packing.Results.IsFeasible = false;
				packing.Results.Cost = double.MaxValue;
				packing.Results.BestBound = double.MaxValue;
				
				packing.SelectedIndex = 0;
				
				RhinoNestKernel.Kernel.Nesting.Permutation.InitializePacking (nestingValues, packing);
				packing.IsComplete = true;
			}
			
			if (packing.Stage == 0) {
				if (RhinoNestKernel.Kernel.Nesting.Permutation.BuildSequence (nestingValues, packing) == 0) {
					RhinoNestKernel.Kernel.Nesting.Permutation.MutateOrder (nestingValues, packing);
				}
			}
		}
		
		/// <summary>
		/// First prunes the column: if its bound under the SheetCount criterion already exceeds
		/// bestCost, done is set to 1 and true is returned. Otherwise TryPlaceStrip returns a
		/// linked list of feasible spans, and a null list returns false so the next column is
		/// tried. Criteria 8 to 11 score spans by their distance from the vertical centre; the
		/// other criteria use MeasureOverlap.
		/// </summary>
		static bool EvaluateStripPosition (RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing, int limit, int itemIndex, ref int bestIndex, ref int found, ref int done, ref int centered, ref double bestCost, ref double bestScore, ref RhinoNestKernel.Kernel.MObject bestObject, ref int[] placement, ref RhinoNestKernel.Kernel.MObject current, ref List<RhinoNestKernel.Kernel.Strip> strips, double xOffset, double yOffset, int strip, int rowFactor) {
			
			done = 0;
			
			int criterion = nestingValues.SheetCount;
			// Criteria 3 and 4 bound by the column index, 1, 5 and 6 by the right edge, and 8 to
			// 11 by combinations of xOffset and yOffset. Criterion 11 uses rowFactor times xOffset
			// alone.
			switch (criterion) {
				case 3:
				case 4:
					if (strip > bestCost)
						done = 1;
					break;
				
				case 1:
				case 5:
				case 6:
					if (strip + current.Width > bestCost)
						done = 1;
					break;
				
				case 8:
					if (rowFactor * xOffset + yOffset > bestCost)
						done = 1;
					break;
				
				case 9:
					if (xOffset * yOffset > bestCost)
						done = 1;
					break;
				
				case 10:
					if (rowFactor * xOffset * xOffset + yOffset * yOffset > bestCost)
						done = 1;
					break;
				
				case 11:
					if (rowFactor * xOffset > bestCost)
						done = 1;
					break;
				}
			if (done != 0)
				return true;
			RhinoNestKernel.Kernel.Sheet.FeasibleStrip feasible = RhinoNestKernel.Kernel.Sheet.FeasibleStrip.TryPlaceStrip (current, strip, limit, packing);
			if (feasible == null)
				return false;
			
			// With a positive limit, Offset stores the last feasible column, and the next search
			// for this variant resumes there.
			if (limit > 0)
				current.Offset = strip;
			found = 1;
			
			done = 0;
			
			criterion = nestingValues.SheetCount;
			switch (criterion) {
				case 3:
					if (bestCost > strip) {
						bestCost = strip;
						bestScore = double.MaxValue;
					}
					break;
				
				// A lower column wins at once. An equal or worse column is still taken when its
				// lowest span start is below bestScore.
				case 4:
					if (bestCost > strip) {
						bestCost = strip;
						done = 1;
					} else if (bestScore > feasible.Span [0])
						done = 1;
					break;
				
				case 1:
					if (bestCost > strip + current.Width) {
						bestCost = strip + current.Width;
						bestScore = double.MaxValue;
					}
					break;
				
				case 5:
				case 6:
					if (bestCost > strip + current.Width) {
						bestCost = strip + current.Width;
						done = 1;
					} else if (bestScore > feasible.Span [0])
						done = 1;
					break;
				}
				// An immediate win records the first span, releases the list and returns true with
				// done left at 1, which stops the column scan.
				if (done > 0) {
				bestObject = current;
				bestIndex = itemIndex;
				placement [0] = strip;
				bestScore = feasible.Span [0];
				placement [1] = feasible.Span [0];
				placement [2] = feasible.Span [0];
				placement [3] = feasible.Span [1];
				
				RhinoNestKernel.Kernel.Sheet.FeasibleStrip.ReleaseList (ref feasible);
				return true;
			}
			for (RhinoNestKernel.Kernel.Sheet.FeasibleStrip candidate = feasible; candidate != null; candidate = candidate.Next) {
				// Row that centres the variant on StepY; for example, StepY 50, GridY 10, Weight 6
				// and Height 2 give (int)(5.5 - 2) = 3.
				int centerY = (int) (nestingValues.StepY / nestingValues.GridY + 0.5 - (current.Weight - current.Height) * 0.5);
				if (nestingValues.SheetCount > 7 && nestingValues.SheetCount < 12) {
					centered = 0;
					double distance, upper, lower;
					// A span that contains centerY snaps to it. Otherwise the offset is measured
					// at both ends, the smaller is kept, and Span[0] moves to Span[1] when the top
					// end is closer.
					if (candidate.Span [0] <= centerY && candidate.Span [1] >= centerY) {
						distance = (current.Weight - current.Height) * 0.5 * nestingValues.GridY;
						candidate.Span [0] = centerY;
						centered = 1;
					} else {
						upper = nestingValues.StepY - (candidate.Span [0] - current.Height) * nestingValues.GridY;
						lower = (candidate.Span [0] + current.Weight) * nestingValues.GridY - nestingValues.StepY;
						distance = upper > lower ? upper : lower;
						upper = nestingValues.StepY - (candidate.Span [1] - current.Height) * nestingValues.GridY;
						lower = (candidate.Span [1] + current.Weight) * nestingValues.GridY - nestingValues.StepY;
						if (upper < lower)
							upper = lower;
						if (distance > upper) {
							candidate.Span [0] = candidate.Span [1];
							distance = upper;
						}
					}
					double cost = 0;
					criterion = nestingValues.SheetCount;
					switch (criterion) {
						case 8:
							cost = rowFactor * xOffset + distance;
							break;
						case 9:
							cost = xOffset * distance;
							break;
						case 10:
							cost = rowFactor * xOffset * xOffset + distance * distance;
							break;
						case 11:
							// Uses the larger of the horizontal and vertical terms.
							cost = rowFactor * xOffset > distance ? rowFactor * xOffset : distance;
							break;
						}
					if (bestCost > cost) {
						bestObject = current;
						bestIndex = itemIndex;
						placement [0] = strip;
						bestCost = cost;
						placement [1] = candidate.Span [0];
						placement [2] = candidate.Span [0];
						placement [3] = candidate.Span [1];
					}
					// Uncentred spans keep the span loop going; a centred span ends it and,
					// through centered, ends the column scan as well.
					if (centered == 0)
						continue;
					break;
				}
				// Criterion 1 tightens bestCost to the span height plus Weight.
				if (nestingValues.SheetCount == 1 && candidate.Span [1] - candidate.Span [0] + current.Weight <= bestCost)
					bestCost = candidate.Span [1] - candidate.Span [0] + current.Weight;
				// MeasureOverlap receives the strips from this column onward, and the elements are
				// written back into the same slots afterwards.
				List<RhinoNestKernel.Kernel.Strip> tail = strips.GetRange (strip, strips.Count - strip);
				RhinoNestKernel.Kernel.Evaluate.MeasureOverlap (tail, candidate.Span [0], candidate.Span [1], current, ref candidate.Usage, ref candidate.Slack, ref candidate.Score, limit);

				int restoreIndex = strip;
				while (restoreIndex < strips.Count) {
					strips [restoreIndex] = tail [restoreIndex - strip];
					restoreIndex++;
				}
				// Under criterion 2, a span whose Usage plus Slack exceeds bestCost is skipped.
				if (nestingValues.SheetCount == 2) {
					if (candidate.Usage + candidate.Slack > bestCost)
						continue;
					bestCost = candidate.Usage + candidate.Slack;
				}
				if (bestScore > candidate.Usage) {
					bestObject = current;
					bestIndex = itemIndex;
					placement [0] = strip;
					bestScore = candidate.Usage;
					placement [1] = candidate.Span [0];
					placement [2] = candidate.Span [0];
					placement [3] = candidate.Span [1];
					}
				// A Slack win anchors the placement at the span's top row, Span[1], rather than
				// its bottom.
				if (bestScore > candidate.Slack) {
					bestObject = current;
					bestIndex = itemIndex;
					placement [0] = strip;
					bestScore = candidate.Slack;
					placement [1] = candidate.Span [1];
					placement [2] = candidate.Span [0];
					placement [3] = candidate.Span [1];
				}
							}
			
			RhinoNestKernel.Kernel.Sheet.FeasibleStrip.ReleaseList (ref feasible);
			// centered starts at 1 in PlaceInStrips and is cleared only for criteria 8 to 11, so
			// under any other criterion the first feasible column ends the scan.
			if (centered != 0) {
				done = 1;
				return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// Resets the pass totals and every variant's Offset, sets Path[0] to Quantity when
		/// Direction is positive, sets SortOrder from Kind and sums PlacedNestCount, then exports
		/// the control state into packing. Objects are then placed in UsedIndices order, and an
		/// object that fails gets Offset -1. The pass is feasible when Generation equals
		/// PlacedNestCount.
		/// </summary>
		static bool PackObjects (RhinoNestKernel.Kernel.Nesting.RhinoNestNestingValues nestingValues, RhinoNestKernel.Kernel.Nesting.RhinoNestPackingValues packing) {
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			
			packing.Results.Generation = 0;
			packing.Results.Fill = 0;
			packing.Results.Penalty = 0;
			packing.Results.BestBound = 0;
			packing.Results.Cost = 0;
			packing.RetryCount = 0;
			packing.PlacedNestCount = 0;
			int index = 0;
			for (; index < packing.BestCount; index++) {
				RhinoNestKernel.Kernel.MObject item = nestingValues.Objects [index];
				for (RhinoNestKernel.Kernel.MObject link = item; link != null; link = link.Next)
					link.Offset = 0;
				if (item.Direction > 0)
					item.Path [0] = item.Quantity;
				item.SortOrder = item.Kind;
				packing.PlacedNestCount += item.Quantity / item.SheetIndex;
			}
			nestingValues.ControlState.ExportAll (ref packing.FirstIndex, ref packing.LastIndex, ref packing.Score, ref packing.Offset, ref packing.Strips, ref packing.Evaluations);
			
			packing.ActiveCount = 0;
			while (packing.ActiveCount < packing.PlacedNestCount) {
				if (nestingValues.CancelToken.IsCancellationRequested)
					return false;
				RhinoNestKernel.Kernel.MObject current = nestingValues.Objects [packing.UsedIndices [packing.ActiveCount]];
				// Only objects that still have copies to place and have not already failed are
				// tried again.
				if (current.Path [0] >= current.SheetIndex && current.Offset >= 0) {
					// No limit, columns start at 2, and the strip range ends at LastIndex + 3.
					if (PlaceInStrips (current, ref packing.Strips, int.MaxValue, 2, packing.LastIndex + 3, nestingValues, packing, !nestingValues.IsFinished) == 0)
						current.Offset = -1;
				}
				packing.ActiveCount++;
			}
			RhinoNestKernel.Kernel.Sheet.StripBox.FlattenStrips (packing);
			if (nestingValues.CancelToken.IsCancellationRequested)
				return false;
			
			packing.Results.IsFeasible = packing.Results.Generation == packing.PlacedNestCount;
			
			index = 0;
			// A negative entry k stands for index -k - 1; for example, -3 becomes 2.
			for (; index < packing.PlacedNestCount; index++)
				packing.FreeIndices [index] = packing.UsedIndices [index] >= 0 ? packing.UsedIndices [index] : - packing.UsedIndices [index] - 1;
			return true;
		}
	}
}
