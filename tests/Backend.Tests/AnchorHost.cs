/*
 * Hosts the Python anchor.py server for the test collection and runs the program against it. The
 * constructor makes a fresh temporary folder and starts the server in it on port 8089. It then
 * waits until the port accepts connections and makes that folder the process's current directory.
 * Start uses that directory to build an app folder, writes an edited copy of the config there,
 * runs the program under mono, and parses its standard output as DataSet XML. The tests share one
 * host and the process-wide current directory, so parallel test runs are switched off.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Tests
{
    /// <summary>
    /// Lays out a run folder and starts the Anchor server stand-in (stubs/anchor.py) in it, as the README's start does,
    /// and runs the program there on the sample files.
    /// </summary>
    public sealed class AnchorHost : IDisposable
    {
        /// <summary>
        /// Found by walking up from the test binaries to the first folder that contains
        /// stubs/anchor.py. The sample files are resolved under that folder too.
        /// </summary>
        public static readonly String Root = FindRoot();
        private readonly Process _server;
        private readonly String _folder;

        public AnchorHost()
        {
            _folder = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
            _server = Process.Start(new ProcessStartInfo("python3", String.Format("\"{0}\" host \"{1}\" 8089", Path.Combine(Root, "stubs", "anchor.py"), _folder)) { UseShellExecute = false });

            // Polls every 100 ms for up to about 10 seconds. If the server never listens, the
            // constructor still goes on, and the later runs fail instead.
            for (int i = 0; i < 100 && !Listening(); i++)
            {
                Thread.Sleep(100);
            }

            // This must be set before any Start call, because Start places the app folder under
            // the current directory.
            Environment.CurrentDirectory = _folder;
        }

        /// <summary>
        /// Runs the program in the run folder, as the README's start does: Backend.exe JOB FILE [FIELD...], FILE a sample's name or a path.
        /// The settings file is the program's own, with attributes changed by (element, attribute, value) triples, e.g. ("CASS/Anchor", "RecordBlockCount", "1").
        /// </summary>
        /// <returns>The exit code, the records written back and the last line of standard error (the result).</returns>
        public static Tuple<int, DataSet, String> Start(String[] arguments, params String[] settings)
        {
            String app = Path.Combine(Environment.CurrentDirectory, "app");
            Directory.CreateDirectory(app);

            foreach (String file in new[] { "Backend.exe", "libadvapi32.so", "libkernel32.so" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, file), true);
            }

            XDocument config = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Backend.exe.config"));

            // Settings are read as triples, so their count must be a multiple of three. An XPath
            // that selects nothing makes SetAttributeValue throw a NullReferenceException.
            for (int i = 0; i < settings.Length; i += 3)
            {
                config.Root.XPathSelectElement(settings[i]).SetAttributeValue(settings[i + 1], settings[i + 2]);
            }

            config.Save(Path.Combine(app, "Backend.exe.config"));
            // This changes the caller's array in place. If arguments[1] is already a rooted path,
            // Path.Combine returns it unchanged.
            arguments[1] = Path.Combine(Root, "samples", arguments[1]);

            ProcessStartInfo start = new ProcessStartInfo("mono", "app/Backend.exe " + String.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (Process program = Process.Start(start))
            {
                // Standard error is read asynchronously while standard output is read to the end.
                // This keeps either pipe from filling up and stalling the program.
                var error = program.StandardError.ReadToEndAsync();
                DataSet data = new DataSet();
                data.ReadXml(new StringReader(program.StandardOutput.ReadToEnd()));
                program.WaitForExit();

                // If standard error is empty, the result is an empty string.
                return Tuple.Create(program.ExitCode, data, error.Result.Trim().Split('\n').Last());
            }
        }

        public void Dispose()
        {
            _server.Kill();
            Directory.Delete(_folder, true);
        }

        private static bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 8089))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static String FindRoot()
        {
            String folder = AppDomain.CurrentDomain.BaseDirectory;

            while (!File.Exists(Path.Combine(folder, "stubs", "anchor.py")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }

            return folder;
        }
    }

    /// <summary>
    /// The name must match the Collection attribute on the test classes, so that they all share one
    /// AnchorHost.
    /// </summary>
    [CollectionDefinition("Anchor server")]
    public class AnchorServerCollection : ICollectionFixture<AnchorHost>
    {
    }
}
