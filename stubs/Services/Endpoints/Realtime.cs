// Stand-in for the district's realtime service (ServiceRealtime): a small ASP.NET SignalR 2 endpoint
// as the Microsoft.AspNet.SignalR.Client 2.x package speaks it, without WebSockets (server-sent
// events or long polling): negotiate, connect, reconnect, start, send, poll, ping, abort. A hub
// call ({H, M, A, I}) that one client sends is relayed, with the same hub, method and arguments, to
// every other connected client of that hub, and kept in "realtime"; the chat hub's RealTimeToServer
// reaches the others as ReLoadData.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services.Endpoints
{
    public class Realtime : IEndpoints
    {
        class Connection
        {
            public string Id, Token;
            public HashSet<string> Hubs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Query;
            public readonly Queue<(long Id, JObject Message)> Pending = new Queue<(long, JObject)>();
            public SemaphoreSlim Signal = new SemaphoreSlim(0);
            public CancellationTokenSource Closed = new CancellationTokenSource();
            public int Streams;
            public DateTime LastSeen = DateTime.Now;
            /// <summary>An open event stream, or a request within the disconnect timeout.</summary>
            public bool Alive => !Closed.IsCancellationRequested && (Streams > 0 || DateTime.Now - LastSeen < TimeSpan.FromSeconds(30));
        }

        readonly ConcurrentDictionary<string, Connection> _connections = new ConcurrentDictionary<string, Connection>();
        long _cursor;
        /// <summary>
        /// A long poll with nothing queued is answered empty after PollWait, 20 seconds, in this
        /// stub, whereas a SignalR 2 server holds it until a message comes or until the
        /// ConnectionTimeout it gives in negotiate, 110 seconds, runs out.
        /// </summary>
        static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10), PollWait = TimeSpan.FromSeconds(20);

        public void Register(Router r)
        {
            foreach (var root in new[] { "ServiceRealtime/signalr/", "ServiceRealtime/" })
            {
                r.Get(root + "negotiate", Negotiate);
                r.MapAsync("*", root + "connect", x => Connect(x, true));
                r.MapAsync("*", root + "reconnect", x => Connect(x, false));
                r.MapAsync("*", root + "poll", Poll);
                r.Get(root + "start", x => Known(x) == null ? Unknown() : new JObject { ["Response"] = "started" });
                r.Get(root + "ping", x => new JObject { ["Response"] = "pong" });
                r.Post(root + "send", Send);
                r.Post(root + "abort", Abort);
            }
        }

        static object Unknown() => Response.Text("Unrecognized user identity or connection token.", 403);

        Connection Known(Request r)
        {
            var token = r["connectionToken"];
            if (token == null || !_connections.TryGetValue(token, out var c) || c.Closed.IsCancellationRequested) return null;
            c.LastSeen = DateTime.Now;
            return c;
        }

        static IEnumerable<string> HubNames(Request r)
        {
            try { return (JArray.Parse(r["connectionData"] ?? "[]")).Select(h => Store.Text(h["name"] ?? h["Name"])).Where(h => h != null).ToList(); }
            catch (JsonException) { return new string[0]; }
        }

        object Negotiate(Request r)
        {
            var c = new Connection { Id = Guid.NewGuid().ToString(), Query = new Dictionary<string, string>(r.Query, StringComparer.OrdinalIgnoreCase) };
            c.Token = c.Id + ":" + Guid.NewGuid().ToString("N");
            c.Hubs.UnionWith(HubNames(r));
            foreach (var gone in _connections.Where(x => !x.Value.Alive && DateTime.Now - x.Value.LastSeen > TimeSpan.FromMinutes(10)).ToList())
                _connections.TryRemove(gone.Key, out _);
            _connections[c.Token] = c;
            var prefix = r.Path.Substring(0, r.Path.LastIndexOf("/negotiate", StringComparison.OrdinalIgnoreCase));
            return new JObject
            {
                ["Url"] = prefix,
                ["ConnectionToken"] = c.Token,
                ["ConnectionId"] = c.Id,
                ["KeepAliveTimeout"] = 20.0,
                ["DisconnectTimeout"] = 30.0,
                ["ConnectionTimeout"] = 110.0,
                ["TryWebSockets"] = false,
                ["ProtocolVersion"] = r["clientProtocol"] ?? "1.5",
                ["TransportConnectTimeout"] = 5.0,
                ["LongPollDelay"] = 0.0,
            };
        }

        /// <summary>The messages waiting for a connection, as one transport message {C, M}.</summary>
        JObject Take(Connection c, bool initialize)
        {
            var messages = new JArray();
            long last = Interlocked.Read(ref _cursor);
            lock (c.Pending)
                while (c.Pending.Count > 0)
                {
                    var (id, message) = c.Pending.Dequeue();
                    messages.Add(message);
                    last = Math.Max(last, id);
                }
            // The cursor is written but never read back: poll and reconnect in this stub ignore
            // the messageId the client sends and hand over only what is still queued, whereas
            // SignalR 2 resumes from that cursor.
            var result = new JObject { ["C"] = "d-" + last };
            if (initialize) result["S"] = 1;
            result["M"] = messages;
            return result;
        }

        async Task<object> Connect(Request r, bool first)
        {
            var c = Known(r);
            if (c == null) return Unknown();
            c.Hubs.UnionWith(HubNames(r));
            if (!string.Equals(r["transport"], "serverSentEvents", StringComparison.OrdinalIgnoreCase))
                return first ? Take(c, true) : await Wait(c, r);
            return new Response
            {
                ContentType = "text/event-stream",
                Streamed = async (write, stop) =>
                {
                    using (var both = CancellationTokenSource.CreateLinkedTokenSource(stop, c.Closed.Token))
                    try
                    {
                        Interlocked.Increment(ref c.Streams);
                        await write("data: initialized\n\n");
                        if (first) await write("data: " + Take(c, true).ToString(Formatting.None) + "\n\n");
                        while (!both.IsCancellationRequested)
                        {
                            try { await c.Signal.WaitAsync(KeepAlive, both.Token); }
                            catch (OperationCanceledException) { break; }
                            var message = Take(c, false);
                            await write("data: " + (((JArray)message["M"]).Count > 0 ? message.ToString(Formatting.None) : "{}") + "\n\n");
                        }
                    }
                    finally
                    {
                        Interlocked.Decrement(ref c.Streams);
                        c.LastSeen = DateTime.Now;
                    }
                },
            };
        }

        async Task<object> Poll(Request r)
        {
            var c = Known(r);
            return c == null ? Unknown() : await Wait(c, r);
        }

        static async Task<JObject> WaitFor(Connection c, CancellationToken stop)
        {
            try
            {
                using (var both = CancellationTokenSource.CreateLinkedTokenSource(stop, c.Closed.Token))
                    await c.Signal.WaitAsync(PollWait, both.Token);
            }
            catch (OperationCanceledException) { }
            return null;
        }

        async Task<object> Wait(Connection c, Request r)
        {
            bool waiting;
            lock (c.Pending) waiting = c.Pending.Count == 0;
            if (waiting) await WaitFor(c, r.Aborted);
            c.LastSeen = DateTime.Now;
            return Take(c, false);
        }

        /// <summary>A hub call: relayed to the other connections of the hub, answered with its id.</summary>
        object Send(Request r)
        {
            var c = Known(r);
            if (c == null) return Unknown();
            JObject call;
            try { call = JObject.Parse(r["data"] ?? ""); }
            catch (JsonException) { return Response.Text("Invalid hub call", 400); }
            var hub = Store.Text(call["H"]);
            var message = new JObject { ["H"] = hub, ["M"] = call["M"], ["A"] = call["A"] ?? new JArray() };
            // The chat hub's own method: a screen's RealTimeToServer(DataRealtime) reaches the others
            // as ReLoadData(kind, group, user), which the app's SignalRClient listens for.
            if (string.Equals(Store.Text(call["M"]), "RealTimeToServer", StringComparison.OrdinalIgnoreCase) && message["A"].FirstOrDefault() is JObject data)
                message = new JObject { ["H"] = hub, ["M"] = "ReLoadData", ["A"] = new JArray(data["loai"], data["groupId"], data["userId"]) };
            var targets = _connections.Values.Where(o => o != c && o.Alive && (hub == null || o.Hubs.Contains(hub))).ToList();
            foreach (var o in targets)
            {
                lock (o.Pending)
                {
                    o.Pending.Enqueue((Interlocked.Increment(ref _cursor), message));
                    while (o.Pending.Count > 1000) o.Pending.Dequeue();
                }
                o.Signal.Release();
            }
            r.Store.Insert("realtime", new JObject
            {
                ["RealtimeID"] = null,
                ["From"] = c.Id,
                ["FromQuery"] = JObject.FromObject(c.Query),
                ["Hub"] = hub,
                ["Method"] = call["M"],
                ["Args"] = message["A"],
                ["Delivered"] = targets.Count,
                ["Time"] = DateTime.Now.ToString(Store.DateFormat),
            }, "RealtimeID");
            // Any hub or method is answered here with just its id, whereas SignalR 2 answers a
            // call to a method its hub does not have with an error (E) instead of a success.
            return new JObject { ["I"] = Store.Text(call["I"]) ?? "0" };
        }

        object Abort(Request r)
        {
            var token = r["connectionToken"];
            if (token != null && _connections.TryRemove(token, out var c)) c.Closed.Cancel();
            return Response.Text("");
        }
    }
}
