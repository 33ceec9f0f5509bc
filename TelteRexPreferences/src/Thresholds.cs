/*
 * Keeps the metric profile, the custom metric limits and the smell settings in files under a
 * Wellarex folder of the user's application data, behind two lazily built singletons. Each
 * singleton reads its files once, in its private constructor, and falls back to defaults when a
 * file is missing. The save methods write to disk first and then update the cached copy.
 * resetInstance drops the cache so that the next getInstance reads the files again.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TelteRex.Preferences
{
    /// <summary>
    /// The member names are written as text to the profile file and parsed back, so renaming a
    /// member sends earlier saved profiles back to STANDARD.
    /// </summary>
    public enum MetricThresholdProfile { STANDARD, LENIENT, STRINGENT, CUSTOM }

    /// <summary>
    /// Where the user's thresholds are kept between runs: one folder in the user's application
    /// data, holding the chosen metric profile, the custom metric limits and the smell settings.
    /// </summary>
    internal class ThresholdStore
    {
        /// <summary>
        /// DoNotVerify returns the path even before the folder exists, so writes create the folder
        /// themselves. On Unix, .NET takes ApplicationData from XDG_CONFIG_HOME, which the tests
        /// point at a folder of their own.
        /// </summary>
        internal static string getPath(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Wellarex", fileName);
        }

        /// <summary>
        /// A missing file gives null, and callers turn that into defaults. A file that exists but
        /// does not hold valid XML for T makes the deserializer throw.
        /// </summary>
        internal static T read<T>(string fileName) where T : class
        {
            string path = getPath(fileName);
            if (!File.Exists(path))
                return null;
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// File.Create truncates any earlier file, so each save replaces the whole document. The
        /// directory is created first because it may not exist yet on a first save.
        /// </summary>
        internal static void write<T>(string fileName, T value)
        {
            string path = getPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }

    /// <summary>
    /// The metric limits in force: one of three preset profiles, or the user's custom limits.
    /// The presets are the green (stringent), yellow (standard) and orange (lenient) bands of
    /// the metric pie charts.
    /// </summary>
    public class MetricThresholds
    {
        private const string PROFILE_FILE = "MetricProfile.txt";
        private const string CUSTOM_FILE = "CustomMetricThresholds.xml";
        private static MetricThresholds instance;
        private MetricThresholdProfile profile;
        /// <summary>
        /// Stays null until custom limits are saved or found on disk. Until then
        /// getCustomMetricThresholdDTO gives the standard limits.
        /// </summary>
        private MetricThresholdDTO customDTO;

        private MetricThresholds()
        {
            string profilePath = ThresholdStore.getPath(PROFILE_FILE);
            // A missing file and text that fails to parse both select STANDARD. Trim removes a
            // trailing newline, so "CUSTOM\n" parses to CUSTOM, while "custom" fails because this
            // parse is case-sensitive.
            if (!File.Exists(profilePath) || !Enum.TryParse(File.ReadAllText(profilePath).Trim(), out profile))
                profile = MetricThresholdProfile.STANDARD;
            customDTO = ThresholdStore.read<MetricThresholdDTO>(CUSTOM_FILE);
        }

        public static MetricThresholds getInstance()
        {
            if (instance == null)
            {
                instance = new MetricThresholds();
            }
            return instance;
        }

        /// <summary>
        /// The next getInstance reads the stored settings again.
        /// </summary>
        public static void resetInstance()
        {
            instance = null;
        }

        public MetricThresholdProfile getStoredProfile()
        {
            return profile;
        }

        public MetricThresholdDTO getStoredMetricThresholdObject()
        {
            // Each call returns a new preset object. CUSTOM returns the cached instance itself.
            // Any value that no case matches, STANDARD included, takes the default branch.
            switch (profile)
            {
                case MetricThresholdProfile.LENIENT:
                    return getLenientMetricThresholdDTO();
                case MetricThresholdProfile.STRINGENT:
                    return getStringentMetricThresholdDTO();
                case MetricThresholdProfile.CUSTOM:
                    return getCustomMetricThresholdDTO();
                default:
                    return getStandardMetricThresholdDTO();
            }
        }

        public MetricThresholdDTO getStandardMetricThresholdDTO()
        {
            return new MetricThresholdDTO { WMC = 100, PC = 7, NOP = 20, NOPM = 20, NOPF = 5, NOM = 30, NOF = 20, NC = 10, CLOC = 1000, MLOC = 100, LCOM = 0.8, FANOUT = 15, FANIN = 20, DIT = 7, CC = 8 };
        }

        public MetricThresholdDTO getStringentMetricThresholdDTO()
        {
            return new MetricThresholdDTO { WMC = 80, PC = 5, NOP = 15, NOPM = 15, NOPF = 0, NOM = 20, NOF = 15, NC = 7, CLOC = 500, MLOC = 60, LCOM = 0.7, FANOUT = 8, FANIN = 15, DIT = 5, CC = 5 };
        }

        public MetricThresholdDTO getLenientMetricThresholdDTO()
        {
            return new MetricThresholdDTO { WMC = 150, PC = 8, NOP = 30, NOPM = 30, NOPF = 10, NOM = 50, NOF = 30, NC = 20, CLOC = 2000, MLOC = 200, LCOM = 0.9, FANOUT = 25, FANIN = 30, DIT = 9, CC = 15 };
        }

        /// <summary>
        /// The saved custom limits; the standard ones until the user saves custom limits.
        /// </summary>
        public MetricThresholdDTO getCustomMetricThresholdDTO()
        {
            return customDTO ?? getStandardMetricThresholdDTO();
        }

        public void saveMetricThresholds(MetricThresholdProfile profile)
        {
            // Passes on the cached custom limits, so choosing a preset keeps them. If there are
            // none, the custom file is left alone.
            saveMetricThresholds(profile, customDTO);
        }

        public void saveMetricThresholds(MetricThresholdProfile profile, MetricThresholdDTO dto)
        {
            // A null dto leaves any earlier custom file on disk as it is. Only the cached copy is
            // cleared, further down.
            if (dto != null)
            {
                ThresholdStore.write(CUSTOM_FILE, dto);
            }
            string profilePath = ThresholdStore.getPath(PROFILE_FILE);
            // The folder is created here again because the write above happens only when dto is
            // non-null.
            Directory.CreateDirectory(Path.GetDirectoryName(profilePath));
            File.WriteAllText(profilePath, profile.ToString());
            this.profile = profile;
            this.customDTO = dto;
        }
    }

    /// <summary>
    /// The smell switches and limits in force: the user's saved ones, else SmellThresholdDTO's
    /// defaults.
    /// </summary>
    public class SmellThresholds
    {
        private const string SMELL_FILE = "SmellThresholds.xml";
        private static SmellThresholds instance;
        private SmellThresholdDTO dto;

        private SmellThresholds()
        {
            // A missing file falls back to the DTO's own defaults, so a first run gets defaults
            // rather than null.
            dto = ThresholdStore.read<SmellThresholdDTO>(SMELL_FILE) ?? new SmellThresholdDTO();
        }

        public static SmellThresholds getInstance()
        {
            if (instance == null)
            {
                instance = new SmellThresholds();
            }
            return instance;
        }

        public static void resetInstance()
        {
            instance = null;
        }

        /// <summary>
        /// Returns the cached object itself, so changes made to it are seen by later callers even
        /// before saveDTO.
        /// </summary>
        public SmellThresholdDTO getStoredSmellThresholdDTO()
        {
            return dto;
        }

        public void saveDTO(SmellThresholdDTO dto)
        {
            // The file is written before the cache is updated, so a failed write leaves the old
            // settings in force.
            ThresholdStore.write(SMELL_FILE, dto);
            this.dto = dto;
        }
    }
}
