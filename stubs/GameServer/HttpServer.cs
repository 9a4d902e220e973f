// Stands in for the game's HTTP server: one command a request, a POST whose body is the JSON
// object {Name, Params}, answered by a JSON object computed from the request and the user store.
// A failed command answers {"code": n}. Listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class HttpServer : IDisposable
    {
        public const int CodeBadRequest = 400;
        public const int CodeUnknownCommand = 404;

        readonly HttpListener m_listener = new HttpListener();
        readonly HttpUserStore m_users = new HttpUserStore();
        readonly HttpLobbyCommands m_lobby;

        public int Port { get; private set; }
        public HttpUserStore Users { get { return m_users; } }
        public HttpLobbyCommands Lobby { get { return m_lobby; } }

        // Port 0 takes a free port.
        public HttpServer(int port)
        {
            Port = port != 0 ? port : FreePort();
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            m_lobby = new HttpLobbyCommands(m_users);
        }

        public void Start()
        {
            m_listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            if (m_listener.IsListening) m_listener.Stop();
            m_listener.Close();
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;   // stopped
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("http: " + e.Message);
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            JsonObject answer;
            string name = null;
            try
            {
                JsonObject request = JsonNode.Parse(body).AsObject();
                name = (string)request["Name"];
                answer = Run(name, request["Params"] as JsonObject ?? new JsonObject());
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                answer = Code(CodeBadRequest);
            }
            Console.WriteLine("http {0} -> {1}", name, answer.ToJsonString());
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The answer to one command.
        JsonObject Run(string name, JsonObject param)
        {
            switch (name)
            {
                case "login":
                    HttpUser user = m_users.Login((string)param["token"]);
                    return user != null ? user.ToJson() : Code(CodeBadRequest);
                default:
                    return m_lobby.Run(name, param) ?? Code(CodeUnknownCommand);
            }
        }

        static JsonObject Code(int code)
        {
            return new JsonObject { ["code"] = code };
        }
    }
}
