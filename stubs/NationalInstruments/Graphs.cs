// Stand-in for the vendor's graph controls (NationalInstruments.UI and
// NationalInstruments.UI.WindowsForms): WaveformGraph and ScatterGraph as plain WinForms controls
// holding plots, axes, cursors and annotations and drawing them plainly with GDI+. Only the
// members the RaldaRex UI controls and BioCapture call are here. DateTime and TimeSpan values are
// axis values in seconds (DateTime: seconds since 0001-01-01, i.e. Ticks / 10^7). Setting an axis
// to an auto-scale mode fits its range to the data at once; ScopeChart keeps the newest span of
// the data in view.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using NationalInstruments.UI.WindowsForms;

namespace NationalInstruments.UI
{
    public class Range
    {
        public Range(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Range(DateTime start, TimeSpan span)
            : this(ToDouble(start), ToDouble(start) + span.Ticks / 1e7) { }

        public double Minimum { get; private set; }
        public double Maximum { get; private set; }

        internal static double ToDouble(DateTime value) { return value.Ticks / 1e7; }
    }

    public enum AxisMode { Fixed, AutoScaleVisibleExact, AutoScaleExactFitContinuous, ScopeChart }
    public enum Border { None, Solid, Dashed }
    public enum LineStyle { Solid, Dash, DashDot }
    public enum FormatStringMode { Numeric, DateTime }
    public enum ScaleInteractionMode { None }

    [Flags]
    public enum GraphInteractionModes
    {
        ZoomX = 1, ZoomY = 2, ZoomAroundPoint = 4, PanX = 8, PanY = 16,
        DragCursor = 32, DragAnnotationCaption = 64, EditRange = 128
    }

    public class FormatString
    {
        readonly FormatStringMode mode;
        readonly string format;

        public FormatString() : this(FormatStringMode.Numeric, "G5") { }

        public FormatString(FormatStringMode mode, string format)
        {
            this.mode = mode;
            this.format = format;
        }

        public virtual string FormatDouble(double value)
        {
            if (mode == FormatStringMode.DateTime && value >= 0 && value < 3e11)
                return new DateTime((long)(value * 1e7)).ToString(format, CultureInfo.CurrentCulture);
            return value.ToString(format, CultureInfo.CurrentCulture);
        }
    }

    public class NumericFormatMode
    {
        /// <summary>
        /// Ignores the format string and returns a mode that holds nothing and that nothing here
        /// reads. In Measurement Studio, this call builds a mode that formats numbers with that
        /// string.
        /// </summary>
        public static NumericFormatMode CreateGenericMode(string format) { return new NumericFormatMode(); }
    }

    public class AxisDivisions
    {
        internal Axis Axis;
        bool gridVisible;

        public bool GridVisible { get { return gridVisible; } set { gridVisible = value; Axis.Changed(); } }
        public Color GridColor { get; set; } = Color.LightGray;
        public LineStyle GridLineStyle { get; set; }
        public FormatString LabelFormat { get; set; } = new FormatString();
        public Font LabelFont { get; set; }
    }

    public abstract class Axis
    {
        internal XYGraph Graph;
        Range range = new Range(0, 10);
        AxisMode mode;
        bool visible = true;

        protected Axis()
        {
            MajorDivisions = new AxisDivisions { Axis = this };
            MinorDivisions = new AxisDivisions { Axis = this };
        }

        public string Caption { get; set; } = "";
        public Font CaptionFont { get; set; }
        public bool CaptionVisible { get; set; } = true;
        public Color CaptionBackColor { get; set; }
        public AxisDivisions MajorDivisions { get; private set; }
        public AxisDivisions MinorDivisions { get; private set; }
        public NumericFormatMode EditRangeNumericFormatMode { get; set; }
        public ScaleInteractionMode InteractionMode { get; set; }

        public bool Visible { get { return visible; } set { visible = value; Changed(); } }

        public AxisMode Mode
        {
            get { return mode; }
            set { mode = value; if (Graph != null) Graph.Fit(this); }
        }

        public Range Range
        {
            get { return range; }
            set
            {
                SetRange(value);
                // The visible data changed, so Y axes fitted to visible data follow it.
                if (Graph != null && this is XAxis) Graph.FitAxes(false);
            }
        }

        internal void SetRange(Range value)
        {
            bool moved = value.Minimum != range.Minimum || value.Maximum != range.Maximum;
            range = value;
            if (moved && Graph != null) Graph.OnRangeChanged(this);
            Changed();
        }

