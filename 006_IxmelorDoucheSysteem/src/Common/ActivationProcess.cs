/*
 * Sends a username and password to an activation server as a form-encoded POST and turns the XML
 * reply into user credentials. The constructor stores the inputs and normalizes the server
 * address. Activate posts to the derived endpoint, reads the whole response and hands it to
 * UserCredentials.CreateUserCredentialsFromXml.
 */
using System;
using System.Text;

namespace Ixmelor.DoucheSysteem.Common
{
    public class ActivationProcess
    {
        string strUserName;
        string strPassword;
        string strActivationServerUrl;

        string ActivationUrl 
        {
            get 
            {
                return strActivationServerUrl + "Rest.aspx?request=maintenance"; 
            } 
        }

        public ActivationProcess(string username, string password, string activationServerUrl)
        {
            this.strUserName = username;
            this.strPassword = password;
            this.strActivationServerUrl = activationServerUrl;

            if (!strActivationServerUrl.EndsWith("/"))
                strActivationServerUrl += "/";
        }

        public UserCredentials Activate()
        {
            try
            {
                // URL-encoding keeps characters such as & or = inside a value from splitting the
                // form fields.
                string postString = "&username=" + System.Web.HttpUtility.UrlEncode(strUserName) + "&password=" + System.Web.HttpUtility.UrlEncode(strPassword);
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(ActivationUrl);
                req.Accept = "text/xml";
                req.Method = "POST";
                req.Timeout = 30 * 1000;
                byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(postString);
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postBytes.Length;

                System.IO.Stream OutStream = req.GetRequestStream();
                OutStream.Write(postBytes, 0, postBytes.Length);
                OutStream.Close();

                System.Net.WebResponse result = req.GetResponse();

                OutStream = result.GetResponseStream();

                System.IO.StreamReader sr = new System.IO.StreamReader(OutStream);
                string xml = sr.ReadToEnd();
                sr.Close();
                OutStream.Close();
                result.Close();

                return UserCredentials.CreateUserCredentialsFromXml(xml);
            }
            catch (Exception)
            {
                // Any exception inside the try, including a timeout after 30 seconds, returns
                // null, so callers must check for null.
                return null;
            }
        }
    }
}
