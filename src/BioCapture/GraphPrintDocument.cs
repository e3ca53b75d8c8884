/*
 * Prints the visible graph controls stacked top to bottom on a single landscape page. Each visible
 * graph is captured to a bitmap against a white background. Each bitmap is then stretched into an
 * equal-height band of the page margins. Bitmaps as wide as the narrowest graph are drawn
 * narrower, in proportion to the widest graph. GraphControlsToPrint must be set before printing
 * starts.
 */
using RaldaRex.UI.GraphControls;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace BioCapture
{
    public class GraphPrintDocument : PrintDocument
    {
        /// <summary>
        /// Must not be null when a page prints, because GetVisibleGraphs enumerates it directly.
        /// </summary>
        public List<GraphControl> GraphControlsToPrint { get; set; }

        public GraphPrintDocument()
        {
            DefaultPageSettings.Landscape = true;
        }

        private List<GraphControl> GetVisibleGraphs()
        {
            var retval = new List<GraphControl>();

            foreach (var graph in GraphControlsToPrint)
            {
                if (graph.Visible)
                {
                    retval.Add(graph);
                }
            }

            return retval;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            var visibleGraphs = GetVisibleGraphs();

            if (visibleGraphs.Count == 0)
            {
                return;
            }

            // Integer division splits the margin height evenly, so a 700-unit height with 3 graphs
            // gives 233-unit bands and leaves the remainder blank.
            int graphHeight = e.MarginBounds.Height / visibleGraphs.Count;
            int y = e.MarginBounds.Y;

            var bitmaps = new List<Bitmap>();
            int minWidth = 999999;
            int maxWidth = 0;

            foreach (var graph in visibleGraphs)
            {
                if (graph.Visible)
                {
                    var backupColor = graph.BackColor;
                    // The white background applies only to the snapshot, and the original color is
                    // restored once the bitmap is taken.
                    graph.BackColor = Color.White;

                    Bitmap b = new Bitmap(graph.Width, graph.Height, e.Graphics);

                    graph.DrawToBitmap(b, new Rectangle(0, 0, graph.Width, graph.Height));
                    bitmaps.Add(b);

                    if (graph.Width < minWidth)
                    {
                        minWidth = graph.Width;
                    }

                    if (graph.Width > maxWidth)
                    {
                        maxWidth = graph.Width;
                    }

                    graph.BackColor = backupColor;
                }
            }

            {
                // Widths of 400 and 800 give 0.5, so the narrowest graphs fill half the margin
                // width; equal widths give 1.0 and full width.
                var compressionFactor = (double)minWidth / (double)maxWidth;

                foreach (var b in bitmaps)
                {
                    var adjustedWidth = e.MarginBounds.Width;

                    if (b.Width == minWidth)
                    {
                        adjustedWidth = (int)(adjustedWidth * compressionFactor);
                    }

                    var rect = new Rectangle(e.MarginBounds.X, y, adjustedWidth, graphHeight);

                    // Each bitmap is disposed right after it is drawn.
                    using (b)
                        e.Graphics.DrawImage(b, rect, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel);
                    y += graphHeight;
                }
            }
        }
    }
}
