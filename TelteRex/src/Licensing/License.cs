/*
 * Decides whether the program may run and under which license type. It reads a license file next
 * to the executing assembly, decrypts it, splits the text into fields and checks those fields.
 * verify drives the sequence: read and decrypt, then interpretLicenseData to fill the fields, then
 * verifyLicense to check them. An IOException while reading, or any exception while decrypting,
 * sets the type to Trial and returns true. Full licenses are checked against machine name, a
 * version number and disk serial numbers. Other types are checked for version only, and
 * WorkingTrial also for a seven-day window from its date.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using IxteNor;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Management;

namespace TelteRex.Licensing
{
    public class License
    {
        /// <summary>
        /// Separators between fields in the first file layout, in field order: hostname, email,
        /// type, date, version and, for types other than Trial and WorkingTrial, serial numbers.
        /// </summary>
        private const string FIRST_MARKER = "WellarexBlr18";
        private const string SECOND_MARKER = "WellarexBlr05";
        private const string THIRD_MARKER = "WellarexBlr80";
        private const string FOURTH_MARKER = "WellarexBlr007";
        private const string FIFTH_MARKER = "WellarexPro01";

        /// <summary>
        /// Separators for the second layout, which is tried only when the first layout does not
        /// parse. The field order is the same.
        /// </summary>
        private const string FIRST_MARKER_V2 = "WellarexMarker1";
        private const string SECOND_MARKER_V2 = "WellarexMarker2";
        private const string THIRD_MARKER_V2 = "WellarexMarker3";
        private const string FOURTH_MARKER_V2 = "WellarexMarker4";
        private const string FIFTH_MARKER_V2 = "WellarexMarker5";
        

        /// <summary>
        /// Filled in by the interpret methods and read by the verify methods and getLicenseType. A
        /// first-layout attempt that fails partway can leave some of these set before the second
        /// layout overwrites those it reaches.
        /// </summary>
        private String hostname;
        private String email;
        private String licenseType;
        private String date;
        private String version;
        private String serialNos;

        public License()
        {
        }
        
        /// <summary>
        /// Returns true for a verified license and for both trial fallbacks. It returns false when
        /// the text fits neither layout or the field checks fail. getLicenseType reads licenseType,
        /// so verify has to run first.
        /// </summary>
        public bool verify()
        {
            string decryptedData = null;
            try
            {
                string path = removeFileName(Assembly.GetExecutingAssembly().Location);
                LicFile file = new LicFile(Path.Combine(path, "wellarex.license"));
                // The out value is not used as plain text: it is passed to myDecrypt below.
                file.read(out decryptedData);
            }
            catch (IOException)
            {
                // Only IOException is caught here; any other exception from reading propagates out
                // of verify.
                licenseType = "Trial";
                return true;
            }

            string fileText = null;
            try
            {
                MyCrypto crypto = new MyCrypto("KEY_PLACEHOLDER_");
                fileText = crypto.myDecrypt(decryptedData);
            }
            catch (Exception)
            {
                // A decryption failure is logged and then treated the same way as an unreadable
                // file.
                Logger.getInstance().log("License decryption error");
                licenseType = "Trial";
                return true;
            }

            // Text that fits neither layout fails verification outright instead of falling back to
            // Trial.
            if (interpretLicenseData(fileText) != 0)
            {
                return false;
            }

            return verifyLicense();
        }

        /// <summary>
        /// Strips the last separator and everything after it, so C:\app\tool.exe becomes C:\app.
        /// With no separator, LastIndexOf gives -1, Substring throws, and the path is returned
        /// unchanged.
        /// </summary>
        private string removeFileName(string path)
        {
           try
           {
               return path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
           }
           catch (Exception)
           {
               return path;
           }
        }

        /// <summary>
        /// Each split must give exactly two parts, meaning its marker occurs exactly once. The left
        /// part becomes a field, and the right part is split by the next marker. With the markers
        /// written as M1 to M5, the text h M1 e M2 Full M3 d M4 v M5 s yields hostname h, email e,
        /// type Full, date d, version v and serial numbers s. Returns 0 when either layout parses
        /// and -1 otherwise.
        /// </summary>
        private int interpretLicenseData(string decryptedData)
        {
            // The markers contain only letters and digits, so as regular-expression patterns they
            // match themselves literally.
            string[] first = Regex.Split(decryptedData, FIRST_MARKER);
            if (first.Length == 2)
            {
                hostname = first[0];
                string[] second = Regex.Split(first[1], SECOND_MARKER);

                if (second.Length == 2)
                {
                    email = second[0];
                    string[] third = Regex.Split(second[1], THIRD_MARKER);

                    if (third.Length == 2)
                    {
                        licenseType = third[0];
                        string[] fourth = Regex.Split(third[1], FOURTH_MARKER);

                        // Trial types carry no serial field, so everything after the fourth marker
                        // is taken as the version.
                        if (licenseType.Equals("Trial") || licenseType.Equals("WorkingTrial"))
                        {
                            if (fourth.Length == 2)
                            {
                                date = fourth[0];
                                version = fourth[1];
                                return 0;
                            }
                        }
                        else
                        {
                            if (fourth.Length == 2)
                            {
                                date = fourth[0];
                                string[] fifth = Regex.Split(fourth[1], FIFTH_MARKER);

                                if (fifth.Length == 2)
                                {
                                    version = fifth[0];
                                    serialNos = fifth[1];
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }

            // A failure at any depth of the first layout falls through to here. The log entry is
            // written only when both layouts fail.
            if (interpretLicenseDataV2(decryptedData) == 0)
            {
                return 0;
            }
            
            Logger.getInstance().log("License interpretation error");
            return -1;
        }

        /// <summary>
        /// Same structure as interpretLicenseData but with the second marker set, and it writes no
        /// log entry of its own.
        /// </summary>
        private int interpretLicenseDataV2(string decryptedData)
        {
            string[] first = Regex.Split(decryptedData, FIRST_MARKER_V2);
            if (first.Length == 2)
            {
                hostname = first[0];
                string[] second = Regex.Split(first[1], SECOND_MARKER_V2);

                if (second.Length == 2)
                {
                    email = second[0];
                    string[] third = Regex.Split(second[1], THIRD_MARKER_V2);

                    if (third.Length == 2)
                    {
                        licenseType = third[0];
                        string[] fourth = Regex.Split(third[1], FOURTH_MARKER_V2);

                        if (licenseType.Equals("Trial") || licenseType.Equals("WorkingTrial"))
                        {
                            if (fourth.Length == 2)
                            {
                                date = fourth[0];
                                version = fourth[1];
                                return 0;
                            }
                        }
                        else
                        {
                            if (fourth.Length == 2)
                            {
                                date = fourth[0];
                                string[] fifth = Regex.Split(fourth[1], FIFTH_MARKER_V2);

                                if (fifth.Length == 2)
                                {
                                    version = fifth[0];
                                    serialNos = fifth[1];
                                    return 0;
                                }
                            }
                        }
                    }
                }
            }
            
            return -1;
        }

        /// <summary>
        /// Full requires the hostname, version and serial checks to all pass, evaluated in that
        /// order and stopping at the first failure. Every other type, including Academic and Trial,
        /// needs a parseable date and a passing version check, and WorkingTrial can also expire.
        /// Any exception, such as an unparseable date, yields false.
        /// </summary>
        private bool verifyLicense()
        {
            try
            {
                if (licenseType.Equals("Full"))
                {
                    if (verifyHostname() && verifyVersion() && verifySerialNos())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // getDate runs for every non-Full type, so an unparseable date fails even a
                    // Trial license through the catch below.
                    DateTime licenseDate = getDate(date);
                    if (licenseType.Equals("WorkingTrial"))
                    {
                        // Only a current date strictly later than expiry fails, so a license dated
                        // day D stays valid through D+7 and fails from D+8.
                        DateTime expiryDate = licenseDate.AddDays(7);
                        DateTime currentDate = DateTime.Today;
                        if (currentDate.CompareTo(expiryDate) > 0)
                        {
                            Logger.getInstance().log("License expired error");
                            return false;
                        }
                    }
                    
                    if(!verifyVersion())
                    {
                        return false;
                    }
                }
                
            }
            catch (Exception e)
            {
                Logger.getInstance().log("Exception occurred while license verification - " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// First tries day/month/year with slashes under the invariant culture, then day-month-year
        /// with dashes under the installed UI culture. One- or two-digit day and month values are
        /// accepted. If the second parse also fails, its exception reaches the catch in
        /// verifyLicense.
        /// </summary>
        private DateTime getDate(string date)
        {
            try
            {
                return DateTime.ParseExact(date, "d/M/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DateTime.ParseExact(date, "d-M-yyyy", CultureInfo.InstalledUICulture);
            }
        }
        
        /// <summary>
        /// Concatenates the serial numbers of all non-USB disk drives reported by WMI, in
        /// enumeration order. It accepts an exact match, or either string containing the other. A
        /// drive whose InterfaceType is null counts as non-USB.
        /// </summary>
        private bool verifySerialNos()
        {
            string allSerialNos = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
            ManagementObjectCollection queryCollection = query.Get(); 
            foreach (ManagementObject mo in queryCollection) 
            { 
                if (mo["InterfaceType"] == null || !mo["InterfaceType"].ToString().Equals("USB"))
                {
                    if (mo["SerialNumber"] != null)
                    {
                        allSerialNos += mo["SerialNumber"].ToString();
                    }
                } 
            }

            if (allSerialNos.Equals(serialNos))
            {
                return true;
            }
            else if (allSerialNos.Contains(serialNos) || serialNos.Contains(allSerialNos))
            {
                return true;
            }

            return false;
        }

        private bool verifyVersion()
        {
            try
            {
                // Accepts numeric versions of 1 or less; a non-numeric version throws here and
                // returns false through the catch.
                int ver = Convert.ToInt32(version);
                if (ver > 1)
                {
                    Logger.getInstance().log("The license is not valid for this newer version");
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.getInstance().log("Exception occurred while version verification - " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts an exact match, or a match after upper-casing both names. If hostname is null,
        /// ToUpper throws inside the try, and the failure is logged and returned as false.
        /// </summary>
        private bool verifyHostname()
        {
            try
            {
                string machineName = System.Environment.MachineName;
                if (machineName.Equals(hostname) || machineName.ToUpper().Equals(hostname.ToUpper()))
                {
                    return true;
                }
                else
                {
                    Logger.getInstance().log("Hostname mismatch error");
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.getInstance().log("Exception occurred while hostname verification - " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Full maps to Professional, and any unrecognised string falls back to Trial.
        /// </summary>
        public Licensing.LicenseType getLicenseType()
        {
            if (licenseType.Equals("Full"))
            {
                return LicenseType.Professional;
            }
            else if (licenseType.Equals("WorkingTrial"))
            {
                return Licensing.LicenseType.WorkingTrial;
            }
            else if (licenseType.Equals("Academic"))
            {
                return Licensing.LicenseType.Academic;
            }
            else
            {
                return Licensing.LicenseType.Trial;
            }
        }
    }
}
