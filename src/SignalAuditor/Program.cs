using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SignalClasses;

namespace SignalAuditor
{
    static class Program
    {
        /// <summary>
        /// Checks the licence, loads the cached web details and shows the signals of the history
        /// files given on the command line, or of the Downloads folder when none are given.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            new ValreRa.Registration("SignalAuditor", Application.ProductVersion, ConfigurationManager.AppSettings["ProductUrl"]);
            Melrotor.Config.ConfigRegistry Config = new Melrotor.Config.ConfigRegistry("SignalAuditor");
            WebDetailsPool Cache = new WebDetailsPool(ConfigurationManager.AppSettings["RedisServer"], TimeSpan.FromDays(1));
            Cache.LoadAll();
            Dictionary<int, string> SignalNames = Cache.ToDictionary(x => x.Key, x => x.Value.SignalName);
            Application.Run(new formDiscover(args.Length > 0 ? args.ToList() : null, Config, Cache, SignalNames));
        }
    }
}
