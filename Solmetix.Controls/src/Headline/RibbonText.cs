/*
 * Builds the side walls of extruded 3D headline text. A cached outline, the projection geometry,
 * is fitted over the text geometry's bounds. Each of its figures becomes a closed ring of points,
 * mirrored about the text origin. Each ring is swept back along a depth vector, set by the depth
 * rotation angle, into a triangle strip with front-to-back texture coordinates. The cache is
 * filled on the first read of ProjectionGeometry and cleared when the text geometry or the face
 * outline thickness changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Solmetix.Common.Utilities;

namespace Solmetix.Controls.Headline {
    public class RibbonText : Base3DText {

        /// <summary>
        /// Null means the projection is rebuilt on the next read; the change handlers invalidate it
        /// by assigning null through ProjectionGeometry.
        /// </summary>
        private PathGeometry _projectionGeometry;
        public RibbonText(SolidText owner, PathGeometry textGeometry)
            : base(owner, textGeometry) {
        }

        public PathGeometry ProjectionGeometry {
            get {
                // The getter stays null while no Text3dParameters are set, so callers can receive
                // null.
                if ((_projectionGeometry == null) && (Text3dParametersData != null)) {
                    // With no face outline the plain text shape is used; otherwise the owner's
                    // outer outline is used if it has thickness, else the inner outline.
                    if (Text3dParametersData.FaceOutlineThickness == 0) {
                        _projectionGeometry = TextGeometry.Clone();
                    } else if (Text3dParametersData.OuterOutline.Thickness > 0) {
                        _projectionGeometry = Owner.OuterOutlineGeometry;
                    } else {
                        _projectionGeometry = Owner.InnerOutlineGeometry;
                    }

                    var transformGroup = new TransformGroup();

                    // The chosen outline is scaled and shifted so its bounds land on the text
                    // geometry's bounds. Example: text bounds Left 2, Width 100 and outline bounds
                    // Left 0, Width 110 give scale_x ≈ 0.909 and translate X = 2 − 0 × 0.909 = 2,
                    // so the outline starts at 2 and spans about 100.
                    double scale_x = TextGeometry.Bounds.Width / _projectionGeometry.Bounds.Width;
                    double scale_y = TextGeometry.Bounds.Height / _projectionGeometry.Bounds.Height;
                    // Each scale is reduced by 0.001, so the fitted outline ends marginally inside
                    // the text bounds rather than exactly on them.
                    transformGroup.Children.Add(new ScaleTransform(scale_x - 0.001, scale_y - 0.001));

                    var newTranslateX = TextGeometry.Bounds.Left - (_projectionGeometry.Bounds.Left * scale_x);

                    var newTranslateY = TextGeometry.Bounds.Top - (_projectionGeometry.Bounds.Top * scale_y);
                    // The scale is added before the translation, so the group scales first and
                    // then moves the scaled outline into place.
                    transformGroup.Children.Add(new TranslateTransform(newTranslateX, newTranslateY));

                    _projectionGeometry = GeometryHelpers.Transform(_projectionGeometry, transformGroup);
                }

                return _projectionGeometry;
            }
            set { _projectionGeometry = value; }
        }

        protected override void SetupMaterials() {
            var content_gmod = Content as GeometryModel3D;

            // Using the same material on front and back keeps the walls visible from either side.
            content_gmod.Material = Text3dParametersData.DepthMaterial;
            content_gmod.BackMaterial = Text3dParametersData.DepthMaterial;
        }

        protected override void Triangulate(Point3DCollection vertices, Vector3DCollection normals, Int32Collection indices, PointCollection textures) {
            // All four buffers are rebuilt from scratch on each call, and each figure appends to
            // them in turn.
            vertices.Clear(); normals.Clear(); indices.Clear(); textures.Clear();
            var pg = ProjectionGeometry;

            foreach (PathFigure fig in pg.Figures) {
                // List is scratch storage that is reused for every figure.
                List.Clear();

                List.Add(fig.StartPoint);

                foreach (var seg in fig.Segments) {
                    // Only LineSegment and PolyLineSegment contribute points; other segment types
                    // add nothing.
                    AddPathSegmentPoints(seg, List);
                }

                if (List.Count > 0) {
                    // A closed figure that repeats its start point as its end would produce a
                    // zero-length wall quad, so the duplicate is dropped.
                    if (List[0] == List[List.Count - 1]) {
                        List.RemoveAt(List.Count - 1);
                    }

                    for (int i = 0; i < List.Count; i++) {
                        // Mirror the Y coordinate around the text origin to flip it right side up.
                        Point p = List[i];
                        // Example: with TextOrigin.Y 5, a point at Y 2 moves to Y 8.
                        p.Y = 2 * Text3dParametersData.TextOrigin.Y - p.Y;
                        List[i] = p;
                    }

                    ProcessFigure(Text3dParametersData, List, vertices, indices, textures);
                }
            }
        }

        private void ProcessFigure(Text3dParameters text3dParameters, CircularList<Point> list, Point3DCollection vertices,
                                   Int32Collection indices, PointCollection textures) {

            // This figure's indices are offset by the vertices already present, so several figures
            // share one set of buffers.
            int vert_index_offset = vertices.Count;

            // The back face is shifted by (cos, sin) of TextDepthRotation times TextDepth.
            // Example: rotation 90 and depth 2 give depthWidth 0 and depthHeight 2.
            var depthHeight = CalculateUnitHeight(text3dParameters.TextDepthRotation) * text3dParameters.TextDepth;
            var depthWidth = CalculateUnitWidth(text3dParameters.TextDepthRotation) * text3dParameters.TextDepth;

            // The inclusive bound adds one more pair at index Count, which the CircularList must
            // map back to the first point, so the last quad joins the ring shut. A ring of n
            // points gives 2(n+1) vertices.
            for (int i = 0; i <= list.Count; i++) {
                Point p = list[i];

                // Front vertex.
                vertices.Add(new Point3D(p.X, p.Y, text3dParameters.TextOrigin.Z));
                // Back vertex.
                vertices.Add(new Point3D(p.X + depthWidth, p.Y + depthHeight, text3dParameters.TextOrigin.Z - text3dParameters.TextDepth));

                // u runs from 0 to 1 around the ring, and v is 0 at the front and 1 at the back.
                // With n = 4 the u values are 0, 0.25, 0.5, 0.75 and 1.
                textures.Add(new Point((double)i / list.Count, 0));
                textures.Add(new Point((double)i / list.Count, 1));

                // Each point with a successor emits two triangles covering the quad of front i,
                // front i+1, back i and back i+1; even indices are front vertices and odd ones are
                // back vertices.
                if (i < list.Count) {
                    // The next 2 vertices, indexwise.
                    indices.Add(vert_index_offset + i * 2 + 0);
                    indices.Add(vert_index_offset + i * 2 + 2);
                    indices.Add(vert_index_offset + i * 2 + 1);

                    // The next 2 vertices, indexwise.
                    indices.Add(vert_index_offset + i * 2 + 1);
                    indices.Add(vert_index_offset + i * 2 + 2);
                    indices.Add(vert_index_offset + i * 2 + 3);
                }
            }
        }

        internal static double CalculateUnitHeight(double angleInDegrees) {
            // Exact results at the four right angles avoid floating-point residue, such as
            // Math.Sin(π) returning about 1.2e-16 instead of 0.
            var normalizedAngle = GeometryHelpers.SClampAngle(angleInDegrees);
            if (normalizedAngle == 180 || normalizedAngle == 0) {
                return 0;
            }
            if (normalizedAngle == 90) {
                return 1;
            }
            if (normalizedAngle == 270) {
                return -1;
            }

            var angleInRadians = GeometryHelpers.ConvertDegreesToRadians(normalizedAngle);
            return Math.Sin(angleInRadians);
        }

        internal static double CalculateUnitWidth(double angleInDegrees) {
            // This mirrors CalculateUnitHeight, using cosine instead of sine.
            var normalizedAngle = GeometryHelpers.SClampAngle(angleInDegrees);
            if (normalizedAngle == 90 || normalizedAngle == 270) {
                return 0;
            }
            if (normalizedAngle == 0) {
                return 1;
            }
            if (normalizedAngle == 180) {
                return -1;
            }

            var angleInRadians = GeometryHelpers.ConvertDegreesToRadians(normalizedAngle);
            return Math.Cos(angleInRadians);
        }

        internal static void AddPathSegmentPoints(PathSegment pathSegment, CircularList<Point> pointList) {
            // Each helper does nothing when its as-cast yields null, so a segment contributes
            // through at most one of them.
            AddLineSegmentPoint(pathSegment as LineSegment, pointList);
            AddPolyLineSegmentPoints(pathSegment as PolyLineSegment, pointList);
        }

        internal static void AddPolyLineSegmentPoints(PolyLineSegment polyLineSegment, CircularList<Point> pointList) {
            if (polyLineSegment != null) {
                for(int i = 0; i < polyLineSegment.Points.Count; i++){
                    pointList.Add(polyLineSegment.Points[i]);
                }
            }
        }

        internal static void AddLineSegmentPoint(LineSegment lineSegment, CircularList<Point> pointList) {
            if (lineSegment != null) {
                pointList.Add(lineSegment.Point);
            }
        }

        protected override void OnText3dParametersChanged(DependencyPropertyChangedEventArgs e) {
            // Invalidation runs before the base handler.
            InvalidateProjection(e.OldValue as Text3dParameters, e.NewValue as Text3dParameters);

            base.OnText3dParametersChanged(e);
        }

        protected override void OnTextGeometryChanged(DependencyPropertyChangedEventArgs e) {
            // Any change to the text geometry drops the cached projection, so the next read refits
            // it.
            ProjectionGeometry = null;
        }

        private void InvalidateProjection(Text3dParameters oldValue, Text3dParameters newValue) {
            if ((oldValue == null) || (newValue == null)) {
                return;
            }

            // Only a change in FaceOutlineThickness clears the cache; if the old or new parameters
            // are null, nothing is cleared.
            if (oldValue.FaceOutlineThickness != newValue.FaceOutlineThickness) {
                ProjectionGeometry = null;
            }
        }
    }
}
