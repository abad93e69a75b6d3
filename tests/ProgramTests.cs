/*
 * Runs the built program as a child process through dotnet and checks its exit codes and the files
 * it writes. Each test instance gets a fresh temporary home containing a Documents folder. Run
 * points HOME at that folder and clears the XDG variables for the child. Write places input files
 * in the home before the gli test runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Text.Json;
using Xunit;

namespace Terraria.Tests
{
    public class ProgramTests
    {
        // A new home with a Documents folder, so gli never writes into the real one.
        readonly string home = Directory.CreateTempSubdirectory().FullName;

        public ProgramTests() => Directory.CreateDirectory(Path.Combine(home, "Documents"));

        int Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { UseShellExecute = false };
            // The program's own assembly path comes first so dotnet executes it, and the test
            // arguments follow in order.
            start.ArgumentList.Add(typeof(Constants).Assembly.Location);
            foreach (string arg in args) start.ArgumentList.Add(arg);
            start.Environment["HOME"] = home;
            // Removing these keeps values inherited from the test runner's environment out of the
            // child process.
            start.Environment.Remove("XDG_CONFIG_HOME");
            start.Environment.Remove("XDG_DOCUMENTS_DIR");
            using Process process = Process.Start(start);
            // ExitCode can only be read after the process has exited, so the wait must come first.
            process.WaitForExit();
            return process.ExitCode;
        }

        string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(home, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void HashAndArguments()
        {
            // Hashing an existing file is expected to return 2, while a missing path or an unknown
            // command returns 1.
            Assert.Equal(2, Run("hash", Write("other", new byte[] { 1, 2, 3 })));
            Assert.Equal(1, Run("hash"));
            Assert.Equal(1, Run("nothing", home));
        }

        [Fact]
        public void VersionWritesConstantsVersion()
        {
            string file = Path.Combine(home, "version.txt");
            Assert.Equal(0, Run("version", file));
            Assert.Equal(Constants.version, File.ReadAllText(file));
        }

        [Fact]
        public void GliWritesAndReplacesDescriptor()
        {
            string descriptor = Path.Combine(home, "Documents", "My Games", "Terraria", "Game Launcher", "tConfig.gli3");
            // The first byte differs on each pass, so the hash changes and the second run must
            // overwrite the first descriptor.
            foreach (byte b in new byte[] { 1, 2 })
            {
                string exe = Write("tConfig.exe", new byte[] { b, 7 });
                Assert.Equal(0, Run("gli", home));
                JsonElement gli = JsonDocument.Parse(File.ReadAllText(descriptor)).RootElement;
                // Convert.ToHexString yields uppercase hex, so the stored hash must match that
                // form.
                Assert.Equal(Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(exe))), gli.GetProperty("appHash").GetString());
                Assert.Equal(exe, gli.GetProperty("appPath").GetString());
                Assert.Equal("1.1.2 0.30.4a", gli.GetProperty("appVersion").GetString());
            }
        }

        [Theory]
        [InlineData("Game Launcher 3", 0)]
        [InlineData("Game Launcher 2", 1)]
        public void IsGL3ReadsFileDescription(string title, int code)
        {
            var assembly = new PersistedAssemblyBuilder(new AssemblyName("Terraria"), typeof(object).Assembly);
            assembly.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyTitleAttribute).GetConstructor(new[] { typeof(string) }), new object[] { title }));
            assembly.DefineDynamicModule("Terraria");
            assembly.Save(Path.Combine(home, "Terraria.exe"));
            Assert.Equal(code, Run("isGL3", home));
        }

        [Fact]
        public void SortFieldsOrdersByName()
        {
            FieldInfo[] fields = typeof(Constants).GetFields();
            Array.Sort(fields, new SortFields());
            // Ordinal sorting would put "InTheWork" first because 'I' sorts before 'b', so this
            // expected order requires case-insensitive comparison.
            Assert.Equal(new[] { "betaRelease", "InTheWork", "subVersion", "tConfigFolder", "version" }, fields.Select(f => f.Name));
        }
    }
}
