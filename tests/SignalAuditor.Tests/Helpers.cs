/*
 * Reflection, message-pump and configuration helpers shared by the tests. Pump keeps the WinForms
 * message loop running on the calling thread, and AnswerMessageBox relies on this: its timer only
 * ticks while Pump processes messages. WithSetting reruns code under one changed configuration
 * entry in a separate AppDomain.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// WinForms under Mono draws on one thread at a time only.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SignalAuditor.Tests
{
    static class Helpers
    {
        /// <summary>
        /// Data files are resolved beside the test assembly, not against the working directory.
        /// </summary>
        public static string Data(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        /// <summary>
        /// DeclaredOnly limits each lookup to one type's own members, which is why Member climbs
        /// the hierarchy itself.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;

        static T Member<T>(object owner, Func<Type, T> find) where T : MemberInfo
        {
            // Starts at the runtime type and walks BaseType, so a private member declared on a
            // base class is still found.
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                T member = find(type);
                if (member != null) return member;
            }
        }

        public static T Field<T>(object owner, string name) => (T)Member(owner, t => t.GetField(name, Members)).GetValue(owner);

        public static object Call(object owner, string name, params object[] args) => Member(owner, t => t.GetMethod(name, Members)).Invoke(owner, args);

        public static bool Pump(Func<bool> done, int ms = 30000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 10 ms while processing pending messages, so forms and timers on this
            // thread keep running.
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checked once more after the loop, so a condition that turns true right at the
            // timeout still counts.
            return done();
        }

        // Runs the callback in a new AppDomain whose settings have one entry changed, and returns
        // what the callback left in the domain's data under "result".
        public static object WithSetting(string key, string value, CrossAppDomainDelegate callback)
        {
            XDocument config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // Only the first add element with this key is changed, and First throws if the key is
            // absent.
            config.Descendants("add").First(e => (string)e.Attribute("key") == key).SetAttributeValue("value", value);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            config.Save(file);
            // The same base directory lets the new domain load the test assemblies, while its
            // settings come from the temp file.
            AppDomain domain = AppDomain.CreateDomain(key, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                domain.DoCallBack(callback);
                return domain.GetData("result");
            }
            finally
            {
                // This runs even when the callback throws, and the domain is unloaded before its
                // configuration file is deleted.
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        // Answers the next message box that opens, as a user would, and returns its text.
        public static Func<string> AnswerMessageBox()
        {
            string text = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Matched by type name, so any open form whose class name contains MessageBox
                    // is taken for the box.
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        // Stopping at the first match means each call answers only one box.
                        timer.Stop();
                        text = f.Text;
                        f.Close();
                        return;
                    }
                }
            };
            timer.Start();
            // The returned function gives null until a box has been closed.
            return () => text;
        }
    }
}
