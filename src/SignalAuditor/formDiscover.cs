/*
 * Lists trade-history CSV files in a grid, one row per signal, showing figures parsed from each
 * file, details from a web cache and a small growth chart image. The file list is fixed when the
 * form is built: either it is passed in, or it comes from the Downloads folder. Showing the form
 * triggers a reload. A reload parses the files while a progress window runs on a second thread,
 * then adds all rows at once and rebuilds the column menu. Window size, column width, order and
 * visibility, and the always-on-top choice are read from and written back to the shared config
 * under "formDiscover:" keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using SignalClasses;

namespace SignalAuditor
{
    public partial class formDiscover : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Set once in the constructor, so a reload parses the same list again and does not rescan
        /// the folder.
        /// </summary>
        List<string> FilesToParse;
        public delegate void delLoadRequest(string FN);
        Melrotor.Config.ConfigRegistry Config;
        /// <summary>
        /// Called on a row double-click, unless web mode is checked, with that row's Filename cell;
        /// nothing happens while it is null.
        /// </summary>
        public delLoadRequest OnLoadRequest;
        /// <summary>
        /// Looked up by signal index for each parsed file; a null result leaves the web-detail
        /// columns of that row empty.
        /// </summary>
        WebDetailsPool Cache;
        /// <summary>
        /// Maps a signal index to the display name used in the Name column.
        /// </summary>
        System.Collections.Generic.Dictionary<int, string> SignalNames;
        public formDiscover(List<string> Files,Melrotor.Config.ConfigRegistry conf,WebDetailsPool iCache,System.Collections.Generic.Dictionary<int, string> iSignalNames)
        { //if Files==null Discover from default Directory
            this.InitializeComponent();
            Config = conf;
            SignalNames = iSignalNames;
            Cache = iCache;
            if (Files != null) FilesToParse = Files;
            else FilesToParse = Directory.EnumerateFiles(getDownloadFolderPath()).ToList().FindAll(x => x.EndsWith(".csv")).FindAll(x => x.Contains(".history"));
            // Each config read falls back to the designer's value when the key is absent.
            this.Width = Config.AsInteger("formDiscover:Width", this.Width);
            this.Height = Config.AsInteger("formDiscover:Height", this.Height);
            // Setting Checked raises mnTopMost_CheckedChanged when the value changes, which also
            // applies TopMost to the form.
            mnTopMost.Checked = Config.AsBool("formDiscover:TopMost", mnTopMost.Checked);

            
            AddColumn("SignalID", true);
            AddColumn("Name");
            // The Growth column holds the 200-pixel-wide chart bitmaps, so its 205 width fits
            // them.
            grid2.Columns.Add(new Telerik.WinControls.UI.GridViewImageColumn("Growth"));
            grid2.Columns["Growth"].Width = 205;
            AddColumn("Symbols", true);
            AddColumn("Trades", true);
            AddColumn("MaxDD Web", true);
            AddColumn("RecoveryFactor", true);
            AddColumn("SharpeRatio", true);
            AddColumn("Avrg Duration(h)", true);
            AddColumn("Trades/Month", true);
            AddColumn("Traded Months", true);
            AddColumn("Profit USD", true);
            AddColumn("Gross Profit USD", true);
            AddColumn("Gross Loss USD", true);
            AddColumn("ProfitFactor", true);
            AddColumn("Long Lots", true);
            AddColumn("Short Lots", true);
            AddColumn("Long Trades#", true);
            AddColumn("Short Trades#", true);
            AddColumn("Avrg Profit USD", true);
            AddColumn("Avrg Loss USD", true);
            AddColumn("Filename", false);
            AddColumn("Updated", false);
            AddColumn("Currency", false);
            AddColumn("TradeType", false);
            AddColumn("Broker", false);
            AddColumn("Reviews", true);
            AddColumn("Subscribers", true);
            AddColumn("Price", true);
            
            // The loop walks a snapshot because Move reorders the live collection. A column with
            // no saved index defaults to its current one and is moved nowhere.
            foreach (Telerik.WinControls.UI.GridViewColumn Col in grid2.Columns.ToList())
            {
                Col.Width = Config.AsInteger("formDiscover:Col:Width:" + Col.Name, Col.Width);
                int DI = Config.AsInteger("formDiscover:Col:DisplayIndex:" + Col.Name, Col.Index);
                grid2.Columns.Move(Col.Index, DI);
            }
        }

        
        /// <summary>
        /// Reads the Downloads folder from the per-user shell-folders registry key, or takes the
        /// Downloads folder in the user's home when the key or value is absent.
        /// </summary>
        string getDownloadFolderPath()
        {
            object P =
                Microsoft.Win32.Registry.GetValue(
                    @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders",
                    "{374DE290-123F-4565-9164-39C4925E467B}",
                    null
                );
            return P != null ? P.ToString() : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        private void formDiscover_Shown(object sender, EventArgs e)
        {
            mnReload.PerformClick();
        }
        /// <summary>
        /// The menu item's Tag holds the column Name, set during reload. Items without a string
        /// Tag, or naming a column that does not exist, are ignored.
        /// </summary>
        private void ColumnFilterCheckedChanged(object sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.ToolStripMenuItem)
            {
                System.Windows.Forms.ToolStripMenuItem mn = sender as System.Windows.Forms.ToolStripMenuItem;
                if (mn.Tag is string && grid2.Columns.Contains((mn.Tag as string)))
                    grid2.Columns[(mn.Tag as string)].IsVisible = mn.Checked;
            }
        }
        private void grid1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
  
        }

        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                int number = (int)msg.WParam;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Key Overrided Events Error:" + ex.Message);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The stored Index is read back by the constructor as the display position. Visibility is
        /// read back only during reload, when the column menu is rebuilt.
        /// </summary>
        private void formDiscover_FormClosing(object sender, FormClosingEventArgs e)
        {
            foreach (Telerik.WinControls.UI.GridViewColumn Col in grid2.Columns)
            {
                Config["formDiscover:Col:Width:" + Col.Name] = Col.Width;
                Config["formDiscover:Col:Visible:" + Col.Name] = Col.IsVisible;
                Config["formDiscover:Col:DisplayIndex:" + Col.Name] = Col.Index;
            }
            Config["formDiscover:Width"] = this.Width;
            Config["formDiscover:Height"] = this.Height;
        }
        void mnTopMost_CheckedChanged(object sender, EventArgs e)
        {
            TopMost = mnTopMost.Checked;
            // The choice is written to config at once, not only when the form closes.
            Config["formDiscover:TopMost"] = TopMost;
        }
        private void mnColumns_DropDownOpening(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Number columns become decimal columns, which hold numeric values; other columns are
        /// plain columns. The new column is then fetched by the same name.
        /// </summary>
        private Telerik.WinControls.UI.GridViewDataColumn AddColumn(string Name,bool Number=false)
        {
            if (!Number)
                grid2.Columns.Add(Name);
            else
                grid2.Columns.Add(new Telerik.WinControls.UI.GridViewDecimalColumn(Name));
            return grid2.Columns[Name];
        }
        private void mnReload_Click(object sender, EventArgs e)
        {
            // The progress window is given the number of files as its total.
            formWaiting Waiting = new formWaiting(FilesToParse.Count);
            Waiting.TopMost = true;
            // The progress window is shown and pumped on this thread, so its handle belongs here.
            // The scan below therefore reaches it only through BeginInvoke or Invoke.
            System.Threading.Thread TH = new System.Threading.Thread(delegate ()
            {
                Waiting.Show();
                while (true)
                {
                    // GDI+ under Mono must not draw on two threads at once: the scan below takes
                    // the same lock to draw its charts.
                    lock (Waiting) Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            });
            // As a background thread it does not keep the process alive.
            TH.IsBackground = true;
            TH.Start();
            // The scan below stops once the progress window is closed and updates it through its
            // thread, so it waits until the window is shown and has its handle.
            while (!Waiting.Visible || !Waiting.IsHandleCreated) System.Threading.Thread.Sleep(10);

            // Rows are collected here and added to the grid in one AddRange after the scan.
            List<Telerik.WinControls.UI.GridViewDataRowInfo> LIST = new List<Telerik.WinControls.UI.GridViewDataRowInfo>();
            // The chart bitmaps of the earlier rows are released before the rows are dropped.
            foreach (Telerik.WinControls.UI.GridViewRowInfo R in grid2.Rows) (R.Cells["Growth"].Value as Bitmap)?.Dispose();
            grid2.Rows.Clear();
            grid2.Rows.AddNew().IsVisible = false;
            // Keys are signal indexes; values are the byte length of the file whose row is kept.
            // SignalRows gives that row so it can be taken out of LIST.
            System.Collections.Generic.Dictionary<int, long> SignalUpdatedList = new System.Collections.Generic.Dictionary<int, long>();
            System.Collections.Generic.Dictionary<int, Telerik.WinControls.UI.GridViewDataRowInfo> SignalRows = new System.Collections.Generic.Dictionary<int, Telerik.WinControls.UI.GridViewDataRowInfo>();
            // The hidden chart is hosted on this form; its 200x50 size fixes the size of every
            // Growth image.
            ChartCapture CP = new ChartCapture(this, new System.Drawing.Size(200, 50));
            int c = 0;
            foreach (string FN in FilesToParse)
            {
                // Closing the progress window ends the scan early; rows parsed so far are still
                // added.
                if (!Waiting.Visible) break;
                // The window is updated on its own thread.
                Waiting.BeginInvoke(new Action<int, string>(Waiting.Progress), c, System.IO.Path.GetFileName(FN)); c++;
                if (System.IO.File.Exists(FN))
                {
                    int Index = SignalClasses.TradeHistory.ParseSignalIndex(FN);
                    // Files whose parsed signal index is below 1 are skipped.
                    if (Index >= 1)
                    {
                        FileInfo F = new FileInfo(FN);
                        // With several files for one signal, a file is added only if it is larger
                        // than the last one added for that signal, and its row replaces the
                        // earlier one.
                        if (SignalUpdatedList.ContainsKey(Index) == false || SignalUpdatedList[Index] < F.Length)
                        {
                            SignalClasses.WebDetails DT = Cache.Find(Index, false, false);
                            TradeHistory H = SignalClasses.TradeHistory.ParseCSV(FN);
                            if (H != null)
                            {
                                Telerik.WinControls.UI.GridViewDataRowInfo row = new Telerik.WinControls.UI.GridViewDataRowInfo(grid2.MasterView);
                                if (DT != null)
                                {
                                    row.Cells["TradeType"].Value = DT.IsDemo  ? "Demo" : "Real";
                                    row.Cells["Broker"].Value = DT.Broker;
                                    
                                    row.Cells["MaxDD Web"].Value = DT.MaxDD;
                                    row.Cells["Subscribers"].Value = DT.Subscribers;
                                    row.Cells["Reviews"].Value = DT.Reviews;
                                    row.Cells["SharpeRatio"].Value = DT.SharpeRatio;
                                    row.Cells["RecoveryFactor"].Value = DT.RecoveryFactor;
                                    row.Cells["Price"].Value = DT.Price;
                                    row.Cells["Currency"].Value = DT.Currency;
                                }
                                row.Cells["SignalID"].Value = H.SignalIndex;
                                // Without a known name, the file name is shown instead.
                                row.Cells["Name"].Value = SignalNames.ContainsKey(H.SignalIndex) ? SignalNames[Index] : Path.GetFileName(H.Filename);
                                row.Cells["Symbols"].Value = H.Symbols.Count;
                                row.Cells["Trades"].Value = H.TradeCount;
                                row.Cells["Avrg Duration(h)"].Value = Math.Round(H.AverageDuration, 1);
                                row.Cells["Trades/Month"].Value = Math.Round(H.TradesPerMonth, 1);
                                row.Cells["Traded Months"].Value = Math.Round(H.TradedMonths, 0);

                                row.Cells["Profit USD"].Value = Math.Round(H.Profit,2);
                                row.Cells["Gross Profit USD"].Value = Math.Round(H.GrossProfit, 2);
                                row.Cells["Gross Loss USD"].Value = Math.Round(H.GrossLoss, 2);
                                // For example, a gross profit of 1500 and a gross loss of -600
                                // give 2.5. A zero loss gives 9999999, which is larger than any
                                // ordinary ratio.
                                row.Cells["ProfitFactor"].Value = H.GrossLoss != 0 ? Math.Round(H.GrossProfit / Math.Abs(H.GrossLoss), 2) : 9999999;
                                row.Cells["Long Trades#"].Value = H.LongTrades;
                                row.Cells["Short Trades#"].Value = H.ShortTrades;
                                row.Cells["Long Lots"].Value = Math.Round(H.LongLots,2);
                                row.Cells["Short Lots"].Value = Math.Round(H.ShortLots,2);
                                row.Cells["Avrg Profit USD"].Value = Math.Round(H.AvrgProfit,2);
                                row.Cells["Avrg Loss USD"].Value = Math.Round(H.AvrgLoss,2);

                                // A file last written 36 hours ago shows "1.5 Days ago".
                                row.Cells["Updated"].Value = string.Format("{0:f1} Days ago", (DateTime.Now - F.LastWriteTime).TotalDays);
                                Bitmap BM;
                                lock (Waiting) BM = CP.Screenshoot(FN);
                                row.Cells["Growth"].Value = BM;
                                // The row height matches the bitmap, which is 50 pixels with the
                                // chart built above.
                                row.Height = BM.Height;
                                row.Cells["Filename"].Value = H.Filename;
                                // A larger file for an already listed signal takes that signal's
                                // place in LIST.
                                if (SignalRows.ContainsKey(Index)) LIST.Remove(SignalRows[Index]);
                                SignalRows[Index] = row;
                                LIST.Add(row);
                                if (SignalUpdatedList.ContainsKey(Index))
                                    SignalUpdatedList[Index] = F.Length;
                                else
                                    SignalUpdatedList.Add(Index, F.Length);
                            }
                        }
                    }
                }
            }
            // The progress window, unless the user closed it, is closed on its own thread first, or
            // it would outlive the thread.
            if (Waiting.IsHandleCreated) Waiting.Invoke((MethodInvoker)Waiting.Close);
            if (TH.IsAlive) TH.Abort();
            grid2.Visible = false;
            grid2.Rows.AddRange(LIST.ToArray());
            grid2.Visible = true;
            //-----------------
            mnColumns.DropDown.Items.Clear();
            foreach (Telerik.WinControls.UI.GridViewColumn col in grid2.Columns)
            {
                bool ColVisible = Config.AsBool("formDiscover:Col:Visible:" + col.Name, col.IsVisible);
                ToolStripMenuItem mn = (ToolStripMenuItem)mnColumns.DropDown.Items.Add(col.HeaderText);
                mn.Tag = col.Name;
                mn.CheckOnClick = true;
                mn.CheckedChanged += new System.EventHandler(ColumnFilterCheckedChanged);
                mn.Checked = ColVisible;
                col.IsVisible = ColVisible;
            }
            WindowState = FormWindowState.Normal;
            // Raising TopMost and then restoring the user's setting brings the form in front once
            // the progress window has closed.
            TopMost = true;
            TopMost = mnTopMost.Checked;
        }

        private void grid2_FilterPopupInitialized(object sender, Telerik.WinControls.UI.FilterPopupInitializedEventArgs e)
        {
            // No filter popup is shown for any column.
            e.FilterPopup = null;
        }

        private void grid2_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Negative row indexes, which are not data rows, are ignored.
            if (e.RowIndex > -1)
            {
                Telerik.WinControls.UI.GridViewRowInfo row = grid2.Rows[e.RowIndex];
                if (!mnOpenWeb.Checked)
                {
                    if (OnLoadRequest != null)
                        OnLoadRequest(row.Cells["Filename"].Value.ToString());
                }
                else
                {
                    // Web mode opens the signal's page, built from the row's SignalID cell.
                    string URL = string.Format("https://www.mql5.com/en/signals/{0}", row.Cells["SignalID"].Value);
                    // Mono cannot open an address itself, so there it goes to xdg-open, the desktop's opener.
                    if (Type.GetType("Mono.Runtime") != null) Process.Start("xdg-open", URL); else Process.Start(URL);
                }
            }
        }

        private void mnBestFitColumns_Click(object sender, EventArgs e)
        {
            // The fitted widths are saved with the other column settings when the form closes.
            grid2.BestFitColumns();
        }
    }
}
