// Stand-in for the maker's online content server, which can't be had. It listens on 127.0.0.1 and
// speaks the protocol of 006's online client (Solmetix.Data.Online), with the client's own wire
// names, status codes and Encryption class: replies framed by "$PS2:" and ":PS2$", a session key
// handed out encrypted with the client's authorization data, and every later request's "ed"
// parameter checked against its session. It answers from its own catalogue, a folder of
// tab-separated tables (Names.txt, Art.txt, Projects.txt) and the files they name: searches filter
// the tables by the request's parameters, Categories and Collections list what the art uses, and
// image, thumbnail and Project serve the files.
// Run: ContentServer.exe PORT [CATALOGUE_FOLDER] (by default the Catalogue folder beside the exe).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Solmetix.Common.Data;
using Solmetix.Data.Model;
using Solmetix.Data.Online;

namespace ContentServer
{
    public class OnlineContentServer : IDisposable
    {
        /// <summary>
        /// A session lasts this long after its last request.
        /// </summary>
        public static readonly TimeSpan SessionLifetime = TimeSpan.FromMinutes(30);

        private class Session
        {
            public Guid ClientId;
            public long KeyId;
            public string Key;
            public DateTime LastUse;
        }

        /// <summary>
        /// One reply in the PS2 format: a name line, its value or items, and a closing ".." line.
        /// </summary>
        private class Reply
        {
            private readonly StringBuilder _text = new StringBuilder(ResponseDelimiters.ResponseBegin + ResponseDelimiters.LineDelimiter);

            public byte[] File;
            public string ContentType;

            private void Add(string prefix, string name, IEnumerable<string> lines)
            {
                _text.Append(prefix + name + ResponseDelimiters.LineDelimiter);
                foreach (string line in lines)
                {
                    _text.Append(line + ResponseDelimiters.LineDelimiter);
                }
                _text.Append(ResponseParameters.fieldPrefix + ResponseDelimiters.LineDelimiter);
            }

            public void Value(string name, object value)
            {
                Add(ResponseParameters.fieldPrefix, name, new[] { Convert.ToString(value, CultureInfo.InvariantCulture) });
            }

            public void List(string name, IEnumerable<string> items)
            {
                Add(ResponseParameters.listPrefix, name, items);
            }

            public void Dictionary(string name, IEnumerable<string> pairs)
            {
                Add(ResponseParameters.dictPrefix, name, pairs);
            }

            public override string ToString()
            {
                return _text + ResponseDelimiters.ResponseEnd + ResponseDelimiters.LineDelimiter;
            }
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly Dictionary<string, string> _names;
        private readonly List<Dictionary<string, string>> _art;
        private readonly List<Dictionary<string, string>> _projects;
        private readonly Dictionary<Guid, Session> _sessions = new Dictionary<Guid, Session>();
        private long _lastKeyId;

