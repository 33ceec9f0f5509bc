using System;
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

        [Fact]
        public void checkForUpdateReportsTheNewerVersionAndItsDownloadUrl()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add(prefix);
                server.Start();
                Task serving = Task.Run(() =>
                {
                    HttpListenerContext context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("<Wellarex><version>2.1.0</version><url>files/SetupWellarex.exe</url></Wellarex>");
                    context.Response.ContentType = "text/xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                UpdateInfoEventArgs received = check(prefix + "version.xml");
                Assert.True(serving.Wait(TimeSpan.FromSeconds(5)));
                Assert.Equal("", received.error);
                Assert.True(received.isUpdateAvailable);
                Assert.Equal(new Version(2, 1, 0), received.latestVersion);
                Assert.Equal(new Version(1, 0), received.installedVersion);
                Assert.Equal(prefix + "files/SetupWellarex.exe", received.downloadUrl);
            }

            // With the server gone, the event still comes, carrying the error and no update.
            UpdateInfoEventArgs failed = check(prefix + "version.xml");
            Assert.NotEqual("", failed.error);
            Assert.False(failed.isUpdateAvailable);
        }
    }
}
