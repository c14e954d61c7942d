// Stand-in for an SMTP server (the mail servers that e-mail is sent through): plain SMTP on
// 127.0.0.1 with AUTH PLAIN and LOGIN, accepting any sender, recipient and login, and keeping each
// message it receives, in memory and, when it is given a folder, as a .eml file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Smtp.Stub
{
    public class SmtpServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly List<ReceivedMail> _messages = new List<ReceivedMail>();
        private readonly string _folder;

        /// <param name="port">The port on 127.0.0.1; 0 takes a free one.</param>
        /// <param name="folder">Where each message is also written, as TIME-N.eml; null keeps them in memory only.</param>
        public SmtpServer(int port = 0, string folder = null)
        {
            _folder = folder;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs the stand-in: SmtpServer.Stub.exe PORT FOLDER, until Enter.
        /// </summary>
        public static void Main(string[] args)
        {
            Directory.CreateDirectory(args[1]);
            using (var server = new SmtpServer(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Serving SMTP on 127.0.0.1:" + server.Port + ", keeping messages in " + args[1] + "; press Enter to stop.");
                Console.ReadLine();
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public ReceivedMail[] Messages
        {
            get
            {
                lock (_messages)
                {
                    return _messages.ToArray();
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }

                using (client)
                {
                    try
                    {
                        Converse(client.GetStream());
                    }
                    catch (Exception)
                    {
                        // The client went away or broke the protocol; wait for the next one.
                    }
                }
            }
        }

        private void Converse(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var mail = new ReceivedMail();
            writer.WriteLine("220 localhost SMTP ready");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                var argument = line.Length > verb.Length ? line.Substring(verb.Length + 1) : string.Empty;
                switch (verb)
                {
                    case "EHLO":
                        writer.WriteLine("250-localhost");
                        // Only AUTH is offered here, not STARTTLS, and a STARTTLS command gets
                        // 502, so a client that insists on an encrypted connection cannot send
                        // through this stub, as it could through a server that offers it.
                        writer.WriteLine("250 AUTH PLAIN LOGIN");
                        break;
                    case "HELO":
                    case "NOOP":
                        writer.WriteLine("250 OK");
                        break;
                    case "AUTH":
                        var parts = argument.Split(' ');
                        if (parts[0].ToUpperInvariant() == "LOGIN")
                        {
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            mail.UserName = Decode(reader.ReadLine());
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            // The password line is read and thrown away, so every login succeeds
                            // whatever its password, whereas a real SMTP server checks the
                            // credentials and refuses a login that does not match.
                            reader.ReadLine();
                        }
                        else
                        {
                            if (parts.Length < 2)
                            {
                                writer.WriteLine("334 ");
                            }

                            // authorization-id NUL user NUL password
                            mail.UserName = Decode(parts.Length < 2 ? reader.ReadLine() : parts[1]).Split('\0')[1];
                        }

                        writer.WriteLine("235 Authenticated");
                        break;
                    case "MAIL":
                        mail.From = Address(argument);
                        writer.WriteLine("250 OK");
                        break;
                    // MAIL, RCPT and DATA are taken in any order, even RCPT before MAIL or DATA
                    // with no recipient, where a real server answers commands out of sequence with
                    // a 503 error.
                    case "RCPT":
                        mail.To.Add(Address(argument));
                        writer.WriteLine("250 OK");
                        break;
                    case "DATA":
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        }

                        mail.Data = data.ToString();
                        lock (_messages)
                        {
                            _messages.Add(mail);
                            if (_folder != null)
                            {
                                File.WriteAllText(Path.Combine(_folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-") + _messages.Count + ".eml"), mail.Data);
                            }
                        }

                        mail = new ReceivedMail { UserName = mail.UserName };
                        writer.WriteLine("250 OK");
                        break;
                    case "RSET":
                        mail = new ReceivedMail { UserName = mail.UserName };
                        writer.WriteLine("250 OK");
                        break;
                    case "QUIT":
                        writer.WriteLine("221 Bye");
                        return;
                    default:
                        writer.WriteLine("502 Command not implemented");
                        break;
                }
            }
        }

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// The address in "FROM:&lt;a@b&gt; ..." or "TO:&lt;a@b&gt;".
        /// </summary>
        private static string Address(string argument)
        {
            var start = argument.IndexOf('<') + 1;
            return argument.Substring(start, argument.IndexOf('>') - start);
        }
    }

    /// <summary>
    /// One message as the server received it: the envelope, the login and the raw data.
    /// </summary>
    public class ReceivedMail
    {
        public string UserName { get; set; }
        public string From { get; set; }
        public List<string> To { get; } = new List<string>();
        public string Data { get; set; }
    }
}
