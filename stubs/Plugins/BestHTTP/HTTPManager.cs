// Stand-in for the BestHTTP plugin: HTTPManager. Owns the one shared HttpClient and the hidden frame-loop
// object that hands finished requests to their callbacks.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        internal sealed class ConnectState { public TimeSpan Timeout; public bool TimedOut; }

        internal static readonly HttpRequestOptionsKey<ConnectState> ConnectKey = new HttpRequestOptionsKey<ConnectState>("BestHTTP.Connect");
        static readonly object gate = new object();
        static readonly List<(HTTPRequest request, int sentAt)> finished = new List<(HTTPRequest, int)>();
        // A device's network: an answer reaches the game no sooner than a round trip (6 frames, 0.1 s) after its request.
        const int RoundTripFrames = 6;
        static int inFlight;
        static Dispatcher dispatcher;
        static readonly Lazy<HttpClient> client = new Lazy<HttpClient>(() => new HttpClient(new SocketsHttpHandler
        {
            AutomaticDecompression = DecompressionMethods.All,
            ConnectCallback = ConnectAsync,
        }) { Timeout = Timeout.InfiniteTimeSpan });

        public static bool UseAlternateSSLDefaultValue { get; set; }

        internal static HttpClient Client => client.Value;

        static async System.Threading.Tasks.ValueTask<System.IO.Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            context.InitialRequestMessage.Options.TryGetValue(ConnectKey, out var state);
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
            if (state != null && state.Timeout > TimeSpan.Zero) cts.CancelAfter(state.Timeout);
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                await socket.ConnectAsync(context.DnsEndPoint, cts.Token);
                return new NetworkStream(socket, ownsSocket: true);
            }
            catch (OperationCanceledException) when (!token.IsCancellationRequested && state != null)
            {
                socket.Dispose();
                state.TimedOut = true;
                throw;
            }
            catch
            {
                socket.Dispose();
                throw;
            }
        }

        internal static int BeginRequest()
        {
            if (dispatcher == null)
            {
                var go = new GameObject("BestHTTP.Dispatcher") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                dispatcher = go.AddComponent<Dispatcher>();
            }
            lock (gate) inFlight++;
            return Time.frameCount;
        }

        internal static void EndRequest(HTTPRequest request, int sentAt)
        {
            lock (gate)
            {
                finished.Add((request, sentAt));
                inFlight--;
                Monitor.PulseAll(gate);
            }
        }

        // One frame of the dispatcher: while requests are in flight and none has finished, the frame waits up to
        // one frame's real time (1/60 s) for one, so the frame loop does not run far ahead of the network. Finished
        // requests are handed on in order once their round trip has passed.
        static void DeliverFinished()
        {
            var ready = new List<HTTPRequest>();
            lock (gate)
            {
                if (finished.Count == 0 && inFlight > 0) Monitor.Wait(gate, TimeSpan.FromSeconds(1.0 / 60));
                foreach (var f in finished) if (Time.frameCount - f.sentAt >= RoundTripFrames) ready.Add(f.request);
                finished.RemoveAll(f => ready.Contains(f.request));
            }
            foreach (var request in ready) request.Deliver();
        }

        sealed class Dispatcher : MonoBehaviour
        {
            void Update() => DeliverFinished();
        }
    }
}
