/*
 * Holds one signal's trade history as a list of TradeInfo rows read from a CSV file, and derives
 * account statistics and chart series from it. ParseCSV builds the list in reverse file order,
 * sets the fields taken from the file name and counts rows per symbol. Every statistic and series
 * then walks the list in that stored order. Rows of type Trade feed the statistics, while
 * BalanceChange rows only move the equity baseline in the drawdown figures. Each series method
 * clears a chart Series and refills it with one point per kept trade. It asks IsFiltered about
 * every row, so that method's running trade counter stays in step with the list.
 */
namespace SignalClasses
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms.DataVisualization.Charting;

    // ------------------------------------------------------------------------------
    public class TradeHistory : List<TradeInfo>
    {
        /// <summary>
        /// Set by ParseCSV from the number in the file name; 0 when the name carries none.
        /// </summary>
        public int SignalIndex;
        public String Filename;
        /// <summary>
        /// File name without its directory, as set by ParseCSV.
        /// </summary>
        public String SignalName;

        /// <summary>
        /// Span in 30-day months from the exit of the first Trade row to the entry of the last
        /// Trade row in list order, rounded to whole months. Math.Abs makes the result the same
        /// whether the list runs oldest-first or newest-first. Example: 95 days gives 95/30 = 3.17,
        /// rounded to 3. Both dates must have values whenever at least one trade exists.
        /// </summary>
        public double TradedMonths
        {
            get
            {
                var l = this.FindAll(x => x.TradeType == TradeInfoType.Trade);
                if (l.Count > 0)
                {
                    return Math.Abs(Math.Round((l.First().DateExit.Value - l.Last().DateEntry.Value).TotalDays / 30, 0));
                }
                return 0;
            }
        }

        /// <summary>
        /// Sums the net result (PL plus swap plus commission) of trades whose raw PL is positive,
        /// so a winner whose costs outweigh its PL still lowers this total.
        /// </summary>
        public double GrossProfit
        {
            get
            {
                var res = 0D;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.PL > 0))
                {
                    res += T.PL + T.Swap + T.Commission;
                }

                return res;
            }
        }

        /// <summary>
        /// Applies the same netting to trades with negative raw PL, so the result is zero or below;
        /// trades with PL exactly zero fall into neither gross figure but do count in Profit.
        /// </summary>
        public double GrossLoss
        {
            get
            {
                var res = 0D;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.PL < 0))
                {
                    res += T.PL + T.Commission + T.Swap;
                }

                return res;
            }
        }

        /// <summary>
        /// Net result over all Trade rows; balance changes are left out.
        /// </summary>
        public double Profit
        {
            get
            {
                var res = 0D;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade))
                {
                    res += T.PL + T.Commission + T.Swap;
                }

                return res;
            }
        }

        /// <summary>
        /// Mean raw PL of winning trades, without swap or commission, unlike GrossProfit; 0 when no
        /// trade won.
        /// </summary>
        public double AvrgProfit
        {
            get
            {
                var avg = 0D;
                var cnt = 0;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.PL > 0))
                {
                    cnt++;
                    avg += T.PL;
                }

                if (cnt == 0)
                {
                    return 0;
                }

                return avg / cnt;
            }
        }

        /// <summary>
        /// Largest percentage drop from a running equity peak, measured separately in each segment
        /// between BalanceChange rows. Each balance change adds its PL to equity, resets the peak
        /// and opens a new slot, so a deposit is not counted as a gain nor a withdrawal as a loss.
        /// Example: a deposit makes equity 1000, a trade lifts it to 1200 (peak 1200), and the next
        /// drops it to 900: (1 - 900/1200) * 100 = 25.
        /// </summary>
        public double MaxClosedDD
        {
            get
            {
                // Double.MinValue lets the first trade after a reset set the peak, whatever its
                // equity.
                var maxEq = Double.MinValue;
                var Eq = 0D;

                var gListDDs = new List<double>();
                // Slot for the segment before any balance change.
                gListDDs.Add(0);

                foreach (var T in this)
                {
                    if (T.TradeType == TradeInfoType.BalanceChange)
                    {
                        maxEq = Double.MinValue;
                        Eq += T.PL;
                        gListDDs.Add(0);
                        continue;
                    }

                    Eq += T.PL + T.Swap + T.Commission;
                    maxEq = Math.Max(maxEq, Eq);
                    // The peak must be positive, or the ratio Eq/maxEq would not give a meaningful
                    // percentage.
                    if (maxEq > 0 &&Eq < maxEq)
                    {
                        var DD = (1 - ((Eq / maxEq))) * 100;
                        gListDDs[gListDDs.Count - 1] = Math.Max(gListDDs[gListDDs.Count - 1], DD);
                    }
                }

                // Largest slot over all segments; 0 when equity never fell below a positive peak.
                var res = 0D;
                foreach (var d in gListDDs)
                {
                    res = Math.Max(res, d);
                }

                return res;
            }
        }

        /// <summary>
        /// Largest drop in account currency from the equity peak. Unlike MaxClosedDD, balance
        /// changes raise equity and the peak just as trades do, and no reset happens. A drop is
        /// recorded only on a Trade row. Example: with a peak of 5000, a trade that brings equity
        /// to 4200 gives 800. The peak starts at 0, so drops while equity is at or below zero are
        /// not counted.
        /// </summary>
        public double MaxClosedDDUSD
        {
            get
            {
                var maxEq = 0D;
                var Eq = 0D;
                var res = 0D;
                foreach (var T in this)
                {
                    Eq += T.PL + T.Swap + T.Commission;
                    maxEq = Math.Max(maxEq, Eq);
                    if (maxEq > 0 && Eq < maxEq)
                    {
                        if (T.TradeType == TradeInfoType.Trade)
                        {
                            var DD = maxEq - Eq;
                            res = Math.Max(res, DD);
                        }
                    }
                }


                return res;
            }
        }

        /// <summary>
        /// Mean raw PL of losing trades; it is negative, or 0 when no trade lost.
        /// </summary>
        public double AvrgLoss
        {
            get
            {
                var avg = 0D;
                var cnt = 0;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.PL < 0))
                {
                    cnt++;
                    avg += T.PL;
                }

                if (cnt == 0)
                {
                    return 0;
                }

                return avg / cnt;
            }
        }

        /// <summary>
        /// Total lots of trades whose type is exactly "buy" in any letter case; pending-order types
        /// such as "buy limit" are not included.
        /// </summary>
        public double LongLots
        {
            get
            {
                var res = 0D;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.Type.ToLower().Equals("buy")))
                {
                    res += T.Lots;
                }

                return res;
            }
        }

        /// <summary>
        /// Same as LongLots, for the type "sell".
        /// </summary>
        public double ShortLots
        {
            get
            {
                var res = 0D;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.Type.ToLower().Equals("sell")))
                {
                    res += T.Lots;
                }

                return res;
            }
        }

        /// <summary>
        /// Last Trade row in list order, or null when there is none.
        /// </summary>
        public TradeInfo LastTrade
        {
            get
            {
                TradeInfo res = null;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade))
                {
                    res = T;
                }

                return res;
            }
        }

        /// <summary>
        /// First Trade row in list order, or null when there is none.
        /// </summary>
        public TradeInfo FirstTrade
        {
            get
            {
                TradeInfo res = null;
                foreach (var T in this.FindAll(x => x.TradeType == TradeInfoType.Trade))
                {
                    res = T;
                    break;
                }

                return res;
            }
        }

        /// <summary>
        /// Counts only the exact type "buy", as LongLots does.
        /// </summary>
        public int LongTrades
        {
            get { return this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.Type.ToLower().Equals("buy")).Count; }
        }

        public int ShortTrades
        {
            get { return this.FindAll(x => x.TradeType == TradeInfoType.Trade && x.Type.ToLower().Equals("sell")).Count; }
        }

        /// <summary>
        /// Number of Trade rows, counted afresh on each read; IsFiltered reads it for every row
        /// when a trade-amount selection is active.
        /// </summary>
        public int TradeCount
        {
            get { return this.FindAll(x => x.TradeType == TradeInfoType.Trade).Count; }
        }

        /// <summary>
        /// Trades per active month: the trade count divided by the number of distinct calendar
        /// months that saw at least one entry, so months without trades do not lower it. The key
        /// Year*12+Month gives each month a unique number. Example: 10 entries in March and 2 in
        /// May give 12/2 = 6. Each Trade row needs an entry date.
        /// </summary>
        public double TradesPerMonth
        {
            get
            {
                var TradesByMonth = new Dictionary <int, int>();
                var cnt = 0;
                foreach (var t in this)
                {
                    if (t.TradeType == TradeInfoType.Trade)
                    {
                        var dt = t.DateEntry.Value;
                        var mon = dt.Year * 12 + dt.Month;
                        if (!TradesByMonth.ContainsKey(mon))
                        {
                            TradesByMonth.Add(mon, 1);
                        }
                        else
                        {
                            TradesByMonth[mon]++;
                        }

                        cnt++;
                    }
                }

                if (TradesByMonth.Count == 0)
                {
                    return 0;
                }
                return (double)cnt/TradesByMonth.Count;
            }
        }

        /// <summary>
        /// Mean of Diff in hours across Trade rows; 0 when there are none.
        /// </summary>
        public double AverageDuration
        {
            get
            {
                var res = 0D;
                var cnt = 0;
                foreach (var t in this)
                {
                    if (t.TradeType == TradeInfoType.Trade)
                    {
                        res += t.Diff.TotalHours;
                        cnt++;
                    }
                }

                if (cnt == 0)
                {
                    return 0;
                }

                return res / cnt;
            }
        }

        /// <summary>
        /// Each kept trade adds its PL in points. On the Trades axis a point is added with only a Y
        /// value, so the chart places it by sequence. On the date axis it sits at the entry time,
        /// and trades without an entry time are dropped.
        /// </summary>
        public void PLPointSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { t.PLPoints });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, t.PLPoints);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as PLPointSeries, but plots PL in account currency.
        /// </summary>
        public void PLSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { t.PL });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, t.PL);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plots the running net result (PL plus commission plus swap) of the kept trades, so the
        /// curve starts from zero at the first kept trade rather than from the full-history total.
        /// Example: kept results of +50 and -20 plot 50, then 30. A trade dropped from the date
        /// axis for lacking an entry time still adds to the sum.
        /// </summary>
        public void GrowthSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var eq = 0D;
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    eq += t.PL+t.Commission+t.Swap;
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { eq });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, eq);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plots a direction code: 1 buy, -1 sell, 2 buy limit or buy stop, -2 sell limit or sell
        /// stop, and 0 for any other type. Codes 1, -1, 2 and -2 each get their own point color.
        /// </summary>
        public void TradeTypeSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    // The checks run in turn on the lowered type; only one can match, since the
                    // strings differ.
                    var v = 0;
                    if (t.Type.ToLower().Equals("buy"))
                    {
                        v = 1;
                    }

                    if (t.Type.ToLower().Equals("sell"))
                    {
                        v = -1;
                    }

                    if (t.Type.ToLower().Equals("buy limit") || t.Type.ToLower().Equals("buy stop"))
                    {
                        v = 2;
                    }

                    if (t.Type.ToLower().Equals("sell limit") || t.Type.ToLower().Equals("sell stop"))
                    {
                        v = -2;
                    }

                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { (double)v });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, v);
                        }
                    }

                    // Colors the point just added; code 0 keeps the series' default color.
                    switch (v)
                    {
                        case 1:
                            SER.Points.Last().Color = System.Drawing.Color.Green;
                            break;
                        case -1:
                            SER.Points.Last().Color = System.Drawing.Color.Red;
                            break;
                        case -2:
                            SER.Points.Last().Color = System.Drawing.Color.DarkSalmon;
                            break;
                        case 2:
                            SER.Points.Last().Color = System.Drawing.Color.DarkSeaGreen;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Plots PL only for trades whose comment is exactly "[sl]" or "[tp]"; the match is
        /// case-sensitive.
        /// </summary>
        public void SLTPSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    if ((t.Comment.Equals("[sl]") || (t.Comment.Equals("[tp]"))))
                    {
                        if (TheType == TradeHistoryAxisType.Trades)
                        {
                            SER.Points.Add(new[] { t.PL });
                        }
                        else
                        {
                            if (t.DateEntry.HasValue)
                            {
                                SER.Points.AddXY(t.DateEntry, t.PL);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Running PL in points over the kept trades, starting from zero at the first kept trade.
        /// </summary>
        public void GrowthPointSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var eq = 0D;
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    eq += t.PLPoints;
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { eq });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, eq);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Running total of commission plus swap over the kept trades, which gives a cost curve.
        /// </summary>
        public void ComSwapGrowthSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var eq = 0D;
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    eq += t.Commission + t.Swap;
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { eq });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, eq);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plots commission plus swap per trade. On the date axis the point is placed at the exit
        /// time, and a trade is plotted only when it has an entry time.
        /// </summary>
        public void ComSwapSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { t.Commission + t.Swap });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateExit, t.Commission + t.Swap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plots each trade's duration from Diff.
        /// </summary>
        public void DurationSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    // compute the duration in hours
                    double f = t.Diff.TotalMinutes / 60;
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { f });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when row T must be left out of a series. It must see every row in order,
        /// because idx counts the Trade rows seen so far, including T, and the trade-amount test
        /// depends on that count. A null Selection keeps every row. The symbol test applies on top
        /// of the range type, and any failing test drops the row.
        /// </summary>
        private bool IsFiltered(ref int idx, TradeRangeSelection Selection, TradeInfo T)
        {
            if (T.TradeType == TradeInfoType.Trade) idx++;
            if (Selection != null)
            {
                if (Selection.Type == TradeRangeType.DateRange)
                {
                    // Keeps a row only when both its entry and its exit lie within
                    // FromDate..UntilDate. A null date compares false under lifted comparison, so
                    // a row missing a date is not dropped by this test.
                    if ((T.DateEntry < Selection.FromDate) || (T.DateExit > Selection.UntilDate))
                    {
                        return true;
                    }
                }

                if (Selection.Type == TradeRangeType.TradeAmount)
                {
                    // Keeps only the last Selection.TradeCount trades. Example: with 50 trades and
                    // a count of 10 the limit is 40, so trades 1 to 40 are dropped and 41 to 50
                    // are kept.
                    if (idx <= (TradeCount - Selection.TradeCount))
                    {
                        return true;
                    }
                }

                // Check wether the element has to be omitted
                if (Selection.Symbols != null)
                {
                    // The row is dropped unless some selected symbol matches it with that side
                    // enabled. Only the exact types "buy" and "sell" can pass, so pending-order
                    // types are always dropped while a symbol list is set, and an empty list drops
                    // every row.
                    var omit = true;
                    foreach (var RS in Selection.Symbols)
                    {
                        if (RS.Symbol.Equals(T.Symbol))
                        {
                            // Check wether BUY or SELL is of interest ?
                            if ((T.Type.ToLower().Equals("buy") && RS.Buy) || (T.Type.ToLower().Equals("sell") && RS.Sell))
                            {
                                omit = false;
                                break;
                            }
                        }
                    }

                    if (omit)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Plots the lot size of each kept trade.
        /// </summary>
        public void LotSizeSeries(Series SER, TradeHistoryAxisType TheType, TradeRangeSelection Selection)
        {
            SER.Points.Clear();
            var idx = 0;
            foreach (var t in this)
            {
                if (IsFiltered(ref idx, Selection, t))
                {
                    continue;
                }
                if (t.TradeType == TradeInfoType.Trade)
                {
                    if (TheType == TradeHistoryAxisType.Trades)
                    {
                        SER.Points.Add(new[] { t.Lots });
                    }
                    else
                    {
                        if (t.DateEntry.HasValue)
                        {
                            SER.Points.AddXY(t.DateEntry, t.Lots);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the file does not exist; other read errors reach the caller. Reads all
        /// lines first, then hands each one to TradeInfo.Parse in reverse order and skips lines
        /// that parse to null. Each parsed row that has a symbol raises that symbol's count in
        /// Symbols.
        /// </summary>
        public static TradeHistory ParseCSV(String FN)
        {
            if (!File.Exists(FN))
            {
                return null;
            }

            var TH = new TradeHistory();
            TH.Filename = FN;
            TH.SignalIndex = ParseSignalIndex(FN);
            TH.SignalName = Path.GetFileName(FN);

            var Lines = new List<String>(); // Lines in reverse order
            using (StreamReader sr = new StreamReader(FN))
            {
                while (!sr.EndOfStream)
                {
                    Lines.Add(sr.ReadLine());
                }
                Lines.Reverse();
            }

            foreach (var s in Lines)
            {
                var tt = TradeInfo.Parse(s);
                if (tt != null)
                {
                    TH.Add(tt);
                    if (tt.Symbol != null)
                    {
                        if (!TH.Symbols.ContainsKey(tt.Symbol))
                        {
                            TH.Symbols.Add(tt.Symbol, 1);
                        }
                        else
                        {
                            TH.Symbols[tt.Symbol]++;
                        }
                    }
                }
            }

            return TH;
        }


        /// <summary>
        /// Takes the run of digits just before ".history" in a name matching digits, ".history",
        /// anything, then ".csv"; "12345.history.csv" gives 12345. Returns 0 when the pattern is
        /// absent or the digits overflow Int32, since TryParse then leaves res at 0.
        /// </summary>
        public static int ParseSignalIndex(String FN)
        {
            var res = 0;
            if (Regex.IsMatch(FN, "([0-9]+)\\.history.*\\.csv"))
            {
                var MC = Regex.Match(FN, "([0-9]+)\\.history.*\\.csv");
                var a = MC.Groups[1].ToString();
                Int32.TryParse(a, out res);
            }

            return res;
        }

        /// <summary>
        /// Maps each symbol to the number of parsed rows that carry it, non-trade rows included;
        /// only ParseCSV fills it.
        /// </summary>
        public Dictionary<String, int> Symbols = new Dictionary<String, int>();

        [DllImport("kernel32.dll")]
        static extern void OutputDebugString(string lpOutputString);
    }
}
