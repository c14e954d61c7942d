using System;
using System.Collections.Generic;
using System.Linq;
using Solmetix.Common.Utilities;
using Solmetix.Controls;

namespace PrintShop
{
    /// <summary>
    /// The printed pages of a print job, from the project's shape and what the print, output size,
    /// double-sided printing, print alignment and mail merge screens collect (it names no WPF
    /// type). Distances are in 96ths of an inch. An item is a copy of one of the project's sheets
    /// (each run of LayoutSides.Length pages; each page on the side, FoldSide, that the paper
    /// layout gives it) for a contact; the items fill the paper's cells (one for plain paper) from
    /// the starting cell, a new sheet of paper when they are full. Each side of a sheet of paper is
    /// a printed page, and a placement on it puts a page point p at (X + ScaleX p.x, Y + ScaleY p.y).
    /// </summary>
    public class PrintSequence
    {
        public PrintSequence()
        {
            LayoutSides = new[] { FoldSide.Front };
            Rows = 1;
            Cols = 1;
            NumberOfItems = 1;
            PrintFront = true;
            PrintBack = true;
            ScaleX = 1;
            ScaleY = 1;
            OutputOrdered = true;
        }

        public int PageCount { get; set; }
        public int[] LayoutSides { get; set; }
        public double PaperWidth { get; set; }
        public double PaperHeight { get; set; }

        // The paper's cells (labels, cards): their size, the indents and the gutters between them.
        public int Rows { get; set; }
        public int Cols { get; set; }
        public double CellWidth { get; set; }
        public double CellHeight { get; set; }
        public double LeftIndent { get; set; }
        public double TopIndent { get; set; }
        public double ColGutter { get; set; }
        public double RowGutter { get; set; }

        /// <summary>
        /// The page range, from 1; 0 leaves that end open.
        /// </summary>
        public int FirstPage { get; set; }
        public int LastPage { get; set; }

        /// <summary>
        /// The items of each of the project's sheets, and the cell that the first one goes in.
        /// </summary>
        public int NumberOfItems { get; set; }
        public int StartingCell { get; set; }

        /// <summary>
        /// The sides printed (outside, inside), and whether both go on one sheet: by the printer
        /// when it duplexes, else in two passes, the second side after the printed sheets are put
        /// back, in the order and with the flips that the double-sided printing wizard found.
        /// </summary>
        public bool PrintFront { get; set; }
        public bool PrintBack { get; set; }
        public bool DoubleSided { get; set; }
        public bool PrinterDuplexes { get; set; }
        public bool OutputOrdered { get; set; }
        public bool FlippedHorizontally { get; set; }
        public bool FlippedVertically { get; set; }

        /// <summary>
        /// The output size's scales (1 for 100%): on plain paper a bigger page goes on as many
        /// sheets across and down as it needs, each showing its part.
        /// </summary>
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        /// <summary>
        /// Every placement is moved by the printer's alignment correction (see Align).
        /// </summary>
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        /// <summary>
        /// The mail merge's contacts (none without a merge): one a sheet of paper, each contact's
        /// copies a job of its own; or one an item, in turn, and, looping, again from the first until
        /// the last sheet of paper is full.
        /// </summary>
        public int Contacts { get; set; }
        public bool OneContactPerItem { get; set; }
        public bool LoopContacts { get; set; }

        public bool TwoSided
        {
            get { return DoubleSided && PrintFront && PrintBack; }
        }

        /// <summary>
        /// The print alignment test page draws line A across the middle of the paper and line B
        /// down it, so each line's printed distances to the paper's two edges differ by twice the
        /// printer's shift: the placements are moved back by it. A line not measured moves nothing.
        /// </summary>
        public void Align(UnitConversion.Unit unit, double? leftOfLineB, double? rightOfLineB, double? topOfLineA, double? bottomOfLineA)
        {
            OffsetX = leftOfLineB.HasValue && rightOfLineB.HasValue ? UnitConversion._96thsFromUnit(unit, rightOfLineB.Value - leftOfLineB.Value) / 2 : 0;
            OffsetY = topOfLineA.HasValue && bottomOfLineA.HasValue ? UnitConversion._96thsFromUnit(unit, bottomOfLineA.Value - topOfLineA.Value) / 2 : 0;
        }

        public List<PrintJob> Jobs()
        {
            int cells = Math.Max(1, Rows) * Math.Max(1, Cols);
            int cell = Math.Max(0, StartingCell) % cells;
            List<int> sheets = Enumerable.Range(0, (PageCount + LayoutSides.Length - 1) / LayoutSides.Length)
                .Where(sheet => Pages(sheet, FoldSide.Front).Count + Pages(sheet, FoldSide.Back).Count > 0).ToList();
            var jobs = new List<PrintJob>();
            if (Contacts > 0 && !OneContactPerItem)
            {
                // The starting cell is on the job's first sheet of paper only.
                for (int contact = 0; contact < Contacts; contact++, cell = 0)
                {
                    jobs.Add(Job(contact, cell, sheets.SelectMany(sheet => Enumerable.Repeat(new[] { sheet, contact }, Math.Max(1, NumberOfItems))).ToList()));
                }
                return jobs;
            }

            var items = new List<int[]>();
            foreach (int sheet in sheets)
            {
                int count = Contacts > 0 ? Contacts : Math.Max(1, NumberOfItems);
                if (Contacts > 0 && LoopContacts)
                {
                    count += (cells - (cell + items.Count + count) % cells) % cells;
                }
                for (int i = 0; i < count; i++)
                {
                    items.Add(new[] { sheet, Contacts > 0 ? i % Contacts : -1 });
                }
            }
            jobs.Add(Job(-1, cell, items));
            return jobs;
        }

