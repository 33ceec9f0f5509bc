/*
 * Shared constants for the console app: its name, a trial size cap in lines of code, and
 * user-facing messages for an exceeded trial and an invalid license.
 */
using System;
namespace WellarexConsole
{
    class AppConstants
    {
        /// <summary>
        /// Static rather than const because it concatenates text; MAX_TRIAL_LOC is a compile-time
        /// constant, so the message already contains the number when this field initializes.
        /// </summary>
        public static String LIMITED_FUNCTIONALITY_TRIAL = "The trial version allows you to analyze an application lesser than " + MAX_TRIAL_LOC + " lines of code in size. The selected application has crossed the threshold, therefore the requested operation cannot be completed. Please consider buying a Professional edition of Wellarex for unrestricted access to the functionality.";
        public const string ERROR_INVALID_LICENSE = "The application could not find a valid license or the license has expired.";
        public const String APP_NAME = "Wellarex";
        public const int MAX_TRIAL_LOC = 50000;
    }
}
