// Stand-in for System.Windows.Forms.DataVisualization.Charting, whose Mono build throws
// NotImplementedException: the members the project calls. The chart paints its line series,
// each segment in the colour of the point it leads to.
namespace System.Windows.Forms.DataVisualization.Charting
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public enum SeriesChartType
    {
        Line
    }

    public class Grid
    {
        public bool Enabled = true;
    }

    public class TickMark
    {
        public bool Enabled = true;
    }

    public class LabelStyle
    {
        public bool Enabled = true;
        public Color ForeColor = Color.Black;
    }

    public class Axis
    {
        public bool IsMarginVisible = true;
        public Grid MinorGrid = new Grid();
        public Grid MajorGrid = new Grid();
        public TickMark MajorTickMark = new TickMark();
        public TickMark MinorTickMark = new TickMark();
        public double Interval;
        public LabelStyle LabelStyle = new LabelStyle();
        public int LineWidth = 1;
        public Color LineColor = Color.Black;
    }

    public class ChartArea
    {
        public string Name;
        public Axis AxisX = new Axis();
        public Axis AxisY = new Axis();
    }

    public class ChartAreaCollection : List<ChartArea>
    {
        public ChartArea Add(string name)
        {
            var area = new ChartArea { Name = name };
            Add(area);
            return area;
        }
    }

    public class DataPoint
    {
        public double XValue;
        public double[] YValues;
        public Color Color = Color.Empty;
    }

    public class DataPointCollection : List<DataPoint>
    {
        public DataPoint Add(params double[] y)
        {
            var point = new DataPoint { YValues = y };
            Add(point);
            return point;
        }

        public int AddXY(object x, object y)
        {
            Add(new DataPoint { XValue = x is DateTime ? ((DateTime)x).ToOADate() : Convert.ToDouble(x), YValues = new[] { Convert.ToDouble(y) } });
            return Count - 1;
        }
    }

    public class Series
    {
        public DataPointCollection Points = new DataPointCollection();
        public Color Color = Color.Empty;
        public string ChartArea;
        public bool IsVisibleInLegend = true;
        public SeriesChartType ChartType;
    }

    public class Chart : Control
    {
        public ChartAreaCollection ChartAreas = new ChartAreaCollection();
        public List<Series> Series = new List<Series>();

        public Chart()
        {
            BackColor = Color.White;
        }

        /// <summary>
        /// Only line segments are painted here. The axes, grid lines, tick marks and labels that
        /// the library's chart draws for a chart area are never drawn, and the Axis settings above
        /// are ignored.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var drawn = Series.Where(s => s.Points.Count > 0).ToList();
            if (drawn.Count == 0)
            {
                return;
            }

            // Points added without an X value are placed by their index.
            var byIndex = drawn.ToDictionary(s => s, s => s.Points.All(p => p.XValue == 0));
            Func<Series, int, double> X = (s, i) => byIndex[s] ? i + 1 : s.Points[i].XValue;
            var xs = drawn.SelectMany(s => s.Points.Select((p, i) => X(s, i))).ToList();
            var ys = drawn.SelectMany(s => s.Points.Select(p => p.YValues[0])).ToList();
            double x0 = xs.Min(), x1 = xs.Max(), y0 = ys.Min(), y1 = ys.Max();
            Func<double, float> PX = x => (float)(x1 > x0 ? (x - x0) / (x1 - x0) * (Width - 1) : Width / 2);
            Func<double, float> PY = y => (float)(y1 > y0 ? (y1 - y) / (y1 - y0) * (Height - 1) : Height / 2);
            foreach (var s in drawn)
            {
                for (var i = 1; i < s.Points.Count; i++)
                {
                    var colour = s.Points[i].Color.IsEmpty ? s.Color : s.Points[i].Color;
                    // An empty colour is drawn black in this stub, where the library's chart would
                    // take one from its palette.
                    using (var pen = new Pen(colour.IsEmpty ? Color.Black : colour))
                    {
                        e.Graphics.DrawLine(pen, PX(X(s, i - 1)), PY(s.Points[i - 1].YValues[0]), PX(X(s, i)), PY(s.Points[i].YValues[0]));
                    }
                }
            }
        }
    }
}
