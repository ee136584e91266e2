/*
 * Wraps a REST update server for one application name and version. It sends suggestions, asks
 * whether an update exists, and looks up a client record by identifier. Every call builds a new
 * client, puts the name, version and other values straight into the URL path, and reads the JSON
 * reply into UpdateResponse or ClientResponse.
 */
using System;
using RestSharp;
using System.Net;

namespace Melrotor.Update
{
    public class UpdateClient
    {
        readonly private string UpdateServer;
        readonly private string AppName;
        readonly private System.Version AppVersion;
        /// <summary>
        /// When no version is passed, the entry assembly's version is used. That version then
        /// appears in every request path.
        /// </summary>
        public UpdateClient(string inUpdateServer, string inAppName, System.Version _AppVersion = null)
        {
            UpdateServer = inUpdateServer;
            AppName = inAppName;
            if(_AppVersion == null)
            {
                AppVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            } else
            {
                AppVersion = _AppVersion;
            }
        }
        // EP: /suggest/{AppName}/{CurVersion}
        // Body : <String>{Suggestion}</String>
        public bool Suggest(string Suggestion)
        {
            RestClient client = new RestClient(UpdateServer);
            RestRequest R = new RestRequest("/suggest/" + AppName + "/" + AppVersion.ToString(), Method.POST);
            // The suggestion text travels as a parameter named "body". The server route only fixes
            // name and version.
            R.AddParameter("body", Suggestion);
            IRestResponse<UpdateResponse> response = client.Execute<UpdateResponse>(R);
            // Success needs both HTTP 200 and a reply Retcode of 300. For example, a 200 reply
            // with Retcode 0 returns false.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                if (response.Data.Retcode == 300)
                {
                    return true;
                }
            }
            return false;
        }
        public bool Suggest2(string Suggestion, string ClientEmail)
        {
            RestClient client = new RestClient(UpdateServer);
            // The email becomes an extra path segment. Concatenating AppVersion calls
            // Version.ToString, so the path matches the other routes.
            RestRequest R = new RestRequest("/suggest2/" + AppName + "/"  + AppVersion + "/" + ClientEmail, Method.POST);
            R.AddParameter("body", Suggestion);
            IRestResponse<UpdateResponse> response = client.Execute<UpdateResponse>(R);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                if (response.Data.Retcode == 300)
                {
                    return true;
                }
            }
            return false;
        }
        public UpdateResponse Check()
        {
  
            RestClient client = new RestClient(UpdateServer);
            RestRequest R = new RestRequest("/checkupdate/" + AppName + "/" + AppVersion.ToString(), Method.GET);
            IRestResponse<UpdateResponse> response = client.Execute<UpdateResponse>(R);
            // Any non-200 status throws, carrying both the status description and the transport
            // error text.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Data;
            } else
            {
                throw new Exception("REST Check Error : " + response.StatusDescription + " - " + response.ErrorMessage);
            }
        }
        public ClientResponse CheckClient(string CID)
        {
            RestClient client = new RestClient(UpdateServer);
            RestRequest R = new RestRequest("/checkclient/" + AppName +"/" + CID, Method.GET);
            IRestResponse<ClientResponse> response = client.Execute<ClientResponse>(R);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Data;
            }
            else
            {
                // Unlike Check, this message includes only the status description.
                throw new Exception("REST CheckClient Error:" + response.StatusDescription);
            }
        }
    }
}