        /// <summary>
        /// Port 0 takes a free port.
        /// </summary>
        public OnlineContentServer(int port, string catalogueFolder)
        {
            _folder = catalogueFolder;
            _names = Table("Names.txt").ToDictionary(row => row["Id"], row => row["Name"], StringComparer.OrdinalIgnoreCase);
            _art = Table("Art.txt");
            _projects = Table("Projects.txt");

            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            BaseAddress = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseAddress { get; private set; }

        public static void Main(string[] args)
        {
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalogue");
            using (var server = new OnlineContentServer(int.Parse(args[0]), folder))
            {
                Console.WriteLine("Serving " + folder + " at " + server.BaseAddress + " until Enter.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private List<Dictionary<string, string>> Table(string name)
        {
            string[] lines = File.ReadAllLines(Path.Combine(_folder, name)).Where(line => line.Length > 0).ToArray();
            string[] header = lines[0].Split('\t');
            return lines.Skip(1)
                        .Select(line => line.Split('\t'))
                        .Select(cells => Enumerable.Range(0, header.Length).ToDictionary(i => header[i], i => i < cells.Length ? cells[i] : string.Empty))
                        .ToList();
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

                string posted;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.ASCII))
                {
                    posted = reader.ReadToEnd();
                }

                long started = DateTime.Now.Ticks;
                var reply = new Reply();
                ServerResponseStatus status;
                try
                {
                    status = Answer(Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath), context.Request.QueryString, posted, reply);
                }
                catch (Exception ex)
                {
                    reply = new Reply();
                    reply.Value(ResponseParameters.StatusMessage, ex.Message);
                    status = ServerResponseStatus.Failed_BadRequestParameters_InvalidOrIncomplete;
                }

                byte[] body = reply.File;
                context.Response.ContentType = reply.ContentType;
                if (body == null)
                {
                    reply.Value(ResponseParameters.ResponseStatus, status);
                    reply.Value(ResponseParameters.ResponseTicks, DateTime.Now.Ticks - started);
                    body = Encoding.UTF8.GetBytes(reply.ToString());
                    context.Response.ContentType = "text/plain; charset=utf-8";
                }
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private ServerResponseStatus Answer(string handler, NameValueCollection query, string posted, Reply reply)
        {
            if (handler == "sessionEstablish")
            {
                return Establish(query, reply);
            }

            ServerResponseStatus status = CheckSession(query);
            if (status != ServerResponseStatus.Succeeded)
            {
                return status;
            }

            switch (handler)
            {
                case "searchArtByKeyword":
                    return SearchArt(query, posted, reply);
                case "searchProjectByKeyword":
                    return SearchProjects(query, posted, reply);
                case "Categories":
                    reply.List(ResponseParameters.searchResponseCategoryIds, Distinct(_art, "Category"));
                    reply.List(ResponseParameters.searchResponseCategoryNames, Distinct(_art, "Category").Select(id => _names[id]));
                    reply.List(ResponseParameters.searchResponseSubcategoryIds, Distinct(_art, "Subcategory"));
                    reply.List(ResponseParameters.searchResponseSubcategoryNames, Distinct(_art, "Subcategory").Select(id => _names[id]));
                    return ServerResponseStatus.Succeeded;
                case "Collections":
                    reply.List(ResponseParameters.searchResponseAssetIds, Distinct(_art, "Collection"));
                    reply.List(ResponseParameters.searchResponseFriendlyNames, Distinct(_art, "Collection").Select(id => _names[id]));
                    return ServerResponseStatus.Succeeded;
                case "image":
                    return Download(_art, query[RequestParameters.parameterArtCollectionId], "File", query[RequestParameters.parameterArtFilename], "File", reply);
                case "thumbnail":
                    return Download(_art.Concat(_projects), query[RequestParameters.parameterArtCollectionId], "File", query[RequestParameters.parameterArtFilename], "Thumbnail", reply);
                case "Project":
                    return Download(_projects, query[RequestParameters.parameterProjectCollectionId], "Id", query[RequestParameters.parameterProjectAssetId], "File", reply);
                default:
                    throw new ArgumentException("No handler " + handler);
            }
        }

        /// <summary>
        /// A first request names the product in "a" in clear; a renewal sends it inside "ed",
        /// encrypted with the key of the session it held.
        /// </summary>
        private ServerResponseStatus Establish(NameValueCollection query, Reply reply)
        {
            NameValueCollection data = query;
            if (query[RequestParameters.parameterEncryptedData] != null)
            {
                Session held;
                if (!_sessions.TryGetValue(new Guid(query[RequestParameters.parameterSessionId]), out held))
                {
                    return ServerResponseStatus.Failed_Session_InvalidOrExpired;
                }
                data = Decrypt(held, query[RequestParameters.parameterEncryptedData]);
            }

            string authorization = data[RequestParameters.parameterAuthorizationData];
            if (string.IsNullOrEmpty(authorization))
            {
                return ServerResponseStatus.Failed_BadRequestParameters_InvalidOrIncomplete;
            }

            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }
            string client = data[RequestParameters.parameterClientId];
            var session = new Session
            {
                ClientId = client != null ? new Guid(client) : Guid.NewGuid(),
                KeyId = ++_lastKeyId,
                Key = Convert.ToBase64String(key),
                LastUse = DateTime.Now,
            };
            Guid sessionId = Guid.NewGuid();
            _sessions[sessionId] = session;

            reply.Value(ResponseParameters.ClientId, session.ClientId);
            reply.Value(ResponseParameters.SessionId, sessionId);
            reply.Value(ResponseParameters.EncryptionKeyId, session.KeyId);
            reply.Value(ResponseParameters.EncryptionKey, new Encryption().Encrypt(authorization, session.Key));
            // The client takes the gap between this and its own ticks as the session's lifetime.
            reply.Value(ResponseParameters.Ticks, long.Parse(query[RequestParameters.parameterApplicationTicks]) + SessionLifetime.Ticks);
            return ServerResponseStatus.Succeeded;
        }

        private static NameValueCollection Decrypt(Session session, string encrypted)
        {
            var data = new NameValueCollection();
            foreach (string pair in new Encryption().Decrypt(session.Key, encrypted).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyAndValue = pair.Split(new[] { '=' }, 2);
                data[keyAndValue[0]] = Uri.UnescapeDataString(keyAndValue.Length > 1 ? keyAndValue[1] : string.Empty);
            }
            return data;
        }

        /// <summary>
        /// The session must be known and live, and "ed", decrypted with its key, must name its
        /// client and key id.
        /// </summary>
        private ServerResponseStatus CheckSession(NameValueCollection query)
        {
            Guid sessionId;
            Session session;
            if (!Guid.TryParse(query[RequestParameters.parameterSessionId], out sessionId)
                || !_sessions.TryGetValue(sessionId, out session)
                || session.LastUse + SessionLifetime < DateTime.Now)
            {
                return ServerResponseStatus.Failed_Session_InvalidOrExpired;
            }

            NameValueCollection data;
            try
            {
                data = Decrypt(session, query[RequestParameters.parameterEncryptedData]);
            }
            catch (Exception)
            {
                return ServerResponseStatus.Failed_Session_DataConflictsWithRequestData;
            }

            string keyId = session.KeyId.ToString();
            if (query[RequestParameters.parameterEncryptionKeyId] != keyId
                || data[RequestParameters.parameterEncryptedDataCheck] != keyId
                || !string.Equals(data[RequestParameters.parameterClientId], session.ClientId.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return ServerResponseStatus.Failed_Session_DataConflictsWithRequestData;
            }

            session.LastUse = DateTime.Now;
            return ServerResponseStatus.Succeeded;
        }

        private static string[] Words(string list)
        {
            return (list ?? string.Empty).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static bool Has(string list, string word)
        {
            return Words(list).Contains(word, StringComparer.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> Distinct(IEnumerable<Dictionary<string, string>> rows, string column)
        {
            return rows.Select(row => row[column]).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        private static EnumImageFormat Format(string file)
        {
            string extension = Path.GetExtension(file).TrimStart('.');
            EnumImageFormat format;
            if (extension.Equals("jpg", StringComparison.OrdinalIgnoreCase))
            {
                return EnumImageFormat.Jpeg;
            }
            return Enum.TryParse(extension, true, out format) ? format : EnumImageFormat.Invalid;
        }

        private static EnumAssetType AssetType(Dictionary<string, string> row)
        {
            if (!row.ContainsKey("ImageType"))
            {
                return EnumAssetType.Project;
            }
            EnumImageFormat format = Format(row["File"]);
            return format == EnumImageFormat.Svg || format == EnumImageFormat.Xaml || format == EnumImageFormat.Wmf
                ? EnumAssetType.VectorImage : EnumAssetType.RasterImage;
        }

        /// <summary>
        /// A filter on a column the table lacks (orientation on art, image type on projects)
        /// leaves its rows in.
        /// </summary>
        private static bool Is(Dictionary<string, string> row, string column, string value)
        {
            return value == null || !row.ContainsKey(column) || string.Equals(row[column], value, StringComparison.OrdinalIgnoreCase);
        }

        private static bool In(Dictionary<string, string> row, string column, string list)
        {
            return Words(list).Length == 0 || !row.ContainsKey(column) || Has(list, row[column]);
        }

        private static bool FilteredBy(Dictionary<string, string> row, SearchRequest.EnumFilterCriteria filterBy, string favorites)
        {
            switch (filterBy)
            {
                case SearchRequest.EnumFilterCriteria.Favorite:
                    return Has(favorites, row["Id"]);
                case SearchRequest.EnumFilterCriteria.Photo:
                case SearchRequest.EnumFilterCriteria.ClippedPhoto:
                case SearchRequest.EnumFilterCriteria.ClipArt:
                case SearchRequest.EnumFilterCriteria.Sticker:
                    return Is(row, "ImageType", filterBy.ToString());
                case SearchRequest.EnumFilterCriteria.AllButSticker:
                    return !row.ContainsKey("ImageType") || row["ImageType"] != EnumImageType.Sticker.ToString();
                default:
                    return true;
            }
        }

        /// <summary>
        /// Every keyword must be one of the row's keywords ("!ALL" alone matches all), as in the
        /// local search; the total is cut to "sz" when set, and "st" and "ct" select the page.
        /// Favourites come in "fv" or as the posted body.
        /// </summary>
        private List<Dictionary<string, string>> Search(List<Dictionary<string, string>> table, NameValueCollection query, string posted, out int total)
        {
            string[] keywords = Words(query[RequestParameters.parameterArtSearchKeywords]);
            bool allKeywords = keywords.Length == 1 && keywords[0].ToUpperInvariant() == "!ALL";
            string assetTypes = query[RequestParameters.parameterAssetTypes];
            string favorites = posted.Length > 0 ? posted : query[RequestParameters.parameterFavorites];
            var filterBy = (SearchRequest.EnumFilterCriteria)Enum.Parse(typeof(SearchRequest.EnumFilterCriteria), query[RequestParameters.parameterArtSearchFilterBy] ?? "All");
            string classification = query[RequestParameters.parameterProjectClassificationId];
            if (classification != null && new Guid(classification) == Guid.Empty)
            {
                classification = null;
            }

            List<Dictionary<string, string>> found = table.Where(row =>
                    (allKeywords || keywords.All(keyword => Has(row["Keywords"], keyword)))
                    && (Words(assetTypes).Length == 0 || Has(assetTypes, ((long)AssetType(row)).ToString()))
                    && In(row, "Collection", query[RequestParameters.parameterArtSearchCollectionsFilter])
                    && In(row, "Category", query[RequestParameters.parameterArtSearchCategoriesFilter])
                    && In(row, "Subcategory", query[RequestParameters.parameterArtSearchSubcategoriesFilter])
                    && In(row, "Paperstock", query[RequestParameters.parameterPaperstockFiltered])
                    && In(row, "Layout", query[RequestParameters.parameterProjectLayoutFiltered])
                    && Is(row, "Portrait", query[RequestParameters.parameterPortraitOrientationFiltered])
                    && Is(row, "FacetCount", query[RequestParameters.parameterFacetCountFiltered])
                    && Is(row, "Classification", classification)
                    && (query[RequestParameters.parameterCommercialUseRightFiltered] != bool.TrueString || row["CommercialUse"] == bool.TrueString)
                    && FilteredBy(row, filterBy, favorites))
                .ToList();

            int size = int.Parse(query[RequestParameters.parameterArtSearchSize] ?? "0");
            total = size > 0 ? Math.Min(size, found.Count) : found.Count;
            return found.Take(total)
                        .Skip(int.Parse(query[RequestParameters.parameterArtSearchStart]))
                        .Take(int.Parse(query[RequestParameters.parameterArtSearchCount]))
                        .ToList();
        }

        private static IEnumerable<string> Column(List<Dictionary<string, string>> rows, string column)
        {
            return rows.Select(row => row[column]);
        }

        private IEnumerable<string> Names(List<Dictionary<string, string>> rows, string column)
        {
            return rows.Select(row => _names[row[column]]);
        }

        /// <summary>
        /// The page's totals and its name lookups: "name|id" items, and each category name with
        /// its subcategory names.
        /// </summary>
        private void Describe(NameValueCollection query, List<Dictionary<string, string>> page, int total, Reply reply)
        {
            reply.Value(ResponseParameters.searchResponseResultSetSize, total);
            reply.Value(ResponseParameters.searchResponseResultPageSize, page.Count);
            reply.Value(ResponseParameters.searchResponseCommercialUseRightFiltered, query[RequestParameters.parameterCommercialUseRightFiltered] == bool.TrueString);
            reply.List(ResponseParameters.searchResponseCategoryNameIdMapping, Distinct(page, "Category").Select(id => _names[id] + "|" + id));
            reply.List(ResponseParameters.searchResponseSubcategoryNameIdMapping, Distinct(page, "Subcategory").Select(id => _names[id] + "|" + id));
            reply.Dictionary(ResponseParameters.searchResponseCategorySubcategoryNameMapping,
                page.GroupBy(row => _names[row["Category"]]).Select(group => group.Key + "|" + string.Join(",", Names(group.ToList(), "Subcategory").Distinct())));
        }

        private ServerResponseStatus SearchArt(NameValueCollection query, string posted, Reply reply)
        {
            int total;
            List<Dictionary<string, string>> page = Search(_art, query, posted, out total);
            Describe(query, page, total, reply);
            reply.List(ResponseParameters.searchResponseAssetIds, Column(page, "Id"));
            reply.List(ResponseParameters.searchResponseCategoryIds, Column(page, "Category"));
            reply.List(ResponseParameters.searchResponseSubcategoryIds, Column(page, "Subcategory"));
            reply.List(ResponseParameters.searchResponseCollectionIds, Column(page, "Collection"));
            reply.List(ResponseParameters.searchResponseFriendlyNames, Column(page, "Name"));
            reply.List(ResponseParameters.searchResponseOriginalFilenames, Column(page, "File"));
            reply.List(ResponseParameters.searchResponseFileExtensionIds, page.Select(row => ((long)Format(row["File"])).ToString()));
            reply.List(ResponseParameters.searchResponseKeywordList, Column(page, "Keywords"));
            reply.List(ResponseParameters.searchResponseImageWidth, Column(page, "Width"));
            reply.List(ResponseParameters.searchResponseImageHeight, Column(page, "Height"));
            reply.List(ResponseParameters.searchResponseImageSize, page.Select(row => new FileInfo(Path.Combine(_folder, row["File"])).Length.ToString()));
            reply.List(ResponseParameters.searchResponseAssetType, page.Select(row => ((long)AssetType(row)).ToString()));
            reply.List(ResponseParameters.searchResponseImgType, page.Select(row => ((long)(EnumImageType)Enum.Parse(typeof(EnumImageType), row["ImageType"])).ToString()));
            reply.List(ResponseParameters.searchResponseImgUnit, page.Select(row => ((long)(EnumMeasurementUnit)Enum.Parse(typeof(EnumMeasurementUnit), row["Unit"])).ToString()));
            reply.List(ResponseParameters.searchResponseCommercialUseRights, Column(page, "CommercialUse"));
            return ServerResponseStatus.Succeeded;
        }

        private ServerResponseStatus SearchProjects(NameValueCollection query, string posted, Reply reply)
        {
            int total;
            List<Dictionary<string, string>> page = Search(_projects, query, posted, out total);
            Describe(query, page, total, reply);
            reply.List(ResponseParameters.searchResponseProjectID, Column(page, "Id"));
            reply.List(ResponseParameters.searchResponseAssetIds, page.Select(row => ((long)EnumAssetType.Project).ToString()));
            reply.List(ResponseParameters.searchResponseSourceRepository, page.Select(row => SearchResponseItem.EnumSourceRepository.PrintShop_Online.ToString()));
            reply.List(ResponseParameters.searchResponseCollectionIds, Column(page, "Collection"));
            reply.List(ResponseParameters.searchResponseCollectionName, Names(page, "Collection"));
            reply.List(ResponseParameters.searchResponseSubcategoryIds, Column(page, "Subcategory"));
            reply.List(ResponseParameters.searchResponseSubcategoryNames, Names(page, "Subcategory"));
            reply.List(ResponseParameters.searchResponseCategoryIds, Column(page, "Category"));
            reply.List(ResponseParameters.searchResponseCategoryNames, Names(page, "Category"));
            reply.List(ResponseParameters.searchResponseFriendlyNames, Column(page, "Name"));
            reply.List(ResponseParameters.searchResponseProjectVersion, Column(page, "Version"));
            // Nothing here was used on this machine, and no project refers to another.
            reply.List(ResponseParameters.searchResponseLastUsed, page.Select(row => "0"));
            reply.List(ResponseParameters.searchResponseReferenceProject, page.Select(row => Guid.Empty.ToString()));
            reply.List(ResponseParameters.searchResponseProjectClassification, Column(page, "Classification"));
            reply.List(ResponseParameters.searchResponseProjectClassificationName, Names(page, "Classification"));
            reply.List(ResponseParameters.searchResponsePaperstock, Column(page, "Paperstock"));
            reply.List(ResponseParameters.searchResponsePaperstockName, Names(page, "Paperstock"));
            reply.List(ResponseParameters.searchResponseProjectLocation, Column(page, "File"));
            reply.List(ResponseParameters.searchResponseCommercialUseRights, Column(page, "CommercialUse"));
            reply.List(ResponseParameters.searchResponsePortraitOrientation, Column(page, "Portrait"));
            reply.List(ResponseParameters.searchResponseKeywordList, Column(page, "Keywords"));
            reply.List(ResponseParameters.searchResponseFacetCount, Column(page, "FacetCount"));
            reply.List(ResponseParameters.searchResponseProjectLayout, Column(page, "Layout"));
            reply.List(ResponseParameters.searchResponseProjectLayoutName, Names(page, "Layout"));
            reply.List(ResponseParameters.searchResponsePaperstockNameIdMapping, Distinct(page, "Paperstock").Select(id => _names[id] + "|" + id));
            reply.List(ResponseParameters.searchResponseProjectLayoutNameIdMapping, Distinct(page, "Layout").Select(id => _names[id] + "|" + id));
            return ServerResponseStatus.Succeeded;
        }

        /// <summary>
        /// Serves the file in column fileColumn of the row in the collection whose keyColumn
        /// holds key; a missing one is answered in a text/plain reply.
        /// </summary>
        private ServerResponseStatus Download(IEnumerable<Dictionary<string, string>> rows, string collection, string keyColumn, string key, string fileColumn, Reply reply)
        {
            Dictionary<string, string> row = rows.FirstOrDefault(r => string.Equals(r["Collection"], collection, StringComparison.OrdinalIgnoreCase)
                                                                     && string.Equals(r[keyColumn], key, StringComparison.OrdinalIgnoreCase));
            if (row == null)
            {
                reply.Value(ResponseParameters.StatusMessage, "Not in the catalogue: " + key);
                return ServerResponseStatus.Failed;
            }

            string file = row[fileColumn];
            EnumImageFormat format = Format(file);
            reply.ContentType = format == EnumImageFormat.Invalid ? "application/octet-stream"
                : format == EnumImageFormat.Svg ? "image/svg+xml" : "image/" + format.ToString().ToLowerInvariant();
            reply.File = File.ReadAllBytes(Path.Combine(_folder, file));
            return ServerResponseStatus.Succeeded;
        }
    }
}