        internal void Changed() { if (Graph != null) Graph.Invalidate(); }
    }

    public class XAxis : Axis { }
    public class YAxis : Axis { }

    public abstract class XYPlot
    {
        internal XYGraph Graph;
        Color lineColor = Color.DarkBlue;

        public Color LineColor { get { return lineColor; } set { lineColor = value; if (Graph != null) Graph.Invalidate(); } }
        public XAxis XAxis { get; set; }
        public YAxis YAxis { get; set; }
        public int HistoryCapacity { get; set; } = 1000;
        public bool ProcessSpecialValues { get; set; }

        internal abstract int Count { get; }
        internal abstract double X(int i);
        internal abstract double Y(int i);
    }

    public class WaveformPlot : XYPlot
    {
        readonly List<double> ys = new List<double>();
        double start;
        internal double Increment = 1;

        /// <summary>
        /// This is only stored, and this stub shows no tool tips. Measurement Studio plots with
        /// this set show the values of a point when the mouse rests over it.
        /// </summary>
        public bool ToolTipsEnabled { get; set; }

        internal override int Count { get { return ys.Count; } }
        internal override double X(int i) { return start + i * Increment; }
        internal override double Y(int i) { return ys[i]; }

        internal void PlotY(double[] data, double start, double increment)
        {
            ys.Clear();
            ys.AddRange(data);
            this.start = start;
            Increment = increment;
        }

        internal void PlotYAppend(double[] data, double increment)
        {
            if (ys.Count == 0) Increment = increment;
            ys.AddRange(data);
            int excess = ys.Count - HistoryCapacity;
            if (excess > 0)
            {
                ys.RemoveRange(0, excess);
                start += excess * Increment;
            }
        }

        internal void ClearData()
        {
            ys.Clear();
            start = 0;
        }
    }

    public class ScatterPlot : XYPlot
    {
        double[] xs = new double[0], ys = new double[0];

        internal override int Count { get { return Math.Min(xs.Length, ys.Length); } }
        internal override double X(int i) { return xs[i]; }
        internal override double Y(int i) { return ys[i]; }

        internal void PlotXY(double[] x, double[] y)
        {
            xs = (double[])x.Clone();
            ys = (double[])y.Clone();
        }
    }

    public class XYCursor : ISupportInitialize
    {
        internal XYGraph Graph;
        bool visible = true;

        public Color Color { get; set; } = Color.Black;
        public bool LabelVisible { get; set; }
        public FormatString LabelXFormat { get; set; } = new FormatString();
        public LineStyle LineStyle { get; set; }
        public XYPlot Plot { get; set; }
        public double XPosition { get; set; }
        public double YPosition { get; set; }
        public bool Visible { get { return visible; } set { visible = value; if (Graph != null) Graph.Invalidate(); } }

        public void MoveCursor(double xPosition, double yPosition)
        {
            XPosition = xPosition;
            YPosition = yPosition;
            if (Graph != null) Graph.Invalidate();
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ShapeStyle
    {
        internal float Angle;

        /// <summary>A straight line through the point at the given angle in degrees (90 is vertical).</summary>
        public static ShapeStyle CreateLine(float angle) { return new ShapeStyle { Angle = angle }; }
    }

    public class XYPointAnnotation
    {
        public ShapeStyle ShapeStyle { get; set; } = ShapeStyle.CreateLine(0);
        public XAxis XAxis { get; set; }
        public YAxis YAxis { get; set; }
        public Color ShapeLineColor { get; set; } = Color.Black;
        public Size ShapeSize { get; set; } = new Size(10, 10);
        public float ShapeLineWidth { get; set; } = 1;
        public LineStyle ShapeLineStyle { get; set; }
        public double XPosition { get; set; }
        public double YPosition { get; set; }
        /// <summary>
        /// This is only stored, and OnPaint draws just the shape line through the point, with no
        /// caption or arrow. Measurement Studio annotations also draw a caption and, when this is
        /// set, an arrow from the caption to the point.
        /// </summary>
        public bool ArrowVisible { get; set; }
        /// <summary>Hides the annotation while its point is outside the plot area.</summary>
        public bool AutoHide { get; set; }
    }

    public class YAxisEventArgs : EventArgs
    {
        public YAxisEventArgs(YAxis axis) { YAxis = axis; }
        public YAxis YAxis { get; private set; }
    }

    public delegate void YAxisEventHandler(object sender, YAxisEventArgs e);

    public class BeforeDrawXYPlotEventArgs : EventArgs
    {
        public BeforeDrawXYPlotEventArgs(XYPlot plot) { Plot = plot; }
        public XYPlot Plot { get; private set; }
    }

    public delegate void BeforeDrawXYPlotEventHandler(object sender, BeforeDrawXYPlotEventArgs e);

    /// <summary>A graph's plots, axes, cursors or annotations; changes redraw the graph.</summary>
    public class GraphItemCollection<T> : Collection<T>
    {
        readonly XYGraph graph;

        internal GraphItemCollection(XYGraph graph) { this.graph = graph; }

        public void AddRange(T[] items)
        {
            foreach (T item in items) Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            graph.Adopt(item);
            graph.Invalidate();
        }

        protected override void RemoveItem(int index) { base.RemoveItem(index); graph.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); graph.Invalidate(); }
    }
}

namespace NationalInstruments.UI.WindowsForms
{
    public abstract class XYGraph : Control, ISupportInitialize
    {
        Color plotAreaColor = Color.White;
        Point? dragStart;

