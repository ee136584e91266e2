/*
 * Tests for the SignalClasses trade-history statistics, chart series builders, range selections,
 * and the signal-page scraper with its Redis-backed pool. TradeHistoryTests parse one sample
 * history once and check figures worked out from its five trades. WebDetailsTests need the
 * configured signal-page server and the Redis server named in RedisServer to be running. One of
 * them reruns the scraper in a separate AppDomain with a changed page address.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using SignalClasses;
using Xunit;
using static SignalAuditor.Tests.Helpers;

namespace SignalAuditor.Tests
{
    public class TradeHistoryTests
    {
        /// <summary>
        /// Parsed once and shared by every test in the class, so no test may change it.
        /// </summary>
        static readonly TradeHistory H = TradeHistory.ParseCSV(Data("111111.history.csv"));

        static double[] Y(Action<Series, TradeHistoryAxisType, TradeRangeSelection> build, TradeRangeSelection selection = null)
        {
            Series s = new Series();
            build(s, TradeHistoryAxisType.Trades, selection);
            // Rounding to two decimals lets sums of doubles compare exactly with the literals
            // below.
            return s.Points.Select(p => Math.Round(p.YValues[0], 2)).ToArray();
        }

        [Fact]
        public void ParseCSV_works_out_the_figures()
        {
            Assert.Equal(111111, H.SignalIndex);
            Assert.Equal(7, H.Count);
            // Seven rows, of which only five are trades.
            Assert.Equal(5, H.TradeCount);
            Assert.Equal(-108.0, H.Profit, 6);
            // Gross figures are net of commission and swap. The winners 50, 30 and 60, less 0.7,
            // 0.9 and 2.1, give 136.3. The losers -40 and -200, less 1.9 and 2.4, give -244.3.
            // Together they make the profit of -108.
            Assert.Equal(136.3, H.GrossProfit, 6);
            Assert.Equal(-244.3, H.GrossLoss, 6);
            // Averages use the raw PL instead: (50 + 30 + 60) / 3 = 46.667 and (-40 - 200) / 2 =
            // -120.
            Assert.Equal(46.667, H.AvrgProfit, 3);
            Assert.Equal(-120, H.AvrgLoss, 6);
            // Type 1 trades count as long (0.1 + 0.2 lots) and type -1 trades as short (0.2 + 0.3
            // lots). The single type 2 trade counts as neither, so long and short trades add up to
            // four of the five.
            Assert.Equal(0.3, H.LongLots, 6);
            Assert.Equal(0.5, H.ShortLots, 6);
            Assert.Equal(2, H.LongTrades);
            Assert.Equal(2, H.ShortTrades);
            Assert.Equal(3.993, H.MaxClosedDD, 3);
            Assert.Equal(302.4, H.MaxClosedDDUSD, 6);
            Assert.Equal(2, H.TradedMonths);
            // Five trades spread over the three months January to March.
            Assert.Equal(5.0 / 3, H.TradesPerMonth, 6);
            // January of two years is two months.
            TradeHistory years = new TradeHistory();
            foreach (int year in new[] { 2014, 2014, 2015 })
                years.Add(new TradeInfo { TradeType = TradeInfoType.Trade, DateEntry = new DateTime(year, 1, 3) });
            Assert.Equal(1.5, years.TradesPerMonth, 6);
            // The mean of the durations 4, 8, 24, 6 and 48 plotted below: 90 / 5 = 18.
            Assert.Equal(18, H.AverageDuration, 6);
            Assert.Equal(new Dictionary<string, int> { { "GBPUSD", 2 }, { "EURUSD", 3 } }, H.Symbols);
            Assert.Equal(new DateTime(2014, 1, 3, 10, 0, 0), H.FirstTrade.DateEntry);
            Assert.Equal(new DateTime(2014, 3, 10, 8, 0, 0), H.LastTrade.DateEntry);
            // The second sample file must give null rather than an empty history.
            Assert.Null(TradeHistory.ParseCSV(Data("000000.history.csv")));
        }

        [Fact]
        public void Parse_reads_trades_and_balance_rows_and_refuses_the_rest()
        {
            TradeInfo sell = TradeInfo.Parse("2014.05.01 10:00:00;Sell;1.00;USDJPY;102.500;103.000;102.000;2014.05.01 11:00:00;102.300;-7.00;0.00;190.00;");
            Assert.Equal(TradeInfoType.Trade, sell.TradeType);
            // A sell entered at 102.500 and closed at 102.300 gains 0.200, which the assertion
            // expects as 200 points.
            Assert.Equal(200, sell.PLPoints);
            Assert.Equal(TimeSpan.FromHours(1), sell.Diff);
            // The empty field after the final semicolon becomes an empty comment.
            Assert.Equal("", sell.Comment);
            TradeInfo balance = TradeInfo.Parse("2014.04.30 09:00:00;Balance;;;;;;;;;;5000.00;Deposit");
            Assert.Equal(TradeInfoType.BalanceChange, balance.TradeType);
            Assert.Equal(5000, balance.PL);
            Assert.Null(balance.Symbol);
            // A header row, a row with too few fields and an empty line all give null.
            Assert.Null(TradeInfo.Parse("Time;Type;Volume;Symbol;Price;S/L;T/P;Time;Price;Commission;Swap;Profit;Comment"));
            Assert.Null(TradeInfo.Parse("2014.05.01;Sell"));
            Assert.Null(TradeInfo.Parse(""));
        }

        [Fact]
        public void Series_builders_plot_each_trade()
        {
            Assert.Equal(new[] { 500.0, -200, 300, 200, -1000 }, Y(H.PLPointSeries));
            Assert.Equal(new[] { 50.0, -40, 30, 60, -200 }, Y(H.PLSeries));
            // Growth accumulates the net results 49.3, -41.9, 29.1, 57.9 and -202.4, ending at the
            // profit of -108. Point growth and commission-swap growth accumulate in the same way.
            Assert.Equal(new[] { 49.3, 7.4, 36.5, 94.4, -108 }, Y(H.GrowthSeries));
            Assert.Equal(new[] { 1.0, -1, 2, -1, 1 }, Y(H.TradeTypeSeries));
            // Only the three trades with a comment are plotted, each at its PL.
            Assert.Equal(new[] { -40.0, 30, -200 }, Y(H.SLTPSeries));
            Assert.Equal(new[] { 500.0, 300, 600, 800, -200 }, Y(H.GrowthPointSeries));
            Assert.Equal(new[] { -0.7, -2.6, -3.5, -5.6, -8 }, Y(H.ComSwapGrowthSeries));
            Assert.Equal(new[] { -0.7, -1.9, -0.9, -2.1, -2.4 }, Y(H.ComSwapSeries));
            Assert.Equal(new[] { 4.0, 8, 24, 6, 48 }, Y(H.DurationSeries));
            Assert.Equal(new[] { 0.1, 0.2, 0.1, 0.3, 0.2 }, Y(H.LotSizeSeries));

            Series types = new Series();
            H.TradeTypeSeries(types, TradeHistoryAxisType.Trades, null);
            // Types 1, -1 and 2 are colored green, red and dark sea green.
            Assert.Equal(new[] { Color.Green, Color.Red, Color.DarkSeaGreen, Color.Red, Color.Green }, types.Points.Select(p => p.Color));

            // By date, each trade is placed at its entry, and its commission and swap at its exit.
            List<TradeInfo> trades = H.FindAll(t => t.TradeType == TradeInfoType.Trade);
            foreach (Action<Series, TradeHistoryAxisType, TradeRangeSelection> build in new Action<Series, TradeHistoryAxisType, TradeRangeSelection>[] {
                H.PLPointSeries, H.PLSeries, H.GrowthSeries, H.TradeTypeSeries, H.GrowthPointSeries, H.ComSwapGrowthSeries, H.DurationSeries, H.LotSizeSeries })
            {
                Series byDate = new Series();
                build(byDate, TradeHistoryAxisType.Date, null);
                Assert.Equal(trades.Select(t => t.DateEntry.Value.ToOADate()), byDate.Points.Select(p => p.XValue));
                Assert.Equal(Y(build), byDate.Points.Select(p => Math.Round(p.YValues[0], 2)));
            }
            Series swaps = new Series();
            H.ComSwapSeries(swaps, TradeHistoryAxisType.Date, null);
            Assert.Equal(trades.Select(t => t.DateExit.Value.ToOADate()), swaps.Points.Select(p => p.XValue));
            Series stops = new Series();
            H.SLTPSeries(stops, TradeHistoryAxisType.Date, null);
            // Stop-loss and take-profit points keep the entry date, but only trades whose comment
            // is not empty appear.
            Assert.Equal(trades.Where(t => t.Comment != "").Select(t => t.DateEntry.Value.ToOADate()), stops.Points.Select(p => p.XValue));
        }

        [Fact]
        public void Selections_keep_a_date_range_the_last_entries_or_a_symbol_side()
        {
            TradeRangeSelection range = new TradeRangeSelection { FromDate = new DateTime(2014, 2, 1), UntilDate = new DateTime(2014, 3, 1) };
            // Only the trades with PL 30 and 60 fall inside the range.
            Assert.Equal(new[] { 30.0, 60 }, Y(H.PLSeries, range));

            // The last four trades; the withdrawal between them is not counted.
            TradeRangeSelection last = new TradeRangeSelection { Type = TradeRangeType.TradeAmount, TradeCount = 4 };
            Assert.Equal(new[] { -40.0, 30, 60, -200 }, Y(H.PLSeries, last));

            TradeRangeSelection eurBuys = new TradeRangeSelection { Symbols = new List<TradeRangeSymbol> { new TradeRangeSymbol { Symbol = "EURUSD", Buy = true } } };
            // Only the EURUSD buy passes at first; setting Sell on the same entry adds the EURUSD
            // sell of 60.
            Assert.Equal(new[] { 50.0 }, Y(H.PLSeries, eurBuys));
            eurBuys.Symbols[0].Sell = true;
            Assert.Equal(new[] { 50.0, 60 }, Y(H.PLSeries, eurBuys));
        }
    }

    public class WebDetailsTests
    {
        /// <summary>
        /// Read from the test configuration; every pool test except the last needs a Redis server
        /// at this address.
        /// </summary>
        static readonly string Redis = ConfigurationManager.AppSettings["RedisServer"];

        [Fact]
        public void TryParse_reads_every_field_of_the_signal_page()
        {
            WebDetails wd = new WebDetails();
            Assert.True(wd.TryParse(111111));
            // The accented letters make these assertions depend on how the page text is decoded.
            Assert.Equal("Zürich Trend", wd.SignalName);
            Assert.Equal("Jörg Müller", wd.Author);
            Assert.Equal(30, wd.Price);
            Assert.Equal(12, wd.Subscribers);
            Assert.Equal(1.85, wd.ProfitFactor);
            Assert.Equal(500, wd.Leverage);
            Assert.Equal(40, wd.WeeksTraded);
            Assert.Equal(3, wd.TradesPerWeek);
            Assert.Equal(17.4, wd.MaxDD);
            Assert.Equal(10000, wd.InitialDeposit);
            Assert.Equal("USD", wd.Currency);
            Assert.False(wd.IsDemo);
            Assert.Equal(7, wd.Reviews);
            Assert.Equal(2.35, wd.RecoveryFactor);
            Assert.Equal(118, wd.Trades);
            Assert.Equal(0.21, wd.SharpeRatio);
            Assert.Equal("ExampleBroker-Live", wd.Broker);

            WebDetails demo = new WebDetails();
            Assert.True(demo.TryParse(222222));
            Assert.True(demo.IsDemo);
            // A negative recovery factor and a different currency must parse as well.
            Assert.Equal(-0.4, demo.RecoveryFactor);
            Assert.Equal("EUR", demo.Currency);
        }

        [Fact]
        public void TryParse_fails_for_an_unknown_signal_or_no_server()
        {
            Assert.False(new WebDetails().TryParse(999999));
            // In the new domain SignalPageUrl points where the test expects no server, with {0}
            // taking the signal id. The boxed false the callback stores is compared with false.
            Assert.Equal(false, WithSetting("SignalPageUrl", "http://127.0.0.1:9/en/signals/{0}", ParseWithoutServer));
        }

        static void ParseWithoutServer()
        {
            // Static, so the delegate can cross into the other AppDomain without a test instance;
            // the result comes back through domain data.
            AppDomain.CurrentDomain.SetData("result", new WebDetails().TryParse(111111));
        }

        [Fact]
        public void Pool_scrapes_into_redis_and_loads_back()
        {
            WebDetailsPool pool = new WebDetailsPool(Redis, TimeSpan.FromHours(1));
            Assert.True(pool.Ping);
            // With true, Find may fetch a missing signal, and a second Find returns the very same
            // cached object.
            WebDetails found = pool.Find(222222, true);
            Assert.Equal("Steady Scalper", found.SignalName);
            Assert.Same(found, pool.Find(222222));
            // An unknown signal stays null even when fetching is allowed.
            Assert.Null(pool.Find(999999, true));

            // A new pool reads back from Redis what the first pool stored.
            WebDetails loaded = new WebDetailsPool(Redis, TimeSpan.FromHours(1)).Load(222222);
            Assert.Equal("Steady Scalper", loaded.SignalName);
            Assert.Equal(8.2, loaded.MaxDD);

            WebDetailsPool all = new WebDetailsPool(Redis, TimeSpan.FromHours(1));
            all.LoadAll();
            // LoadAll fills the pool itself, which is indexed by signal id.
            Assert.Equal(300, all[222222].Trades);
        }

        [Fact]
        public void Pool_loads_asynchronously_and_checks_expiration()
        {
            WebDetailsPool expired = new WebDetailsPool(Redis, TimeSpan.Zero);
            Assert.NotNull(expired.Find(111111, true));
            // With a zero lifetime the entry is already expired, so a plain Find gives null; with
            // false as the third argument it is returned anyway.
            Assert.Null(expired.Find(111111));
            Assert.NotNull(expired.Find(111111, false, false));

            WebDetailsPool pool = new WebDetailsPool(Redis, TimeSpan.FromHours(1));
            WebDetails item = null;
            ManualResetEvent one = new ManualResetEvent(false), all = new ManualResetEvent(false);
            // The callbacks only store the item and set events, and the test waits on each event
            // for up to ten seconds.
            pool.OnLoadFinished = d => { item = d; one.Set(); };
            pool.OnLoadAllFinished = (s, e) => all.Set();
            pool.LoadAsync(111111);
            Assert.True(one.WaitOne(10000));
            Assert.Equal("Zürich Trend", item.SignalName);
            pool.LoadAllAsync();
            Assert.True(all.WaitOne(10000));
            Assert.True(pool.ContainsKey(111111));
        }

        [Fact]
        public void Pool_without_redis_pings_false_and_loads_nothing()
        {
            // No Redis server is expected at this address, so every call must fail without
            // throwing.
            WebDetailsPool pool = new WebDetailsPool("127.0.0.1:1", TimeSpan.FromHours(1));
            Assert.False(pool.Ping);
            Assert.Null(pool.Load(111111));
            pool.LoadAll();
            Assert.Empty(pool);
        }
    }
}
