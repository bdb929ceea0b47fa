/*
 * Runs an HTTP server on a free loopback port for tests. The constructor picks the port, starts
 * HttpListener and leaves ServeAsync running in the background. ServeAsync records each request in
 * Requests and answers with the next queued status and body, or with 404 and an empty body once
 * the queue is empty. WebSocket upgrades go to ServeWebSocketAsync, which records each frame as a
 * "WS" request and replies with only the body of the next queued pair. Both loops share Requests
 * under a lock. Dispose closes the listener, which ends the accept loop.
 */
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;

namespace DravoVel.Tests.Assist;

/// <summary>
/// A cloud peer on 127.0.0.1: answers each request with the next queued (status, body) and keeps
/// what it was sent. A WebSocket request is kept open: each text frame is answered with the next
/// queued body.
/// </summary>
public sealed class LoopbackServer : IDisposable
{
    public record Received(string Method, NameValueCollection Headers, string Body, string Path);

    private readonly HttpListener _listener = new();
    private readonly Queue<(int Status, string Body)> _replies;
    public List<Received> Requests { get; } = new();
    public string Url { get; }

    public LoopbackServer(params (int Status, string Body)[] replies)
    {
        // Binding to port 0 makes the OS choose a free port. The probe is stopped at once so
        // HttpListener can claim that same port through its prefix.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _replies = new(replies);
        _ = Task.Run(ServeAsync);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose has closed the listener, and returning here is
            // how the loop ends.
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            if (context.Request.IsWebSocketRequest)
            {
                _ = Task.Run(() => ServeWebSocketAsync(context));
                continue;
            }
            using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
            var body = await reader.ReadToEndAsync();
            lock (Requests)
            {
                // The headers are copied into a new collection because the request they belong to
                // is closed a few lines below.
                Requests.Add(new Received(context.Request.HttpMethod, new NameValueCollection(context.Request.Headers), body, context.Request.RawUrl));
            }
            var (status, reply) = _replies.Count > 0 ? _replies.Dequeue() : (404, string.Empty);
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    /// <summary>A close frame is answered after 300 ms, as a far peer may take its time.</summary>
    private async Task ServeWebSocketAsync(HttpListenerContext context)
    {
        using var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        var buffer = new byte[4096];
        while (true)
        {
            // Only frame.Count bytes of the 4096-byte buffer are decoded. A message longer than
            // the buffer would therefore be recorded as several entries.
            var frame = await socket.ReceiveAsync(buffer, CancellationToken.None);
            if (frame.MessageType == WebSocketMessageType.Close)
            {
                await Task.Delay(300);
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                return;
            }
            lock (Requests)
            {
                Requests.Add(new Received("WS", new NameValueCollection(context.Request.Headers), Encoding.UTF8.GetString(buffer, 0, frame.Count), context.Request.RawUrl));
            }
            var reply = _replies.Count > 0 ? _replies.Dequeue().Body : string.Empty;
            await socket.SendAsync(Encoding.UTF8.GetBytes(reply), WebSocketMessageType.Text, true, CancellationToken.None);
        }
    }

    public void Dispose() => _listener.Close();
}
