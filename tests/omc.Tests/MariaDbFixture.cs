/*
 * Builds a throwaway MariaDB instance for a test collection and removes it again afterwards. The
 * constructor makes a uniquely named temporary folder and initialises a data directory there
 * through Run. It then starts mariadbd as a background process and polls it with WaitForServer
 * until a connection opens. Next it pipes the schema found by FindSchema into the mariadb client
 * and only then publishes the connection string to Database. WaitForServer and Dispose share _dir
 * and _server with the constructor, and Dispose first clears connection pools, then kills the
 * server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MySqlConnector;
using nms_database_lib;
using Xunit;

namespace omc.Tests
{
    /// <summary>
    /// A private MariaDB server for the tests: a data folder made with mariadb-install-db in a
    /// temporary folder, mariadbd on a Unix socket there (no network, no grant tables), the shipped
    /// schema nms_database_lib/sql/omc.sql loaded, and Database.ConnectionString pointed at it.
    /// Stopped and deleted on dispose.
    /// </summary>
    public sealed class MariaDbFixture : IDisposable
    {
        private readonly string _dir;
        private readonly Process _server;

        public string ConnectionString { get; }

        public MariaDbFixture()
        {
            // Eight hex characters from a dash-less GUID give each fixture its own folder while
            // keeping the socket path built under it short.
            _dir = Path.Combine(Path.GetTempPath(), "omcdb-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(_dir);
            string data = Path.Combine(_dir, "data");
            string socket = Path.Combine(_dir, "s.sock");
            string user = Environment.UserName;

            // Run waits for the tool to exit and throws on a non-zero code, so a failed install
            // stops the constructor before any server is started; --no-defaults keeps local option
            // files out of both processes.
            Run("mariadb-install-db", $"--no-defaults --datadir={data} --auth-root-authentication-method=normal --skip-test-db --user={user}", null);

            _server = Process.Start(new ProcessStartInfo("mariadbd",
                $"--no-defaults --datadir={data} --socket={socket} --skip-networking --skip-grant-tables --user={user} " +
                $"--pid-file={Path.Combine(_dir, "mariadbd.pid")} --log-error={Path.Combine(_dir, "error.log")} --innodb-buffer-pool-size=32M")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Both output streams are redirected, so they are drained asynchronously; an unread
            // pipe could fill up and block the server.
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();

            // The omc database named here exists only after the schema load below, which is why
            // WaitForServer probes without a database.
            ConnectionString = $"Server={socket};Protocol=Unix;Database=omc;User ID=root;Character Set=utf8mb4";
            WaitForServer(socket);

            // The schema text is fed to the client on standard input.
            Run("mariadb", $"--no-defaults --socket={socket} --user=root", File.ReadAllText(FindSchema()));
            // Database.ConnectionString is static, so every test in the process that uses Database
            // reaches this server from here on.
            Database.ConnectionString = ConnectionString;
        }

        private void WaitForServer(string socket)
        {
            // Pooling is off so each probe opens a fresh connection and no pooled connection
            // outlives the check.
            string probe = $"Server={socket};Protocol=Unix;User ID=root;Pooling=false";
            // 300 tries with a 200 ms pause after each failure gives roughly a minute, plus the
            // time each attempt itself takes.
            for (int i = 0; i < 300; i++)
            {
                // A server that has already exited will never answer, so polling stops and the
                // error log is reported instead.
                if (_server.HasExited)
                    break;
                try
                {
                    using (MySqlConnection conn = new MySqlConnection(probe))
                    {
                        conn.Open();
                        return;
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(200);
                }
            }
            string log = Path.Combine(_dir, "error.log");
            throw new InvalidOperationException("mariadbd did not start: " + (File.Exists(log) ? File.ReadAllText(log) : ""));
        }

        /// <summary>
        /// nms_database_lib/sql/omc.sql, found from the test folder upwards.
        /// </summary>
        private static string FindSchema()
        {
            // Walks from the test binaries' folder towards the file-system root; Parent is null at
            // the root, which ends the loop.
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "nms_database_lib", "sql", "omc.sql");
                if (File.Exists(path))
                    return path;
            }
            throw new FileNotFoundException("nms_database_lib/sql/omc.sql not found");
        }

        private static void Run(string file, string args, string input)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args)
            {
                UseShellExecute = false,
                RedirectStandardInput = input != null,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process p = Process.Start(psi))
            {
                if (input != null)
                {
                    p.StandardInput.Write(input);
                    p.StandardInput.Close();
                }
                // Stdout is read in the background while stderr is read here, so neither pipe can
                // fill and stall the child while the other one is being drained.
                System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException($"{file} failed ({p.ExitCode}): {error}{output.Result}");
            }
        }

        public void Dispose()
        {
            // Pooled connections are closed before the server goes away.
            MySqlConnection.ClearAllPools();
            try
            {
                // Errors from checking or killing the process are swallowed so Dispose still
                // reaches the folder deletion; the wait is capped at ten seconds.
                if (!_server.HasExited)
                {
                    _server.Kill();
                    _server.WaitForExit(10000);
                }
            }
            catch (Exception)
            {
            }
            _server.Dispose();
            try
            {
                // Deletes the data, socket and log recursively; a failure leaves the folder behind
                // and is ignored.
                Directory.Delete(_dir, true);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Test classes marked with Collection("MariaDB") share one fixture instance, created before
    /// the first of their tests and disposed after the last.
    /// </summary>
    [CollectionDefinition("MariaDB")]
    public class MariaDbCollection : ICollectionFixture<MariaDbFixture>
    {
    }
}
