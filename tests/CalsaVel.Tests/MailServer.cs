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
    /// </summary>
    public static class MailServer
    {
        private static readonly string maildir = Path.Combine(Path.GetTempPath(), "calsavel-mail-" + Process.GetCurrentProcess().Id);
        private static Process server;

        public static void Start()
        {
            if (server != null) return;
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + maildir) { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (_sender, _args) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", 25)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("The SMTP server did not start");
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
