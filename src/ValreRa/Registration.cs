/*
 * Checks a product licence in the background when a Registration is constructed. It sends the
 * machine identifier, product name and version to a licensing endpoint. Any reply other than
 * exactly "1" opens the Dlg window. All network and dialog errors are swallowed, so a failed check
 * never stops the caller.
 */
using System;
using System.Threading;
using System.Net;
using Microsoft.Win32;
using Melrotor.Update;
namespace ValreRa
{
    public class Registration
    {
        private String CID;
        private String ProductName;
        private String ProductVersion;
        private String ProductURL;

        private String Fetch(String url)
        {
            using (WebClient wClient = new WebClient())
            {
                return (wClient.DownloadString(url));
            }
        }
        /// <summary>
        /// Returns immediately. The result of the check never reaches the caller.
        /// </summary>
        public Int32 StartCheck()
        {
            // The dialog goes to the caller's UI thread where it has one: under Mono, GDI+ text
            // drawn on two threads at once breaks.
            SynchronizationContext UI = SynchronizationContext.Current;
            new Thread(() =>
            {
                // A "LicenseUrl" app setting overrides the built-in template. Slots {0}, {1} and
                // {2} receive CID, ProductName and ProductVersion.
                string FullURL = String.Format(System.Configuration.ConfigurationManager.AppSettings["LicenseUrl"] ?? "https://licensing.example/registration/auth.php?p=verify&cid={0}&product={1}&ver={2}", CID, ProductName, ProductVersion);
                try
                {
                    string response = Fetch(FullURL);
                    // Only the exact text "1" counts as licensed. Whitespace or any other reply
                    // shows the dialog.
                    if (response.Equals("1")) return;
                    SendOrPostCallback ShowDlg = delegate
                    {
                        Dlg Frm = new Dlg(ProductName, ProductURL,ProductVersion,CID);
                        Frm.ShowDialog();
                    };
                    // Send blocks this worker until the dialog closes. Without a context, the
                    // dialog runs modally on this background thread.
                    if (UI != null) UI.Send(ShowDlg, null); else ShowDlg(null);
                } catch { }
            })
            {
                IsBackground = true
            }.Start();

            // Always 1, whatever the outcome of the check.
            return 1;
        }
        public Registration(String PName, String PVer, String PURL, String iCID = null)
        {
            // GetCID2 runs synchronously here. Registry access and the volume query happen in the
            // constructor, and their exceptions propagate to the caller.
            if(iCID == null) {CID = MachineIdentifier.GetCID2();} else {
                CID = iCID;
            }
            ProductName = PName;
            ProductVersion = PVer;
            ProductURL = PURL;
            StartCheck();
        }
        /// <summary>
        /// Recomputes the identifier on every read, reading or creating the registry value each
        /// time.
        /// </summary>
        public static String ReadCID { get { return (MachineIdentifier.GetCID2()); } }
    }
}
