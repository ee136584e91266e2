/*
 * Runs the parts once from the command line, in a fixed order. It parses the history file named by
 * the first argument and prints its figures, then lets the date dialog fill a trade selection and
 * counts the growth points for it. It then looks up the signal's web details through a pool backed
 * by the Redis server named in the settings. Last, it asks the update server for versions, sends a
 * suggestion and checks the registered CID. Only the parsed history and the selection pass from
 * one step to the next.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Melrotor.Config;
using Melrotor.Update;
using SignalAuditor;
using SignalClasses;
using ValreRa;

namespace Example
{
    /// <summary>
    /// Shows how the parts are used: a history file's figures, a trade selection and its growth
    /// series, the signal's web details through the Redis cache, the update client and the CID.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With no argument, args[0] throws IndexOutOfRangeException before anything is shown.
            TradeHistory history = TradeHistory.ParseCSV(args[0]);
            Console.WriteLine("Signal {0}: {1} trades, profit {2:f2}, max closed drawdown {3:f2}%, {4} symbols",
                history.SignalIndex, history.TradeCount, history.Profit, history.MaxClosedDD, history.Symbols.Count);

            TradeRangeSelection selection = new TradeRangeSelection();
            // The selection object is handed over by reference for the dialog to fill, and it is
            // only used when the user confirms with OK.
            using (formDateSelection dialog = new formDateSelection(new ConfigRegistry("SignalAuditor.Example"), ref selection))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Series growth = new Series();
                    history.GrowthSeries(growth, TradeHistoryAxisType.Trades, selection);
                    Console.WriteLine("{0}: {1} growth points", selection.Description, growth.Points.Count);
                }
            }

            string redis = ConfigurationManager.AppSettings["RedisServer"];
            new WebDetailsPool(redis, TimeSpan.FromDays(1)).Find(history.SignalIndex, true);
            WebDetailsPool cache = new WebDetailsPool(redis, TimeSpan.FromDays(1));
            cache.LoadAll();
            WebDetails details = cache.Find(history.SignalIndex);
            Console.WriteLine(details == null ? "No web details" : string.Format("{0}: maximum drawdown {1}%", details.SignalName, details.MaxDD));

            UpdateClient client = new UpdateClient(ConfigurationManager.AppSettings["UpdateServer"], "SignalAuditor", new Version(1, 0, 0));
            UpdateResponse update = client.Check();
            Console.WriteLine("Current version {0}, minimum {1}", update.CurVersionParsed, update.MinVersionParsed);
            Console.WriteLine("Suggestion sent: {0}", client.Suggest("An example suggestion"));
            string cid = Registration.ReadCID;
            Console.WriteLine("CID {0}, paid: {1}", cid, client.CheckClient(cid).IsPro);
        }
    }
}
