/*
 * Tests Updater against a local HTTP server started for each test. checkForUpdate answers through
 * the static updateInfoEvent, so check subscribes, waits up to 30 seconds for one event and
 * unsubscribes. startServer serves a free loopback port from a background task that runs the
 * test's handler for each request and closes its response; disposing the listener ends that task.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TelraVan;
using Xunit;

namespace Wellarex.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// Unsubscribing in finally keeps handlers from piling up on the static event across calls,
        /// even when the wait times out and the assertion throws.
        /// </summary>
        private static UpdateInfoEventArgs check(string url)
        {
            UpdateInfoEventArgs received = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Updater.UpdateInfoEventHandler handler = args => { received = args; done.Set(); };
            Updater.updateInfoEvent += handler;
            try
            {
                Updater.checkForUpdate(url, "Wellarex", new Version(1, 0));
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                Updater.updateInfoEvent -= handler;
            }
            return received;
        }

        /// <summary>Starts a server on a free 127.0.0.1 port that answers every request with the handler, and returns its prefix.</summary>
        private static HttpListener startServer(Action<HttpListenerContext> handler, out string prefix)
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped so that
            // HttpListener can take the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            prefix = "http://127.0.0.1:" + port + "/";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(prefix);
            server.Start();
            Task.Run(() =>
            {
                // GetContext throws once the listener is stopped or disposed, which ends the loop;
                // requests are handled one at a time on this task.
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); } catch (Exception) { return; }
                    handler(context);
                    context.Response.Close();
                }
            });
            return server;
        }

        private static void write(HttpListenerContext context, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/xml";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        [Fact]
        public void checkForUpdateReportsTheNewerVersionAndItsDownloadUrl()
        {
            string prefix;
            // Only /version.xml gets complete XML; any other path gets XML cut off after the
            // version's start, so broken.xml cannot be parsed.
            using (HttpListener server = startServer(context => write(context, context.Request.Url.AbsolutePath == "/version.xml"
                ? "<Wellarex><version>2.1.0</version><url>files/SetupWellarex.exe</url></Wellarex>"
                : "<Wellarex><version>2.1"), out prefix))
            {
                UpdateInfoEventArgs received = check(prefix + "version.xml");
                Assert.Equal("", received.error);
                Assert.True(received.isUpdateAvailable);
                Assert.Equal(new Version(2, 1, 0), received.latestVersion);
                Assert.Equal(new Version(1, 0), received.installedVersion);
                // The relative url resolves against the version file's address: prefix/version.xml
                // with files/SetupWellarex.exe gives prefix/files/SetupWellarex.exe.
                Assert.Equal(prefix + "files/SetupWellarex.exe", received.downloadUrl);

                // A broken version file is reported as an error, with no update.
                UpdateInfoEventArgs broken = check(prefix + "broken.xml");
                Assert.NotEqual("", broken.error);
                Assert.False(broken.isUpdateAvailable);
            }

            // With the server gone, the event still comes, carrying the error and no update.
            UpdateInfoEventArgs failed = check(prefix + "version.xml");
            Assert.NotEqual("", failed.error);
            Assert.False(failed.isUpdateAvailable);
        }

        [Fact]
        public void downloadFollowsARelativeRedirectAndStartsNothingWhenTheDownloadFails()
        {
            string setup = "Setup" + Guid.NewGuid().ToString("N") + ".exe";
            // Requests are queued from the server task and read by the test thread, hence a
            // concurrent queue.
            ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
            ManualResetEventSlim downloadFailed = new ManualResetEventSlim();
            string prefix;
            using (HttpListener server = startServer(context =>
            {
                requests.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                // /setup redirects to a relative Location; any other GET gets 404, while other
                // methods, such as HEAD, keep the default status of 200.
                if (context.Request.Url.AbsolutePath == "/setup")
                {
                    context.Response.StatusCode = 302;
                    context.Response.AddHeader("Location", "files/" + setup);
                }
                else if (context.Request.HttpMethod == "GET")
                {
                    context.Response.StatusCode = 404;
                    downloadFailed.Set();
                }
            }, out prefix))
            {
                new Updater().downloadAndInstall(new UpdateInfoEventArgs { downloadUrl = prefix + "setup" });

                Assert.True(downloadFailed.Wait(TimeSpan.FromSeconds(30)));
                // A HEAD to /files/<name> shows the relative Location was resolved against /setup:
                // prefix/setup plus files/<name> gives prefix/files/<name>.
                Assert.Contains("HEAD /files/" + setup, requests);
                // A failed download starts no setup and ends no process, this test's included.
                Thread.Sleep(1000);
            }
        }
    }
}
