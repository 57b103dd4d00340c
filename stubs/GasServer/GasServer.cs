// Stand-in for the supplier's server and Google's map services: a loopback HttpListener over the seed data.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SupplierServer
{
    public sealed class GasServer : IDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        readonly HttpListener _listener = new HttpListener();
        readonly Data _data;
        readonly ClientGate _gate;

        GasServer(string url, Data data)
        {
            Url = url.TrimEnd('/');
            _data = data;
            _gate = new ClientGate(data);
        }

        public string Url { get; }

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "seed.json");

        public static GasServer Start(string url, string dataFile)
        {
            return StartJson(url, File.ReadAllText(dataFile ?? DefaultDataFile));
        }

        public static GasServer StartJson(string url, string json)
        {
            var server = new GasServer(url ?? FreeLoopbackUrl(), Data.Load(json));
            server._listener.Prefixes.Add(server.Url + "/");
            server._listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public static string FreeLoopbackUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        public string FirebaseTokenFor(string phoneIdOrActiveToken)
        {
            return _gate.FirebaseTokenFor(phoneIdOrActiveToken);
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status = (int)HttpStatusCode.OK;
            JObject reply;
            try
            {
                reply = Route(context.Request, ref status);
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException || ex is ArgumentException)
            {
                status = (int)HttpStatusCode.BadRequest;
                reply = Refused(400, "Yêu cầu không hợp lệ");
            }
            catch (Exception ex)
            {
                status = (int)HttpStatusCode.InternalServerError;
                reply = Refused(500, ex.Message);
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        JObject Route(HttpListenerRequest request, ref int status)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "POST" && path.EndsWith("/client-gate"))
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                using var json = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None };
                var envelope = JToken.ReadFrom(json) as JObject;
                var reply = envelope == null ? null : _gate.Answer(envelope);
                if (reply == null)
                {
                    status = (int)HttpStatusCode.BadRequest;
                    return Refused(400, "Yêu cầu không hợp lệ");
                }
                return reply;
            }
            // Any key parameter is never read, so these map requests are answered without one,
            // while Google's services answer REQUEST_DENIED when the key is missing or invalid.
            if (request.HttpMethod == "GET" && path.EndsWith("/maps/api/geocode/json"))
            {
                return Maps.Geocode(_data, Query(request, "address"));
            }
            if (request.HttpMethod == "GET" && path.EndsWith("/maps/api/distancematrix/json"))
            {
                return Maps.DistanceMatrix(Query(request, "origins"), Query(request, "destinations"));
            }
            status = (int)HttpStatusCode.NotFound;
            return Refused(404, "Not found: " + request.HttpMethod + " " + path);
        }

        static JObject Refused(int code, string message)
        {
            return new JObject { ["responseCode"] = code, ["responseMsg"] = message };
        }

        static string Query(HttpListenerRequest request, string name)
        {
            return request.Url.Query.TrimStart('?').Split('&')
                .Select(p => p.Split('=', 2))
                .Where(p => p.Length == 2 && WebUtility.UrlDecode(p[0]) == name)
                .Select(p => WebUtility.UrlDecode(p[1]))
                .FirstOrDefault();
        }
    }
}
