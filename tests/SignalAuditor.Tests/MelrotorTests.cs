/*
 * Integration tests for the Melrotor configuration, update and registration classes. Most of them
 * call the update server at Server, which must already be running and must answer with the
 * versions, messages and suggestion list that the assertions expect. The registration test also
 * drives its dialog across threads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Melrotor.Config;
using Melrotor.Update;
using ValreRa;
using Xunit;
using static SignalAuditor.Tests.Helpers;

namespace SignalAuditor.Tests
{
    public class MelrotorTests
    {
        const string Server = "http://127.0.0.1:8731";

        [Fact]
        public void ConfigRegistry_keeps_values_across_instances()
        {
            // A fresh name on every run keeps values left by earlier runs out of the assertions.
            string app = "SignalAuditor.Tests." + Guid.NewGuid();
            ConfigRegistry first = new ConfigRegistry(app);
            first["int"] = 42;
            first["bool"] = true;
            first["string"] = "text";
            first["double"] = 1234.5678;
            ConfigRegistry second = new ConfigRegistry(app);
            Assert.Equal(42, second.AsInteger("int", 0));
            Assert.True(second.AsBool("bool", false));
            Assert.Equal("text", second.AsString("string", null));
            Assert.Equal(1234.5678, second.AsDouble("double", 0));
            Assert.Equal(7, second.AsInteger("missing", 7));
            // A stored value that is not an integer yields the default, the same as a missing key.
            Assert.Equal(7, second.AsInteger("string", 7));
            Assert.Equal(0.5, new ConfigRegistry(app + ".other").AsDouble("double", 0.5));
        }

        [Fact]
        public void UpdateClient_checks_versions_and_refuses_an_error_answer()
        {
            UpdateResponse answer = new UpdateClient(Server, "SignalAuditor", new Version(1, 0, 0)).Check();
            Assert.Equal(new Version(1, 2, 0), answer.CurVersionParsed);
            Assert.Equal(new Version(1, 0, 0), answer.MinVersionParsed);
            Assert.Equal("update available", answer.Message);
            // Assert.Throws requires exactly Exception here, not a subtype.
            Assert.Throws<Exception>(() => new UpdateClient(Server, "NoSuchApp", new Version(1, 0)).Check());
        }

        [Fact]
        public void UpdateClient_sends_suggestions_and_checks_the_client()
        {
            UpdateClient client = new UpdateClient(Server, "SignalAuditor", new Version(1, 0, 0));
            // The Guid makes this run's suggestion stand out among all the ones the server has
            // kept.
            string text = "more columns " + Guid.NewGuid();
            Assert.True(client.Suggest(text));
            Assert.True(client.Suggest2(text + " again", "user@example.org"));
            string kept = new WebClient().DownloadString(Server + "/suggestions");
            // These fragments fix the server's JSON spacing and, for Suggest2, that the email
            // field comes before the text.
            Assert.Contains("\"text\": \"" + text + "\"", kept);
            Assert.Contains("\"email\": \"user@example.org\", \"text\": \"" + text + " again\"", kept);
            ClientResponse record = client.CheckClient("ABC");
            Assert.False(record.IsPro);
            Assert.Equal("client ABC", record.Message);
        }

        [Fact]
        public void ReadCID_gives_the_same_machine_id_twice()
        {
            string cid = Registration.ReadCID;
            // Expects 32 uppercase hex digits, and the same value on a second read.
            Assert.Matches(new Regex("^[0-9A-F]{32}$"), cid);
            Assert.Equal(cid, Registration.ReadCID);
        }

        [Fact]
        public void Registration_refused_shows_the_dialog()
        {
            // The constructor runs on its own thread so that the test thread stays free to wait
            // for the dialog and steer it.
            Thread check = new Thread(() => new Registration("SignalAuditor", "1.2.3", Server + "/", "CID0123"));
            check.Start();
            Dlg dlg = null;
            Assert.True(Pump(() => (dlg = Application.OpenForms.OfType<Dlg>().FirstOrDefault()) != null && dlg.Visible));
            // The texts are read through Invoke on the dialog's thread, and the assertions assume
            // the order heading, CID, address.
            string[] texts = (string[])dlg.Invoke((Func<string[]>)(() => dlg.Controls.Cast<Control>().Select(c => c.Text).ToArray()));
            Assert.Contains("SignalAuditor 1.2.3", texts[0]);
            Assert.Equal("CID0123", texts[1]);
            Assert.Equal(Server + "/", texts[2]);

            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            LinkLabel link = dlg.Controls.OfType<LinkLabel>().Single();
            // OnLinkClicked is protected, so reflection is used to click the link as a user would.
            dlg.Invoke((MethodInvoker)(() => Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]))));
            dlg.Invoke((MethodInvoker)dlg.Close);
            // The clicked address must reach the file named by XDG_OPEN_LOG within ten seconds.
            Assert.True(Pump(() => File.ReadAllText(log).Length > 0, 10000));
            Assert.Equal(Server + "/", File.ReadAllText(log).Trim());
        }
    }
}
