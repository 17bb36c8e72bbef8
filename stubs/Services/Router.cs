// Stand-in for the district web services: routes a request by host and path to the handler an
// endpoint file registered. Every class that implements IEndpoints (one file per job area under
// Endpoints/) is found by reflection and registers its routes; adding a file needs no other edit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Services
{
    /// <summary>A job area's endpoints: Register adds its routes.</summary>
    public interface IEndpoints
    {
        void Register(Router r);
    }

    public class Router
    {
        class Route
        {
            public string Method, Pattern;
            public string[] Segments;
            public Func<Request, Task<object>> Handler;
        }

        readonly List<Route> _routes = new List<Route>();

        /// <summary>
        /// A pattern is the end of the address, host and path, from a segment that names the
        /// service: "ServiceAPI_new/api/GetThongTinUser/{id}" answers on every host whose path ends
        /// so; "{name}" takes one segment, "{*name}" the rest. Handlers run under the store's lock
        /// and answer with a Response, or with any other value sent as JSON.
        /// </summary>
        public void Get(string pattern, Func<Request, object> handler) => Map("GET", pattern, handler);
        public void Post(string pattern, Func<Request, object> handler) => Map("POST", pattern, handler);
        /// <summary>Answers GET and POST alike.</summary>
        public void Any(string pattern, Func<Request, object> handler) => Map("*", pattern, handler);

        public void Map(string method, string pattern, Func<Request, object> handler) =>
            MapAsync(method, pattern, request =>
            {
                lock (request.Store.Sync) return Task.FromResult(handler(request));
            });

        /// <summary>A handler that waits (long polling, streams); it takes the store's lock itself when it needs it.</summary>
        public void MapAsync(string method, string pattern, Func<Request, Task<object>> handler)
        {
            var segments = Split(pattern);
            if (_routes.Any(r => (r.Method == method || r.Method == "*" || method == "*") && r.Segments.SequenceEqual(segments, StringComparer.OrdinalIgnoreCase)))
                throw new InvalidOperationException("Route registered twice: " + method + " " + pattern);
            _routes.Add(new Route { Method = method, Pattern = pattern, Segments = segments, Handler = handler });
        }

        public IEnumerable<string> Patterns => _routes.Select(r => r.Method + " " + r.Pattern);

        /// <summary>A router with the routes of every IEndpoints class in this assembly.</summary>
        public static Router Discover()
        {
            var router = new Router();
            foreach (var type in typeof(Router).Assembly.GetTypes()
                .Where(t => typeof(IEndpoints).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).OrderBy(t => t.FullName))
                ((IEndpoints)Activator.CreateInstance(type)).Register(router);
            return router;
        }

        static string[] Split(string path) => path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>The best route for the address (most literal segments), with its values put into request.Route.</summary>
        Route Match(Request request, out bool otherMethod)
        {
            var address = Split(request.Host + "/" + request.Path);
            Route best = null;
            int bestScore = -1;
            Dictionary<string, string> bestValues = null;
            otherMethod = false;
            foreach (var route in _routes)
            {
                for (int start = 0; start < address.Length; start++)
                {
                    var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    var score = Fit(route.Segments, address, start, values);
                    if (score < 0) continue;
                    if (route.Method != "*" && route.Method != request.Method) { otherMethod = true; continue; }
                    if (score > bestScore) { best = route; bestScore = score; bestValues = values; }
                }
            }
            if (best != null) foreach (var kv in bestValues) request.Route[kv.Key] = kv.Value;
            return best;
        }

        static int Fit(string[] pattern, string[] address, int start, Dictionary<string, string> values)
        {
            int score = 0, i = start;
            for (int p = 0; p < pattern.Length; p++)
            {
                var seg = pattern[p];
                if (seg.StartsWith("{*"))
                {
                    values[seg.Substring(2, seg.Length - 3)] = string.Join("/", address.Skip(i).Select(Uri.UnescapeDataString));
                    return score;
                }
                if (i >= address.Length) return -1;
                if (seg.StartsWith("{")) values[seg.Substring(1, seg.Length - 2)] = Uri.UnescapeDataString(address[i]);
                else if (string.Equals(seg, address[i], StringComparison.OrdinalIgnoreCase)) score++;
                else return -1;
                i++;
            }
            return i == address.Length ? score : -1;
        }

        internal async Task<Response> Dispatch(Request request)
        {
            var route = Match(request, out var otherMethod);
            if (route == null)
            {
                Console.Error.WriteLine("services: no stand-in for " + request.Method + " " + request.Host + request.Path);
                return otherMethod ? Response.Text("Method not allowed: " + request.Method, 405) : Response.NotFound(request.Method + " " + request.Host + request.Path);
            }
            try
            {
                var result = await route.Handler(request);
                return result as Response ?? Response.Json(result);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("services: " + request.Method + " " + request.Host + request.Path + " failed: " + e);
                return Response.Text(e.Message, 500);
            }
        }
    }
}
