// Stand-in for the outside Svg2Xaml library (not served by any registry): reads an SVG document
// into a WPF DrawingImage. It draws the shapes and paths that SVG art is made of (path, rect,
// circle, ellipse, line, polyline, polygon, g, use, nested svg) with their fills, strokes,
// opacities, transforms, clip paths, linear and radial gradients, and CSS class rules. Text and
// images are left out, and so are filters and masks when the options say to ignore effects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace Svg2Xaml
{
    public static class SvgReader
    {
        public static DrawingImage Load(Stream stream, SvgReaderOptions options)
        {
            XDocument document;
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                document = XDocument.Load(reader);
            }

            var image = new DrawingImage(new SvgDocument(document, options).Read());
            image.Freeze();
            return image;
        }
    }

    /// <summary>
    /// One SVG document being turned into a Drawing.
    /// </summary>
    internal class SvgDocument
    {
        private static readonly XNamespace XLink = "http://www.w3.org/1999/xlink";
        private static readonly HashSet<string> NotInherited = new HashSet<string> { "opacity", "clip-path", "display", "mask", "filter" };
        private static readonly Regex TransformPattern = new Regex(@"(\w+)\s*\(([^)]*)\)");
        private static readonly Regex CssRulePattern = new Regex(@"([^{}]+)\{([^}]*)\}");
        private static readonly Regex NumberPattern = new Regex(@"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");

        private readonly XElement _root;
        private readonly SvgReaderOptions _options;
        private readonly Dictionary<string, XElement> _ids = new Dictionary<string, XElement>();
        private readonly List<KeyValuePair<string, string>> _cssRules = new List<KeyValuePair<string, string>>();
        private Size _viewport;

        public SvgDocument(XDocument document, SvgReaderOptions options)
        {
            _root = document.Root;
            _options = options;
            foreach (var element in _root.DescendantsAndSelf())
            {
                var id = (string)element.Attribute("id");
                if (id != null && !_ids.ContainsKey(id))
                {
                    _ids.Add(id, element);
                }

                if (element.Name.LocalName == "style")
                {
                    foreach (Match rule in CssRulePattern.Matches(Regex.Replace(element.Value, @"/\*.*?\*/", string.Empty, RegexOptions.Singleline)))
                    {
                        foreach (var selector in rule.Groups[1].Value.Split(','))
                        {
                            _cssRules.Add(new KeyValuePair<string, string>(selector.Trim(), rule.Groups[2].Value));
                        }
                    }
                }
            }
        }

        public Drawing Read()
        {
            var group = ReadContainer(_root, ComputeStyle(_root, new Dictionary<string, string> { { "fill", "black" } }), true);
            group.Freeze();
            return group;
        }

        #region Elements

        private Drawing ReadElement(XElement element, Dictionary<string, string> inherited)
        {
            var style = ComputeStyle(element, inherited);
            // A hidden element is dropped with all its children, whereas SVG still draws a child
            // that sets visibility back to visible; only display:none hides a whole subtree there.
            if (Property(style, "display") == "none" || Property(style, "visibility") == "hidden")
            {
                return null;
            }

            // With IgnoreEffects set, a filter or mask is dropped and the element is drawn as if
            // it had none, while SVG applies them.
            if (!_options.IgnoreEffects && (Property(style, "filter") ?? Property(style, "mask") ?? "none") != "none")
            {
                throw new NotSupportedException("Filters and masks are not drawn: " + element.Name.LocalName);
            }

            switch (element.Name.LocalName)
            {
                case "g":
                case "a":
                // Every child of a switch is drawn here, whereas SVG draws only the first child
                // whose conditions hold.
                case "switch":
                    return ReadContainer(element, style, false);
                case "svg":
                    return ReadContainer(element, style, true);
                case "use":
                    return ReadUse(element, style);
                default:
                    var geometry = ReadGeometry(element, style);
                    // marker-start, marker-mid and marker-end are not read, so markers are never
                    // drawn on these shapes, unlike SVG.
                    return geometry == null ? null : Decorate(element, style, NewGeometryDrawing(geometry, style));
            }
        }

        /// <summary>
        /// A group, or an svg element with its own viewport (the root, or one nested).
        /// </summary>
        private DrawingGroup ReadContainer(XElement element, Dictionary<string, string> style, bool isViewport)
        {
            var group = new DrawingGroup();
            var viewportTransform = Transform.Identity;
            if (isViewport)
            {
                var outerViewport = _viewport;
                var viewBox = Numbers((string)element.Attribute("viewBox"));
                var width = Length(element, "width", viewBox.Length == 4 ? viewBox[2] : double.NaN);
                var height = Length(element, "height", viewBox.Length == 4 ? viewBox[3] : double.NaN);
                _viewport = new Size(double.IsNaN(width) ? outerViewport.Width : width, double.IsNaN(height) ? outerViewport.Height : height);
                if (!double.IsNaN(width) && !double.IsNaN(height) && width > 0 && height > 0)
                {
                    // The declared size is the picture's size, whatever the content covers.
                    var bounds = new Rect(Length(element, "x", 0), Length(element, "y", 0), width, height);
                    group.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds)));
                    group.ClipGeometry = new RectangleGeometry(bounds);
                    viewportTransform = ViewBoxTransform(viewBox, bounds, (string)element.Attribute("preserveAspectRatio"));
                }

                var content = new DrawingGroup { Transform = viewportTransform };
                AddChildren(content, element, style);
                group.Children.Add(content);
                _viewport = element == _root ? _viewport : outerViewport;
                return element == _root ? group : (DrawingGroup)Decorate(element, style, group);
            }

            AddChildren(group, element, style);
            return (DrawingGroup)Decorate(element, style, group);
        }

        private void AddChildren(DrawingGroup group, XElement element, Dictionary<string, string> style)
        {
            foreach (var child in element.Elements())
            {
                var drawing = ReadElement(child, style);
                if (drawing != null)
                {
                    group.Children.Add(drawing);
                }
            }
        }

        private Drawing ReadUse(XElement element, Dictionary<string, string> style)
        {
            XElement referenced;
            if (!_ids.TryGetValue(Reference((string)element.Attribute(XLink + "href") ?? (string)element.Attribute("href")), out referenced) || referenced.AncestorsAndSelf().Contains(element))
            {
                return null;
            }

            // A symbol is drawn in its own coordinates: its viewBox and preserveAspectRatio and
            // the use element's width and height are not read, where SVG scales the symbol's view
            // box into that size.
            var drawing = referenced.Name.LocalName == "symbol" ? ReadContainer(referenced, ComputeStyle(referenced, style), false) : ReadElement(referenced, style);
            if (drawing == null)
            {
                return null;
            }

            var group = new DrawingGroup { Transform = new TranslateTransform(Length(element, "x", 0), Length(element, "y", 0)) };
            group.Children.Add(drawing);
            return Decorate(element, style, group);
        }

        /// <summary>
        /// Applies the element's transform, opacity and clip path, wrapping it in a group when needed.
        /// </summary>
        private Drawing Decorate(XElement element, Dictionary<string, string> style, Drawing drawing)
        {
            var transform = ParseTransform((string)element.Attribute("transform"));
            var opacity = Number(Property(style, "opacity"), 1);
            var clip = ClipGeometry(Property(style, "clip-path"));
            if (transform.IsIdentity && opacity >= 1 && clip == null)
            {
                return drawing;
            }

            var group = drawing as DrawingGroup;
            if (group == null || group.Transform != null || group.ClipGeometry != null || group.Opacity < 1)
            {
                group = new DrawingGroup();
                group.Children.Add(drawing);
            }

            // The clip path is in the element's own coordinates, so it goes inside the transform.
            if (clip != null)
            {
                var clipped = new DrawingGroup { ClipGeometry = clip };
                clipped.Children.Add(group);
                group = clipped;
            }

            group.Transform = new MatrixTransform(transform);
            group.Opacity = opacity;
            return group;
        }

        private Geometry ClipGeometry(string reference)
        {
            XElement clipPath;
            if (reference == null || !_ids.TryGetValue(Reference(reference), out clipPath))
            {
                return null;
            }

            var clip = new GeometryGroup { FillRule = FillRule.Nonzero };
            foreach (var child in clipPath.Elements())
            {
                // Each clip shape gets only its own properties, so a clip-rule set on the clipPath
                // element or above it is not inherited, as SVG would inherit it.
                var geometry = ReadGeometry(child, ComputeStyle(child, new Dictionary<string, string>()));
                if (geometry != null)
                {
                    geometry.Transform = new MatrixTransform(ParseTransform((string)child.Attribute("transform")));
                    clip.Children.Add(geometry);
                }
            }

            // clipPathUnits is not read, so an objectBoundingBox clip is taken in user units,
            // unlike SVG, which maps it onto the clipped element's bounding box.
            clip.Transform = new MatrixTransform(ParseTransform((string)clipPath.Attribute("transform")));
            return clip;
        }

        private Geometry ReadGeometry(XElement element, Dictionary<string, string> style)
        {
            // clip-rule="evenodd" also switches an ordinary shape's fill to even-odd here, while
            // SVG uses clip-rule only for shapes inside a clipPath.
            var fillRule = Property(style, "fill-rule") == "evenodd" || Property(style, "clip-rule") == "evenodd" ? FillRule.EvenOdd : FillRule.Nonzero;
            switch (element.Name.LocalName)
            {
                case "path":
                    var data = (string)element.Attribute("d");
                    return string.IsNullOrWhiteSpace(data) ? null : SvgPathData.Parse(data, fillRule);
                case "rect":
                    var width = Length(element, "width", 0);
                    var height = Length(element, "height", 0);
                    if (width <= 0 || height <= 0)
                    {
                        return null;
                    }

                    var rx = Length(element, "rx", double.NaN);
                    var ry = Length(element, "ry", double.NaN);
                    rx = double.IsNaN(rx) ? (double.IsNaN(ry) ? 0 : ry) : rx;
                    ry = double.IsNaN(ry) ? rx : ry;
                    return new RectangleGeometry(new Rect(Length(element, "x", 0), Length(element, "y", 0), width, height), Math.Min(rx, width / 2), Math.Min(ry, height / 2));
                case "circle":
                    var radius = Length(element, "r", 0);
                    return radius <= 0 ? null : new EllipseGeometry(new Point(Length(element, "cx", 0), Length(element, "cy", 0)), radius, radius);
                case "ellipse":
                    return new EllipseGeometry(new Point(Length(element, "cx", 0), Length(element, "cy", 0)), Length(element, "rx", 0), Length(element, "ry", 0));
                case "line":
                    return new LineGeometry(new Point(Length(element, "x1", 0), Length(element, "y1", 0)), new Point(Length(element, "x2", 0), Length(element, "y2", 0)));
                case "polyline":
                case "polygon":
                    var numbers = Numbers((string)element.Attribute("points"));
                    if (numbers.Length < 4)
                    {
                        return null;
                    }

                    var figure = new PathFigure { StartPoint = new Point(numbers[0], numbers[1]), IsClosed = element.Name.LocalName == "polygon" };
                    for (var index = 2; index + 1 < numbers.Length; index += 2)
                    {
                        figure.Segments.Add(new LineSegment(new Point(numbers[index], numbers[index + 1]), true));
                    }

                    var polygon = new PathGeometry { FillRule = fillRule };
                    polygon.Figures.Add(figure);
                    return polygon;
                default:
                    // defs, symbol, clipPath, gradients, style, metadata, text, image and the like
                    // draw nothing here.
                    return null;
            }
        }

        private GeometryDrawing NewGeometryDrawing(Geometry geometry, Dictionary<string, string> style)
        {
            var fill = Paint(Property(style, "fill"), Number(Property(style, "fill-opacity"), 1), style);
            Pen pen = null;
            var stroke = Paint(Property(style, "stroke"), Number(Property(style, "stroke-opacity"), 1), style);
            var thickness = LengthValue(Property(style, "stroke-width"), 1);
            if (stroke != null && thickness > 0)
            {
                pen = new Pen(stroke, thickness)
                {
                    StartLineCap = LineCap(Property(style, "stroke-linecap")),
                    EndLineCap = LineCap(Property(style, "stroke-linecap")),
                    LineJoin = Property(style, "stroke-linejoin") == "round" ? PenLineJoin.Round : Property(style, "stroke-linejoin") == "bevel" ? PenLineJoin.Bevel : PenLineJoin.Miter,
                    MiterLimit = Number(Property(style, "stroke-miterlimit"), 4),
                };
                var dashes = Numbers(Property(style, "stroke-dasharray"));
                if (dashes.Length > 0 && dashes.Any(dash => dash > 0))
                {
                    // WPF measures dashes in pen thicknesses.
                    pen.DashStyle = new DashStyle(dashes.Concat(dashes.Length % 2 == 1 ? dashes : new double[0]).Select(dash => dash / thickness), Number(Property(style, "stroke-dashoffset"), 0) / thickness);
                }
            }

            return new GeometryDrawing(fill, pen, geometry);
        }

        private static PenLineCap LineCap(string value)
        {
            return value == "round" ? PenLineCap.Round : value == "square" ? PenLineCap.Square : PenLineCap.Flat;
        }

        #endregion

        #region Paint

        private Brush Paint(string value, double opacity, Dictionary<string, string> style)
        {
            if (value == null || value == "none")
            {
                return null;
            }

            Brush brush;
            if (value.StartsWith("url(", StringComparison.Ordinal))
            {
                XElement gradient;
                var end = value.IndexOf(')');
                if (end < 0)
                {
                    return null;
                }

                brush = _ids.TryGetValue(Reference(value.Substring(4, end - 4)), out gradient) ? Gradient(gradient) : null;
                if (brush == null)
                {
                    // The fallback color after the reference, if any.
                    return Paint(end + 1 < value.Length ? value.Substring(end + 1).Trim() : "none", opacity, style);
                }
            }
            else
            {
                var color = ParseColor(value == "currentColor" ? Property(style, "color") ?? "black" : value);
                if (color == null)
                {
                    return null;
                }

                brush = new SolidColorBrush(color.Value);
            }

            brush.Opacity = opacity;
            return brush;
        }

        private Brush Gradient(XElement element)
        {
            GradientBrush brush;
            var userSpace = GradientAttribute(element, "gradientUnits") == "userSpaceOnUse";
            Func<string, string, double> coordinate = (name, fallback) => Fraction(GradientAttribute(element, name) ?? fallback, userSpace);
            if (element.Name.LocalName == "linearGradient")
            {
                brush = new LinearGradientBrush { StartPoint = new Point(coordinate("x1", "0%"), coordinate("y1", "0%")), EndPoint = new Point(coordinate("x2", "100%"), coordinate("y2", "0%")) };
            }
            else if (element.Name.LocalName == "radialGradient")
            {
                var center = new Point(coordinate("cx", "50%"), coordinate("cy", "50%"));
                var radius = coordinate("r", "50%");
                brush = new RadialGradientBrush
                {
                    Center = center,
                    GradientOrigin = new Point(coordinate("fx", GradientAttribute(element, "cx") ?? "50%"), coordinate("fy", GradientAttribute(element, "cy") ?? "50%")),
                    RadiusX = radius,
                    RadiusY = radius,
                };
            }
            else
            {
                return null;
            }

            brush.MappingMode = userSpace ? BrushMappingMode.Absolute : BrushMappingMode.RelativeToBoundingBox;
            var spread = GradientAttribute(element, "spreadMethod");
            brush.SpreadMethod = spread == "reflect" ? GradientSpreadMethod.Reflect : spread == "repeat" ? GradientSpreadMethod.Repeat : GradientSpreadMethod.Pad;
            var transform = new MatrixTransform(ParseTransform(GradientAttribute(element, "gradientTransform")));
            if (userSpace)
            {
                brush.Transform = transform;
            }
            else
            {
                brush.RelativeTransform = transform;
            }

            // Stops come from the gradient itself, or else from the one it refers to.
            for (var source = element; source != null; source = Referenced(source))
            {
                var stops = source.Elements().Where(child => child.Name.LocalName == "stop").ToList();
                if (stops.Count == 0)
                {
                    continue;
                }

                var offset = 0.0;
                foreach (var stop in stops)
                {
                    var stopStyle = ComputeStyle(stop, new Dictionary<string, string>());
                    var color = ParseColor(Property(stopStyle, "stop-color") ?? "black") ?? Colors.Black;
                    color.A = (byte)Math.Round(color.A * Math.Max(0, Math.Min(1, Number(Property(stopStyle, "stop-opacity"), 1))));
                    // Offsets never go back.
                    offset = Math.Max(offset, Math.Max(0, Math.Min(1, Fraction((string)stop.Attribute("offset") ?? "0", false))));
                    brush.GradientStops.Add(new GradientStop(color, offset));
                }

                break;
            }

            return brush;
        }

        private string GradientAttribute(XElement element, string name)
        {
            for (var source = element; source != null; source = Referenced(source))
            {
                var value = (string)source.Attribute(name);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        private XElement Referenced(XElement element)
        {
            XElement referenced;
            var reference = (string)element.Attribute(XLink + "href") ?? (string)element.Attribute("href");
            return reference != null && _ids.TryGetValue(Reference(reference), out referenced) && referenced != element ? referenced : null;
        }

        private static Color? ParseColor(string value)
        {
            value = value.Trim();
            if (value.StartsWith("#", StringComparison.Ordinal) && value.Length == 4)
            {
                value = new string(new[] { '#', value[1], value[1], value[2], value[2], value[3], value[3] });
            }

            if (value.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
            {
                var parts = value.Substring(value.IndexOf('(') + 1).TrimEnd(')').Split(',');
                Func<int, byte> channel = index => (byte)Math.Max(0, Math.Min(255, Math.Round(parts[index].Trim().EndsWith("%") ? Number(parts[index].Trim().TrimEnd('%'), 0) * 2.55 : Number(parts[index], 0))));
                return parts.Length < 3 ? (Color?)null : Color.FromArgb(parts.Length > 3 ? (byte)Math.Round(255 * Number(parts[3], 1)) : (byte)255, channel(0), channel(1), channel(2));
            }

            try
            {
                return (Color)ColorConverter.ConvertFromString(value);
            }
            catch (Exception exception) when (exception is FormatException || exception is NotSupportedException)
            {
                return null;
            }
        }

        #endregion

        #region Styles and values

        /// <summary>
        /// The element's properties: those inherited, then its attributes, CSS rules and style
        /// attribute, each overriding the one before.
        /// </summary>
        private Dictionary<string, string> ComputeStyle(XElement element, Dictionary<string, string> inherited)
        {
            var style = inherited.Where(pair => !NotInherited.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var attribute in element.Attributes())
            {
                if (attribute.Name.Namespace == XNamespace.None && attribute.Value.Trim() != "inherit")
                {
                    style[attribute.Name.LocalName] = attribute.Value.Trim();
                }
            }

            var classes = ((string)element.Attribute("class") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var rule in _cssRules)
            {
                // Selectors match only by a bare element name, *, #id or a single .class, so
                // compound and descendant selectors never match; matching rules apply in document
                // order with no specificity, unlike CSS, where a more specific selector wins.
                if (rule.Key == element.Name.LocalName || rule.Key == "*" || rule.Key == "#" + (string)element.Attribute("id") || (rule.Key.StartsWith(".") && classes.Contains(rule.Key.Substring(1))))
                {
                    AddDeclarations(style, rule.Value);
                }
            }

            AddDeclarations(style, (string)element.Attribute("style"));
            return style;
        }

        private static void AddDeclarations(Dictionary<string, string> style, string declarations)
        {
            foreach (var declaration in (declarations ?? string.Empty).Split(';'))
            {
                var colon = declaration.IndexOf(':');
                if (colon > 0 && declaration.Substring(colon + 1).Trim() != "inherit")
                {
                    // !important is removed and gives the declaration no priority, whereas in CSS
                    // it would beat later and more specific declarations.
                    style[declaration.Substring(0, colon).Trim()] = declaration.Substring(colon + 1).Replace("!important", string.Empty).Trim();
                }
            }
        }

        private static string Property(Dictionary<string, string> style, string name)
        {
            string value;
            return style.TryGetValue(name, out value) ? value : null;
        }

        private static Matrix ParseTransform(string value)
        {
            var result = Matrix.Identity;
            foreach (Match match in TransformPattern.Matches(value ?? string.Empty))
            {
                var a = Numbers(match.Groups[2].Value);
                var matrix = Matrix.Identity;
                switch (match.Groups[1].Value)
                {
                    case "matrix":
                        if (a.Length == 6)
                        {
                            matrix = new Matrix(a[0], a[1], a[2], a[3], a[4], a[5]);
                        }

                        break;
                    case "translate":
                        matrix.Translate(a.ElementAtOrDefault(0), a.ElementAtOrDefault(1));
                        break;
                    case "scale":
                        matrix.Scale(a.ElementAtOrDefault(0), a.Length > 1 ? a[1] : a.ElementAtOrDefault(0));
                        break;
                    case "rotate":
                        matrix.RotateAt(a.ElementAtOrDefault(0), a.ElementAtOrDefault(1), a.ElementAtOrDefault(2));
                        break;
                    case "skewX":
                        matrix.Skew(a.ElementAtOrDefault(0), 0);
                        break;
                    case "skewY":
                        matrix.Skew(0, a.ElementAtOrDefault(0));
                        break;
                }

                // The rightmost transform of a list applies first.
                result = matrix * result;
            }

            return result;
        }

        /// <summary>
        /// Maps the view box onto the viewport as preserveAspectRatio asks (by default centred and
        /// scaled to fit).
        /// </summary>
        private static Transform ViewBoxTransform(double[] viewBox, Rect viewport, string preserveAspectRatio)
        {
            if (viewBox.Length != 4 || viewBox[2] <= 0 || viewBox[3] <= 0)
            {
                return new TranslateTransform(viewport.X, viewport.Y);
            }

            var scaleX = viewport.Width / viewBox[2];
            var scaleY = viewport.Height / viewBox[3];
            var align = (preserveAspectRatio ?? "xMidYMid").Trim();
            if (!align.StartsWith("none", StringComparison.Ordinal))
            {
                scaleX = scaleY = align.EndsWith("slice", StringComparison.Ordinal) ? Math.Max(scaleX, scaleY) : Math.Min(scaleX, scaleY);
            }

            var x = viewport.X - viewBox[0] * scaleX + AlignOffset(align, "xMid", "xMax", viewport.Width - viewBox[2] * scaleX);
            var y = viewport.Y - viewBox[1] * scaleY + AlignOffset(align, "YMid", "YMax", viewport.Height - viewBox[3] * scaleY);
            return new MatrixTransform(scaleX, 0, 0, scaleY, x, y);
        }

        private static double AlignOffset(string align, string middle, string end, double room)
        {
            return align.Contains(middle) ? room / 2 : align.Contains(end) ? room : 0;
        }

        private static string Reference(string value)
        {
            value = (value ?? string.Empty).Trim().Trim('"', '\'');
            var hash = value.IndexOf('#');
            return hash < 0 ? value : value.Substring(hash + 1).TrimEnd(')').Trim('"', '\'');
        }

        private double Length(XElement element, string name, double fallback)
        {
            return LengthValue((string)element.Attribute(name), fallback);
        }

        /// <summary>
        /// A length in user units (pixels): "12", "12px", "9pt", "1in", "2.5cm", "10mm", "1pc" or a
        /// percentage of the viewport's width.
        /// </summary>
        private double LengthValue(string value, double fallback)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return fallback;
            }

            value = value.Trim();
            var number = Number(value, double.NaN);
            if (double.IsNaN(number))
            {
                return fallback;
            }

            if (value.EndsWith("%", StringComparison.Ordinal))
            {
                // Every percentage is taken of the viewport width, where SVG measures vertical
                // lengths such as y and height against the viewport height, and lengths such as r
                // and stroke-width against a value drawn from both sides.
                return _viewport.Width > 0 ? number / 100 * _viewport.Width : fallback;
            }

            var units = new Dictionary<string, double> { { "pt", 96.0 / 72 }, { "pc", 16 }, { "in", 96 }, { "cm", 96 / 2.54 }, { "mm", 96 / 25.4 } };
            foreach (var unit in units)
            {
                if (value.EndsWith(unit.Key, StringComparison.Ordinal))
                {
                    return number * unit.Value;
                }
            }

            // Units not in the table, such as em and ex, fall through as plain numbers, so "2em"
            // gives 2, whereas SVG sizes them from the font.
            return number;
        }

        /// <summary>
        /// A gradient coordinate: a fraction of the bounding box ("50%" or 0.5), or a length in
        /// user space.
        /// </summary>
        private double Fraction(string value, bool userSpace)
        {
            if (userSpace)
            {
                return LengthValue(value, 0);
            }

            var number = Number(value, 0);
            return value.Trim().EndsWith("%", StringComparison.Ordinal) ? number / 100 : number;
        }

        private static double Number(string value, double fallback)
        {
            var match = NumberPattern.Match(value ?? string.Empty);
            return match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : fallback;
        }

        private static double[] Numbers(string value)
        {
            return NumberPattern.Matches(value ?? string.Empty).Cast<Match>().Select(match => double.Parse(match.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        #endregion
    }
}
