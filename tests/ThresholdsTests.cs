/*
 * Checks that saved threshold settings survive a reload and steer a later console run. The test
 * saves changed smell and metric settings, drops the cached singletons, reads the settings back,
 * and then exports XML from the console using the same settings folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TelteRex.Preferences;
using Xunit;

namespace Wellarex.Tests
{
    public class ThresholdsTests
    {
        [Fact]
        public void savedThresholdsAreReadBackByTheNextRun()
        {
            string folder = ConsoleRunner.newFolder();
            string sln = ConsoleRunner.copySample(folder);
            // The console run below reads its settings from this folder too.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            // Drops singletons left by other tests so that the values come from the new, empty
            // settings folder.
            SmellThresholds.resetInstance();
            MetricThresholds.resetInstance();
            Assert.Equal(MetricThresholdProfile.STANDARD, MetricThresholds.getInstance().getStoredProfile());
            // With no profile file the standard profile applies, and its PC limit is 7.
            Assert.Equal(7, MetricThresholds.getInstance().getStoredMetricThresholdObject().PC);
            SmellThresholdDTO smells = SmellThresholds.getInstance().getStoredSmellThresholdDTO();
            Assert.True(smells.DEE_HIE);

            smells.DEE_HIE = false;
            SmellThresholds.getInstance().saveDTO(smells);
            // A fresh object, so raising its PC to 10 leaves the standard preset at 7.
            MetricThresholdDTO custom = MetricThresholds.getInstance().getStandardMetricThresholdDTO();
            custom.PC = 10;
            MetricThresholds.getInstance().saveMetricThresholds(MetricThresholdProfile.CUSTOM, custom);
            // The reset makes the asserts below read the files just written, not the cache.
            SmellThresholds.resetInstance();
            MetricThresholds.resetInstance();

            Assert.False(SmellThresholds.getInstance().getStoredSmellThresholdDTO().DEE_HIE);
            Assert.Equal(MetricThresholdProfile.CUSTOM, MetricThresholds.getInstance().getStoredProfile());
            Assert.Equal(10, MetricThresholds.getInstance().getStoredMetricThresholdObject().PC);

            string xml = Path.Combine(folder, "out.xml");
            var (exitCode, output) = ConsoleRunner.run(folder, sln, "-X", xml);
            Assert.Equal(0, exitCode);
            XDocument doc = XDocument.Load(xml);
            var implSmells = doc.Descendants("ImplementationSmell").Select(e => (string)e.Element("Name")).ToList();
            // Expected absent under the custom PC of 10. Shape:area's PC is 9, which is above the
            // standard 7 but not above 10.
            Assert.DoesNotContain("Long Parameter List", implSmells);
            Assert.Contains("Missing Default", implSmells);
            var designSmells = doc.Descendants("DesignSmell").Select(e => (string)e.Element("Name")).ToList();
            // With DEE_HIE off, Deep Hierarchy is absent while Deficient Encapsulation remains.
            Assert.DoesNotContain("Deep Hierarchy", designSmells);
            Assert.Contains("Deficient Encapsulation", designSmells);
        }
    }
}
