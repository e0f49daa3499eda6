using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace CalsaVel.Tests
{
    /// <summary>
    /// The SMTP server on this machine that the smtpServer setting points at (127.0.0.1:25):
    /// Debian's aiosmtpd, started once for the test run, storing what it receives in a Maildir.
    /// A server that a run before left listening writes to the same Maildir and is used as it is.
    /// </summary>
    public static class MailServer
    {
        private static readonly string maildir = Path.Combine(Path.GetTempPath(), "calsavel-mail");
        private static Process server;
        private static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            // Messages of an earlier run are dropped: case ids repeat in a database made anew.
            string newDir = Path.Combine(maildir, "new");
            if (Directory.Exists(newDir)) foreach (string file in Directory.GetFiles(newDir)) File.Delete(file);
            if (Answers()) return;
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + maildir) { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (_sender, _args) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100 && !Answers(); i++) Thread.Sleep(100);
            if (!Answers()) throw new InvalidOperationException("The SMTP server did not start");
        }

        private static bool Answers()
        {
            try { using (new TcpClient("127.0.0.1", 25)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// The raw text of every message received so far that contains the given text.
        /// </summary>
        public static string[] Received(string _containing)
        {
            string newDir = Path.Combine(maildir, "new");
            if (!Directory.Exists(newDir)) return new string[0];
            return Directory.GetFiles(newDir).Select(File.ReadAllText).Where(_text => _text.Contains(_containing)).ToArray();
        }
    }
}
