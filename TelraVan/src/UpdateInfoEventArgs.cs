/*
 * Carries the result of one update check: both versions, whether the latest is newer, the download
 * address and an error text. The constructor starts every property at a non-null default (0.0
 * versions, empty strings).
 */
using System;

namespace TelraVan {
    public class UpdateInfoEventArgs : EventArgs {
        public Version latestVersion { get; set; }
        public Version installedVersion { get; set; }
        public Boolean isUpdateAvailable { get; set; }
        public String downloadUrl { get; set; }
        public UpdateInfoEventArgs() {
            latestVersion = new Version();
            installedVersion = new Version();
            isUpdateAvailable = false;
            downloadUrl = "";
            error = "";
        }
        public String error { get; set; }
    }
}
