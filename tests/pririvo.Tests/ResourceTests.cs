using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using pririvo.Resources;
using Xunit;

namespace pririvo.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EachResourceClassFormatsItsArguments()
        {
            Assert.Contains("c:\\x.acsx", string.Format(CultureInfo.InvariantCulture, Errors.ACSDefNotFound, "c:\\x.acsx"));
            Assert.Contains("-logfile", string.Format(CultureInfo.InvariantCulture, Warnings.CommandLineParameterIgnoreDuplicate, "-logfile", "c:\\a.log"));
            Assert.Contains("c:\\a.log", string.Format(CultureInfo.InvariantCulture, Warnings.CommandLineParameterIgnoreDuplicate, "-logfile", "c:\\a.log"));
            Assert.Contains("2.1", string.Format(CultureInfo.InvariantCulture, Information.StartUp, "2.1"));
            Assert.Contains("3 of 7", string.Format(CultureInfo.InvariantCulture, Progress.ProfileMigrated, 3, 7));

            // Every declared key has its entry in the embedded data.
            var lsMissing = new[] { typeof(Errors), typeof(Warnings), typeof(Information), typeof(Progress) }
                .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Static))
                .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                .Select(p => p.DeclaringType.Name + "." + p.Name).ToList();
            Assert.Empty(lsMissing);
        }
    }
}
