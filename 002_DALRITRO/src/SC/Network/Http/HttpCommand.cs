using System;
using System.Collections.Generic;

namespace SC.Network.Http
{
    /// <summary>
    /// One request to the game's HTTP server: the command's code, its parameters, and the
    /// handler that HttpClient calls on the main thread with the answer.
    /// </summary>
    public class HttpCommand
    {
        public string Name { get; set; }

        public Dictionary<string, object> Params { get; private set; }

        public Action<HttpResponse> OnResponse { get; set; }

        public HttpCommand()
        {
            Params = new Dictionary<string, object>();
        }
    }
}
