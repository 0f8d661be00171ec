// Stands in for the messaging server's classic ASP.NET SignalR 2 hub "HubServer" at /signalr (009 HubClient):
// the wire protocol that the 2.x .NET client speaks, over the server-sent events transport (no WebSockets).
// SM_PostNewMessage from a connection reaches the other connections of the same user name as CM_OnNewMessage.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace Servers
{
    public sealed class SignalRHub
    {
        public const string HubName = "HubServer";
        private const string Transport = "serverSentEvents";
        private static readonly TimeSpan KeepAliveTimeout = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);
        private const int MessagesKept = 1000;

        private sealed class Connection
        {
            public string Id, Token, Name, Device;
            // The messages sent to this connection, by id, kept so that a reconnect gets what a dropped stream missed.
            public readonly List<(long Id, string Json)> Messages = new List<(long, string)>();
            public TaskCompletionSource<bool> NewMessage = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            public readonly CancellationTokenSource Aborted = new CancellationTokenSource();
            public CancellationTokenSource Stream;
            public long MessageId;
            public DateTime LastSeen = DateTime.UtcNow;
        }

        private readonly ConcurrentDictionary<string, Connection> _connections = new ConcurrentDictionary<string, Connection>();
        private readonly CancellationToken _stopping;

        private SignalRHub(CancellationToken stopping)
        {
            _stopping = stopping;
        }

        /// <summary>The hub of this server (one per application).</summary>
        public static SignalRHub For(WebApplication app)
        {
            var properties = ((IApplicationBuilder)app).Properties;
            lock (properties)
            {
                if (!properties.TryGetValue(typeof(SignalRHub).FullName, out var hub))
                    properties[typeof(SignalRHub).FullName] = hub = new SignalRHub(app.Lifetime.ApplicationStopping);
                return (SignalRHub)hub;
            }
        }

        public static void Map(WebApplication app)
        {
            var hub = For(app);
            app.MapGet("/signalr/negotiate", hub.Negotiate);
            app.MapMethods("/signalr/connect", new[] { "GET", "POST" }, ctx => hub.Receive(ctx, reconnect: false));
            app.MapMethods("/signalr/reconnect", new[] { "GET", "POST" }, ctx => hub.Receive(ctx, reconnect: true));
            app.MapMethods("/signalr/start", new[] { "GET", "POST" }, ctx => hub.WithConnection(ctx, c => Portal.Json(ctx, new JsonObject { ["Response"] = "started" })));
            app.MapMethods("/signalr/ping", new[] { "GET", "POST" }, ctx => Portal.Json(ctx, new JsonObject { ["Response"] = "pong" }));
            app.MapPost("/signalr/send", ctx => hub.WithConnection(ctx, c => hub.Send(ctx, c)));
            app.MapPost("/signalr/abort", ctx => hub.WithConnection(ctx, c =>
            {
                hub.Remove(c);
                return Task.CompletedTask;
            }));
        }

        /// <summary>
        /// Calls CM_OnNewMessage(payload) on the connections of that user name (but the one excepted, and those of
        /// the device excepted); answers how many it reached.
        /// </summary>
        public int SendToUser(string userName, string payload, string exceptConnectionId = null, string exceptDevice = null)
        {
            int count = 0;
            foreach (var connection in _connections.Values)
            {
                if (connection.Stream == null && DateTime.UtcNow - connection.LastSeen > DisconnectTimeout)
                {
                    Remove(connection);
                    continue;
                }
                if (!string.Equals(connection.Name, userName, StringComparison.OrdinalIgnoreCase) || connection.Id == exceptConnectionId
                    || (exceptDevice != null && string.Equals(connection.Device, exceptDevice, StringComparison.OrdinalIgnoreCase)))
                    continue;
                var invocation = new JsonObject { ["H"] = HubName, ["M"] = "CM_OnNewMessage", ["A"] = new JsonArray(payload) };
                lock (connection)
                {
                    long id = ++connection.MessageId;
                    connection.Messages.Add((id, new JsonObject { ["C"] = Cursor(connection, id), ["M"] = new JsonArray(invocation) }.ToJsonString()));
                    if (connection.Messages.Count > MessagesKept)
                        connection.Messages.RemoveAt(0);
                    connection.NewMessage.TrySetResult(true);
                    connection.NewMessage = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                }
                count++;
            }
            return count;
        }

        private Task Negotiate(HttpContext ctx)
        {
            var connection = new Connection
            {
                Id = Guid.NewGuid().ToString(),
                Token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                Name = ctx.Request.Query["name"].ToString(),
                Device = ctx.Request.Query["device"].ToString(),
            };
            _connections[connection.Token] = connection;
            string protocol = ctx.Request.Query["clientProtocol"];
            return Portal.Json(ctx, new JsonObject
            {
                ["Url"] = ctx.Request.PathBase + "/signalr",
                ["ConnectionToken"] = connection.Token,
                ["ConnectionId"] = connection.Id,
                ["KeepAliveTimeout"] = KeepAliveTimeout.TotalSeconds,
                ["DisconnectTimeout"] = DisconnectTimeout.TotalSeconds,
                ["ConnectionTimeout"] = 110.0,
                ["TryWebSockets"] = false,
                ["ProtocolVersion"] = string.IsNullOrEmpty(protocol) ? "1.5" : protocol,
                ["TransportConnectTimeout"] = 5.0,
                ["LongPollDelay"] = 0.0,
            });
        }

        /// <summary>The server-sent events stream of a connection: "initialized", the init message, then its messages and keep-alives.</summary>
        private Task Receive(HttpContext ctx, bool reconnect) => WithConnection(ctx, async connection =>
        {
            if (ctx.Request.Query["transport"] != Transport)
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.WriteAsync("Protocol error: Unknown transport.");
                return;
            }
            var stream = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, connection.Aborted.Token, _stopping);
            Interlocked.Exchange(ref connection.Stream, stream)?.Cancel();
            ctx.Response.ContentType = "text/event-stream";
            ctx.Response.Headers.CacheControl = "no-cache";
            try
            {
                // A reconnect goes on after the last message the client saw; a new connection starts at the beginning.
                string seen = ctx.Request.Query["messageId"];
                long cursor = reconnect && long.TryParse(seen?.Substring(seen.LastIndexOf(',') + 1), out var last) ? last : 0;
                await Event(ctx, "initialized");
                if (!reconnect)
                    await Event(ctx, new JsonObject { ["C"] = Cursor(connection, 0), ["S"] = 1, ["M"] = new JsonArray() }.ToJsonString());
                var keepAlive = TimeSpan.FromTicks(KeepAliveTimeout.Ticks / 3);
                while (!stream.IsCancellationRequested)
                {
                    List<(long Id, string Json)> pending;
                    Task newMessage;
                    lock (connection)
                    {
                        pending = connection.Messages.Where(m => m.Id > cursor).ToList();
                        newMessage = connection.NewMessage.Task;
                    }
                    foreach (var message in pending)
                    {
                        await Event(ctx, message.Json);
                        cursor = message.Id;
                    }
                    if (pending.Count == 0 && await Task.WhenAny(newMessage, Task.Delay(keepAlive, stream.Token)) != newMessage)
                        await Event(ctx, "{}");
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is System.IO.IOException)
            {
            }
            finally
            {
                Interlocked.CompareExchange(ref connection.Stream, null, stream);
                connection.LastSeen = DateTime.UtcNow;
                stream.Dispose();
            }
        });

        /// <summary>A hub invocation {H, M, A, I}: SM_PostNewMessage relays its one argument; the answer is {I} or {I, E}.</summary>
        private async Task Send(HttpContext ctx, Connection connection)
        {
            // The client posts "data=<invocation>" form-encoded, without naming a content type.
            string body;
            using (var reader = new System.IO.StreamReader(ctx.Request.Body))
                body = await reader.ReadToEndAsync();
            var invocation = JsonNode.Parse(QueryHelpers.ParseQuery(body)["data"].ToString())?.AsObject();
            var id = invocation?["I"]?.ToString() ?? "0";
            string hubName = (string)invocation?["H"], method = (string)invocation?["M"];
            var args = invocation?["A"] as JsonArray ?? new JsonArray();
            string error = null;
            if (!string.Equals(hubName, HubName, StringComparison.OrdinalIgnoreCase))
                error = $"'{hubName}' Hub could not be resolved.";
            else if (!string.Equals(method, "SM_PostNewMessage", StringComparison.OrdinalIgnoreCase) || args.Count != 1)
                error = $"'{method}' method could not be resolved.";
            else
                Console.WriteLine($"HubServer: {connection.Name} to {SendToUser(connection.Name, args[0]?.ToString(), exceptConnectionId: connection.Id)} connection(s): {args[0]}");
            var answer = new JsonObject { ["I"] = id };
            if (error != null)
                answer["E"] = error;
            await Portal.Json(ctx, answer);
        }

        private Task WithConnection(HttpContext ctx, Func<Connection, Task> action)
        {
            if (!_connections.TryGetValue(ctx.Request.Query["connectionToken"].ToString(), out var connection))
            {
                ctx.Response.StatusCode = 400;
                return ctx.Response.WriteAsync("Protocol error: Unknown connection token.");
            }
            connection.LastSeen = DateTime.UtcNow;
            return action(connection);
        }

        private void Remove(Connection connection)
        {
            if (_connections.TryRemove(connection.Token, out _))
                connection.Aborted.Cancel();
        }

        private static string Cursor(Connection connection, long id) => "s-" + connection.Id + "," + id;

        private static async Task Event(HttpContext ctx, string data)
        {
            await ctx.Response.WriteAsync("data: " + data + "\n\n");
            await ctx.Response.Body.FlushAsync();
        }
    }
}
