// Stand-in for the carriers' web services: an HttpListener server on 127.0.0.1 that hands each
// request to the handler of the carrier API whose path prefix it starts with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CarrierStub
{
    public class StubServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<CarrierHandler> handlers = new List<CarrierHandler>();
        private Thread thread;

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}";
        public IEnumerable<CarrierHandler> Handlers => handlers;

        /// <summary>The handler of one carrier API.</summary>
        public T Handler<T>() where T : CarrierHandler => handlers.OfType<T>().Single();

        /// <summary>Port 0 takes a free port.</summary>
        public StubServer(int Port = 0)
        {
            this.Port = Port == 0 ? FreePort() : Port;
            // One handler file per carrier API: every CarrierHandler in this assembly is served.
            foreach (Type type in typeof(StubServer).Assembly.GetTypes().Where(T => typeof(CarrierHandler).IsAssignableFrom(T) && !T.IsAbstract))
                handlers.Add((CarrierHandler)Activator.CreateInstance(type));
            foreach (var handler in handlers) handler.BaseUrl = BaseUrl;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public StubServer Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
            return this;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            try
            {
                string path = Context.Request.Url.AbsolutePath;
                string body;
                using (var reader = new StreamReader(Context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var handler = handlers.FirstOrDefault(H => path.StartsWith(H.Prefix, StringComparison.OrdinalIgnoreCase));
                var request = new StubRequest(Context.Request, path, body);
                StubResponse response = handler == null ? StubResponse.Text(404, "No carrier API at " + path) : handler.Handle(request);
                Context.Response.StatusCode = response.Status;
                Context.Response.ContentType = response.ContentType;
                foreach (var header in response.Headers) Context.Response.AddHeader(header.Key, header.Value);
                byte[] data = response.Body;
                Context.Response.ContentLength64 = data.Length;
                Context.Response.OutputStream.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                try
                {
                    Context.Response.StatusCode = 500;
                    byte[] data = Encoding.UTF8.GetBytes(ex.Message);
                    Context.Response.OutputStream.Write(data, 0, data.Length);
                }
                catch { }
            }
            finally
            {
                try { Context.Response.Close(); } catch { }
            }
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch { }
        }
    }

    public class StubRequest
    {
        public string Method { get; }
        public string Path { get; }
        public string Body { get; }
        public System.Collections.Specialized.NameValueCollection Headers { get; }
        public System.Collections.Specialized.NameValueCollection Query { get; }

        public StubRequest(HttpListenerRequest Request, string Path, string Body)
        {
            Method = Request.HttpMethod;
            this.Path = Path;
            this.Body = Body;
            Headers = Request.Headers;
            Query = Request.QueryString;
        }

        /// <summary>"user:password" of an "Authorization: Basic" header, else null.</summary>
        public string BasicCredentials
        {
            get
            {
                string auth = Headers["Authorization"] ?? "";
                if (!auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
                try { return Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())); }
                catch (FormatException) { return null; }
            }
        }

        /// <summary>The token of an "Authorization: Bearer &lt;token&gt;" header, else null.</summary>
        public string BearerToken
        {
            get
            {
                string auth = Headers["Authorization"] ?? "";
                return auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : null;
            }
        }
    }

    public class StubResponse
    {
        public int Status;
        public string ContentType;
        public byte[] Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static StubResponse Json(int Status, object Value) =>
            new StubResponse { Status = Status, ContentType = "application/json", Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Value)) };

        public static StubResponse Text(int Status, string Value, string ContentType = "text/plain") =>
            new StubResponse { Status = Status, ContentType = ContentType, Body = Encoding.UTF8.GetBytes(Value) };
    }

    /// <summary>One carrier API, served under Prefix.</summary>
    public abstract class CarrierHandler
    {
        public abstract string Prefix { get; }
        public string BaseUrl { get; set; }
        public abstract StubResponse Handle(StubRequest Request);

        /// <summary>Credentials (tokens, keys, user:password) this API accepts.</summary>
        public HashSet<string> Accepted { get; } = new HashSet<string>();

        public CarrierHandler Accept(string Credential)
        {
            Accepted.Add(Credential);
            return this;
        }
    }
}
