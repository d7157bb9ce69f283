/*
 * Checks that InstallChoices.Write stores the user's choice as a one-line JSON file and never lets
 * a write failure escape.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Update.ViewModels;
using Xunit;

namespace Update.Tests
{
    public class InstallChoicesTests
    {
        [Fact]
        public void WritesTheChoiceAsJson()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The version contains a quote and a backslash, so the regex expects them escaped
                // as \" and \\ in the JSON.
                new InstallChoices().Write(folder, true, "1.2\"beta\\x");

                byte[] bytes = File.ReadAllBytes(Path.Combine(folder, "install-choices.json"));
                // A first byte of '{' means no UTF-8 byte-order mark is written before the JSON.
                Assert.Equal((byte)'{', bytes[0]);
                Assert.Matches(new Regex(@"^\{""errorReports"": true, ""at"": ""\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ"", ""version"": ""1\.2\\""beta\\\\x""\}$"),
                               File.ReadAllText(Path.Combine(folder, "install-choices.json")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AFolderThatCannotBeWrittenDoesNotThrow()
        {
            // The parent folder does not exist, so the write must fail inside Write. The test
            // passes simply by not throwing.
            new InstallChoices().Write(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "missing"), false, null);
        }
    }
}
