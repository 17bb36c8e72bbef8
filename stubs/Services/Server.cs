// Stand-in for the district web services: a loopback HTTP proxy. The app reaches it through
// HTTPS_PROXY/HTTP_PROXY; a "CONNECT host:443" gets TLS with a certificate for that host signed by
// the stand-in's CA, and the requests inside (or plain "http://host/..." requests) are answered by
// the routes of Endpoints/*.cs from the in-memory store.
//   var server = new Server().Start(port);   // port: SERVICES_PORT, else 18443
//   ... server.Store ...; server.Stop();
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Services
{
    public class Server : IDisposable
    {
        readonly CancellationTokenSource _stop = new CancellationTokenSource();
        readonly ConcurrentDictionary<TcpClient, bool> _clients = new ConcurrentDictionary<TcpClient, bool>();
        readonly bool _log = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SERVICES_LOG"));
        TcpListener _listener;

        public Store Store { get; }
        public Router Router { get; }
        public Certificates Certificates { get; }
        public int Port { get; private set; }

        /// <summary>folder: where data/ (the seed) and ca/ are; by default the program's own folder.</summary>
        public Server(string folder = null)
        {
            folder = folder ?? AppContext.BaseDirectory;
            Store = new Store(Path.Combine(folder, "data"));
            Certificates = new Certificates(Path.Combine(folder, "ca"));
            Router = Router.Discover();
        }

        /// <summary>Listens on 127.0.0.1:port (by default SERVICES_PORT, else 18443; 0 takes a free port).</summary>
        public Server Start(int? port = null)
        {
            port = port ?? (int.TryParse(Environment.GetEnvironmentVariable("SERVICES_PORT"), out var p) ? p : 18443);
            _listener = new TcpListener(IPAddress.Loopback, port.Value);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _ = Accept();
            return this;
        }

        public void Stop()
        {
            if (_stop.IsCancellationRequested) return;
            _stop.Cancel();
            _listener?.Stop();
            foreach (var client in _clients.Keys) client.Dispose();
        }

        public void Dispose() => Stop();

        async Task Accept()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
                catch (Exception) { return; }
                _ = Serve(client);
            }
        }

        async Task Serve(TcpClient client)
        {
            _clients[client] = true;
            try
            {
                client.NoDelay = true;
                var stream = client.GetStream();
                await Converse(stream, new HttpReader(stream), "http", null);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is OperationCanceledException || e is System.Security.Authentication.AuthenticationException) { }
            catch (Exception e) { Console.Error.WriteLine("services: connection failed: " + e); }
            finally
            {
                _clients.TryRemove(client, out _);
                client.Dispose();
            }
        }

        /// <summary>Answers the requests of one connection (or of one TLS tunnel in it) until it closes.</summary>
        async Task Converse(Stream stream, HttpReader reader, string scheme, string tunnelHost)
        {
            var ct = _stop.Token;
            while (true)
            {
                var line = await reader.ReadLine(ct);
                if (line == null) return;
                if (line.Length == 0) continue;
                var parts = line.Split(' ');
                // A request line with fewer than three space-separated parts ends the connection
                // with no answer. An HTTP/1.1 server would answer it with 400 Bad Request.
                if (parts.Length < 3) return;
                var request = new Request { Method = parts[0].ToUpperInvariant(), Scheme = scheme, Server = this, Aborted = ct };
                string header;
                while (!string.IsNullOrEmpty(header = await reader.ReadLine(ct)))
                {
                    var colon = header.IndexOf(':');
                    // A repeated header name overwrites the earlier value. HTTP/1.1 lets repeated
                    // fields be joined with commas.
                    if (colon > 0) request.Headers[header.Substring(0, colon).Trim()] = header.Substring(colon + 1).Trim();
                }

                if (request.Method == "CONNECT")
                {
                    var host = parts[1].StartsWith("[") ? parts[1].Substring(1, parts[1].IndexOf(']') - 1) : parts[1].Split(':')[0];
                    await Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
                    var tls = new SslStream(stream, false);
                    await tls.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                    {
                        ServerCertificateContext = SslStreamCertificateContext.Create(Certificates.For(host), new X509Certificate2Collection(Certificates.Authority), offline: true),
                        ApplicationProtocols = new System.Collections.Generic.List<SslApplicationProtocol> { SslApplicationProtocol.Http11 },
                    }, ct);
                    await Converse(tls, new HttpReader(tls), "https", host);
                    return;
                }

                var target = parts[1];
                if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    var uri = new Uri(target);
                    request.Scheme = uri.Scheme;
                    request.Host = uri.Host;
                    target = uri.PathAndQuery;
                }
                else
                {
                    request.Headers.TryGetValue("Host", out var hostHeader);
                    request.Host = tunnelHost ?? (hostHeader ?? "localhost").Split(':')[0];
                }
                var q = target.IndexOf('?');
                request.Path = q < 0 ? target : target.Substring(0, q);
                request.ParseQuery(q < 0 ? "" : target.Substring(q + 1));

                if (request.Headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    await Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                if (request.Headers.TryGetValue("Transfer-Encoding", out var te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
                    request.Body = await reader.ReadChunked(ct);
                else if (request.Headers.TryGetValue("Content-Length", out var length) && long.TryParse(length, out var n) && n > 0)
                    request.Body = await reader.ReadExactly(n, ct);
                request.ParseBody();

                if (_log) Console.Error.WriteLine("services: " + request.Method + " " + request.Url);
                var response = await Router.Dispatch(request);
                request.Headers.TryGetValue("Connection", out var connection);
                if (connection == null) request.Headers.TryGetValue("Proxy-Connection", out connection);
                var keepAlive = parts[2] == "HTTP/1.1" && !string.Equals(connection, "close", StringComparison.OrdinalIgnoreCase);
                await Send(stream, request, response, keepAlive);
                if (!keepAlive) return;
            }
        }

        static Task Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            return stream.WriteAsync(bytes, 0, bytes.Length);
        }

        async Task Send(Stream stream, Request request, Response response, bool keepAlive)
        {
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Response.Reason(response.Status)).Append("\r\n");
            head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            foreach (var h in response.Headers) head.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
            head.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n");
            if (response.Streamed == null)
            {
                head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n\r\n");
                await Write(stream, head.ToString());
                if (request.Method != "HEAD") await stream.WriteAsync(response.Body, 0, response.Body.Length);
                await stream.FlushAsync();
                return;
            }
            head.Append("Cache-Control: no-cache\r\nTransfer-Encoding: chunked\r\n\r\n");
            await Write(stream, head.ToString());
            await stream.FlushAsync();
            await response.Streamed(async text =>
            {
                var data = Encoding.UTF8.GetBytes(text);
                await Write(stream, data.Length.ToString("x") + "\r\n");
                await stream.WriteAsync(data, 0, data.Length);
                await Write(stream, "\r\n");
                await stream.FlushAsync();
            }, _stop.Token);
            await Write(stream, "0\r\n\r\n");
            await stream.FlushAsync();
        }
    }
}