        protected XYGraph()
        {
            XAxes = new GraphItemCollection<XAxis>(this);
            YAxes = new GraphItemCollection<YAxis>(this);
            Cursors = new GraphItemCollection<XYCursor>(this);
            Annotations = new GraphItemCollection<XYPointAnnotation>(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public event YAxisEventHandler YAxisRangeChanged;
        public event BeforeDrawXYPlotEventHandler BeforeDrawPlot;
        public event EventHandler PlotAreaColorChanged;

        public GraphItemCollection<XAxis> XAxes { get; private set; }
        public GraphItemCollection<YAxis> YAxes { get; private set; }
        public GraphItemCollection<XYCursor> Cursors { get; private set; }
        public GraphItemCollection<XYPointAnnotation> Annotations { get; private set; }
        public Border Border { get; set; }
        public Border PlotAreaBorder { get; set; }
        public Color CaptionForeColor { get; set; } = Color.Black;
        public Color CaptionBackColor { get; set; }
        /// <summary>
        /// Only the DragCursor flag is acted on in this stub (see DragCursors). The zoom, pan,
        /// caption-drag and range-edit flags are stored but do nothing, whereas Measurement Studio
        /// graphs carry out those mouse interactions.
        /// </summary>
        public GraphInteractionModes InteractionMode { get; set; }

        public Color PlotAreaColor
        {
            get { return plotAreaColor; }
            set
            {
                if (value == plotAreaColor) return;
                plotAreaColor = value;
                Invalidate();
                if (PlotAreaColorChanged != null) PlotAreaColorChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle PlotAreaBounds { get { return GetPlotArea(); } }

        internal abstract IEnumerable<XYPlot> AllPlots { get; }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        internal void Adopt(object item)
        {
            if (item is Axis) ((Axis)item).Graph = this;
            else if (item is XYPlot) ((XYPlot)item).Graph = this;
            else if (item is XYCursor) ((XYCursor)item).Graph = this;
        }

        internal void OnRangeChanged(Axis axis)
        {
            if (axis is YAxis && YAxisRangeChanged != null) YAxisRangeChanged(this, new YAxisEventArgs((YAxis)axis));
        }

        /// <summary>Fits the auto-scaled axes to the data: X axes first, then Y axes.</summary>
        internal void FitAxes(bool xAxesToo)
        {
            if (xAxesToo)
                foreach (XAxis axis in XAxes) Fit(axis);
            foreach (YAxis axis in YAxes) Fit(axis);
            Invalidate();
        }

        internal void Fit(Axis axis)
        {
            if (axis.Mode == AxisMode.Fixed) return;
            bool isX = axis is XAxis;
            double lo = double.PositiveInfinity, hi = double.NegativeInfinity;
            foreach (XYPlot plot in AllPlots)
            {
                if ((isX ? (Axis)plot.XAxis : plot.YAxis) != axis) continue;
                for (int i = 0; i < plot.Count; i++)
                {
                    double x = plot.X(i), v = isX ? x : plot.Y(i);
                    if (double.IsNaN(v) || double.IsInfinity(v)) continue;
                    if (axis.Mode == AxisMode.AutoScaleVisibleExact && !isX && plot.XAxis != null
                        && (x < plot.XAxis.Range.Minimum || x > plot.XAxis.Range.Maximum)) continue;
                    lo = Math.Min(lo, v);
                    hi = Math.Max(hi, v);
                }
            }
            if (lo > hi) return;
            // This stub slides the range so that its maximum is the newest value and its width
            // stays the same, as a strip chart does. Measurement Studio's ScopeChart mode instead
            // moves the range on by a whole span once the data passes its end.
            if (axis.Mode == AxisMode.ScopeChart)
                lo = hi - (axis.Range.Maximum - axis.Range.Minimum);
            else if (lo == hi)
            {
                lo -= 0.5;
                hi += 0.5;
            }
            axis.SetRange(new Range(lo, hi));
        }

        Rectangle GetPlotArea()
        {
            Rectangle r = ClientRectangle;
            int left = Padding.Left + 4, top = Padding.Top + Font.Height / 2 + 2, right = Padding.Right + 12, bottom = Padding.Bottom + 4;
            if (YAxes.Count > 0 && YAxes[0].Visible)
            {
                YAxis y = YAxes[0];
                int w = Math.Max(TextRenderer.MeasureText(Label(y, y.Range.Minimum), LabelFont(y)).Width,
                                 TextRenderer.MeasureText(Label(y, y.Range.Maximum), LabelFont(y)).Width);
                left += w + 4 + (HasCaption(y) ? CaptionFont(y).Height + 2 : 0);
            }
            if (XAxes.Count > 0 && XAxes[0].Visible)
            {
                XAxis x = XAxes[0];
                bottom += LabelFont(x).Height + 4 + (HasCaption(x) ? CaptionFont(x).Height + 2 : 0);
                right = Math.Max(right, Padding.Right + TextRenderer.MeasureText(Label(x, x.Range.Maximum), LabelFont(x)).Width / 2 + 2);
            }
            return new Rectangle(r.Left + left, r.Top + top, Math.Max(1, r.Width - left - right), Math.Max(1, r.Height - top - bottom));
        }

        static string Label(Axis axis, double value) { return axis.MajorDivisions.LabelFormat.FormatDouble(value); }
        Font LabelFont(Axis axis) { return axis.MajorDivisions.LabelFont ?? Font; }
        Font CaptionFont(Axis axis) { return axis.CaptionFont ?? Font; }
        static bool HasCaption(Axis axis) { return axis.CaptionVisible && !string.IsNullOrEmpty(axis.Caption); }

        static Pen MakePen(Color color, float width, LineStyle style)
        {
            var pen = new Pen(color, width);
            pen.DashStyle = style == LineStyle.Dash ? DashStyle.Dash : style == LineStyle.DashDot ? DashStyle.DashDot : DashStyle.Solid;
            return pen;
        }

        static float Map(double v, Range range, float from, float length)
        {
            double span = range.Maximum - range.Minimum;
            double p = span == 0 ? 0 : (v - range.Minimum) / span * length;
            return from + (float)Math.Max(-1e5, Math.Min(1e5, p));
        }

        float PX(double x, Axis axis, Rectangle area) { return Map(x, axis.Range, area.Left, area.Width); }
        float PY(double y, Axis axis, Rectangle area) { return area.Bottom - Map(y, axis.Range, 0, area.Height); }

        /// <summary>Nice tick values (1, 2 or 5 times a power of ten) inside the range.</summary>
        static IEnumerable<double> Ticks(Range range, bool minor)
        {
            double span = range.Maximum - range.Minimum;
            if (!(span > 0) || double.IsInfinity(span)) yield break;
            double step = Math.Pow(10, Math.Floor(Math.Log10(span / 5)));
            double f = span / 5 / step;
            step *= f >= 5 ? 5 : f >= 2 ? 2 : 1;
            if (minor) step /= 5;
            double first = Math.Ceiling(range.Minimum / step) * step;
            for (int i = 0; i < 200 && first + i * step <= range.Maximum + step * 1e-9; i++)
                yield return first + i * step;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle area = GetPlotArea();
            XAxis xAxis = XAxes.Count > 0 ? XAxes[0] : null;
            YAxis yAxis = YAxes.Count > 0 ? YAxes[0] : null;
            if (Border != Border.None)
                g.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
            using (var brush = new SolidBrush(PlotAreaColor))
                g.FillRectangle(brush, area);

            foreach (Axis axis in new Axis[] { xAxis, yAxis })
            {
                if (axis == null) continue;
                foreach (AxisDivisions divisions in new[] { axis.MinorDivisions, axis.MajorDivisions })
                {
                    if (!divisions.GridVisible) continue;
                    using (Pen pen = MakePen(divisions.GridColor, 1, divisions.GridLineStyle))
                        foreach (double t in Ticks(axis.Range, divisions == axis.MinorDivisions))
                        {
                            if (axis == xAxis) g.DrawLine(pen, PX(t, axis, area), area.Top, PX(t, axis, area), area.Bottom);
                            else g.DrawLine(pen, area.Left, PY(t, axis, area), area.Right, PY(t, axis, area));
                        }
                }
            }
            using (var captionBrush = new SolidBrush(CaptionForeColor))
            {
                if (xAxis != null && xAxis.Visible)
                {
                    Font font = LabelFont(xAxis);
                    foreach (double t in Ticks(xAxis.Range, false))
                    {
                        string text = Label(xAxis, t);
                        float w = g.MeasureString(text, font).Width;
                        g.DrawString(text, font, captionBrush, PX(t, xAxis, area) - w / 2, area.Bottom + 2);
                    }
                    if (HasCaption(xAxis))
                    {
                        float w = g.MeasureString(xAxis.Caption, CaptionFont(xAxis)).Width;
                        g.DrawString(xAxis.Caption, CaptionFont(xAxis), captionBrush, area.Left + (area.Width - w) / 2, area.Bottom + font.Height + 4);
                    }
                }
                if (yAxis != null && yAxis.Visible)
                {
                    Font font = LabelFont(yAxis);
                    foreach (double t in Ticks(yAxis.Range, false))
                    {
                        string text = Label(yAxis, t);
                        SizeF size = g.MeasureString(text, font);
                        g.DrawString(text, font, captionBrush, area.Left - size.Width - 2, PY(t, yAxis, area) - size.Height / 2);
                    }
                    if (HasCaption(yAxis))
                    {
                        Font captionFont = CaptionFont(yAxis);
                        float w = g.MeasureString(yAxis.Caption, captionFont).Width;
                        GraphicsState state = g.Save();
                        g.TranslateTransform(Padding.Left + 2, area.Top + (area.Height + w) / 2);
                        g.RotateTransform(-90);
                        g.DrawString(yAxis.Caption, captionFont, captionBrush, 0, 0);
                        g.Restore(state);
                    }
                }
            }

            g.SetClip(area);
            foreach (XYPlot plot in AllPlots)
            {
                if (BeforeDrawPlot != null) BeforeDrawPlot(this, new BeforeDrawXYPlotEventArgs(plot));
                if (plot.XAxis != null && plot.YAxis != null)
                    DrawPlot(g, plot, area);
            }
            foreach (XYPointAnnotation annotation in Annotations)
            {
                if (annotation.XAxis == null || annotation.YAxis == null) continue;
                Range xr = annotation.XAxis.Range, yr = annotation.YAxis.Range;
                if (annotation.AutoHide && (annotation.XPosition < xr.Minimum || annotation.XPosition > xr.Maximum
                                            || annotation.YPosition < yr.Minimum || annotation.YPosition > yr.Maximum)) continue;
                float cx = PX(annotation.XPosition, annotation.XAxis, area), cy = PY(annotation.YPosition, annotation.YAxis, area);
                double angle = annotation.ShapeStyle.Angle * Math.PI / 180;
                float half = Math.Max(annotation.ShapeSize.Width, annotation.ShapeSize.Height) / 2f;
                float dx = (float)Math.Cos(angle) * half, dy = (float)Math.Sin(angle) * half;
                using (Pen pen = MakePen(annotation.ShapeLineColor, annotation.ShapeLineWidth, annotation.ShapeLineStyle))
                    g.DrawLine(pen, cx - dx, cy + dy, cx + dx, cy - dy);
            }
            foreach (XYCursor cursor in Cursors)
            {
                if (!cursor.Visible || cursor.Plot == null || cursor.Plot.XAxis == null || cursor.Plot.YAxis == null) continue;
                float cx = PX(cursor.XPosition, cursor.Plot.XAxis, area), cy = PY(cursor.YPosition, cursor.Plot.YAxis, area);
                using (Pen pen = MakePen(cursor.Color, 1, cursor.LineStyle))
                {
                    g.DrawLine(pen, cx, area.Top, cx, area.Bottom);
                    g.DrawLine(pen, area.Left, cy, area.Right, cy);
                }
                if (cursor.LabelVisible)
                    using (var brush = new SolidBrush(cursor.Color))
                        g.DrawString(cursor.LabelXFormat.FormatDouble(cursor.XPosition) + ", " + cursor.YPosition.ToString("G5"), Font, brush, cx + 3, cy - Font.Height - 2);
            }
            g.ResetClip();
            if (PlotAreaBorder != Border.None)
                using (Pen pen = MakePen(Color.Gray, 1, PlotAreaBorder == Border.Dashed ? LineStyle.Dash : LineStyle.Solid))
                    g.DrawRectangle(pen, area.X, area.Y, area.Width - 1, area.Height - 1);
        }

        /// <summary>
        /// Draws the points inside the X range (and their neighbours) as lines; a NaN or infinite
        /// value leaves a gap when ProcessSpecialValues is set and is skipped otherwise.
        /// </summary>
        void DrawPlot(Graphics g, XYPlot plot, Rectangle area)
        {
            Range xr = plot.XAxis.Range;
            int n = plot.Count;
            Func<int, bool> inside = i => i >= 0 && i < n && plot.X(i) >= xr.Minimum && plot.X(i) <= xr.Maximum;
            var points = new List<PointF>();
            using (var pen = new Pen(plot.LineColor))
            {
                Action flush = () =>
                {
                    if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                    points.Clear();
                };
                for (int i = 0; i < n; i++)
                {
                    double y = plot.Y(i);
                    bool special = double.IsNaN(y) || double.IsInfinity(y);
                    if (!(inside(i) || inside(i - 1) || inside(i + 1)) || (special && plot.ProcessSpecialValues))
                    {
                        flush();
                        continue;
                    }
                    if (!special)
                        points.Add(new PointF(PX(plot.X(i), plot.XAxis, area), PY(y, plot.YAxis, area)));
                }
                flush();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) dragStart = e.Location;
            DragCursors(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            DragCursors(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragStart = null;
        }

        /// <summary>With DragCursor, the left mouse button moves the visible cursors to the mouse.</summary>
        void DragCursors(MouseEventArgs e)
        {
            Rectangle area = GetPlotArea();
            if (dragStart == null || (InteractionMode & GraphInteractionModes.DragCursor) == 0 || !area.Contains(e.Location)) return;
            foreach (XYCursor cursor in Cursors)
            {
                if (!cursor.Visible || cursor.Plot == null || cursor.Plot.XAxis == null || cursor.Plot.YAxis == null) continue;
                Range xr = cursor.Plot.XAxis.Range, yr = cursor.Plot.YAxis.Range;
                cursor.MoveCursor(xr.Minimum + (e.X - area.Left) * (xr.Maximum - xr.Minimum) / area.Width,
                                  yr.Minimum + (area.Bottom - e.Y) * (yr.Maximum - yr.Minimum) / area.Height);
            }
        }
    }

    public class WaveformGraph : XYGraph
    {
        public WaveformGraph() { Plots = new GraphItemCollection<WaveformPlot>(this); }

        public GraphItemCollection<WaveformPlot> Plots { get; private set; }
        internal override IEnumerable<XYPlot> AllPlots { get { return Plots; } }

        /// <summary>Replaces the first plot's data: point i is at start + i * increment.</summary>
        public void PlotY(double[] data, double start, double increment)
        {
            Plots[0].PlotY(data, start, increment);
            FitAxes(true);
        }

        public void PlotY(double[] data, DateTime start, TimeSpan increment)
        {
            PlotY(data, Range.ToDouble(start), increment.Ticks / 1e7);
        }

        /// <summary>Appends with the given spacing, which an empty plot takes as its own.</summary>
        public void PlotYAppend(double[] data, TimeSpan increment)
        {
            PlotYAppend(data, increment.Ticks / 1e7);
        }

        void PlotYAppend(double[] data, double increment)
        {
            Plots[0].PlotYAppend(data, increment);
            FitAxes(true);
        }

        /// <summary>Empties every plot; the next appended point is at 0 again.</summary>
        public void ClearData()
        {
            foreach (WaveformPlot plot in Plots) plot.ClearData();
            Invalidate();
        }
    }

    public class ScatterGraph : XYGraph
    {
        public ScatterGraph() { Plots = new GraphItemCollection<ScatterPlot>(this); }

        public GraphItemCollection<ScatterPlot> Plots { get; private set; }
        internal override IEnumerable<XYPlot> AllPlots { get { return Plots; } }

        /// <summary>Replaces the first plot's data with the points (x[i], y[i]).</summary>
        public void PlotXY(double[] x, double[] y)
        {
            Plots[0].PlotXY(x, y);
            FitAxes(true);
        }
    }
}
