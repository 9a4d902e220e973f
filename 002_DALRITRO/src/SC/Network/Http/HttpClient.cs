using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DALRITRO.Basic.Json;
using UT_Config;
using UT_Core;
using UT_Utility;

namespace SC.Network.Http
{
    /// <summary>
    /// Sends commands to the game's HTTP server, one command a request: a POST whose body is the
    /// JSON object {Name, Params}, answered by a JSON object. The request runs off the main
    /// thread; Update, called every frame, hands the answers to their OnResponse on the main
    /// thread. The server's address is the setting "http.host"/"http.port" of server.ini in the
    /// config folder.
    /// </summary>
    public class HttpClient : Singleton<HttpClient>
    {
        public const string SETTING_FILE = "server.ini";

        private HttpSession mSession = new HttpSession();
        private System.Net.Http.HttpClient mHttp;
        private string mUrl;
        private ConcurrentQueue<KeyValuePair<HttpCommand, HttpResponse>> mResponses = new ConcurrentQueue<KeyValuePair<HttpCommand, HttpResponse>>();

        public HttpSession Session
        {
            get { return mSession; }
        }

        /// <summary>
        /// The server's address, read from the setting on first use.
        /// </summary>
        public string Url
        {
            get
            {
                if (mUrl == null)
                {
                    Properties<string, string> setting = new Properties<string, string>();
                    if (setting.Load(Resource.configFolder + SETTING_FILE, key => key, value => value)
                        && setting.ContainsKey("http.host") && setting.ContainsKey("http.port"))
                    {
                        mUrl = string.Format("http://{0}:{1}/", setting["http.host"], setting["http.port"]);
                    }
                }
                return mUrl;
            }
        }

        public void SendCommand(HttpCommand command)
        {
            string url = Url;
            if (url == null)
            {
                mResponses.Enqueue(new KeyValuePair<HttpCommand, HttpResponse>(command, new HttpResponse("no server address in " + SETTING_FILE)));
                return;
            }
            if (mHttp == null)
            {
                mHttp = new System.Net.Http.HttpClient();
                mHttp.Timeout = TimeSpan.FromSeconds(10);
            }
            Dictionary<string, object> body = new Dictionary<string, object>();
            body["Name"] = command.Name;
            body["Params"] = command.Params;
            string json = JsonSerializer.Serialize(body);
            Task.Run(async () =>
            {
                HttpResponse response;
                try
                {
                    using (var content = new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json"))
                    using (var answer = await mHttp.PostAsync(url, content))
                    {
                        string text = await answer.Content.ReadAsStringAsync();
                        if (answer.IsSuccessStatusCode)
                            response = new HttpResponse(JSONObject.Parse(text));
                        else
                            response = new HttpResponse(string.Format("HTTP {0}", (int)answer.StatusCode));
                    }
                }
                catch (Exception e)
                {
                    response = new HttpResponse(e.Message);
                }
                mResponses.Enqueue(new KeyValuePair<HttpCommand, HttpResponse>(command, response));
            });
        }

        /// <summary>
        /// Calls the handlers of the answers that have arrived, on the calling (main) thread.
        /// </summary>
        public void Update()
        {
            KeyValuePair<HttpCommand, HttpResponse> item;
            while (mResponses.TryDequeue(out item))
            {
                if (item.Value.IsHttpError)
                    TDebug.LogWarning("HTTP command {0} failed: {1}", item.Key.Name, item.Value.ErrorMessage);
                if (item.Key.OnResponse != null)
                    item.Key.OnResponse(item.Value);
            }
        }
    }
}
