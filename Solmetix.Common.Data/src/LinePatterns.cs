/*
 * Defines a fixed set of named line patterns as static singletons. Each one combines a WPF
 * DashStyle with cap settings for the dashes and for the two ends of the line, plus a constant
 * Guid. Each property returns the same instance on every call. LinePattern's properties are
 * settable, so changing a returned pattern changes it for every caller. DashRound and DashSquare
 * share one private custom DashStyle. The other dashed patterns use the stock DashStyles values.
 */
#region --------------------------- Using Directives ---------------------------

using System;
using System.Windows.Media;
using System.Xml.Serialization;

#endregion

namespace Solmetix.Common.Data
{
    #region LineStyles

    public static class LinePatterns
    {
        //Custom Dash
        private static readonly DashStyle _customDash = new DashStyle(new double[] { 2, 2 }, .2);

        //DashDotDotRound
        private static readonly LinePattern _dashDotDotRound = new LinePattern()
        {
            Id = Guid.Parse("3B32D4F5-3322-4930-B8E8-6A7646559243"),
            DashStyle = DashStyles.DashDotDot,
            DashCap = PenLineCap.Round,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        /// <summary>
        /// The round and square variants differ only in DashCap, which shapes the ends of each
        /// dash. StartCap and EndCap shape only the two ends of the whole line.
        /// </summary>
        public static LinePattern DashDotDotRound { get { return _dashDotDotRound; } }

        //DashDotDotSquare
        private static readonly LinePattern _dashDotDotSquare = new LinePattern()
        {
            Id = Guid.Parse("563927E1-4E3A-4CC6-A8BF-65548482904D"),
            DashStyle = DashStyles.DashDotDot,
            DashCap = PenLineCap.Square,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DashDotDotSquare { get { return _dashDotDotSquare; } }

        //DashDotRound
        private static readonly LinePattern _dashDotRound = new LinePattern()
        {
            Id = Guid.Parse("A63181B9-E252-4C8B-9999-164A604604AC"),
            DashStyle = DashStyles.DashDot,
            DashCap = PenLineCap.Round,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DashDotRound { get { return _dashDotRound; } }

        //DashDotSquare
        private static readonly LinePattern _dashDotSquare = new LinePattern()
        {
            Id = Guid.Parse("7EA8A76A-A83D-40A5-B723-FC36ACD184D0"),
            DashStyle = DashStyles.DashDot,
            DashCap = PenLineCap.Square,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DashDotSquare { get { return _dashDotSquare; } }

        //DashRound
        private static readonly LinePattern _dashRound = new LinePattern()
        {
            Id = Guid.Parse("685CBD5B-F2AD-4972-8E62-DC3CDEC56073"),
            DashStyle = _customDash,
            DashCap = PenLineCap.Round,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DashRound { get { return _dashRound; } }

        //DashSquare
        private static readonly LinePattern _dashSquare = new LinePattern()
        {
            Id = Guid.Parse("24BB4234-EB62-40D6-99A9-6E045D2BA181"),
            DashStyle = _customDash,
            DashCap = PenLineCap.Square,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DashSquare { get { return _dashSquare; } }

        //DotRound
        private static readonly LinePattern _dotRound = new LinePattern()
        {
            Id = Guid.Parse("B2460F10-D0B7-4C1E-870F-94900B75A036"),
            DashStyle = DashStyles.Dot,
            DashCap = PenLineCap.Round,
            StartCap = PenLineCap.Round,
            EndCap = PenLineCap.Round,
        };

        /// <summary>
        /// Dot pattern whose dashes and line ends are all round. The other dashed patterns keep
        /// square line ends even when their dashes are round.
        /// </summary>
        public static LinePattern DotRound { get { return _dotRound; } }

        //DotSquare
        private static readonly LinePattern _dotSquare = new LinePattern()
        {
            Id = Guid.Parse("81F170F3-F104-4A81-AB9B-1A01AE317AAF"),
            DashStyle = DashStyles.Dot,
            DashCap = PenLineCap.Square,
            StartCap = PenLineCap.Square,
            EndCap = PenLineCap.Square,
        };

        public static LinePattern DotSquare { get { return _dotSquare; } }

        //Solid
        private static readonly LinePattern _solid = new LinePattern()
        {
            Id = Guid.Parse("7B92A672-5DAD-4068-AE12-1E95E2ACFD55")
        };

        /// <summary>
        /// Sets only an Id and no DashStyle or caps, so every other property keeps the default that
        /// LinePattern gives it.
        /// </summary>
        public static LinePattern Solid { get { return _solid; } }
    }

    #endregion LineStyles
}
