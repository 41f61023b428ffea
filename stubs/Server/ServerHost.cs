// Stand-in for the game server: the HTTP host on 127.0.0.1 (app info, asset list, signed API commands, data zips)
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// One running server. Its files are ServerData/ beside the assembly (state.json, master/*.csv,
    /// operation/*.csv, KeyNetwork.txt); a state.json, master/ or operation/ already in the data folder
    /// wins. The state is worked on in DataDir/state.json and written after every command.
    /// </summary>
    public sealed class ServerHost : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string key;
        readonly string statePath;
        internal JsonObject State;
        internal readonly byte[] MasterZip, OperationZip;
        readonly string masterHash, operationHash;

        public int Port { get; private set; }

        public string DataDir { get; private set; }

        /// <summary>Added to the clock the replies carry (for a server whose time is off).</summary>
        public TimeSpan ClockOffset { get; set; }

        internal DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }

        /// <summary>Starts listening on 127.0.0.1:port (0: a free port).</summary>
        public static ServerHost Start(int port, string dataDir)
        {
            return new ServerHost(port, dataDir);
        }

        ServerHost(int port, string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            key = File.ReadAllText(Source("KeyNetwork.txt")).TrimStart('\uFEFF');
            statePath = Path.Combine(DataDir, "state.json");
            if (!File.Exists(statePath))
            {
                File.Copy(Source("state.json"), statePath);
            }
            State = JsonNode.Parse(File.ReadAllText(statePath)).AsObject();
            MasterZip = Zip(Source("master"));
            OperationZip = Zip(Source("operation"));
            // The client compares these with Utility.GetFileHash (MD5, lower-case hex) of the saved zip.
            masterHash = Convert.ToHexString(MD5.HashData(MasterZip)).ToLowerInvariant();
            operationHash = Convert.ToHexString(MD5.HashData(OperationZip)).ToLowerInvariant();
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        internal string Source(string name)
        {
            string own = Path.Combine(DataDir, name);
            return File.Exists(own) || Directory.Exists(own) ? own : Path.Combine(AppContext.BaseDirectory, "ServerData", name);
        }

        /// <summary>The CSV files of a folder as a zip the client's reader takes (no data descriptors, fixed times).</summary>
        static byte[] Zip(string dir)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir, "*.csv").OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file), CompressionLevel.Optimal);
                    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = entry.Open())
                    {
                        byte[] data = File.ReadAllBytes(file);
                        s.Write(data, 0, data.Length);
                    }
                }
            }
            return ms.ToArray();
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try
                {
                    c = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(c.Request, c.Response);
                    c.Response.Close();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    c.Response.Abort();
                }
            }
        }

        void Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath;
            string baseUrl = "http://127.0.0.1:" + Port + "/";
            if (path.StartsWith("/api/"))
            {
                string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                object reply = Api(path.Substring(5), req.RawUrl, body, req.Headers["X-CT-SessionId"], req.Headers["X-CT-RequestHash"], req.QueryString["user_id"]);
                if (reply == null)
                {
                    res.StatusCode = 404;
                    return;
                }
                Send(res, reply as byte[] ?? Encoding.UTF8.GetBytes(reply.ToString()), reply is byte[] ? "application/zip" : "application/json");
            }
            else if (req.HttpMethod == "GET" && path.EndsWith(".txt"))
            {
                // NetworkManager.CheckAppVer: the app info, every server URL pointing here.
                JsonObject info = new JsonObject
                {
                    ["REVISION_NUMBER"] = (string)State["app"]["revision_number"],
                    ["API_SERVER_URL"] = baseUrl,
                    ["ASSET_BUNDLE_SERVER_URL"] = baseUrl + "assets/",
                    ["WEB_SERVER_URL"] = baseUrl + "web/",
                    ["MISP_SERVER_URL"] = baseUrl + "misp/",
                    ["STORE_URL"] = baseUrl + "store/",
                    ["FOX_URL"] = baseUrl + "fox/",
                    ["FULL_FUNCTION_ENABLED"] = false,
                    ["CHECK_ROOT"] = false,
                };
                Send(res, Encoding.UTF8.GetBytes(new JsonObject { ["default"] = info }.ToJsonString()), "text/plain");
            }
            else if (path == "/misp/connect/authorization")
            {
                // The sign-in service's page: signs in and sends the browser back to the app.
                res.Redirect(Commands.MispAuthorize(req.QueryString));
            }
            else if (path == "/assets/android_assetbundles.csv")
            {
                // AssetBundleDownloader: one bundle path per line; there are no bundles.
                Send(res, new byte[0], "text/csv");
            }
            else
            {
                res.StatusCode = 404;
            }
        }

        static void Send(HttpListenerResponse res, byte[] data, string type)
        {
            res.ContentType = type;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// One command: the request hash (NetworkManager.Process: SHA-256 of "/api/..." [body] [session] key,
        /// joined by spaces), the session, the handler, then the reply envelope that Network.Message checks.
        /// Null for an unknown command.
        /// </summary>
        object Api(string command, string rawUrl, string body, string session, string hash, string userId)
        {
            Commands.Handler handler;
            if (!Commands.Handlers.TryGetValue(command, out handler))
            {
                Console.Error.WriteLine("unknown command " + command);
                return null;
            }
            string source = rawUrl + (body.Length > 0 ? " " + body : "") + (string.IsNullOrEmpty(session) ? "" : " " + session) + " " + key;
            string expected = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source)));
            object data;
            try
            {
                if (!expected.Equals(hash, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApiError(StatusCode.INVALID_REQUEST_HASH);
                }
                JsonObject args;
                try
                {
                    args = body.Length > 0 ? JsonNode.Parse(body).AsObject() : new JsonObject();
                }
                catch (Exception)
                {
                    throw new ApiError(StatusCode.INVALID_JSON);
                }
                // A request without ?user_id= is the user whose session it carries.
                JsonObject user = State["users"][userId ?? ""] as JsonObject
                    ?? State["users"].AsObject().Select(u => u.Value as JsonObject).FirstOrDefault(u => !string.IsNullOrEmpty(session) && session == (string)u["session_id"]);
                if (!Commands.NoSession.Contains(command) && (user == null || string.IsNullOrEmpty(session) || session != (string)user["session_id"]))
                {
                    throw new ApiError(StatusCode.SESSION_ERROR);
                }
                data = handler(this, new Request { Args = args, User = user });
                File.WriteAllText(statePath, State.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e)
            {
                // A failed command leaves no change behind.
                State = JsonNode.Parse(File.ReadAllText(statePath)).AsObject();
                Console.Error.WriteLine(command + ": " + e.Message);
                data = new JsonObject { ["result_code"] = e is ApiError ? ((ApiError)e).Code : StatusCode.INVALID_ARGUMENT };
            }
            JsonObject reply = data as JsonObject;
            if (reply == null)
            {
                return data;
            }
            reply["result_code"] ??= StatusCode.Success;
            reply["time"] = new DateTimeOffset(Now).ToUnixTimeSeconds();
            reply["master_data_hash"] = masterHash;
            reply["operation_data_hash"] = operationHash;
            return reply.ToJsonString();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
