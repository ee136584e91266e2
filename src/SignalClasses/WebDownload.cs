/*
 * Gives every request made by this WebClient the timeout passed in, in milliseconds;
 * HttpWebRequest applies Timeout only to its synchronous calls.
 */
namespace SignalClasses
{
    using System;
    using System.Net;

    // ------------------------------------------------------------------------------
    // A WebClient whose requests time out after the given milliseconds.
    public class WebDownload : WebClient
    {
        private int Timeout;

        public WebDownload(int TimeoutMs)
        {
            Timeout = TimeoutMs;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var R = base.GetWebRequest(address);
            R.Timeout = Timeout;
            return R;
        }
    }
}
