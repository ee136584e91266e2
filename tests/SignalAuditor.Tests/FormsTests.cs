/*
 * Drives the program's forms on screen through xUnit. It covers the discover window built from
 * history files and cached web details, along with its progress window, saved options and
 * double-click actions. It also covers the date selection dialog, the growth chart capture and the
 * grid cell state managers. One test starts SignalAuditor.exe under mono and expects it to keep
 * running. Forms are reached through their private fields by name, and settings go under a
 * registry name made unique with a new GUID.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melrotor.Config;
using SignalClasses;
using Telerik.WinControls.Styles;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.StateManagers;
using Xunit;
using static SignalAuditor.Tests.Helpers;

namespace SignalAuditor.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own registry name and starts
    /// with no saved options; a second Open in the same test reads what the first form saved.
    /// </summary>
    public class FormDiscoverTests
    {
        static readonly string Redis = ConfigurationManager.AppSettings["RedisServer"];
        readonly ConfigRegistry Config = new ConfigRegistry("SignalAuditor.Tests." + Guid.NewGuid());

        // As Program.Main joins them: the cached web details, their names, the files.
        formDiscover Open()
        {
            // As in Program.Main, a first pool is used only for this Find, and a second one is
            // loaded in full with LoadAll before it is handed on.
            new WebDetailsPool(Redis, TimeSpan.FromDays(1)).Find(111111, true);
            WebDetailsPool cache = new WebDetailsPool(Redis, TimeSpan.FromDays(1));
            cache.LoadAll();
            // Two of the files are for signal 111111, so these three files are expected to give
            // two visible rows.
            List<string> files = new List<string> { Data("111111.history (1).csv"), Data("222222.history.csv"), Data("111111.history.csv") };
            // The last argument maps each cached signal ID to its name, which the Name column is
            // expected to show.
            formDiscover form = new formDiscover(files, Config, cache, cache.ToDictionary(x => x.Key, x => x.Value.SignalName));
            form.Show();
            // The test fails if the grid never reaches more than one row.
            Assert.True(Pump(() => Grid(form).Rows.Count > 1));
            return form;
        }

        static RadGridView Grid(formDiscover form) => Field<RadGridView>(form, "grid2");

        /// <summary>
        /// SignalID sits in a decimal column, so its boxed value is cast to decimal. Single throws
        /// unless exactly one visible row has that ID.
        /// </summary>
        static GridViewRowInfo Row(formDiscover form, int signal) => Grid(form).Rows.Single(r => r.IsVisible && (decimal)r.Cells["SignalID"].Value == signal);

        [Fact]
        public void Reload_lists_one_row_per_signal_with_figures_chart_and_web_details()
        {
            formDiscover form = Open();
            Assert.Equal(2, Grid(form).Rows.Count(r => r.IsVisible));
            GridViewRowInfo row = Row(form, 111111);
            Assert.Equal(Data("111111.history.csv"), row.Cells["Filename"].Value);
            Assert.Equal("Zürich Trend", row.Cells["Name"].Value);
            // The figures are decimals, so they are compared with 5m and not 5: a boxed int never
            // equals a boxed decimal.
            Assert.Equal(5m, row.Cells["Trades"].Value);
            Assert.Equal(-108m, row.Cells["Profit USD"].Value);
            Assert.Equal(0.56m, row.Cells["ProfitFactor"].Value);
            Assert.Equal(17.4m, row.Cells["MaxDD Web"].Value);
            Assert.Equal("Real", row.Cells["TradeType"].Value);
            Bitmap chart = (Bitmap)row.Cells["Growth"].Value;
            Assert.Equal(new Size(200, 50), chart.Size);
            // The row is made as high as the 200 by 50 growth picture.
            Assert.Equal(50, row.Height);
            // The progress window is gone once loading ends.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is formWaiting);
            form.Close();

            // On a window made for 3 files, Progress(2, name) is expected to show step 2 of 3,
            // with the file name after "Loading....".
            formWaiting waiting = new formWaiting(3);
            waiting.Progress(2, "111111.history.csv");
            RadProgressBar bar = Field<RadProgressBar>(waiting, "radProgressBar1");
            Assert.Equal("Loading....111111.history.csv", bar.Text);
            Assert.Equal(2, bar.Value1);
            Assert.Equal(3, bar.Maximum);
        }

        [Fact]
        public void Closing_the_progress_window_stops_the_scan_and_shows_the_rows_so_far()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // 2000 copies of one file, named 1 to 2000, make the scan long enough to be stopped
            // partway.
            List<string> files = Enumerable.Range(1, 2000).Select(i => Path.Combine(dir, i + ".history.csv")).ToList();
            files.ForEach(f => File.Copy(Data("111111.history.csv"), f));
            // The user closes the progress window, on its own thread, once it shows some progress.
            new System.Threading.Thread(() =>
            {
                Form waiting = null;
                // The list of open windows may change while it is read.
                while (waiting == null)
                    try { waiting = Application.OpenForms.OfType<formWaiting>().FirstOrDefault(); } catch (InvalidOperationException) { }
                while (Field<RadProgressBar>(waiting, "radProgressBar1").Value1 < 5) System.Threading.Thread.Sleep(1);
                // The window belongs to the UI thread, so Close is run there through Invoke.
                waiting.Invoke((MethodInvoker)waiting.Close);
            }) { IsBackground = true }.Start();
            formDiscover form = new formDiscover(files, Config, new WebDetailsPool(Redis, TimeSpan.FromDays(1)), new Dictionary<int, string>());
            form.Show();
            Assert.True(Pump(() => Grid(form).Rows.Count > 1));
            // Some but not all of the 2000 files must have been read.
            Assert.InRange(Grid(form).Rows.Count(r => r.IsVisible), 1, 1999);
            form.Close();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Options_and_columns_come_back_on_the_next_start()
        {
            formDiscover form = Open();
            RadGridView grid = Grid(form);
            Field<ToolStripMenuItem>(form, "mnTopMost").PerformClick();
            Assert.True(form.TopMost);
            ToolStripMenuItem columns = Field<ToolStripMenuItem>(form, "mnColumns");
            // Clicking a column's menu entry hides that column.
            columns.DropDown.Items.Cast<ToolStripItem>().Single(i => i.Text == "Price").PerformClick();
            Assert.False(grid.Columns["Price"].IsVisible);
            grid.Columns["Name"].Width = 10;
            // Best fit widens the column that was shrunk to 10.
            Field<ToolStripMenuItem>(form, "mnBestFitColumns").PerformClick();
            Assert.True(grid.Columns["Name"].Width > 10);
            grid.Columns["Trades"].Width = 123;
            grid.Columns.Move(grid.Columns["Broker"].Index, 0);
            form.Width = 777;
            // Closing is expected to save the window and column state to Config, which the second
            // Open below reads back.
            form.Close();

            form = Open();
            grid = Grid(form);
            Assert.True(form.TopMost);
            Assert.Equal(777, form.Width);
            Assert.Equal(123, grid.Columns["Trades"].Width);
            Assert.Equal(0, grid.Columns["Broker"].Index);
            Assert.False(grid.Columns["Price"].IsVisible);
            // A column left alone stays visible after the restore.
            Assert.True(grid.Columns["Reviews"].IsVisible);
            form.Close();
        }

        [Fact]
        public void Double_click_opens_the_page_or_hands_on_the_file()
        {
            formDiscover form = Open();
            // RadGridView's inner DataGridView, kept in its Grid field, is reached so that a
            // double click can be raised as a click on the real cell would raise it.
            DataGridView inner = Field<DataGridView>(Grid(form), "Grid");
            // The index in Rows is also the DataGridView row index, because RadGridView here adds
            // each row to both lists in the same order.
            int index = Grid(form).Rows.IndexOf(Row(form, 222222));
            string log = Path.GetTempFileName();
            // The opened page is expected to be written to the file named by XDG_OPEN_LOG.
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            Field<ToolStripMenuItem>(form, "mnOpenWeb").Checked = true;
            Call(inner, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, index));
            // The page is opened apart from the click, so the log is polled for up to 10000 ms.
            Assert.True(Pump(() => File.ReadAllText(log).Length > 0, 10000));
            Assert.Equal("https://www.mql5.com/en/signals/222222", File.ReadAllText(log).Trim());

            string requested = null;
            // With web opening off, the double click hands the row's file name to OnLoadRequest
            // instead.
            form.OnLoadRequest = fn => requested = fn;
            Field<ToolStripMenuItem>(form, "mnOpenWeb").Checked = false;
            Call(inner, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, index));
            Assert.Equal(Data("222222.history.csv"), requested);
            form.Close();
        }
    }

    public class ProgramTests
    {
        [Fact]
        public void Program_starts_and_keeps_running()
        {
            // Starts the built program under mono with one history file, from the test's own
            // folder.
            ProcessStartInfo start = new ProcessStartInfo("mono", "SignalAuditor.exe \"" + Data("111111.history.csv") + "\"")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process program = Process.Start(start))
            {
                bool ended = program.WaitForExit(10000);
                if (!ended) program.Kill();
                // The test passes only if the program is still running after 10 seconds; its error
                // output becomes the failure message.
                Assert.False(ended, program.StandardError.ReadToEnd());
            }
        }
    }

    public class FormDateSelectionTests
    {
        readonly ConfigRegistry Config = new ConfigRegistry("SignalAuditor.Tests." + Guid.NewGuid());

        /// <summary>
        /// Subclassed to reach the protected ProcessCmdKey.
        /// </summary>
        class Dialog : formDateSelection
        {
            public Dialog(ConfigRegistry config, ref TradeRangeSelection selection) : base(config, ref selection)
            {
            }

            public void Escape()
            {
                // A key-down message for Escape is built on the dialog's handle and given to
                // ProcessCmdKey, as a pressed key would be.
                Message key = Message.Create(Handle, 0x100, (IntPtr)27, IntPtr.Zero);
                ProcessCmdKey(ref key, Keys.Escape);
            }
        }

        Dialog Open(TradeRangeSelection selection)
        {
            Dialog form = new Dialog(Config, ref selection);
            form.Show();
            return form;
        }

        /// <summary>
        /// Fills the optional text box, checks the option and presses Apply. The dialog must close
        /// with OK and record the option's name.
        /// </summary>
        TradeRangeSelection Apply(string radio, string box = null, string text = null)
        {
            TradeRangeSelection selection = new TradeRangeSelection();
            Dialog form = Open(selection);
            if (box != null) Field<RadTextBox>(form, box).Text = text;
            Field<RadRadioButton>(form, radio).IsChecked = true;
            Field<RadButton>(form, "btnApply").PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(radio, selection.SelectedButton);
            return selection;
        }

        /// <summary>
        /// Dates that the dialog takes from the clock are allowed a minute either way.
        /// </summary>
        static void Near(DateTime expected, DateTime actual) => Assert.InRange((actual - expected).TotalSeconds, -60, 60);

        [Fact]
        public void Each_option_gives_its_selection()
        {
            Assert.Equal("All Trades", Apply("radioAllTrades").Description);
            TradeRangeSelection six = Apply("radioLast6Months");
            Near(DateTime.Now.AddMonths(-6), six.FromDate);
            Assert.Equal(TradeRangeType.DateRange, six.Type);
            Near(DateTime.Now.AddYears(-1), Apply("radioLast12Months").FromDate);
            TradeRangeSelection days = Apply("radioLastXDays", "editLastXDays", "10");
            Near(DateTime.Now.AddDays(-10), days.FromDate);
            Assert.Equal("Last 10 Days", days.Description);
            // Text that is not a number falls back to 100.
            Assert.Equal("Last 100 Days", Apply("radioLastXDays", "editLastXDays", "ten").Description);
            Assert.Equal("Last 3 Months", Apply("radioLastXMonths", "editXMonths", "3").Description);
            TradeRangeSelection trades = Apply("radioLastXTrades", "editLastXTrades", "25");
            Assert.Equal(TradeRangeType.TradeAmount, trades.Type);
            Assert.Equal(25, trades.TradeCount);
            Assert.Equal("Last 25 Trades", trades.Description);

            TradeRangeSelection between = new TradeRangeSelection();
            Dialog form = Open(between);
            DateTime early = new DateTime(2014, 1, 1), late = new DateTime(2014, 6, 1);
            // The two dates are entered latest first, and the selection is expected to put them in
            // order.
            Field<RadDateTimePicker>(form, "dtBetween1").Value = late;
            Field<RadDateTimePicker>(form, "dtBetween2").Value = early;
            Field<RadRadioButton>(form, "radioBetween").IsChecked = true;
            Field<RadButton>(form, "btnApply").PerformClick();
            Assert.Equal(early, between.FromDate);
            Assert.Equal(late, between.UntilDate);
            // The description uses DateTime's default format, so it follows the current culture.
            Assert.Equal(string.Format("Between {0} - {1}", early, late), between.Description);
        }

        [Fact]
        public void No_option_or_a_bad_number_is_refused_with_a_message()
        {
            Dialog form = Open(new TradeRangeSelection());
            // shown() is expected to give the text of the message box raised by the next step.
            Func<string> shown = AnswerMessageBox();
            Field<RadButton>(form, "btnApply").PerformClick();
            Assert.Equal("Your action is required", shown());
            // A refused Apply leaves the dialog open.
            Assert.True(form.Visible);

            RadTextBox box = Field<RadTextBox>(form, "editLastXTrades");
            box.Text = "0";
            shown = AnswerMessageBox();
            // The Leave handler is called directly; the 0 entered is refused and reset to 100.
            Call(form, "editCount_Leave", box, EventArgs.Empty);
            Assert.Equal("Please check your input", shown());
            Assert.Equal("100", box.Text);
            form.Close();
        }

        [Fact]
        public void Escape_and_Abort_cancel_and_the_values_come_back()
        {
            Dialog form = Open(new TradeRangeSelection());
            Field<RadTextBox>(form, "editLastXTrades").Text = "42";
            DateTime from = new DateTime(2015, 3, 4, 5, 6, 7);
            Field<RadDateTimePicker>(form, "dtFrom").Value = from;
            // Escape cancels, yet the values typed before it are stored and come back in the next
            // dialog made with the same Config.
            form.Escape();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.False(form.Visible);

            form = Open(new TradeRangeSelection());
            Assert.Equal("42", Field<RadTextBox>(form, "editLastXTrades").Text);
            Assert.Equal(from, Field<RadDateTimePicker>(form, "dtFrom").Value);
            Field<RadButton>(form, "btnCancel").PerformClick();
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
        }

        [Fact]
        public void ApplySelection_restores_a_selection()
        {
            Dialog form = Open(new TradeRangeSelection());
            DateTime early = new DateTime(2014, 1, 1), late = new DateTime(2014, 6, 1);
            form.ApplySelection(new TradeRangeSelection { SelectedButton = "radioBetween", FromDate = early, UntilDate = late });
            Assert.True(Field<RadRadioButton>(form, "radioBetween").IsChecked);
            Assert.Equal(early, Field<RadDateTimePicker>(form, "dtBetween1").Value);
            Assert.Equal(late, Field<RadDateTimePicker>(form, "dtBetween2").Value);
            // Without SelectedButton, the option is picked from Type (here TradeAmount), and
            // TradeCount fills the box.
            form.ApplySelection(new TradeRangeSelection { Type = TradeRangeType.TradeAmount, TradeCount = 7 });
            Assert.True(Field<RadRadioButton>(form, "radioLastXTrades").IsChecked);
            Assert.Equal("7", Field<RadTextBox>(form, "editLastXTrades").Text);
            form.Close();
        }
    }

    public class ChartAndStateTests
    {
        [Fact]
        public void Screenshoot_draws_the_growth_line_red_below_zero()
        {
            Form form = new Form();
            form.Show();
            ChartCapture capture = new ChartCapture(form, new Size(200, 50));
            Bitmap chart = capture.Screenshoot(Data("111111.history.csv"));
            Assert.Equal(new Size(200, 50), chart.Size);
            List<Color> pixels = Enumerable.Range(0, 200).SelectMany(x => Enumerable.Range(0, 50).Select(y => chart.GetPixel(x, y))).ToList();
            // Red is expected for the part of the growth line below zero and RoyalBlue for the
            // rest.
            Assert.Contains(Color.Red.ToArgb(), pixels.Select(c => c.ToArgb()));
            Assert.Contains(Color.RoyalBlue.ToArgb(), pixels.Select(c => c.ToArgb()));
            // The 000000 file is expected to give no picture.
            Assert.Null(capture.Screenshoot(Data("000000.history.csv")));
            form.Close();
        }

        [Fact]
        public void takeComponentScreenShot_copies_a_shown_control()
        {
            // A tool window's title bar and borders are drawn here, so the client area lies inside them.
            Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(50, 50), FormBorderStyle = FormBorderStyle.FixedToolWindow };
            Panel panel = new Panel { BackColor = Color.Red, Location = new Point(10, 10), Size = new Size(60, 40) };
            form.Controls.Add(panel);
            form.Show();
            // The condition is never true, so this only keeps the message loop running for about
            // 500 ms so that the form gets painted.
            Pump(() => false, 500);
            Bitmap shot = ChartCapture.takeComponentScreenShot(panel);
            Assert.Equal(panel.Size, shot.Size);
            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(30, 20).ToArgb());
            // A red corner pixel shows that the copy starts at the panel's own corner and not at
            // the window's frame.
            Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(1, 1).ToArgb());
            form.Close();
        }

        static IEnumerable<string> States(ItemStateManager sm) => ((CompositeStateNode)sm.RootState).States.Select(s => s.Name);

        [Fact]
        public void State_managers_give_their_states()
        {
            // Assert.Equal on sequences checks order too, so the states must come in this order.
            Assert.Equal(new[] { "IsInEditMode", "IsLastDataCell" }, States(new GridDataCellElementStateManager().CreateStateManager()));
            ItemStateManager expander = new GridGroupExpanderCellElementStateManager().CreateStateManager();
            Assert.Equal(new[] { "Expanded" }, States(expander));
            Assert.Equal(new[] { "Expanded" }, expander.DefaultVisibleStates);
            ItemStateManager table = new TableElementStateManagerFactory().CreateStateManager();
            Assert.Equal(new[] { "HasColumnHeaders" }, States(table));
            Assert.Equal(new[] { "HasColumnHeaders" }, table.DefaultVisibleStates);
        }
    }
}
