/*
 * Runs ActivationProcess against an HTTP listener on the loopback address that answers a single
 * request with a given XML reply. The tests then check the UserCredentials made from that reply.
 * The listener also asserts that the request goes to /Rest.aspx and that its body contains the
 * user name.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Activation replies come from a one-shot HTTP listener on this machine; no reply carries a
    /// valid key.
    /// </summary>
    public class UserCredentialsTests
    {
        static UserCredentials ActivateAgainst(string reply)
        {
            // Binding to port 0 lets the system pick a free port, which is released again so
            // HttpListener can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Task server = Task.Run(() =>
            {
                // GetContext blocks until a request arrives, so the task answers exactly one.
                HttpListenerContext ctx = listener.GetContext();
                Assert.Equal("/Rest.aspx", ctx.Request.Url.AbsolutePath);
                Assert.Contains("username=tech", new StreamReader(ctx.Request.InputStream).ReadToEnd());
                byte[] body = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "text/xml";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            });
            try
            {
                // Activate runs on the test thread while the task answers the request.
                return new ActivationProcess("tech", "secret", "http://localhost:" + port).Activate();
            }
            finally
            {
                // Waits up to 5000 ms for the task to finish. Stopping the listener then releases
                // the port.
                server.Wait(5000);
                listener.Stop();
            }
        }

        [Fact]
        public void RefusedActivationGivesInvalidCredentials()
        {
            // A reply marked valid="false" still gives a credentials object, but one that is not
            // valid.
            UserCredentials uc = ActivateAgainst("<root><reply><credentials valid=\"false\" /></reply></root>");
            Assert.NotNull(uc);
            Assert.False(uc.IsValid);
        }

        [Fact]
        public void ReplyWithWrongHashesIsInvalid()
        {
            UserCredentials uc = ActivateAgainst(
                "<root><reply><credentials valid=\"true\" hash=\"0A\">" +
                "<username hash=\"0B\">tech</username><fullname hash=\"0C\">Test Technician</fullname>" +
                "<expiration hash=\"0D\">2099-12-31</expiration><random hash=\"0E\">r4nd</random>" +
                "<level hash=\"0F\">4</level><hardwareid hash=\"10\">HW-1</hardwareid>" +
                "</credentials></reply></root>");
            // The name, level and expiry are read from the reply even though its hashes do not
            // match. Level 4 comes out as MaintenanceEngineer, and only IsValid is false.
            Assert.Equal("Test Technician", uc.UserFullName);
            Assert.Equal(eUserLevels.MaintenanceEngineer, uc.UserLevel);
            Assert.True(uc.ExpiresAfter > 0);
            Assert.False(uc.IsValid);
        }
    }
}
