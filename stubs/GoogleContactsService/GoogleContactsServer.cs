// Stand-in for the Google ClientLogin sign-in and contacts feed, which can't be reached from here.
// It listens on 127.0.0.1, signs in any e-mail and password it is posted with a token of its own,
// and serves the contacts file it is given as that account's Atom contacts feed, in pages linked
// by their next link, to requests that carry the account's token.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace GoogleContactsService
{
    public class GoogleContactsServer : IDisposable
    {
        private static readonly XNamespace atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace gd = "http://schemas.google.com/g/2005";
        private static readonly XNamespace gContact = "http://schemas.google.com/contact/2008";

        /// <summary>
        /// given name, family name, e-mail and its kind, phone and its kind, city (the formatted
        /// address) and its kind, birthday (yyyy-MM-dd), company.
        /// </summary>
        private readonly string[][] contacts;

        private readonly int _pageSize;
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// The account that each handed-out token signs in.
        /// </summary>
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();

        /// <param name="contactsFile">Tab-separated, a header line first, then one contact a line in
        /// the columns of <see cref="contacts"/>; kinds are words such as work, mobile or home.</param>
        /// <param name="port">The port on 127.0.0.1; 0 takes a free one.</param>
        /// <param name="pageSize">The most entries a page of the feed holds.</param>
        public GoogleContactsServer(string contactsFile, int port = 0, int pageSize = 25)
        {
            contacts = File.ReadLines(contactsFile).Skip(1).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split('\t').Concat(Enumerable.Repeat(string.Empty, 10)).Take(10).ToArray()).ToArray();
            _pageSize = pageSize;

            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseAddress = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Runs the stand-in: GoogleContactsService.exe PORT CONTACTS_FILE, until Enter.
        /// </summary>
        public static void Main(string[] args)
        {
            using (var server = new GoogleContactsServer(args[1], int.Parse(args[0])))
            {
                Console.WriteLine("Serving at " + server.BaseAddress + "; press Enter to stop.");
                Console.ReadLine();
            }
        }

        public string BaseAddress { get; private set; }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                int status = 200;
                string body;
                lock (this)
                {
                    body = Answer(context.Request, ref status);
                }

                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request, ref int status)
        {
            string path = request.Url.AbsolutePath;

            if (path.EndsWith("/accounts/ClientLogin") && request.HttpMethod == "POST")
            {
                string form;
                using (var reader = new StreamReader(request.InputStream, Encoding.ASCII))
                {
                    form = reader.ReadToEnd();
                }
                // Parsed without System.Web, whose configuration would replace the host's under Mono.
                var fields = new NameValueCollection();
                foreach (string pair in form.Split('&'))
                {
                    string[] parts = pair.Split(new[] { '=' }, 2);
                    fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
                }
                if (string.IsNullOrEmpty(fields["Email"]) || string.IsNullOrEmpty(fields["Passwd"]) || fields["service"] != "cp")
                {
                    status = 403;
                    return "Error=BadAuthentication";
                }
                string token = Guid.NewGuid().ToString("N");
                _tokens[token] = fields["Email"];
                return "Auth=" + token;
            }

            Match match = Regex.Match(path, "/m8/feeds/contacts/([^/]+)/full$");
            if (match.Success)
            {
                string header = request.Headers["Authorization"] ?? string.Empty;
                string account;
                if (!header.StartsWith("GoogleLogin auth=") || !_tokens.TryGetValue(header.Substring(17), out account))
                {
                    status = 401;
                    return "Token invalid";
                }
                if (!string.Equals(Uri.UnescapeDataString(match.Groups[1].Value), account, StringComparison.OrdinalIgnoreCase))
                {
                    status = 403;
                    return "Not the account the token was granted for.";
                }
                int start;
                if (!int.TryParse(request.QueryString["start-index"], out start) || start < 1)
                {
                    start = 1;
                }
                return Feed(request.Url.GetLeftPart(UriPartial.Path), start).ToString();
            }

            status = 404;
            return "Not found.";
        }

        /// <summary>
        /// The page of the feed from the 1-based start index, with a next link when more follow.
        /// </summary>
        private XElement Feed(string address, int start)
        {
            var feed = new XElement(atom + "feed",
                new XAttribute(XNamespace.Xmlns + "gd", gd), new XAttribute(XNamespace.Xmlns + "gContact", gContact));
            if (start - 1 + _pageSize < contacts.Length)
            {
                feed.Add(new XElement(atom + "link", new XAttribute("rel", "next"), new XAttribute("href", address + "?start-index=" + (start + _pageSize))));
            }
            foreach (var c in contacts.Skip(start - 1).Take(_pageSize))
            {
                var entry = new XElement(atom + "entry", new XElement(atom + "updated", "2024-05-01T10:00:00.000Z"),
                    new XElement(gd + "name", new XElement(gd + "givenName", c[0]), new XElement(gd + "familyName", c[1])));
                if (c[2] != string.Empty)
                {
                    entry.Add(new XElement(gd + "email", Rel(c[3]), new XAttribute("address", c[2])));
                }
                if (c[4] != string.Empty)
                {
                    entry.Add(new XElement(gd + "phoneNumber", Rel(c[5]), c[4]));
                }
                if (c[6] != string.Empty)
                {
                    entry.Add(new XElement(gd + "structuredPostalAddress", Rel(c[7]), new XElement(gd + "formattedAddress", c[6])));
                }
                if (c[8] != string.Empty)
                {
                    entry.Add(new XElement(gContact + "birthday", new XAttribute("when", c[8])));
                }
                if (c[9] != string.Empty)
                {
                    entry.Add(new XElement(gd + "organization", new XElement(gd + "orgName", c[9])));
                }
                feed.Add(entry);
            }
            return feed;
        }

        /// <summary>
        /// The rel attribute of a kind such as work or mobile; none for no kind.
        /// </summary>
        private static XAttribute Rel(string kind)
        {
            return kind == string.Empty ? null : new XAttribute("rel", gd.NamespaceName + "#" + kind.ToLowerInvariant());
        }
    }
}
