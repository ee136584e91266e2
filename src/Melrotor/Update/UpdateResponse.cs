/*
 * Data holders that the update client fills from JSON replies. Most properties map by name, and
 * "msg" maps to Message through DeserializeAs. Helper properties turn version strings into
 * System.Version, returning null when parsing fails. ExpirationDate reads Expiration as Unix
 * seconds.
 */
using System.Reflection;
using System.Xml.Xsl;
using RestSharp;
using RestSharp.Deserializers;
namespace Melrotor.Update
{
    public class UpdateResponse
    {
        private int retcode;
        private string _msg;
        private string _err;

        private string _updateURL;
        private string _debug;
        private string _minVer;
        private string _curVer;
        public int Retcode { get => retcode; set => retcode = value; }
        [DeserializeAs(Name = "msg")]
        public string Message { get => _msg; set => _msg = value; }
        public string Error { get => _err; set => _err = value; }
        public string UpdateURL { get => _updateURL; set => _updateURL = value; }
        public string Debug { get => _debug; set => _debug = value; }
        public string MinVersion { get => _minVer; set => _minVer = value; }
        public string CurVersion { get => _curVer; set => _curVer = value; }
        
        /// <summary>
        /// Returns null instead of throwing when MinVersion is missing or malformed.
        /// </summary>
        public System.Version MinVersionParsed { get {
                System.Version V;
                if (TryParseVersion(MinVersion, out V)) return V;
                return null;
            } }

        
        /// <summary>
        /// The System.Version constructor needs two to four numeric parts. "1.2" parses, but "1",
        /// "" or null fail and yield null.
        /// </summary>
        public bool TryParseVersion(string VerStr, out System.Version V)
        {
            try { 
                   V = new System.Version(VerStr);
                   return true;
            } catch (System.Exception) { V = null; return false; }

        }
        public System.Version CurVersionParsed {  get { 
        System.Version V;
                if (TryParseVersion(CurVersion, out V))
                    return V;
                return null;
            } }
        /// <summary>
        /// Reads the running entry assembly's version, not a value from the reply.
        /// </summary>
        public System.Version LocalVersion {
            get { return Assembly.GetEntryAssembly().GetName().Version; }
        }
    }
    public class ClientResponse
    {
        private int retcode;
        private string _msg;
        private string _err;
        private string _name;
        private string _mail;
        private bool _ispro;
        private int _expires;
        public int Retcode { get => retcode; set => retcode = value; }
        [DeserializeAs(Name = "msg")]
        public string Message { get => _msg; set => _msg = value; }
        public string Error { get => _err; set => _err = value; }
        public string Name { get => _name; set => _name = value; }
        public string Email { get => _mail; set => _mail = value; }
        public bool IsPro { get => _ispro; set => _ispro = value; }
        public int Expiration { get => _expires; set => _expires = value; }
        /// <summary>
        /// An Expiration of 0 is treated as ten years from now. Any other value counts seconds from
        /// the start of 1970, so 86400 gives that base plus one day.
        /// </summary>
        public System.DateTime ExpirationDate { get { 
                if (Expiration == 0) 
                return System.DateTime.Now.AddDays(365 * 10);
                System.DateTime U = new System.DateTime(1970, 1, 1);
            return U.AddSeconds(Expiration);
            } }
    }
}
