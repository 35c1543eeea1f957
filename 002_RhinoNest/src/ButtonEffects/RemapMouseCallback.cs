/*
 * Lets the user flip a nested item by clicking it in a Rhino viewport. On each mouse move, the
 * cursor's frustum line is intersected with the world XY plane, and that point is tested against
 * each item's external curve after its end transform is applied. The last item that contains or
 * touches the point becomes HoveredIndex. A left click on a hovered item toggles its Flip flag and
 * runs PositionItems again, with no cancellation and no progress reporter.
 */
using System.Threading;
using System.Windows.Forms;

using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.UI;

using RhinoNestKernel.Tools;

namespace ButtonEffects
{
    internal class RemapMouseCallback : Rhino.UI.MouseCallback
    {
        internal int HoveredIndex;

        private Remap _remapFiller;

        internal RemapMouseCallback(Remap remap)
        {
            _remapFiller = remap;

            // -1 means no item is under the cursor.
            HoveredIndex = -1;
        }

        protected override void OnMouseDown(MouseCallbackEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                if (HoveredIndex >= 0)
                {
                    _remapFiller.RemapItems[HoveredIndex].Flip = !_remapFiller.RemapItems[HoveredIndex].Flip;

                    var t = _remapFiller.PositionItems(CancellationToken.None, null);
                }
            }
        }

        protected override void OnMouseMove(MouseCallbackEventArgs e)
        {
            base.OnMouseMove(e);

            var idx = HoveredIndex;

            // Reset before the scan, so moving off every item leaves -1.
            HoveredIndex = -1;

			for (int i = 0; i < _remapFiller.RemapItems.Count; i++)
			{
			    RemapItem item = _remapFiller.RemapItems[i];
				Line line;

				if (e.View.ActiveViewport.GetFrustumLine(e.ViewportPoint.X, e.ViewportPoint.Y, out line))
				{
					double param;

					bool intersect = Intersection.LinePlane(line, Plane.WorldXY, out param);

					Point3d itx = line.PointAt(param);

					// The copy is transformed so the item's stored curve keeps its own position.
					Curve itemCurve = item.InputObject.ExternalCurve.DuplicateCurve();

					itemCurve.Transform(item.EndTransform);

					PointContainment contains = itemCurve.Contains(itx);

					if (contains == PointContainment.Inside || contains == PointContainment.Coincident)
					{
						HoveredIndex = i;
					}
				}
			}
			
			// Redraw only when the hovered item changed; moving within one item costs no redraw.
			if (idx != HoveredIndex) e.View.Redraw();
        }
    }
}
