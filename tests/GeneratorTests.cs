/*
 * Runs the generator executable inside the test's own AppDomain on a temporary tree of scripts. It
 * then compares the DBScript.sql left in the base directory with the expected text.
 */
using System;
using System.IO;
using Xunit;

namespace Zenviria.DBScriptsGenerator.Tests
{
    public class GeneratorTests
    {
        [Fact]
        public void JoinsEachSqlFileNameOnceInDescendingPathOrderWithoutSetupFiles()
        {
            string source = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(source, "a"));
            Directory.CreateDirectory(Path.Combine(source, "b"));
            File.WriteAllText(Path.Combine(source, "a", "tables.sql"), "A TABLES");
            File.WriteAllText(Path.Combine(source, "b", "tables.sql"), "B TABLES");
            File.WriteAllText(Path.Combine(source, "a", "views.sql"), "VIEWS");
            // The expected script gives the rules: b/tables.sql wins over a/tables.sql,
            // SetupData.sql and notes.txt are left out, and each kept file is followed by two line
            // breaks.
            File.WriteAllText(Path.Combine(source, "b", "SetupData.sql"), "SETUP");
            File.WriteAllText(Path.Combine(source, "b", "notes.txt"), "NOTES");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zenviria.DBScriptsGenerator.exe");

            AppDomain.CurrentDomain.ExecuteAssembly(exe, new[] { source });

            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DBScript.sql"));
            // The tree is removed before the assertion, so a mismatch still cleans it up.
            Directory.Delete(source, true);
            string nl = Environment.NewLine;
            Assert.Equal("B TABLES" + nl + nl + "VIEWS" + nl + nl, script);
        }
    }
}
