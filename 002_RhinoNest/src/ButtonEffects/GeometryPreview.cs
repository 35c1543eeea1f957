/*
 * Draws preview geometry in a Rhino display pipeline event and adds that geometry's bounds to a
 * bounding-box event. DrawGeometry sorts a mixed collection by object type and hands each group to
 * a typed drawer: breps, meshes, curves, text dots, text entities or hatches. Each drawer asks
 * GetDrawMode how the viewport is set up and then draws with one of four materials (plain, shaded,
 * rendered or x-ray) plus a wire colour. It wraps its drawing in a pushed model transform and pops
 * it afterwards. Shorter overloads fill in defaults from static state: black wires, a grey shaded
 * material, and two materials cached from the active document's current layer colour, so those
 * overloads need an active document. CalculateBounds does the matching work for bounding-box
 * events, with or without per-item transforms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace ButtonEffects
{
    /// <summary>
    /// Methods for drawing geometry in a customized way.
    /// </summary>
    internal static class GeometryPreview
    {
        /// <summary>
        /// Sets up the fixed defaults once, before any member is used: black wire colour, a
        /// rendered material that is the plain default material, and a shaded material that is the
        /// same with a mid-grey (140, 140, 140) diffuse colour.
        /// </summary>
        static GeometryPreview()
        {
            DefaultColor = Color.Black;
            DefaultMaterialRendered = new DisplayMaterial(Material.DefaultMaterial);
            DefaultMaterialShaded = new DisplayMaterial(Material.DefaultMaterial)
            {
                Diffuse = Color.FromArgb(255, 140, 140, 140)
            };
        }

        /// <summary>
        /// Wire colour the convenience overloads pass for every mesh and brep edge, except where a
        /// caller supplies its own colour or uses the current layer colour.
        /// </summary>
        private static Color DefaultColor { get; set; }

        /// <summary>
        /// Material built from the current layer colour. In the default overloads it is passed in
        /// the rendered-material slot, so it is used when GetDrawMode returns RenderedWires.
        /// </summary>
        private static DisplayMaterial LayerMaterial
        {
            get
            {
                // Reuses the cached material while its diffuse colour still equals the current
                // layer colour. A layer change or a recolour fails this test, and the material is
                // rebuilt.
                if (CachedLayerMaterial != null &&
                    CachedLayerMaterial.Diffuse ==
                    RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color)
                    return CachedLayerMaterial;
                // Transparency is derived from the alpha channel of the current layer colour.
                CachedLayerMaterial = new DisplayMaterial(Material.DefaultMaterial)
                {
                    Transparency = 1.0 -
                        RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color
                            .A / 255.0
                };
                // ToArgb compares only the packed ARGB value. A layer colour of (255, 0, 0, 0) is
                // not equal to the named Color.Black under the == operator, but it matches here. A
                // black layer keeps the default material's diffuse colour, and any other colour
                // becomes the diffuse colour.
                if (RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color.ToArgb() != Color.Black.ToArgb())
                    CachedLayerMaterial.Diffuse =
                        RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color;
                return CachedLayerMaterial;
            }
        }

        private static DisplayMaterial DefaultMaterialRendered { get; set; }
        private static DisplayMaterial DefaultMaterialShaded { get; set; }
        private static DisplayMaterial DefaultMaterialXRay { get; set; }


        /// <summary>
        /// X-ray variant of the layer material, passed as the x-ray material in every convenience
        /// overload. It is rebuilt when its cache is empty or its diffuse colour no longer matches
        /// the current layer colour.
        /// </summary>
        private static DisplayMaterial LayerXRayMaterial
        {
            get
            {
                if (CachedLayerXRayMaterial == null ||
                    CachedLayerXRayMaterial.Diffuse !=
                    RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color)
                {
                    // The layer colour, including its alpha, becomes the diffuse colour. Example:
                    // layer (128, 200, 0, 0) gives a red diffuse and transparency 1 - 128/255 ≈
                    // 0.498. Layer (255, 0, 0, 0) is first swapped for grey 140 and gets
                    // transparency 0, which is opaque.
                    var color = RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color;
                    // Black is compared by ARGB value, as in LayerMaterial, so a black layer
                    // colour built from numbers is also replaced by grey.
                    if (color.ToArgb() == Color.Black.ToArgb())
                        color = Color.FromArgb(255, 140, 140, 140);
                    // Two-sided so back faces also draw when seen through. The transparency is
                    // derived from the layer alpha. Every colour channel except the one given to the
                    // constructor is set to Transparent.
                    CachedLayerXRayMaterial =
                        new DisplayMaterial(
                            color,
                            1.0 - RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color
                                .A / 255.0)
                        {
                            IsTwoSided = true,
                            Ambient = Color.Transparent,
                            Specular = Color.Transparent,
                            Emission = Color.Transparent,
                            Diffuse = color
                        };
                }
                return CachedLayerXRayMaterial;
            }
        }

        /// <summary>
        /// Main entry point for mixed geometry. It buckets each non-null item by ObjectType and
        /// then calls the typed drawer for each non-empty bucket. Wires and curves use wireColor.
        /// Breps and meshes receive all four materials, and dots, text and hatches receive only the
        /// transform. An exception from any drawer is caught and dropped, so one bad item ends the
        /// whole draw silently and does not reach the display event.
        /// </summary>
        internal static void DrawGeometry(
          IEnumerable<GeometryBase> geometries,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial,
          Transform transform)
        {
            // The lists are built before the null check. A null input just returns after
            // allocating them, with nothing drawn.
            var breps = new List<Brep>();
            var meshes = new List<Mesh>();
            var curves = new List<Curve>();
            var textDots = new List<TextDot>();
            var texts = new List<TextEntity>();
            var hatches = new List<Hatch>();
            if (geometries == null)
                return;
            try
            {
                // Object types without a case here, such as points or other annotation kinds, fall
                // through the switch and are not drawn. Null entries are skipped before the
                // switch.
                foreach (var geometryBase in geometries)
                    if (geometryBase != null)
                        switch (geometryBase.ObjectType)
                        {
                            case ObjectType.Curve:
                                curves.Add(geometryBase as Curve);
                                break;
                            case ObjectType.Brep:
                                breps.Add(geometryBase as Brep);
                                break;
                            case ObjectType.Mesh:
                                meshes.Add(geometryBase as Mesh);
                                break;
                            // Extrusions are turned into breps so they share the brep drawing
                            // path. The continue skips to the next geometry if the cast fails.
                            case ObjectType.Extrusion:
                                var extrusion = geometryBase as Extrusion;
                                if (extrusion == null)
                                    continue;
                                breps.Add(extrusion.ToBrep());
                                break;
                            case ObjectType.TextDot:
                                textDots.Add(geometryBase as TextDot);
                                break;
                            // Only TextEntity annotations are kept. Other annotation classes with
                            // the same ObjectType, such as dimensions, are dropped.
                            case ObjectType.Annotation:
                                if (geometryBase is TextEntity textEntity)
                                    texts.Add(textEntity);
                                break;
                            // Hatches are kept whole here. The hatch drawer later explodes them
                            // into curves.
                            case ObjectType.Hatch:
                                if (geometryBase is Hatch hatch)
                                    hatches.Add(hatch);
                                break;
                        }

                // The breps and meshes lists pick the brep and mesh overloads by element type.
                // Both take all four materials.
                if (breps.Any())
                    DrawBreps(breps, e,
                        wireColor,
                        shadedMaterial, renderedMaterial,
                        plainMaterial, xrayMaterial,
                        transform);
                if (meshes.Any())
                    DrawBreps(meshes, e,
                        wireColor,
                        shadedMaterial, renderedMaterial,
                        plainMaterial, xrayMaterial,
                        transform);
                // Curves use the wire colour rather than the pipeline's curve colour. Their
                // thickness is read from the viewport's current display attributes.
                if (curves.Any())
                    DrawCurves(curves, e,
                        wireColor,
                        e.Display.DisplayPipelineAttributes
                            .CurveThickness, transform);
                // These DrawBreps overloads take text dots, text entities and hatches by element
                // type. They draw in their own fixed way and ignore wireColor and the materials.
                if (textDots.Any())
                    DrawBreps(textDots, e,
                        transform);
                if (texts.Any())
                    DrawBreps(texts, e,
                        transform);
                if (hatches.Any())
                    DrawBreps(hatches, e,
                        transform);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws with every default: black wires, grey shaded material, layer material for rendered
        /// mode, DefaultMaterialRendered for the plain mode, layer x-ray material, and no
        /// transform.
        /// </summary>
        internal static void DrawGeometry(
          IEnumerable<GeometryBase> geometries,
          DrawEventArgs e)
        {
            DrawGeometry(geometries,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, DefaultMaterialRendered, LayerXRayMaterial,
                Transform.Identity);
        }

        /// <summary>
        /// Same as the transform overload below, using the identity transform.
        /// </summary>
        internal static void DrawGeometry(
          IEnumerable<GeometryBase> geometries,
          DrawEventArgs e,
          DisplayMaterial material)
        {
            DrawGeometry(geometries,
                e, material,
                Transform.Identity);
        }

        /// <summary>
        /// The caller's material goes into the plain-mode slot. Wires take the current layer colour
        /// instead of DefaultColor, which sets this path apart from the mesh and brep convenience
        /// overloads.
        /// </summary>
        internal static void DrawGeometry(
          IEnumerable<GeometryBase> geometries,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawGeometry(geometries,
                e,
                RhinoDoc.ActiveDoc.Layers.CurrentLayer.Color, DefaultMaterialShaded,
                LayerMaterial, material,
                LayerXRayMaterial, transform);
        }

        /// <summary>
        /// Wraps a single geometry in a one-element array. A null geometry is then skipped by the
        /// null check inside the main DrawGeometry loop.
        /// </summary>
        internal static void DrawGeometry(
          GeometryBase geometry,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawGeometry(new[]
                {
                    geometry
                }, e, material,
                transform);
        }


        /// <summary>
        /// Mesh drawer without a transform. It forwards with Transform.Identity, so the push and
        /// pop in the full overload leave the model transform unchanged.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Mesh> meshes,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial)
        {
            DrawBreps(meshes,
                e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial, xrayMaterial,
                Transform.Identity);
        }

        /// <summary>
        /// Draws each mesh according to the viewport's draw mode. Plain shades with plainMaterial
        /// and draws no wires. ShadedWires, RenderedWires and XrayShaded shade with their own
        /// material and then overlay wires. Wireframe draws wires only. Hidden has no case, so
        /// nothing is drawn. Unlike the brep drawer, mesh entries are not null-checked one by one.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Mesh> meshes,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial,
          Transform transform)
        {
            if (meshes == null)
                return;
            var drawMode =
                GetDrawMode(e.Display);
            // The push happens before the try, so the pop in finally always matches a push that
            // has already happened, even if drawing throws.
            e.Display.PushModelTransform(transform);
            try
            {
                // Any exception during mesh drawing is swallowed by the catch below. The finally
                // still pops the transform, so the pipeline's transform stack stays balanced.
                switch (drawMode)
                {
                    case DrawMode2.Plain:
                        foreach (var mesh in
                                 meshes)
                            e.Display.DrawMeshShaded(
                                mesh, plainMaterial);
                        break;
                    case DrawMode2.ShadedWires:
                        foreach (var mesh in
                                 meshes)
                        {
                            e.Display.DrawMeshShaded(
                                mesh,
                                shadedMaterial);
                            e.Display.DrawMeshWires(
                                mesh, wireColor);
                        }

                        break;
                    case DrawMode2.RenderedWires:
                        foreach (var mesh in
                                 meshes)
                        {
                            e.Display.DrawMeshShaded(
                                mesh,
                                renderedMaterial);
                            e.Display.DrawMeshWires(
                                mesh, wireColor);
                        }

                        break;
                    case DrawMode2.Wireframe:
                        foreach (var mesh in
                                 meshes)
                            e.Display.DrawMeshWires(
                                mesh, wireColor);
                        break;
                    case DrawMode2.XrayShaded:
                        foreach (var mesh in
                                 meshes)
                        {
                            e.Display.DrawMeshShaded(
                                mesh,
                                xrayMaterial);
                            e.Display.DrawMeshWires(
                                mesh, wireColor);
                        }

                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                e.Display.PopModelTransform();
            }
        }

        /// <summary>
        /// Caller's material becomes the plain-mode material. Everything else comes from the
        /// defaults, with no transform.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Mesh> meshes,
          DrawEventArgs e,
          DisplayMaterial material)
        {
            DrawBreps(meshes,
                e, material,
                Transform.Identity);
        }

        /// <summary>
        /// Draws the same mesh once per transform. Each call pushes and pops its own transform, so
        /// the transforms do not compound. Example: three translations draw three separate copies,
        /// each moved only by its own translation.
        /// </summary>
        internal static void DrawMeshes(
          Mesh mesh,
          DrawEventArgs e,
          DisplayMaterial material,
          List<Transform> transforms)
        {
            foreach (var transform in transforms)
                DrawMeshes(mesh,
                    e,
                    material, transform);
        }

        /// <summary>
        /// Single mesh with one transform. It goes through the material-and-transform overload,
        /// which fills the other slots with defaults.
        /// </summary>
        internal static void DrawMeshes(
          Mesh mesh,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawBreps(new[]
                {
                    mesh
                }, e, material,
                transform);
        }

        /// <summary>
        /// Fills wire colour, shaded, rendered and x-ray slots with the defaults and puts the
        /// caller's material in the plain slot.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Mesh> meshes,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawBreps(meshes,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, material,
                LayerXRayMaterial, transform);
        }

        /// <summary>
        /// Single mesh with caller-supplied colours and materials. Only the x-ray slot is filled
        /// from the layer x-ray material, and no transform is applied.
        /// </summary>
        internal static void DrawMeshes(
          Mesh mesh,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial)
        {
            DrawBreps(new[]
                {
                    mesh
                }, e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial,
                LayerXRayMaterial);
        }

        /// <summary>
        /// Mesh collection drawn with all defaults and no transform.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Mesh> meshes,
          DrawEventArgs e)
        {
            DrawBreps(meshes,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, DefaultMaterialRendered,
                LayerXRayMaterial);
        }

        internal static void DrawMeshes(
          Mesh mesh,
          DrawEventArgs e)
        {
            DrawBreps(new[]
                {
                    mesh
                },
                e);
        }

        /// <summary>
        /// Brep drawer without a transform. It forwards the identity transform.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial)
        {
            DrawBreps(breps,
                e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial, xrayMaterial,
                Transform.Identity);
        }

        /// <summary>
        /// Brep counterpart of the mesh drawer: the same mode-to-material mapping, and null breps
        /// are skipped one by one. There is no catch here, so exceptions propagate to the caller.
        /// When called from DrawGeometry, its catch absorbs them. The finally pops the transform
        /// either way.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial,
          Transform transform)
        {
            if (breps == null)
                return;
            try
            {
                var drawMode =
                    GetDrawMode(e.Display);
                e.Display.PushModelTransform(
                    transform);
                // Hidden, the remaining DrawMode2 value, has no case, so breps are not drawn when
                // the viewport hides them.
                switch (drawMode)
                {
                    case DrawMode2.Plain:
                        foreach (var brep in
                                 breps)
                        {
                            if (brep != null)
                                e.Display.DrawBrepShaded(
                                    brep,
                                    plainMaterial);
                        }

                        break;
                    case DrawMode2.ShadedWires:
                        foreach (var brep in
                                 breps)
                        {
                            if (brep != null)
                            {
                                e.Display.DrawBrepShaded(
                                    brep,
                                    shadedMaterial);
                                e.Display.DrawBrepWires(
                                    brep,
                                    wireColor);
                            }
                        }

                        break;
                    case DrawMode2.RenderedWires:
                        foreach (var brep in
                                 breps)
                        {
                            if (brep != null)
                            {
                                e.Display.DrawBrepShaded(
                                    brep,
                                    renderedMaterial);
                                e.Display.DrawBrepWires(
                                    brep,
                                    wireColor);
                            }
                        }

                        break;
                    case DrawMode2.Wireframe:
                        foreach (var brep in
                                 breps)
                        {
                            if (brep != null)
                                e.Display.DrawBrepWires(
                                    brep,
                                    wireColor);
                        }

                        break;
                    case DrawMode2.XrayShaded:
                        foreach (var brep in
                                 breps)
                        {
                            if (brep != null)
                            {
                                e.Display.DrawBrepShaded(
                                    brep,
                                    xrayMaterial);
                                e.Display.DrawBrepWires(
                                    brep,
                                    wireColor);
                            }
                        }

                        break;
                }
            }
            finally
            {
                e.Display.PopModelTransform();
            }
        }

        /// <summary>
        /// Draws one brep once per transform. The caller's material is the plain material, and the
        /// other slots come from the defaults.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          DisplayMaterial material,
          List<Transform> transforms)
        {
            DrawBreps(brep,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, material,
                LayerXRayMaterial, transforms);
        }

        /// <summary>
        /// Multi-transform brep drawer. It returns early with nothing drawn if the transform list
        /// or the brep is null. The draw mode is read once, and then every transform reuses it.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial,
          DisplayMaterial xrayMaterial,
          List<Transform> transforms)
        {
            if (transforms == null)
                return;
            var drawMode =
                GetDrawMode(e.Display);
            if (brep == null)
                return;
            // Each mode repeats the same loop shape with different draw calls. Each placement
            // pushes its transform, draws, and pops it before the next one, so copies are
            // positioned independently rather than cumulatively.
            switch (drawMode)
            {
                case DrawMode2.Plain:
                    using (var enumerator = transforms.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var transform = enumerator.Current;
                            e.Display.PushModelTransform(
                                transform);
                            e.Display.DrawBrepShaded(
                                brep,
                                plainMaterial);
                            e.Display.PopModelTransform();
                        }

                        break;
                    }
                case DrawMode2.ShadedWires:
                    using (var enumerator = transforms.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var transform = enumerator.Current;
                            e.Display.PushModelTransform(
                                transform);
                            e.Display.DrawBrepShaded(
                                brep,
                                shadedMaterial);
                            e.Display.DrawBrepWires(brep, wireColor);
                            e.Display.PopModelTransform();
                        }

                        break;
                    }
                case DrawMode2.RenderedWires:
                    using (var enumerator = transforms.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var transform = enumerator.Current;
                            e.Display.PushModelTransform(
                                transform);
                            e.Display.DrawBrepShaded(
                                brep,
                                renderedMaterial);
                            e.Display.DrawBrepWires(brep, wireColor);
                            e.Display.PopModelTransform();
                        }

                        break;
                    }
                case DrawMode2.Wireframe:
                    using (var enumerator = transforms.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var transform = enumerator.Current;
                            e.Display.PushModelTransform(
                                transform);
                            e.Display.DrawBrepWires(brep, wireColor);
                            e.Display.PopModelTransform();
                        }

                        break;
                    }
                case DrawMode2.XrayShaded:
                    using (var enumerator = transforms.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var transform = enumerator.Current;
                            e.Display.PushModelTransform(
                                transform);
                            e.Display.DrawBrepShaded(
                                brep,
                                xrayMaterial);
                            e.Display.DrawBrepWires(brep, wireColor);
                            e.Display.PopModelTransform();
                        }

                        break;
                    }
            }
        }


        /// <summary>
        /// Single brep with a plain-mode material. It is wrapped in an array and drawn without a
        /// transform.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          DisplayMaterial material)
        {
            DrawBreps(new[]
                {
                    brep
                }, e, material);
        }

        /// <summary>
        /// Single brep with a plain-mode material and a transform. The other slots take the
        /// defaults.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawBreps(new[]
                {
                    brep
                }, e, material,
                transform);
        }

        /// <summary>
        /// Brep collection with a plain-mode material. The other slots take the defaults, and no
        /// transform is applied.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e,
          DisplayMaterial material)
        {
            DrawBreps(breps,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, material,
                LayerXRayMaterial);
        }

        /// <summary>
        /// Brep collection drawn with all default materials under the given transform.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e,
          Transform transform)
        {
            DrawBreps(breps,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, DefaultMaterialRendered,
                LayerXRayMaterial, transform);
        }

        /// <summary>
        /// Single brep with all default materials under the given transform.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          Transform transform)
        {
            DrawBreps(new[]
                {
                    brep
                }, e, DefaultColor,
                DefaultMaterialShaded, LayerMaterial, DefaultMaterialRendered,
                LayerXRayMaterial, transform);
        }

        /// <summary>
        /// Brep collection with a plain-mode material and a transform. Wires, shaded, rendered and
        /// x-ray slots take the defaults.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e,
          DisplayMaterial material,
          Transform transform)
        {
            DrawBreps(breps,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, material,
                LayerXRayMaterial, transform);
        }

        /// <summary>
        /// Single brep with caller-supplied wire colour and three materials. The x-ray slot comes
        /// from the layer x-ray material, and no transform is applied.
        /// </summary>
        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial)
        {
            DrawBreps(new[]
                {
                    brep
                }, e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial, LayerXRayMaterial);
        }

        /// <summary>
        /// Brep collection drawn with all defaults and no transform.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Brep> breps,
          DrawEventArgs e)
        {
            DrawBreps(breps,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, DefaultMaterialRendered,
                LayerXRayMaterial);
        }

        internal static void DrawBreps(
          Brep brep,
          DrawEventArgs e)
        {
            DrawBreps(new[]
                {
                    brep
                },
                e);
        }

        /// <summary>
        /// Extrusions are converted to breps with a lazy Select. Each ToBrep call runs while the
        /// brep drawer enumerates the sequence, once for every pass over it.
        /// </summary>
        internal static void DrawExtrusions(
          IEnumerable<Extrusion> extrusions,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial)
        {
            DrawBreps(
                extrusions.Select(
                    extrusion => extrusion.ToBrep()),
                e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial, LayerXRayMaterial);
        }

        /// <summary>
        /// Although named DrawBreps, this overload takes extrusions and routes them through
        /// DrawExtrusions, with the caller's material in the plain slot.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Extrusion> extrusions,
          DrawEventArgs e,
          DisplayMaterial material)
        {
            DrawExtrusions(extrusions,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, material);
        }

        internal static void DrawExtrusions(
          Extrusion extrusion,
          DrawEventArgs e,
          Color wireColor,
          DisplayMaterial shadedMaterial,
          DisplayMaterial renderedMaterial,
          DisplayMaterial plainMaterial)
        {
            DrawExtrusions(new[]
                {
                    extrusion
                }, e, wireColor,
                shadedMaterial, renderedMaterial,
                plainMaterial);
        }

        /// <summary>
        /// Extrusion collection drawn with the default colour and default materials.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Extrusion> extrusions,
          DrawEventArgs e)
        {
            DrawExtrusions(extrusions,
                e, DefaultColor, DefaultMaterialShaded,
                LayerMaterial, DefaultMaterialRendered);
        }

        /// <summary>
        /// Wraps one extrusion in an array and uses the all-defaults extrusion overload above.
        /// </summary>
        internal static void DrawExtrusions(
          Extrusion extrusion,
          DrawEventArgs e)
        {
            DrawBreps(new[]
                {
                    extrusion
                },
                e);
        }

        /// <summary>
        /// Draws every non-null curve with one colour and thickness under a pushed transform. There
        /// is no try/finally here, unlike the mesh and brep drawers.
        /// </summary>
        internal static void DrawCurves(
          IEnumerable<Curve> curves,
          DrawEventArgs e,
          Color color,
          int thickness,
          Transform transform)
        {
            if (curves == null)
                return;
            e.Display.PushModelTransform(transform);
            foreach (var curve in curves)
                if (curve != null)
                    e.Display.DrawCurve(
                        curve, color,
                        thickness);
            e.Display.PopModelTransform();
        }

        /// <summary>
        /// Draws text dots at their points with their text. The pushed transform applies to the dot
        /// positions.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<TextDot> dots,
          DrawEventArgs e,
          Transform transform)
        {
            if (dots == null)
                return;
            e.Display.PushModelTransform(transform);
            foreach (var textDot in dots)
                if (textDot != null)
                    e.Display.DrawDot(textDot.Point,
                        textDot.Text);
            e.Display.PopModelTransform();
        }

        /// <summary>
        /// Draws each text entity as 3D text on its own plane and at its own height. The colour is
        /// fixed to black and the font name comes from the string table, so the entity's own font
        /// and colour are not used.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<TextEntity> texts,
          DrawEventArgs e,
          Transform transform)
        {
            if (texts == null)
                return;
            e.Display.PushModelTransform(transform);
            foreach (var textEntity in texts)
                if (textEntity != null)
                {
                    _ = RhinoDoc.ActiveDoc.Fonts[textEntity.FontIndex];
                    e.Display.Draw3dText(textEntity.Text,
                        Color.Black, textEntity.Plane, textEntity.TextHeight,
                        StringTable.GetString(2430));
                }
            e.Display.PopModelTransform();
        }

        /// <summary>
        /// Hatches are drawn as outlines only. Each hatch is exploded, and only the resulting
        /// curves are drawn, in black at the default thickness. Fill pieces that are not curves are
        /// not drawn.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Hatch> hatches,
          DrawEventArgs e,
          Transform transform)
        {
            if (hatches == null)
                return;
            e.Display.PushModelTransform(transform);
            foreach (var hatch in hatches)
                if (hatch != null)
                    foreach (var geometryBase in hatch.Explode())
                        if (geometryBase is Curve curve)
                            e.Display.DrawCurve(curve,
                                Color.Black);
            e.Display.PopModelTransform();
        }

        /// <summary>
        /// Curve collection with an explicit colour and thickness and no transform.
        /// </summary>
        internal static void DrawCurves(
          IEnumerable<Curve> curves,
          DrawEventArgs e,
          Color color,
          int thickness)
        {
            DrawCurves(curves,
                e, color,
                thickness, Transform.Identity);
        }

        /// <summary>
        /// Single curve with an explicit colour and thickness. It is wrapped in an array.
        /// </summary>
        internal static void DrawCurves(
          Curve curve,
          DrawEventArgs e,
          Color color,
          int thickness)
        {
            DrawCurves(new[]
                {
                    curve
                }, e, color,
                thickness);
        }

        /// <summary>
        /// Despite the name, this overload draws curves, taking both colour and thickness from the
        /// viewport's current display attributes.
        /// </summary>
        internal static void DrawBreps(
          IEnumerable<Curve> curves,
          DrawEventArgs e)
        {
            DrawCurves(curves,
                e,
                e.Display.DisplayPipelineAttributes
                    .CurveColor,
                e.Display.DisplayPipelineAttributes
                    .CurveThickness);
        }

        /// <summary>
        /// Curve collection with an explicit colour. Thickness comes from the viewport's display
        /// attributes.
        /// </summary>
        internal static void DrawCurves(
          IEnumerable<Curve> curves,
          DrawEventArgs e,
          Color color)
        {
            DrawCurves(curves,
                e, color,
                e.Display.DisplayPipelineAttributes
                    .CurveThickness);
        }

        /// <summary>
        /// Single curve drawn in the viewport's own curve colour and thickness.
        /// </summary>
        internal static void DrawCurves(
          Curve curve,
          DrawEventArgs e)
        {
            DrawCurves(new[]
                {
                    curve
                }, e,
                e.Display.DisplayPipelineAttributes.CurveColor,
                e.Display.DisplayPipelineAttributes
                    .CurveThickness);
        }

        /// <summary>
        /// Adds each non-null geometry's bounding box to the event. GetBoundingBox(false) asks for
        /// the fast estimate, which may be larger than the tight box but still encloses the
        /// geometry.
        /// </summary>
        internal static void CalculateBounds(
          IEnumerable<GeometryBase> geometries,
          CalculateBoundingBoxEventArgs e)
        {
            if (geometries == null)
                return;
            foreach (var geometryBase in geometries)
                if (geometryBase != null)
                    e.IncludeBoundingBox(
                        geometryBase.GetBoundingBox(false));
        }

        /// <summary>
        /// Bounds for geometry drawn under per-item transforms. Geometries and transforms are
        /// paired by index, so the transform sequence needs at least as many items as the geometry
        /// sequence. Example: geometries [A, null, B] with transforms [T0, T1, T2] use T0 for A and
        /// T2 for B, while the null slot still takes up T1.
        /// </summary>
        internal static void CalculateBounds(
          IEnumerable<GeometryBase> geometries,
          IEnumerable<Transform> transforms,
          CalculateBoundingBoxEventArgs e)
        {
            if (geometries == null)
                return;
            // Both inputs are materialised once into arrays so they can be indexed together. An
            // input that is already an array is used as is.
            var geometryBaseArray = geometries as GeometryBase[] ??
                                    geometries.ToArray();
            var transformArray = transforms as Transform[] ?? transforms.ToArray();
            for (var index = 0; index < geometryBaseArray.Count(); ++index)
            {
                var geometryBase = geometryBaseArray[index];
                if (geometryBase != null)
                {
                    var transform = transformArray[index];
                    try
                    {
                        // The box is taken in object space and then transformed. Transforming an
                        // axis-aligned box gives the aligned box of its moved corners, which still
                        // encloses the moved geometry.
                        var bbox = geometryBase.GetBoundingBox(false);
                        bbox.Transform(transform);
                        e.IncludeBoundingBox(bbox);
                    }
                    catch (Rhino.Runtime.DocumentCollectedException ex)
                    {
                        // A geometry whose document has been collected reports the exception in a
                        // message box. The loop then goes on with the remaining items instead of
                        // aborting the bounds pass.
                        MessageBox.Show(ex.ToString(),
                            StringTable.GetString(2441),
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        /// <summary>
        /// Single-geometry bounds. A null geometry adds nothing.
        /// </summary>
        internal static void CalculateBounds(
          GeometryBase geometry,
          CalculateBoundingBoxEventArgs e)
        {
            if (geometry == null)
                return;
            e.IncludeBoundingBox(geometry
                .GetBoundingBox(false));
        }

        /// <summary>
        /// Maps the viewport's display attributes to a DrawMode2. The two display-mode name checks
        /// come first, so those modes override the generic shading test. Otherwise shading on gives
        /// ShadedWires, or XrayShaded if x-ray is on for all objects. With shading off, hidden
        /// curves give Hidden, and anything else is Wireframe. Example: an unnamed shaded mode
        /// without x-ray gives ShadedWires, so breps get the shaded material plus wires.
        /// </summary>
        private static DrawMode2
            GetDrawMode(DisplayPipeline pipeline)
        {
            // The comparison uses the mode's English name, so it does not depend on the language
            // of Rhino's interface.
            if (pipeline.DisplayPipelineAttributes.EnglishName ==
                StringTable.GetString(2476))
                return DrawMode2.Plain;
            if (pipeline.DisplayPipelineAttributes.EnglishName ==
                StringTable.GetString(2493))
                return DrawMode2.RenderedWires;
            if (pipeline.DisplayPipelineAttributes.ShadingEnabled)
            {
                if (!pipeline.DisplayPipelineAttributes.XrayAllObjects)
                    return DrawMode2.ShadedWires;
                return DrawMode2.XrayShaded;
            }

            if (!pipeline.DisplayPipelineAttributes.ShowCurves)
                return DrawMode2.Hidden;
            return DrawMode2.Wireframe;
        }

        /// <summary>
        /// Draw modes used by the drawers' switch statements. Hidden has no case in any drawer, so
        /// it means draw nothing.
        /// </summary>
        private enum DrawMode2
        {
            Hidden,
            Plain,
            ShadedWires,
            RenderedWires,
            XrayShaded,
            Wireframe
        }

        /// <summary>
        /// Backing cache for LayerMaterial. It is shared static state, valid only while its diffuse
        /// colour matches the current layer colour.
        /// </summary>
        private static DisplayMaterial CachedLayerMaterial { get; set; }

        /// <summary>
        /// Backing cache for LayerXRayMaterial. It is rebuilt under the same colour-match rule as
        /// LayerMaterial.
        /// </summary>
        private static DisplayMaterial CachedLayerXRayMaterial { get; set; }
    }
}
