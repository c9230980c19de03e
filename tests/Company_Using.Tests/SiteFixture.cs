/*
 * Starts the site under test by running its bash start script on a loopback port and waits until
 * the login page answers, giving tests a base URL and a scratch working directory. The constructor
 * walks up from the test binary folder to the folder holding the script, picks a port, launches
 * the script and polls; Dispose kills the process, waits for it to exit and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

namespace Company_Using.Tests
{
    // Starts the site through stubs/start on a free port, in a new working directory, and stops it with its children.
    public class SiteFixture : IDisposable
    {
        public readonly string Url;
        public readonly string WorkDir = Directory.CreateTempSubdirectory().FullName;
        readonly Process server;

        public SiteFixture()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "start"))) root = Path.GetDirectoryName(root);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port is released at once so the site can bind it; the listener only asks the
            // system for a number that is currently free.
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            server = Process.Start(new ProcessStartInfo("bash", $"\"{root}/stubs/start\" {port}") { WorkingDirectory = WorkDir });
            using var client = new HttpClient();
            for (int i = 0; !Answers(client); i++)
            {
                // With 120 retries at 500 ms the site gets about a minute. Dispose is called here
                // because a throwing constructor leaves no object for the test framework to
                // dispose.
                if (i == 120) { Dispose(); throw new TimeoutException("the site did not answer on " + Url); }
                Thread.Sleep(500);
            }
        }

        bool Answers(HttpClient client)
        {
            // Result wraps connection failures in AggregateException, so a refused connection
            // while the site starts counts as not ready.
            try { return client.GetAsync(Url + "_default.aspx").Result.IsSuccessStatusCode; }
            catch (AggregateException) { return false; }
        }

        public void Dispose()
        {
            Process.Start("kill", server.Id.ToString()).WaitForExit();
            server.WaitForExit();
            Directory.Delete(WorkDir, true);
        }
    }
}
