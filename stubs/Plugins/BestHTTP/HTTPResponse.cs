// Stand-in for the BestHTTP plugin: HTTPResponse. Holds what the real HTTP answer carried: status, reason,
// body and headers (names in lower case, as BestHTTP keeps them).
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        string text;

        internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
            Headers = headers;
        }

        public int StatusCode { get; }
        public string Message { get; }
        public byte[] Data { get; }
        public string DataAsText => text ??= Data == null ? null : Encoding.UTF8.GetString(Data);
        public Dictionary<string, List<string>> Headers { get; }
    }
}
