// Stand-in for the BestHTTP plugin: HTTPRequest, HTTPMethods, HTTPRequestStates. Replacement that makes
// real HTTP requests through one shared HttpClient; callbacks are delivered on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist here; BestHTTP's HTTPMethods also has Head, Put, Delete, Patch and
    /// more.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    /// <summary>
    /// Lacks BestHTTP's Queued and Aborted states, so a request here never reports either.
    /// </summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPRequest
    {
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Never read in this stub, which caches nothing; in BestHTTP it keeps the request from
        /// using the response cache.
        /// </summary>
        public bool DisableCache { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        /// <summary>
        /// Fields always go out URL-encoded here; BestHTTP can also send them as multipart form
        /// data.
        /// </summary>
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            // Goes straight to Processing, where BestHTTP first marks a sent request Queued.
            State = HTTPRequestStates.Processing;
            int sentAt = HTTPManager.BeginRequest();
            Task.Run(() => RunAsync(sentAt));
            return this;
        }

        async Task RunAsync(int sentAt)
        {
            using var cts = new CancellationTokenSource(Timeout);
            var connect = new HTTPManager.ConnectState { Timeout = ConnectTimeout };
            try
            {
                using var message = BuildMessage();
                message.Options.Set(HTTPManager.ConnectKey, connect);
                using var answer = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cts.Token);
                byte[] body = await answer.Content.ReadAsByteArrayAsync(cts.Token);
                var received = new Dictionary<string, List<string>>();
                foreach (var h in answer.Headers) AddHeaders(received, h.Key, h.Value);
                foreach (var h in answer.Content.Headers) AddHeaders(received, h.Key, h.Value);
                Response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase ?? string.Empty, body, received);
                State = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                Exception = e;
                State = connect.TimedOut ? HTTPRequestStates.ConnectionTimedOut
                    : cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            }
            HTTPManager.EndRequest(this, sentAt);
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            else if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
            else if (MethodType == HTTPMethods.Post) message.Content = new ByteArrayContent(Array.Empty<byte>());
            var replaced = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                if (replaced.Add(h.Key)) message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        static void AddHeaders(Dictionary<string, List<string>> into, string name, IEnumerable<string> values)
        {
            string key = name.ToLowerInvariant();
            if (!into.TryGetValue(key, out var list)) into[key] = list = new List<string>();
            list.AddRange(values);
        }

        internal void Deliver()
        {
            if (Callback == null) return;
            try { Callback(this, State == HTTPRequestStates.Finished ? Response : null); }
            catch (Exception e) { UnityEngine.Debug.LogError("BestHTTP: exception in the request callback: " + e); }
        }
    }
}
