/*
 * Checks a remote XML document for a newer version of an application and can then download and run
 * the installer. checkForUpdate stores its inputs in static fields and starts
 * BackgroundWorkerDoWork on a BackgroundWorker. The worker fills the shared static args, and the
 * completion handler raises updateInfoEvent with it. A handler can pass those args to
 * downloadAndInstall, which picks a temp file name through GetFileName and downloads
 * asynchronously, reporting percentages through downloadProgressEvent. On success it starts the
 * file and ends this process. Because the state is static, a second check started before the first
 * completes overwrites the same fields.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Xml;
using IxteNor;

namespace TelraVan {
    //Main Updater class
    public class Updater {
        static string xmlUrl;
        static Version installedVersion;
        static Version latestVersion; //result -- whether newer or not, will be here
        static string downloadURL; //result
        static string applicationName; //name of this application to be used in xml as node name
        private static string WELLAREX_SETUP_FILE = "SetupWellarex.exe";
        public delegate void UpdateInfoEventHandler(UpdateInfoEventArgs args);
        public static event UpdateInfoEventHandler updateInfoEvent;

        /// <summary>
        /// Written by the worker thread and read by the completion handler, which runs only after
        /// DoWork has returned.
        /// </summary>
        static UpdateInfoEventArgs args;
        static UpdateInfoEventArgs updateInfoArgs;
        static WebClient webClient;
        /// <summary>
        /// Set by downloadAndInstall and read by OnDownloadComplete to launch the downloaded file.
        /// </summary>
        static string _tempPath;
        public delegate void DownloadProgressHandler(int progress);
        public static event DownloadProgressHandler downloadProgressEvent;

        //the main function to be called if someone wants to check for update
        public static void checkForUpdate(String url, String appName, Version currentVersion) {
            // These fields must be set before RunWorkerAsync, since DoWork reads them on another
            // thread.
            xmlUrl = url;
            applicationName = appName;
            installedVersion = currentVersion;
            //Instantiate BackgroundWorker and attach handlers to its DoWork and 
            //RunWorkerCompleted events. 
            //Background Worker is used because the main UI thread should not be occupied with 
            //a task of checking update online
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork +=
                new DoWorkEventHandler(BackgroundWorkerDoWork);
            backgroundWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            backgroundWorker.RunWorkerAsync();
        }

        //After completion of background worker's task
        private static void backgroundWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e) {
            // Exceptions thrown inside DoWork, such as malformed XML from XmlDocument.Load, arrive
            // here. args already exists because DoWork creates it first, and this message replaces
            // any earlier error text.
            if (e.Error != null) {
                Logger.getInstance().log("Exception occurred during fetching update details. " + e.Error.Message);
                args.error = e.Error.Message;
            }
            // Raised on success and failure alike, so a handler should check error; it stays empty
            // on the success path.
            updateInfoEvent(args); //the event is called and the passed arguments are fired
        }


        //Time taking task done by Background worker
        private static void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e) {
            // A fresh instance per check, so an error from an earlier check does not carry over.
            args = new UpdateInfoEventArgs();
            WebRequest webRequest = WebRequest.Create(xmlUrl);
            webRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore); //No caching
            XmlDocument receivedDocument = new XmlDocument(); //the document containing update information (can be text/xml) -- downloaded from the net
            using WebResponse response = getVersionInfoStream(webRequest, receivedDocument);

            // getVersionInfoStream has already set args.error, and returning here leaves
            // isUpdateAvailable false.
            if (response == null) return; //cannot find the stream

            #region parse the updateInfo.xml file received
            // The application name is used as an XPath expression relative to the document node.
            // If several matches hold a version, the last one processed wins.
            XmlNodeList nodeList = receivedDocument.SelectNodes(applicationName); //get the list of entries/versions corresponding to this applicationName
            if (nodeList != null) {
                foreach (XmlNode node in nodeList) {
                    XmlNode nodeVersion = node.SelectSingleNode("version");
                    if (nodeVersion != null) {
                        String version = nodeVersion.InnerText;
                        // TryParse sets latestVersion to null for text it cannot parse, such as
                        // "1.x" or a lone "2", and the next check catches that.
                        Version.TryParse(version, out latestVersion);
                        if (latestVersion == null) {
                            Logger.getInstance().log("Could not get version info.");
                            args.error = "Could not get version info.";
                            return;
                        }   
                        XmlNode nodeURL = node.SelectSingleNode("url");
                        // ResponseUri is the address the response actually came from, so relative
                        // links resolve against it.
                        downloadURL = GetURL(response.ResponseUri, nodeURL);
                    }

                }
            }
            // The static fields are not reset per check, so if no node matched, values from an
            // earlier check are reported.
            args.downloadUrl = downloadURL;
            args.latestVersion = latestVersion;
            args.installedVersion = installedVersion;

            // Components compare numerically, so 1.2.10 is newer than 1.2.9. An equal or older
            // version leaves the flag false.
            if (latestVersion > installedVersion) {
                args.isUpdateAvailable = true;

            }
            #endregion
        }

        /// <summary>
        /// Returns the still-open response for the caller's using declaration. Only the stream is
        /// disposed here, once the document is loaded, and Load exceptions propagate to the worker.
        /// </summary>
        private static WebResponse getVersionInfoStream(WebRequest webRequest, XmlDocument receivedDocument) {
            WebResponse webResponse = null;
            try {
                webResponse = webRequest.GetResponse();
            } catch (Exception e) {
                Logger.getInstance().log("Exception occurred during fetching update details. " + e.Message);
                args.error = e.Message;
                return null;
            }
            using Stream receivedStream = webResponse.GetResponseStream();
            if (receivedStream != null) {
                receivedDocument.Load(receivedStream);
            } else {
                Logger.getInstance().log("Could not get version info stream.");
                args.error = "Could not get version info stream.";
                return null;
            }
            return webResponse;

        }

        /// <summary>
        /// Absolute or malformed strings come back unchanged, and a missing node gives "". For
        /// example, "files/setup.exe" resolved against ".../updates/info.xml" becomes
        /// ".../updates/files/setup.exe".
        /// </summary>
        private static string GetURL(Uri baseUri, XmlNode xmlNode) {
            string strURL = (xmlNode != null) ? xmlNode.InnerText : "";

            // if url not absolute, generate it from its base Uri
            if (!String.IsNullOrEmpty(strURL) && Uri.IsWellFormedUriString(strURL, UriKind.Relative)) {
                Uri uriFull = new Uri(baseUri, strURL);

                if (uriFull.IsAbsoluteUri) {
                    strURL = uriFull.AbsoluteUri;
                }
            }
            return strURL;
        }

        public void downloadAndInstall(UpdateInfoEventArgs args) {
            updateInfoArgs = args;
            webClient = new WebClient();
            // The Uri constructor throws on an empty or relative downloadUrl before any download
            // starts.
            Uri URL = new Uri(args.downloadUrl);

            // GetFileName makes a blocking network request on the caller's thread.
            string setupFileName = GetFileName(args.downloadUrl);
            // The default name is used when no usable name came back. For example, ".." trims to
            // nothing and falls back too.
            if (setupFileName == null || setupFileName.Equals("")
                || setupFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || setupFileName.Trim('.', ' ').Length == 0) {
                setupFileName = WELLAREX_SETUP_FILE;
            }
            _tempPath = Path.Combine(Path.GetTempPath(), setupFileName);

            // Both handlers are attached before DownloadFileAsync starts, so no progress or
            // completion event is missed.
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadComplete);
            webClient.DownloadFileAsync(URL, _tempPath);
        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
            if (downloadProgressEvent != null) {
                downloadProgressEvent(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Starts with HEAD so the name can be learned without downloading the body. Redirects are
        /// disabled so the method can follow them itself.
        /// </summary>
        private static string GetFileName(string url, string httpWebRequestMethod = "HEAD") {
            try {
                string fileName = string.Empty;
                Uri uri = new Uri(url);
                if (uri.Scheme.Equals(Uri.UriSchemeHttp) || uri.Scheme.Equals(Uri.UriSchemeHttps)) {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                    httpWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore); //No caching
                    httpWebRequest.Method = httpWebRequestMethod;
                    httpWebRequest.AllowAutoRedirect = false;

                    using HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    // The recursive call uses the default HEAD and repeats until a response is not
                    // a redirect.
                    if (httpWebResponse.StatusCode.Equals(HttpStatusCode.Found) || httpWebResponse.StatusCode.Equals(HttpStatusCode.Redirect) || httpWebResponse.StatusCode.Equals(HttpStatusCode.Moved)) {
                        if (httpWebResponse.Headers["Location"] != null) {
                            string withRedirect = new Uri(uri, httpWebResponse.Headers["Location"]).AbsoluteUri;
                            fileName = GetFileName(withRedirect);
                            return fileName; //Return 
                        }
                    }
                    string contentDisposition = httpWebResponse.Headers["content-disposition"];
                    if (!string.IsNullOrEmpty(contentDisposition)) {
                        // Takes everything after "filename=" to the end of the header. For
                        // example, attachment; filename="setup.exe" yields "setup.exe" once the
                        // surrounding quotes are stripped.
                        int index = contentDisposition.IndexOf("filename=", StringComparison.CurrentCultureIgnoreCase);

                        if (index >= 0)
                            fileName = contentDisposition.Substring(index + "filename=".Length);

                        if (fileName.StartsWith("\"") && fileName.EndsWith("\""))
                            fileName = fileName.Substring(1, fileName.Length - 2);

                    }
                }
                if (string.IsNullOrEmpty(fileName)) {
                    // Falls back to the last path segment, for example ".../files/setup.exe" gives
                    // "setup.exe". Non-HTTP schemes come straight here.
                    fileName = Path.GetFileName(uri.LocalPath);
                }

                return fileName;
            } catch (WebException) {
                if (!"GET".Equals(httpWebRequestMethod)) {
                    return GetFileName(url, "GET");
                }
                return "";
            }
        }

        private void OnDownloadComplete(object sender, AsyncCompletedEventArgs e) {
            // A cancelled or failed download ends here without any notification.
            if (!e.Cancelled && e.Error == null) {

                ProcessStartInfo processInfo = new ProcessStartInfo {
                    FileName = _tempPath,
                    UseShellExecute = true,
                };

                Process.Start(processInfo);

                var wellarexProcess = Process.GetCurrentProcess();
                // Every other process sharing this process's name is killed, then this process
                // exits.
                foreach (var clashProcess in Process.GetProcessesByName(wellarexProcess.ProcessName)) {
                    if (clashProcess.Id != wellarexProcess.Id) {
                        clashProcess.Kill();
                    }
                }
                Environment.Exit(0);
            }
        }
        public static void cancelDownload() {
            // Does nothing before any download has started. After CancelAsync, OnDownloadComplete
            // sees Cancelled and takes no action.
            if (webClient != null) {
                webClient.CancelAsync();
            }
        }
    }
}
