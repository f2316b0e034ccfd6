/*
 * Runs two UniCom endpoints against each other over loopback TCP, over RAS followed by TCP, and
 * over a pair of joined pseudo-terminals. Their settings come from temporary ini files written
 * under a [General] section. Peer implements the event interface and turns each callback into a
 * signalled event or a queued item, so a test can wait on it with a timeout. Connect starts the
 * server's monitor and then the client's connection, trying once more if the first attempt fails;
 * Exchange builds on it to send messages and collect what the server received. The tests check
 * whole and ordered delivery, crossing serial traffic, lost lines, bad settings and refused
 * connections.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using UC = UniCom;

namespace Tests.UniComTransport
{
    /// <summary>An application using UniCom: records the events it gets.</summary>
    class Peer : UC.iUniComEvents, IDisposable
    {
        public readonly UC.UniCom Com;
        public readonly ManualResetEvent Established = new ManualResetEvent(false);
        public readonly ManualResetEvent Failed = new ManualResetEvent(false);
        public readonly ManualResetEvent Lost = new ManualResetEvent(false);
        public int Delay; // milliseconds the application takes over each message it receives
        public readonly BlockingCollection<byte[]> Received = new BlockingCollection<byte[]>();
        public readonly BlockingCollection<UC.UniComError> Errors = new BlockingCollection<UC.UniComError>();
        /// <summary>
        /// Stays -1 until an established or client-connected callback stores the connection's id.
        /// </summary>
        public int ConnectionID = -1;

        public Peer() { Com = new UC.UniCom(this); }
        public void Dispose() { Com.Close(); }

        /// <summary>
        /// Both the client's established callback and the server's client-connected callback set
        /// Established, so one Peer type serves either role.
        /// </summary>
        public void OnUCConnectionEstablished(int connectionID) { ConnectionID = connectionID; Established.Set(); }
        public void OnUCConnectionEstablishedFailed() { Failed.Set(); }
        public void OnUCClientConnected(int connectionID) { ConnectionID = connectionID; Established.Set(); }
        /// <summary>
        /// Delay is slept on the callback before queuing, so a positive Delay makes this peer slow
        /// to handle each message.
        /// </summary>
        public void OnUCMessageReceived(int connectionID, UC.UniComMessage message) { Thread.Sleep(Delay); Received.Add(message.Data); }
        public void OnUCMessageSent(int connectionID, int messageID) { }
        public void OnUCMessageSentFailed(int connectionID, int messageID) { }
        public void OnUCConnectionLost(int connectionID) { Lost.Set(); }
        public void OnUCError(UC.UniComError ue) { Errors.Add(ue); }
    }

    public class UniComTests
    {
        /// <summary>
        /// Every wait in these tests gives up after 20000 milliseconds.
        /// </summary>
        const int Timeout = 20000;
        /// <summary>
        /// Created once, when the class is first used, and shared by all ini files, logs and
        /// pseudo-terminal links.
        /// </summary>
        static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unicom-tests")).FullName;

        /// <summary>Writes an ini file with the given lines under the log settings.</summary>
        static string Ini(params string[] lines)
        {
            string file = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".ini");
            // The caller's lines are appended after the log settings, so they fall under the
            // [General] section.
            File.WriteAllLines(file, new[] { "[General]", "Log Path = " + Dir, "Log Days = 1" }.Concat(lines));
            return file;
        }

        static int FreeLoopbackPort()
        {
            // Binding to port 0 returns an unused loopback port, which is released at once so a
            // server can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static byte[] Pattern(int length)
        {
            // Index 0 gives 0, index 1 gives 7, and index 256 gives 1 (1792 + 1, cast to byte), so
            // a chunk shifted by 256 bytes would not match.
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7 + i / 251)).ToArray();
        }

        /// <summary>Starts a server from serverIni and connects a client from clientIni to it.</summary>
        static void Connect(Peer server, string serverIni, bool serial, Peer client, string clientIni)
        {
            server.Com.SetSettings(serverIni);
            // A serial server starts the serial-port monitor; otherwise the TCP port monitor
            // starts.
            if (serial) server.Com.StartSerialPortMonitor(); else server.Com.StartPortMonitor();
            client.Com.SetSettings(clientIni);
            client.Com.CreateConnection();
            // WaitAny returns 1 when Failed fired first, 0 for Established and
            // WaitHandle.WaitTimeout on timeout.
            if (WaitHandle.WaitAny(new WaitHandle[] { client.Established, client.Failed }, Timeout) == 1)
            {
                // the server's monitor starts on its own task thread: a client that came first is refused
                Thread.Sleep(500);
                // Failed stays set after this second attempt, but the check below waits only on
                // Established.
                client.Com.CreateConnection();
            }
            // Errors the server reported are listed in the failure message.
            Assert.True(client.Established.WaitOne(Timeout), "no connection; server errors: " + string.Join("; ", server.Errors));
        }

        /// <summary>Two joined pseudo-terminals (socat) at a and b; Mono opens them through the pty shim (scripts/test.sh preloads it).</summary>
        static Process SerialPair(out string a, out string b)
        {
            // Each call gets its own link names, so pairs from different tests do not clash.
            a = Path.Combine(Dir, "ttyA" + Guid.NewGuid().ToString("N"));
            b = Path.Combine(Dir, "ttyB" + Guid.NewGuid().ToString("N"));
            Process socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { UseShellExecute = false });
            // Waits at most 50 × 100 ms = 5 seconds for both links to appear, and returns even if
            // they have not.
            for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++) Thread.Sleep(100);
            return socat;
        }

        /// <summary>Connects as Connect does, sends the messages; returns what the server received.</summary>
        static byte[][] Exchange(string serverIni, bool serial, string clientIni, params byte[][] messages)
        {
            // Leaving the usings closes both endpoints.
            using (var server = new Peer())
            using (var client = new Peer())
            {
                Connect(server, serverIni, serial, client, clientIni);
                foreach (byte[] m in messages)
                {
                    // A negative return from SendMessage counts as the message being refused.
                    Assert.True(client.Com.SendMessage(client.ConnectionID, m) >= 0);
                }
                // Select is lazy, but ToArray runs it here, inside the usings, while both peers
                // are still open.
                return messages.Select(m =>
                {
                    // Each message waits up to Timeout and is matched to its sent message by
                    // arrival order.
                    Assert.True(server.Received.TryTake(out byte[] got, Timeout), "message not received");
                    return got;
                }).ToArray();
            }
        }

        [Fact]
        public void MessagesOverTcpReachTheServerWhole()
        {
            int port = FreeLoopbackPort();
            byte[] small = Pattern(5), large = Pattern(20000); // three datagrams of at most 8000 bytes
            byte[][] got = Exchange(
                Ini("Local Monitor Port = " + port), false,
                Ini("Connection Type = TCP_IP", "Remote IPAddress = 127.0.0.1", "Remote Port = " + port),
                small, large);
            // Both messages arrive whole and in the order sent.
            Assert.Equal(small, got[0]);
            Assert.Equal(large, got[1]);
        }

        [Fact]
        public void RasDialsThroughTheStandInThenCarriesOnOverTcp()
        {
            int port = FreeLoopbackPort();
            byte[] message = Pattern(300);
            byte[][] got = Exchange(
                Ini("Local Monitor Port = " + port), false,
                Ini("Connection Type = RAS_AND_TCP_IP", "Remote IPAddress = 127.0.0.1", "Remote Port = " + port,
                    "Ras Local Phone Number = 0123456789", "Ras Device Type = RASDT_Modem"),
                message);
            Assert.Equal(message, got[0]);
        }

        [Fact]
        public void SerialPairCarriesAMessage()
        {
            using (Process socat = SerialPair(out string a, out string b))
            {
                try
                {
                    byte[] message = Pattern(120); // three datagrams of at most 50 bytes
                    byte[][] got = Exchange(
                        Ini("Connection Type = SERIAL", "Serial Com Port = " + a, "Serial Baudrate = 38400"), true,
                        Ini("Connection Type = SERIAL", "Serial Com Port = " + b, "Serial Baudrate = 38400"),
                        message);
                    Assert.Equal(message, got[0]);
                }
                finally
                {
                    // socat is killed even when an assertion fails, so it does not outlive the
                    // test.
                    socat.Kill();
                }
            }
        }

        [Fact]
        public void SerialMessagesCrossingEachOtherArriveAtOnceAndALostLineIsReported()
        {
            using (Process socat = SerialPair(out string a, out string b))
            using (var server = new Peer { Delay = 500 })
            using (var client = new Peer())
            {
                try
                {
                    Connect(server, Ini("Connection Type = SERIAL", "Serial Com Port = " + a, "Serial Baudrate = 38400"), true,
                        client, Ini("Connection Type = SERIAL", "Serial Com Port = " + b, "Serial Baudrate = 38400"));
                    // The server must also have seen the client connect before its ConnectionID is
                    // used to send.
                    Assert.True(server.Established.WaitOne(Timeout));

                    // the server's messages cross the client's, whose handling takes the server half a second
                    Stopwatch watch = Stopwatch.StartNew();
                    // The server sends 100 messages while the client sends 2.
                    for (int i = 0; i < 100; i++) server.Com.SendMessage(server.ConnectionID, Pattern(10));
                    for (int i = 0; i < 2; i++) client.Com.SendMessage(client.ConnectionID, Pattern(10));
                    byte[] got;
                    // The server's two receipts cost 2 × 500 ms = 1 second of handling between
                    // them.
                    for (int i = 0; i < 2; i++) Assert.True(server.Received.TryTake(out got, Timeout));
                    for (int i = 0; i < 100; i++) Assert.True(client.Received.TryTake(out got, Timeout));
                    // Finishing within 3 seconds shows that the client's 100 receipts were not
                    // held back behind the server's slow handling.
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(3), "took " + watch.Elapsed);

                    // Waiting for socat to exit makes sure the line is gone before the next send.
                    socat.Kill();
                    socat.WaitForExit();
                    // This send fails on the dead line and must raise the connection-lost event.
                    client.Com.SendMessage(client.ConnectionID, Pattern(10));
                    Assert.True(client.Lost.WaitOne(Timeout), "the failed send was not reported");
                }
                finally
                {
                    // socat may already have exited after the kill above, so it is killed only
                    // while still running.
                    if (!socat.HasExited) socat.Kill();
                }
            }
        }

        [Fact]
        public void ABadValueInTheIniFileIsReportedThroughOnUCError()
        {
            using (var peer = new Peer())
            {
                // An unknown parity value makes loading the settings fail, which is reported as an
                // error event.
                peer.Com.SetSettings(Ini("Connection Type = SERIAL", "Serial Parity = sometimes"));
                Assert.True(peer.Errors.TryTake(out UC.UniComError e, Timeout));
                // ErrorCode is an int, so the enum value is cast before comparing.
                Assert.Equal((int)UC.ErrorCodes.ERROR_LOADING_SETTINGS_FILE, e.ErrorCode);
                Assert.Contains("Serial Parity", e.ErrorDescription);
            }
        }

        [Fact]
        public void ARefusedConnectionRaisesEstablishedFailed()
        {
            using (var client = new Peer())
            {
                // Nothing listens on a port just freed, so the connection is refused.
                client.Com.SetSettings(Ini("Connection Type = TCP_IP", "Remote IPAddress = 127.0.0.1", "Remote Port = " + FreeLoopbackPort()));
                client.Com.CreateConnection();
                Assert.True(client.Failed.WaitOne(Timeout));
                // WaitOne(0) checks the event without waiting.
                Assert.False(client.Established.WaitOne(0));
            }
        }
    }
}
