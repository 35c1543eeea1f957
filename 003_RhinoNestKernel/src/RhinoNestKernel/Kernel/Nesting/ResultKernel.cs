/*
 * Turns packed grid positions into placement records and folds them back into the item data.
 * FillPlacement writes one or two records into the packing's ranked buffer and advances its
 * Generation counter. BuildResultList later copies the first Generation records out, decrements
 * each referenced object's Quantity, syncs the remaining-copy counts and drops objects with none
 * left. ApplyResultsRecursively then maps parts nested in holes from their parent's local frame to
 * sheet coordinates. It uses the same rotate-then-translate composition that ToTransform expresses
 * as a Rhino transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using RhinoNestKernel.Kernel.Items;
using Rhino.DocObjects.Custom;


namespace RhinoNestKernel.Kernel.Nesting
{
    // Объект, представляющий полученный из раскладки результат для каждого прямоугольника
    public class ResultKernel
    {
        // Идентификатор прямоугольника
        public int ItemIdent;
        
        // Координаты
        public double X;
        public double Y;

        // Угол поворота (выставлен в радианах)
        public double Angle;

        // Для внутреннего использования

        // Индекс набора результатов дырок
        internal int HoleIndex;

        // Номер прохода раскладки
        internal int RunNumber;

        // Номер листа
        internal int Sheet;

        // Индекс объекта в коллекции раскладки
        internal int ObjectIndex;



        // Конструктор копии
        internal ResultKernel(ResultKernel copier)
        {
            // Copies every field, so the new record is detached from the ranked buffer: later
            // writes FillPlacement makes to that buffer slot do not reach the copy.
            HoleIndex = copier.HoleIndex;
            ItemIdent = copier.ItemIdent;
            ObjectIndex = copier.ObjectIndex;
            Sheet = copier.Sheet;
            RunNumber = copier.RunNumber;
            X = copier.X;
            Y = copier.Y;
            Angle = copier.Angle;
        }

        // Конструктор значений, не включающий информацию о типах установленных объектов
        internal ResultKernel(double X, double Y, double Angle)
        {
            // Sets only the pose; ItemIdent, HoleIndex, RunNumber, Sheet and ObjectIndex keep
            // their default zero, which is all FromResultKernelGetTransform needs, since its
            // caller reads back only X, Y and Angle.
            this.X = X;
            this.Y = Y;
            this.Angle = Angle;
        }

        // Конструктор резултата
        internal ResultKernel()
        {
            // ObjectIndex is not assigned here but, as an int field, still starts at zero, so a
            // default record refers to object 0 on sheet 0.
            HoleIndex = 0;
            RunNumber = 0;
            ItemIdent = 0;
            Sheet = 0;
            X = 0;
            Y = 0;
            Angle = 0;
        }

        // Сохранение резултата
        internal static void FillPlacement(int[] t, int q, MObject rect, RhinoNestNestingValues nestingValues_, RhinoNestPackingValues values_)
        {
            // Generation is both the count of stored records and the next slot to write, so once
            // it reaches Count nothing more is stored.
            if (values_.Results.Generation >= values_.Results.Count)
                return;
            values_.Results[values_.Results.Generation].Sheet = nestingValues_.SheetIndex;
            // Directions whose magnitude exceeds HoleIdThreshold mark hole pieces and are recorded
            // under HoleItemIdent; other items use the absolute Direction, so its sign does not
            // affect the identifier.
            if (Math.Abs(rect.Direction) > RhinoNestNestingValues.HoleIdThreshold) // Если это дырка, присваиваем целиковому элементу правильную нумерацию
                values_.Results[values_.Results.Generation].ItemIdent = nestingValues_.HoleItemIdent;
            else values_.Results[values_.Results.Generation].ItemIdent = Math.Abs(rect.Direction);

            // HoleIndex keeps the hole slot q, which ApplyResultsRecursively later uses to pick
            // the nested result list for this placement.
            values_.Results[values_.Results.Generation].ObjectIndex = rect.ChainIndex;
            values_.Results[values_.Results.Generation].HoleIndex = q;
            values_.Results[values_.Results.Generation].RunNumber = values_.RunNumber;
            values_.Results[values_.Results.Generation].Angle = rect.Angle;
            // Position is the grid cell times the cell size, minus the item's X and first
            // reference offset, plus the packing offset; with t[0]=3, GridX=10, rect.X=5,
            // Offset[0]=1 and Position[0]=2 this gives 30-5+1-2=24.
            values_.Results[values_.Results.Generation].X = t[0] * nestingValues_.GridX - rect.X + values_.Offset[0] - rect.Position[0];
            // The post-increment on this last write commits the record, so Generation advances
            // only after all eight fields are set.
            values_.Results[values_.Results.Generation++].Y = t[1] * nestingValues_.GridY - rect.Y + values_.Offset[1] - rect.Center[0];
            // When SheetIndex is 1 only one record is stored; otherwise a paired record follows,
            // built from the second reference offsets Position[1] and Center[1].
            if (rect.SheetIndex == 1) return;
            // This second write is also checked against Count; when no slot is left, the paired
            // copy is dropped.
            if (values_.Results.Generation >= values_.Results.Count)
                return;
            if (Math.Abs(rect.Direction) > RhinoNestNestingValues.HoleIdThreshold) // Если это дырка, присваиваем целиковому элементу правильную нумерацию
                values_.Results[values_.Results.Generation].ItemIdent = nestingValues_.HoleItemIdent;
            else values_.Results[values_.Results.Generation].ItemIdent = Math.Abs(rect.Direction);
            values_.Results[values_.Results.Generation].ObjectIndex = rect.ChainIndex;
            // The paired record carries HoleIndex -1, unlike the primary record, which carries q.
            values_.Results[values_.Results.Generation].HoleIndex = -1;
            values_.Results[values_.Results.Generation].RunNumber = values_.RunNumber;
            values_.Results[values_.Results.Generation].Sheet = nestingValues_.SheetIndex;
            // A mirrored item (Mirrored equal to 1) is recorded turned by an extra pi radians.
            values_.Results[values_.Results.Generation].Angle = rect.Mirrored == 1 ? rect.Angle + (float)Math.PI : rect.Angle;
            values_.Results[values_.Results.Generation].X = t[0] * nestingValues_.GridX - rect.X + values_.Offset[0] - rect.Position[1];
            values_.Results[values_.Results.Generation++].Y = t[1] * nestingValues_.GridY - rect.Y + values_.Offset[1] - rect.Center[1];
        }

        // Сбор списка результатов и обновление количества оставшихся копий
        internal static void BuildResultList(ref Dictionary<int, RhinoNestObject> allItems_g, RhinoNestNestingValues nestingValues_, Geometry.RankedResults beginCounter, out List<ResultKernel> result)
        {
            // Capacity is taken from Generation, the number of filled records in the buffer.
            result = new List<ResultKernel>(beginCounter.Generation);
            if (beginCounter.Generation > 0)
            {
                for (int j = 0; j < beginCounter.Generation; j++)
                {
                    // Quantity is decremented through ObjectIndex before the loop below removes
                    // anything, because RemoveAt shifts later positions and the stored indices
                    // would then point at other objects.
                    result.Add(new ResultKernel(beginCounter[j]));
                    nestingValues_.Objects[result[j].ObjectIndex].Quantity--;
                }
            }

            int n = nestingValues_.Objects.Count;
            for (int i = 0; i < n; i++)
            {
                MObject cur_object = nestingValues_.Objects[i];
                // Kind becomes the copies taken in this pass: RemainingCopies 5 and a decremented
                // Quantity of 3 give Kind 2, and RemainingCopies is then set to 3. The dictionary
                // is keyed by Direction, so a missing Direction makes the indexer throw.
                cur_object.Kind = allItems_g[cur_object.Direction].Parameters.RemainingCopies - cur_object.Quantity; // Записываем, сколько уже перенесли из оригинала
                allItems_g[cur_object.Direction].Parameters.RemainingCopies = cur_object.Quantity; // Обновляем данные о количестве оригиналов в исходных данных

                if (cur_object.Quantity == 0) // Если все перенесли, то удаляем данные объекта и счетчика копий
                {
                    // Decrementing both n and i after RemoveAt keeps the loop on the element that
                    // slides into position i, so no object is skipped.
                    n--;
                    nestingValues_.Objects.RemoveAt(i--);
                }
                else cur_object.Path[0] = cur_object.Quantity;
            }

        }

        // Вычисление индексов сетки для положения объекта
        internal static void ComputeGridIndex(int[] index, MObject rect, RhinoNestNestingValues nestingValues_)
        {
            // Casting to int truncates toward zero: rect.X 25, offset 1, Position[0] 2 and GridX
            // 10 give 26/10 = 2.6 and index 2, and a negative sum also rounds toward zero rather
            // than down.
            index[0] = (int)((rect.X - nestingValues_.Packing.Offset[0] + rect.Position[0]) / nestingValues_.GridX);
            index[1] = (int)((rect.Y - nestingValues_.Packing.Offset[1] + rect.Center[0]) / nestingValues_.GridY);
        }

        // Рекурсивно пересчитывает положение деталей, размещенных в дырках, относительно родительской детали
        // и добавляет их в общую коллекцию результатов
        internal static void ApplyResultsRecursively(ResultKernel result, List<ResultKernel> ResultsFromHoles, Dictionary<int, RhinoNestObject> allItems_g, ref List<ResultKernel> answer)
        {
            foreach (var resultFromHoles in ResultsFromHoles)
            {
                // The nested record is rewritten in place into the parent's frame, so the entries
                // of ResultsFromHoles themselves end up in the coordinates of result, and passing
                // the same list twice would transform it twice.
                var vector = FromResultKernelGetTransform(result, resultFromHoles);
                resultFromHoles.X = vector.X;
                resultFromHoles.Y = vector.Y;
                resultFromHoles.Angle = vector.Angle;
                resultFromHoles.RunNumber = result.RunNumber;
                // The nested item's own hole results are found by its ItemIdent and chosen by its
                // HoleIndex. The recursion uses the already transformed record as the new parent,
                // so poses accumulate at any depth.
                var originalItem = allItems_g[resultFromHoles.ItemIdent];
                if (originalItem.ResultOfHoles != null)
                    if (originalItem.ResultOfHoles.Count > 0)
                    {
                        var ResultsFromHolesofHoles = originalItem.ResultOfHoles[resultFromHoles.HoleIndex];
                        if (ResultsFromHolesofHoles != null)
                            if (ResultsFromHolesofHoles.Count > 0)
                                ApplyResultsRecursively(resultFromHoles, ResultsFromHolesofHoles, allItems_g, ref answer);
                    }
            }
            // Added after the loop, so records from deeper levels reach answer before the list of
            // the level that contains them.
            answer.AddRange(ResultsFromHoles);
        }

        internal Transform ToTransform()
        {
            // Rhino applies the right-hand factor first: rotation about the origin, then
            // translation, the same order FromResultKernelGetTransform uses.
            return Transform.Translation(X, Y, 0) * Transform.Rotation(Angle, Point3d.Origin);
        }

        private static ResultKernel FromResultKernelGetTransform(ResultKernel MainResult, ResultKernel NestedResult)
        {
            // Rotates the nested offset by the parent angle, adds the parent position and sums the
            // angles; a parent at (10, 0) with angle pi/2 and a nested record at (1, 0) give cos 0
            // and sin 1, so (10, 1) with angle pi/2.
            double aMain = MainResult.Angle;
            double aNested = NestedResult.Angle;
            double cm = Math.Cos(aMain);
            double sm = Math.Sin(aMain);
            double nextX = NestedResult.X * cm - NestedResult.Y * sm + MainResult.X;
            double nextY = NestedResult.X * sm + NestedResult.Y * cm + MainResult.Y;
            return new ResultKernel(nextX, nextY, aMain + aNested);
        }
    }
}
