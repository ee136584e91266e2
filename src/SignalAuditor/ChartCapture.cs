/*
 * Renders a trade-history file's growth curve as a small chart image, and copies a control's
 * pixels from the screen. The constructor builds one hidden chart that stays on the parent
 * control, with a single chart area named "first" and its axes stripped to bare white lines. Each
 * Screenshoot call then refills that chart with the file's series and draws it to a new bitmap. So
 * one ChartCapture serves many files in turn, and every bitmap has the size given to the
 * constructor. takeComponentScreenShot is static and does not use that chart.
 */
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SignalClasses;
namespace SignalAuditor
{
    public class ChartCapture
    {
        /// <summary>
        /// The one chart reused by every Screenshoot call. Its Size, set once in the constructor,
        /// fixes the size of each returned bitmap.
        /// </summary>
        System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        public ChartCapture(System.Windows.Forms.Control iParent,Size ChartSize)
        {
            chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            chart1.Visible = false;
            chart1.Size = ChartSize;
            chart1.ChartAreas.Add("first");
            // Invoke runs the Controls.Add on the parent's UI thread, so the constructor may be
            // called from another thread. The chart stays invisible, but DrawToBitmap still
            // renders it.
            iParent.Invoke((MethodInvoker)delegate { iParent.Controls.Add(chart1); });
            //------------Axis
            chart1.ChartAreas[0].AxisX.IsMarginVisible = false;
            chart1.ChartAreas[0].AxisY.IsMarginVisible = false;
            chart1.ChartAreas[0].AxisX.MinorGrid.Enabled = false;
            chart1.ChartAreas[0].AxisX.MajorTickMark.Enabled = false;
            chart1.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            chart1.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
            chart1.ChartAreas[0].AxisX.MinorTickMark.Enabled = false;
            // With Interval 0 the axis picks its own label spacing.
            chart1.ChartAreas[0].AxisX.Interval = 0;
            chart1.ChartAreas[0].AxisX.LabelStyle.ForeColor = System.Drawing.Color.White;
            chart1.ChartAreas[0].AxisY.LabelStyle.Enabled = false;
            chart1.ChartAreas[0].AxisY.MajorTickMark.Enabled = false;
            chart1.ChartAreas[0].AxisY.MinorTickMark.Enabled = false;

            chart1.ChartAreas[0].AxisX.LineWidth = 1;
            chart1.ChartAreas[0].AxisX.LineColor = Color.White;
            chart1.ChartAreas[0].AxisY.LineColor = Color.White;
            chart1.ChartAreas[0].AxisY.LineWidth = 1;
        }
        /// <summary>
        /// Returns null when the file does not exist. Otherwise it returns a new bitmap that the
        /// caller owns and must dispose; formDiscover disposes each one before its next reload.
        /// </summary>
        public Bitmap Screenshoot(string FN)
        {
            if (!File.Exists(FN))
                return null;
            // Clears the previous file's series so that each bitmap shows only the current file.
            chart1.Series.Clear();
            SignalClasses.TradeHistory H = TradeHistory.ParseCSV(FN);
            System.Windows.Forms.DataVisualization.Charting.Series first = new System.Windows.Forms.DataVisualization.Charting.Series();
            // GrowthSeries fills the blue series with one point per trade along the X axis.
            H.GrowthSeries(first, TradeHistoryAxisType.Trades, null);
            System.Windows.Forms.DataVisualization.Charting.Series second = new System.Windows.Forms.DataVisualization.Charting.Series();

            second.Color = System.Drawing.Color.LightGray;
            first.ChartArea = "first";
            second.ChartArea = "first";
            first.Color = System.Drawing.Color.RoyalBlue;
            first.IsVisibleInLegend = false;
            second.IsVisibleInLegend = false;
            first.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            second.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            // Each growth point below zero is coloured red, and the grey series gets one zero
            // point per growth point. That grey series is a baseline spanning the same number of X
            // positions.
            foreach (System.Windows.Forms.DataVisualization.Charting.DataPoint _p in first.Points)
            {
                if (_p.YValues.First() < 0)
                    _p.Color = System.Drawing.Color.Red;
                second.Points.Add(new double[] { 0 });
            }
            chart1.Series.Add(first);
            chart1.Series.Add(second);
            // The bitmap takes the chart's fixed size, so with the 200x50 size that formDiscover
            // passes, every image is 200 by 50 pixels.
            Bitmap bmp = new Bitmap(chart1.Width, chart1.Height);
            chart1.DrawToBitmap(bmp, new Rectangle(0, 0, chart1.Width, chart1.Height));
            return bmp;
        }
        /// <summary>
        /// Copies the on-screen pixels inside the control's bounds. Anything covering the control
        /// at that moment, such as another window, is copied too.
        /// </summary>
        static public Bitmap takeComponentScreenShot(Control control)
        {
            // Get the position of the control relative to screen origin
            Control currCtrl = control;
            Rectangle rect = new Rectangle(Point.Empty, currCtrl.Size);

            // Adds each ancestor's location, and for the top-level form the screen position of its
            // client area, inside its title bar and borders, to get screen coordinates.
            do
            {
                // For example, a control at (10,20) inside a form whose client area starts at
                // screen point (300,150) gives a copy rectangle starting at (310,170).
                rect.Offset(currCtrl.Parent == null ? currCtrl.PointToScreen(Point.Empty) : currCtrl.Location);
                currCtrl = currCtrl.Parent;
            } while (currCtrl != null);

            // Create bitmap to graphics source of given size
            Bitmap bitmap = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);
            Graphics graph = Graphics.FromImage(bitmap);

            // Copy screen onto graphics by position and given rectangle region
            graph.CopyFromScreen(rect.Left, rect.Top, 0, 0, bitmap.Size, CopyPixelOperation.SourceCopy);
            // Only the Graphics is disposed here; the returned bitmap belongs to the caller.
            graph.Dispose();

            return bitmap;
        }

    }
}
