/*
 * Tests ConfigurationFile (opening a missing file, joining another file's sections, saving and
 * reopening) and Serializer.DeserializeFile. xUnit builds a new instance of the class for each
 * test, so the constructor gives each test its own empty folder under the temp path and Dispose
 * deletes it recursively. Write puts an XML text into that folder and returns the full path, which
 * the tests pass to the code under test.
 */
using System;
using System.IO;
using Alnotor.WarehouseConnect;
using Special.Configuration;
using Xunit;

namespace PocketSetup.Tests
{
    public class ConfigurationFileTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps tests that run in parallel from writing into the same
        /// folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConfigurationFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string xml)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, xml);
            return path;
        }

        [Fact]
        public void MissingFileOpensWithOnlyEmptyAppSettings()
        {
            // The file does not exist, yet the constructor succeeds.
            ConfigurationFile config = new ConfigurationFile(Path.Combine(dir, "none.exe.config"));

            // Sections holds exactly one entry, and it is the same object that AppSettings
            // returns.
            Assert.Same(config.AppSettings, Assert.Single(config.Sections));
            // A key that is absent here reads as an empty string, not null.
            Assert.Equal("", config.AppSettings["webService"]);
        }

        [Fact]
        public void JoinOfAnotherFilesSectionsThenSaveKeepsEverything()
        {
            string target = Write("a.exe.config",
                "<configuration><startup/><appSettings><add key=\"proxy\" value=\"p\"/></appSettings>" +
                "<scanner><add key=\"port\" value=\"1\"/></scanner></configuration>");
            string source = Write("b.config",
                "<configuration><scanner><add key=\"port\" value=\"2\"/><add key=\"baud\" value=\"9600\"/></scanner>" +
                "<printer><add key=\"name\" value=\"zebra\"/></printer></configuration>");
            // The target has startup (with no keys), appSettings and scanner; the source repeats
            // scanner with other values and adds printer.
            ConfigurationFile config = new ConfigurationFile(target);

            // Each of the source's sections is joined in turn; the target keeps its own sections
            // in its own order.
            foreach (ConfigurationFile.ConfigurationSettingsSection section in new ConfigurationFile(source).Sections)
                config.Join(section);
            config.SaveDocument();

            ConfigurationFile reopened = new ConfigurationFile(target);
            // Existing sections stay where they were and printer, which is new, is appended after
            // them; startup survives the save even though it holds no keys.
            Assert.Equal(new[] { "startup", "appSettings", "scanner", "printer" }, reopened.Sections.ConvertAll(s => s.Name));
            Assert.Equal("p", reopened.AppSettings["proxy"]);
            // Index 2 is scanner by the order asserted above: its port is now the source's 2
            // instead of 1, and baud is added.
            Assert.Equal("2", reopened.Sections[2]["port"]);
            Assert.Equal("9600", reopened.Sections[2]["baud"]);
            Assert.Equal("zebra", reopened.Sections[3]["name"]);
        }

        [Fact]
        public void DeserializeFileReadsEnvironmentAndFailsOnUnknownRoot()
        {
            string env = Write("Alnotor.Warehouse.Environment.xml",
                "<Environment><OwnerUserName>Иванов</OwnerUserName><LastUpdate>2020-05-06T00:00:00</LastUpdate>" +
                "<Comment>склад</Comment></Environment>");

            // The root element Environment selects the type that is returned, hence the cast.
            Alnotor.Warehouse.Environment result = (Alnotor.Warehouse.Environment)Serializer.DeserializeFile(env);

            Assert.Equal("Иванов", result.OwnerUserName);
            // LastUpdate in ISO form becomes a DateTime whose midnight time compares equal to the
            // plain date.
            Assert.Equal(new DateTime(2020, 5, 6), result.LastUpdate);
            Assert.Equal("склад", result.Comment);
            // A root element with no known type makes DeserializeFile throw; ThrowsAny accepts any
            // exception type.
            Assert.ThrowsAny<Exception>(() => Serializer.DeserializeFile(Write("x.xml", "<Unknown/>")));
        }
    }
}
