using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The stand-in of the SMS gateway that the smsURL setting points at (127.0.0.1:8793,
    /// stubs/SmsGateway/sms_gateway.py), started once for the test run; it records each message
    /// as a line of its record file.
    /// </summary>
    public static class SmsGateway
    {
        private const int Port = 8793;
        private static readonly string record = Path.Combine(Path.GetTempPath(), "calsavel-sms-" + Port + ".txt");
        private static Process server;

        public static void Start()
        {
            if (server != null) return;
            // Messages of an earlier run are dropped: case ids repeat in a database made anew.
            File.Delete(record);
            string script = Script(AppDomain.CurrentDomain.BaseDirectory);
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" " + Port + " \"" + record + "\"") { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (_sender, _args) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("The SMS gateway did not start");
        }

        /// <summary>
        /// The recorded messages (lines of JSON) that contain the given text, waiting up to five
        /// seconds for one, since the library sends on a thread of its own.
        /// </summary>
        public static string[] Received(string _containing)
        {
            for (int i = 0; i < 50; i++)
            {
                string[] found = File.Exists(record) ? File.ReadAllLines(record).Where(_line => _line.Contains(_containing)).ToArray() : new string[0];
                if (found.Length > 0) return found;
                Thread.Sleep(100);
            }
            return new string[0];
        }

        private static string Script(string _directory)
        {
            for (DirectoryInfo directory = new DirectoryInfo(_directory); directory != null; directory = directory.Parent)
            {
                string script = Path.Combine(directory.FullName, "stubs", "SmsGateway", "sms_gateway.py");
                if (File.Exists(script)) return script;
            }
            throw new FileNotFoundException("stubs/SmsGateway/sms_gateway.py not found above " + _directory);
        }
    }
}
