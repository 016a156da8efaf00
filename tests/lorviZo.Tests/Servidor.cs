// The stand-in server (stubs/Server) as a child process on a free loopback port, with fresh state.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace lorviZo.Tests
{
    public sealed class Servidor : IDisposable
    {
        /// <summary>
        /// One client for every Servidor, with a 10 s timeout so a stuck server fails a Get or a
        /// probe instead of hanging the test.
        /// </summary>
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Process processo;
        /// <summary>
        /// Filled from the process's output events and read by Log, so every access takes the lock.
        /// </summary>
        private readonly StringBuilder log = new StringBuilder();

        /// <summary>The server's base address, e.g. http://127.0.0.1:40123/</summary>
        public string Url { get; }

        /// <summary>What the server printed (one line per request).</summary>
        public string Log
        {
            get { lock (log) return log.ToString(); }
        }

        public Servidor()
        {
            // The server DLL's path comes from the test assembly's "Servidor" metadata; First
            // throws if that entry is absent.
            string dll = typeof(Servidor).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "Servidor").Value;
            if (!File.Exists(dll))
                throw new FileNotFoundException("Build stubs/Server first.", dll);
            Url = $"http://127.0.0.1:{PortaLivre()}/";

            // DOTNET_HOST_PATH, when set, names the dotnet host to run; otherwise "dotnet" is
            // looked up on the PATH.
            var inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                WorkingDirectory = Path.GetDirectoryName(dll),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            inicio.ArgumentList.Add(dll);
            inicio.ArgumentList.Add("--urls");
            // The server takes the address without its trailing slash.
            inicio.ArgumentList.Add(Url.TrimEnd('/'));
            processo = Process.Start(inicio);
            // Both handlers are attached before the asynchronous reads begin, so the log has every
            // line from the start.
            processo.OutputDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            processo.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (log) log.AppendLine(e.Data); };
            processo.BeginOutputReadLine();
            processo.BeginErrorReadLine();

            // Polls every 100 ms for up to 30 s. If the process exits or the time runs out, it is
            // killed and the error carries its log.
            var limite = DateTime.UtcNow.AddSeconds(30);
            while (!Responde())
            {
                if (processo.HasExited || DateTime.UtcNow > limite)
                {
                    Dispose();
                    throw new InvalidOperationException("The stand-in server did not start:\n" + Log);
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>GET a path of the server (e.g. "LoyaltyAPIWeb/?funcao=1&..."), for checking what it stored.</summary>
        public string Get(string caminho) => http.GetStringAsync(Url + caminho.TrimStart('/')).GetAwaiter().GetResult();

        private bool Responde()
        {
            try
            {
                // Any HTTP reply, even an error status, counts as started; only a failed
                // connection returns false.
                using var resposta = http.GetAsync(Url + "ws/00000000/json/").GetAwaiter().GetResult();
                return true;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        private static int PortaLivre()
        {
            // Port 0 lets the OS pick a free loopback port, and the listener is stopped so the
            // server can bind to it.
            var ouvinte = new TcpListener(IPAddress.Loopback, 0);
            ouvinte.Start();
            int porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
            ouvinte.Stop();
            return porta;
        }

        public void Dispose()
        {
            try
            {
                // Kills the server and any children, waiting up to 10 s. An
                // InvalidOperationException from a process that is gone or was never started is
                // ignored, so the Process object is still disposed.
                if (!processo.HasExited)
                {
                    processo.Kill(entireProcessTree: true);
                    processo.WaitForExit(10000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            processo.Dispose();
        }
    }
}
