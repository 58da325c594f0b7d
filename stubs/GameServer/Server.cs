// Stand-in for the game's servers: the HTTP side (listener, form parsing, signature check,
// decryption of the score upload, JSON replies). The endpoints are in Handlers.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// A request: the route it matched, the path segments after the route and the form fields in
    /// the order they were sent (values URL-decoded).
    /// </summary>
    public class Request
    {
        public string Route;
        public string[] Rest;
        public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public string this[string name]
        {
            get
            {
                foreach (var f in Fields)
                {
                    if (f.Key == name) return f.Value;
                }
                return null;
            }
        }
    }

    /// <summary>Thrown by a handler to answer with a code other than 200.</summary>
    public class Refused : Exception
    {
        public int Code;
        public Refused(int code, string message) : base(message) { Code = code; }
    }

    public static partial class Server
    {
        static HttpListener _listener;
        static readonly object _lock = new object();
        static JsonObject _config;
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static int Port { get; private set; }

        /// <summary>
        /// Starts listening on 127.0.0.1 with fresh, empty user data; port 0 picks a free port.
        /// Returns the port. configPath defaults to GameServerData/config.json beside the program.
        /// </summary>
        public static int Start(int port, string configPath = null)
        {
            Stop();
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            configPath = configPath ?? Path.Combine(AppContext.BaseDirectory, "GameServerData", "config.json");
            _config = JsonNode.Parse(File.ReadAllText(configPath)).AsObject();
            ResetState();
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Port = port;
            HttpListener listener = _listener;
            Task.Run(() => Loop(listener));
            return port;
        }

        public static void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        static async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine("request failed: " + e.Message);
                }
            }
        }

        static void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            object reply;
            int status = 200;
            lock (_lock)
            {
                try
                {
                    Request req = Parse(path, body);
                    if (req == null)
                    {
                        status = 404;
                        throw new Refused(404, "no such endpoint");
                    }
                    reply = new Dictionary<string, object> { ["code"] = 200, ["message"] = "ok", ["data"] = Routes[req.Route](req) };
                }
                catch (Exception e)
                {
                    int code = e is Refused r ? r.Code : 500;
                    reply = new Dictionary<string, object> { ["code"] = code, ["message"] = e.Message };
                }
            }
            string text = JsonSerializer.Serialize(reply, JsonOptions);
            Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> " + text);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Matches the longest route that is the path or a leading part of it (e.g.
        /// "/rank/city/2/110100" matches "/rank/city" with Rest ["2", "110100"]).
        /// </summary>
        static Request Parse(string path, string body)
        {
            string route = Routes.Keys.Where(k => path == k || path.StartsWith(k + "/")).OrderByDescending(k => k.Length).FirstOrDefault();
            if (route == null) return null;
            Request req = new Request { Route = route };
            req.Rest = path.Substring(route.Length).Split('/', StringSplitOptions.RemoveEmptyEntries).Select(WebUtility.UrlDecode).ToArray();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                req.Fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(name), WebUtility.UrlDecode(value)));
            }
            return req;
        }

        /// <summary>
        /// The game signs "POST&" + route + "&" + the unescaped fields before "signature", with
        /// HMAC-SHA1 (lowercase hex) under the shared key.
        /// </summary>
        static void CheckSign(Request req)
        {
            int at = req.Fields.FindIndex(f => f.Key == "signature");
            if (at < 0) throw new Refused(403, "missing signature");
            string signed = "POST&" + req.Route + "&" + string.Join("&", req.Fields.Take(at).Select(f => f.Key + "=" + f.Value));
            string key = (string)_config["server"]["sign_key"];
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                string expected = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed))).ToLowerInvariant();
                if (expected != req.Fields[at].Value) throw new Refused(403, "bad signature");
            }
        }

        /// <summary>
        /// The score upload: aes_key is the RSA-encrypted (PKCS#1) AES key, data the AES-ECB
        /// (PKCS#7) encrypted JSON of the fields, signature included. The fields come back in
        /// name order, the order the game signs them in.
        /// </summary>
        static Request Decrypt(Request req)
        {
            string key;
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportFromPem((string)_config["server"]["rsa_private_key"]);
                key = Encoding.UTF8.GetString(rsa.Decrypt(Base64(req["aes_key"]), RSAEncryptionPadding.Pkcs1));
            }
            string json;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                json = Encoding.UTF8.GetString(aes.DecryptEcb(Base64(req["data"]), PaddingMode.PKCS7));
            }
            JsonObject obj = JsonNode.Parse(json).AsObject();
            Request inner = new Request { Route = req.Route, Rest = req.Rest };
            foreach (var f in obj.OrderBy(f => f.Key, StringComparer.Ordinal).Where(f => f.Key != "signature"))
            {
                inner.Fields.Add(new KeyValuePair<string, string>(f.Key, Text(f.Value)));
            }
            inner.Fields.Add(new KeyValuePair<string, string>("signature", Text(obj["signature"])));
            return inner;
        }

        static string Text(JsonNode node)
        {
            if (node == null) return string.Empty;
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        /// <summary>Base64 that may have lost its '+' to a space on the way.</summary>
        static byte[] Base64(string text)
        {
            if (text == null) throw new Refused(400, "missing field");
            return Convert.FromBase64String(text.Replace(' ', '+'));
        }

        static int Int(Request req, string name)
        {
            int value;
            if (!int.TryParse(req[name], out value)) throw new Refused(400, "bad field " + name);
            return value;
        }

        static int ConfigInt(params string[] path)
        {
            JsonNode node = _config;
            foreach (string p in path) node = node[p];
            return Num(node);
        }

        /// <summary>An int sent as a JSON number or as a numeric string.</summary>
        static int Num(JsonNode node)
        {
            int value;
            if (!int.TryParse(Text(node), out value)) throw new Refused(400, "bad number " + Text(node));
            return value;
        }
    }
}
