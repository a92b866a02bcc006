// Stands in for UnityEngine.Networking's UnityWebRequest: sends for real with HttpClient in the
// background; when GAME_BACKEND_URL is set, to that address + the original path instead. Frames
// run faster than real time here, so the first poll of isDone waits for the answer (5 s at most).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw
    {
        internal readonly byte[] data;

        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandlerBuffer
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation
    {
        internal Task task;

        /// <summary>
        /// Unity's isDone returns at once without waiting; here it blocks, and it gives false if
        /// the task is still running after 5 s.
        /// </summary>
        public bool isDone { get { return task.Wait(TimeSpan.FromSeconds(5)); } }
    }

    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Every request times out after 5 s, while Unity's timeout defaults to 0, which means no
        /// timeout.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly string _url;
        private readonly string _method;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public void SetRequestHeader(string name, string value) { _headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            bool online = Application.internetReachability != NetworkReachability.NotReachable;
            return new UnityWebRequestAsyncOperation { task = Task.Run(() => Send(online)) };
        }

        private async Task Send(bool online)
        {
            try
            {
                if (!online)
                {
                    throw new HttpRequestException("Cannot resolve destination host");
                }
                string url = _url;
                string backend = Environment.GetEnvironmentVariable("GAME_BACKEND_URL");
                if (!string.IsNullOrEmpty(backend))
                {
                    url = backend.TrimEnd('/') + new Uri(_url).PathAndQuery;
                }
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(_method), url);
                // A request with no uploadHandler fails here and ends as ConnectionError, while
                // Unity sends such a request without a body.
                message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (KeyValuePair<string, string> header in _headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = await Client.SendAsync(message))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }
    }
}
