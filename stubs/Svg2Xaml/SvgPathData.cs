// Stand-in for the outside Svg2Xaml library (not served by any registry): reads SVG path data
// ("M10,10 L20,5 a5,5 0 0 1 5,5 z") into a WPF PathGeometry.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Svg2Xaml
{
    internal class SvgPathData
    {
        private readonly string _data;
        private int _position;

        private SvgPathData(string data)
        {
            _data = data ?? string.Empty;
        }

        public static PathGeometry Parse(string data, FillRule fillRule)
        {
            var geometry = new PathGeometry { FillRule = fillRule };
            new SvgPathData(data).Read(geometry);
            return geometry;
        }

        private void Read(PathGeometry geometry)
        {
            PathFigure figure = null;
            var command = ' ';
            var previous = ' ';
            var current = new Point();
            var start = new Point();
            var control = new Point();
            while (SkipSeparators())
            {
                if (char.IsLetter(_data[_position]))
                {
                    command = _data[_position++];
                }
                else if (command == ' ')
                {
                    throw new FormatException("Path data must start with a command: " + _data);
                }

                var relative = char.IsLower(command);
                var upper = char.ToUpperInvariant(command);
                if (upper == 'Z')
                {
                    if (figure != null)
                    {
                        figure.IsClosed = true;
                    }

                    figure = null;
                    current = start;
                    previous = upper;
                    continue;
                }

                // A path that does not begin with a moveto, such as "L10,10", gets a figure
                // starting at (0,0) here, whereas SVG treats path data that does not begin with a
                // moveto as an error.
                if (upper != 'M' && figure == null)
                {
                    // Drawing on after a close starts a new figure where the last one started.
                    figure = NewFigure(geometry, current);
                }

                switch (upper)
                {
                    case 'M':
                        current = start = ReadPoint(relative, current);
                        figure = NewFigure(geometry, current);
                        // Further coordinate pairs are line-tos.
                        command = relative ? 'l' : 'L';
                        break;
                    case 'L':
                        current = ReadPoint(relative, current);
                        figure.Segments.Add(new LineSegment(current, true));
                        break;
                    case 'H':
                        current = new Point(ReadNumber() + (relative ? current.X : 0), current.Y);
                        figure.Segments.Add(new LineSegment(current, true));
                        break;
                    case 'V':
                        current = new Point(current.X, ReadNumber() + (relative ? current.Y : 0));
                        figure.Segments.Add(new LineSegment(current, true));
                        break;
                    case 'C':
                    case 'S':
                        var first = upper == 'C' ? ReadPoint(relative, current) : (previous == 'C' || previous == 'S' ? Reflect(control, current) : current);
                        control = ReadPoint(relative, current);
                        current = ReadPoint(relative, current);
                        figure.Segments.Add(new BezierSegment(first, control, current, true));
                        break;
                    case 'Q':
                    case 'T':
                        control = upper == 'Q' ? ReadPoint(relative, current) : (previous == 'Q' || previous == 'T' ? Reflect(control, current) : current);
                        current = ReadPoint(relative, current);
                        figure.Segments.Add(new QuadraticBezierSegment(control, current, true));
                        break;
                    case 'A':
                        var size = new Size(Math.Abs(ReadNumber()), Math.Abs(ReadNumber()));
                        var rotation = ReadNumber();
                        var isLargeArc = ReadFlag();
                        var sweep = ReadFlag() ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                        current = ReadPoint(relative, current);
                        figure.Segments.Add(new ArcSegment(current, size, rotation, isLargeArc, sweep, true));
                        break;
                    default:
                        // An unknown command, like a bad number or flag, throws and the whole path
                        // is lost, whereas SVG renderers draw the path up to the segment before
                        // the error.
                        throw new FormatException("Unknown path command '" + command + "' in: " + _data);
                }

                previous = upper;
            }
        }

        private static PathFigure NewFigure(PathGeometry geometry, Point start)
        {
            var figure = new PathFigure { StartPoint = start, IsFilled = true };
            geometry.Figures.Add(figure);
            return figure;
        }

        private static Point Reflect(Point control, Point current)
        {
            return new Point(2 * current.X - control.X, 2 * current.Y - control.Y);
        }

        private Point ReadPoint(bool relative, Point current)
        {
            var x = ReadNumber();
            var y = ReadNumber();
            return relative ? new Point(current.X + x, current.Y + y) : new Point(x, y);
        }

        /// <summary>
        /// Skips white space and commas; false at the end of the data.
        /// </summary>
        private bool SkipSeparators()
        {
            while (_position < _data.Length && (char.IsWhiteSpace(_data[_position]) || _data[_position] == ','))
            {
                _position++;
            }

            return _position < _data.Length;
        }

        /// <summary>
        /// An arc flag: a single 0 or 1, which may stand right before the next number.
        /// </summary>
        private bool ReadFlag()
        {
            SkipSeparators();
            if (_position >= _data.Length || (_data[_position] != '0' && _data[_position] != '1'))
            {
                throw new FormatException("Arc flag expected in: " + _data);
            }

            return _data[_position++] == '1';
        }

        /// <summary>
        /// A number as SVG writes it: "-1.5e3", and ".5.5" is two numbers.
        /// </summary>
        private double ReadNumber()
        {
            SkipSeparators();
            var begin = _position;
            if (_position < _data.Length && (_data[_position] == '-' || _data[_position] == '+'))
            {
                _position++;
            }

            SkipDigits();
            if (_position < _data.Length && _data[_position] == '.')
            {
                _position++;
                SkipDigits();
            }

            if (_position < _data.Length && (_data[_position] == 'e' || _data[_position] == 'E'))
            {
                _position++;
                if (_position < _data.Length && (_data[_position] == '-' || _data[_position] == '+'))
                {
                    _position++;
                }

                SkipDigits();
            }

            double value;
            if (!double.TryParse(_data.Substring(begin, _position - begin), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("Number expected at " + begin + " in: " + _data);
            }

            return value;
        }

        private void SkipDigits()
        {
            while (_position < _data.Length && char.IsDigit(_data[_position]))
            {
                _position++;
            }
        }
    }
}