        /// <summary>
        /// The pages of the items ({sheet, contact}) from the cell given: the fronts in their cells,
        /// the backs in the mirrored cells, where the turned sheet of paper puts them.
        /// </summary>
        private PrintJob Job(int contact, int cell, List<int[]> items)
        {
            int cols = Math.Max(1, Cols);
            int cells = Math.Max(1, Rows) * cols;
            int papers = (cell + items.Count + cells - 1) / cells;
            var fronts = Enumerable.Range(0, papers).Select(paper => new PrintedPage()).ToList();
            var backs = Enumerable.Range(0, papers).Select(paper => new PrintedPage()).ToList();
            for (int i = 0; i < items.Count; i++, cell++)
            {
                int row = cell % cells / cols;
                int col = cell % cells % cols;
                Place(fronts[cell / cells], PrintFront ? Pages(items[i][0], FoldSide.Front) : new List<int>(), items[i][1], col, row);
                Place(backs[cell / cells], PrintBack ? Pages(items[i][0], FoldSide.Back) : new List<int>(), items[i][1], cols - 1 - col, row);
            }

            if (cells == 1)
            {
                fronts = fronts.SelectMany(Poster).ToList();
                backs = backs.SelectMany(Poster).ToList();
            }

            var job = new PrintJob { Contact = contact };
            if (TwoSided && !PrinterDuplexes)
            {
                job.FirstPass.AddRange(fronts);
                job.SecondPass.AddRange(OutputOrdered ? backs : Enumerable.Reverse(backs));
                foreach (Placement placement in job.SecondPass.SelectMany(page => page.Placements))
                {
                    if (FlippedHorizontally)
                    {
                        placement.X = PaperWidth - placement.X;
                        placement.ScaleX = -placement.ScaleX;
                    }
                    if (FlippedVertically)
                    {
                        placement.Y = PaperHeight - placement.Y;
                        placement.ScaleY = -placement.ScaleY;
                    }
                }
            }
            else
            {
                // Blank sides stay where each side must keep its sheet of paper.
                job.FirstPass.AddRange(fronts.Zip(backs, (front, back) => new[] { front, back }).SelectMany(sides => sides)
                    .Where(page => TwoSided || page.Placements.Count > 0));
            }

            foreach (Placement placement in job.FirstPass.Concat(job.SecondPass).SelectMany(page => page.Placements))
            {
                placement.X += OffsetX;
                placement.Y += OffsetY;
            }
            return job;
        }

        private void Place(PrintedPage page, List<int> pages, int contact, int col, int row)
        {
            if (pages.Count > 0)
            {
                page.Placements.Add(new Placement
                {
                    Contact = contact,
                    Pages = pages,
                    X = LeftIndent + col * (CellWidth + ColGutter),
                    Y = TopIndent + row * (CellHeight + RowGutter),
                    ScaleX = 1,
                    ScaleY = 1
                });
            }
        }

        /// <summary>
        /// A page at the output size's scales, as sheets across and down, each moved to its part.
        /// </summary>
        private IEnumerable<PrintedPage> Poster(PrintedPage page)
        {
            for (int down = 0; down < Math.Ceiling(ScaleY); down++)
            {
                for (int across = 0; across < Math.Ceiling(ScaleX); across++)
                {
                    var part = new PrintedPage();
                    part.Placements.AddRange(page.Placements.Select(placement => new Placement
                    {
                        Contact = placement.Contact,
                        Pages = placement.Pages,
                        X = placement.X * ScaleX - across * PaperWidth,
                        Y = placement.Y * ScaleY - down * PaperHeight,
                        ScaleX = ScaleX,
                        ScaleY = ScaleY
                    }));
                    yield return part;
                }
            }
        }

        /// <summary>
        /// The pages in range on one side of one of the project's sheets.
        /// </summary>
        private List<int> Pages(int sheet, int side)
        {
            int first = sheet * LayoutSides.Length;
            return Enumerable.Range(first, LayoutSides.Length)
                .Where(page => page < PageCount && LayoutSides[page - first] == side && (FirstPage <= 0 || page + 1 >= FirstPage) && (LastPage <= 0 || page + 1 <= LastPage))
                .ToList();
        }
    }

    /// <summary>
    /// One print job (one a contact for a merge of one contact a sheet, else -1): its pages, and
    /// the second sides printed after the sheets are put back.
    /// </summary>
    public class PrintJob
    {
        public PrintJob()
        {
            FirstPass = new List<PrintedPage>();
            SecondPass = new List<PrintedPage>();
        }

        public int Contact { get; set; }
        public List<PrintedPage> FirstPass { get; private set; }
        public List<PrintedPage> SecondPass { get; private set; }
    }

    public class PrintedPage
    {
        public PrintedPage()
        {
            Placements = new List<Placement>();
        }

        public List<Placement> Placements { get; private set; }
    }

    /// <summary>
    /// The project's pages of one side of an item, from the copy of a contact (-1 for none), at
    /// an offset and scale.
    /// </summary>
    public class Placement
    {
        public int Contact { get; set; }
        public List<int> Pages { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }
}
