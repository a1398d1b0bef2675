// Stand-in for SQL Server written for this project (SQL Server can't be had here):
// a TDS front end over PostgreSQL. This file: the command line and the listener.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStub
{
    /// <summary>Listens for TDS on 127.0.0.1 and serves each connection on its own thread.</summary>
    static class Program
    {
        /// <summary>Log every RPC and batch (--verbose or SQLSTUB_VERBOSE=1).</summary>
        public static bool Verbose;
        static readonly object LogLock = new object();

        public static void Log(string message)
        {
            lock (LogLock) Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} sqlstub: {message}");
        }

        static int Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("SQLSTUB_PORT");
            string pg = Environment.GetEnvironmentVariable("SQLSTUB_PG");
            Verbose = Environment.GetEnvironmentVariable("SQLSTUB_VERBOSE") == "1";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = args[++i];
                else if (args[i] == "--pg" && i + 1 < args.Length) pg = args[++i];
                else if (args[i] == "--verbose") Verbose = true;
            }
            if (!int.TryParse(port, out int portNumber) || string.IsNullOrEmpty(pg))
            {
                Console.Error.WriteLine("usage: dotnet SqlServer.dll --port <tcp port> --pg \"<Npgsql connection string>\" [--verbose]");
                Console.Error.WriteLine("       (or the environment variables SQLSTUB_PORT and SQLSTUB_PG)");
                return 2;
            }
            _ = TdsType.Ansi;
            var listener = new TcpListener(IPAddress.Loopback, portNumber);
            listener.Start(512);
            Console.WriteLine($"SqlServer stand-in listening on 127.0.0.1:{portNumber}");
            Console.Out.Flush();
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException e)
                {
                    Log($"accept failed: {e.Message}");
                    continue;
                }
                client.NoDelay = true;
                new Thread(() => new TdsSession(client, pg).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
