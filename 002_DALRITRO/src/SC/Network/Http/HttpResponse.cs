using DALRITRO.Basic.Json;

namespace SC.Network.Http
{
    /// <summary>
    /// The answer to an HttpCommand: either a transport error with its message, or the JSON
    /// object the server answered (a failed command answers a "code" field).
    /// </summary>
    public class HttpResponse
    {
        public bool IsHttpError { get; private set; }

        public string ErrorMessage { get; private set; }

        public JSONObject Data { get; private set; }

        public HttpResponse(JSONObject data)
        {
            Data = data;
        }

        public HttpResponse(string errorMessage)
        {
            IsHttpError = true;
            ErrorMessage = errorMessage;
        }
    }
}
