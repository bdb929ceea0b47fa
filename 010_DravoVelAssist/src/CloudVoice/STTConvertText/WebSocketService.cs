/*
 * Keeps at most one ClientWebSocket and its cancellation source, and opens, uses and tears them
 * down for the speech service. StartServiceAsync closes or waits out any earlier socket and
 * cancels the old source; CreateServiceAsync then connects a new one. A failed connect clears the
 * cached cloud token and closes with a close event. SendDataAsync sends one text frame, reads one
 * receive buffer and raises OnMessageEvent with the parsed text. CloseServiceWithEventAsync
 * detaches the socket and source from the fields at once, so later calls see no connection, and
 * finishes closing, cancelling and disposing them on a background task.
 */
using System.Net.WebSockets;
using System.Runtime;
using System.Text;
using DravoVel.Framework;
using DravoVel.Framework.Extension;
using DravoVel.Assist.CloudVoice.CloudToken;
using DravoVel.Model.Entity.CloudVoice.STTModel;
using System.Text.Json;

namespace DravoVel.Assist.CloudVoice.STTConvertText
{
    public class WebSocketService
    {
        /// <summary>
        /// Null means no connection; assigned before connecting, so a socket that is still
        /// connecting is visible here in the Connecting state.
        /// </summary>
        private ClientWebSocket? _ws;
        private string? _url;
        /// <summary>
        /// Shared by connect, send and close; each start replaces it, and close clears it only if
        /// it is still the same instance.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;
        public bool IsClosing { get; set; } = false;

        public event EventHandler? OnOpenEvent;
        public event MessageEventHandler? OnMessageEvent;
        public event ErrorEventHandler? OnErrorEvent;
        public event EventHandler? OnCloseEvent;

        public WebSocketService()
        {

        }

        public async Task<bool> StartServiceAsync(string? url)
        {
            try
            {
                this._url = url;
                // Any socket not in Connecting is closed without a close event before
                // reconnecting.
                if (_ws != null && _ws.State != WebSocketState.Connecting)
                {
                    CloseServiceWithEventAsync();
                }
                else if (_ws != null && _ws.State == WebSocketState.Connecting)
                {                    
                    // Polls up to 10 times at 2 ms each (about 20 ms) for a pending connect to
                    // finish. If it is still connecting after that, it is closed as well so that
                    // CreateServiceAsync makes a new connection.
                    int i = 0;
                    while (i < 10)
                    {
                        await Task.Delay(2);
                        // Another thread's close may have cleared the field during the delay.
                        if (_ws == null)
                        {
                            break;
                        }
                        // A socket that opened during the wait is still closed, so the start
                        // always makes a fresh connection.
                        if (_ws != null && _ws.State == WebSocketState.Open)
                        {
                            CloseServiceWithEventAsync();
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    if (_ws != null)
                    {
                        CloseServiceWithEventAsync();
                    }
                }

                try
                {
                    // Exceptions from cancelling or disposing, for example on a source a
                    // background close already disposed, are ignored; the field is cleared either
                    // way.
                    if (_cancellationTokenSource != null)
                    {
                        if (_cancellationTokenSource?.Token != null && _cancellationTokenSource.Token.CanBeCanceled)
                        {
                            _cancellationTokenSource?.Cancel();
                        }
                        _cancellationTokenSource?.Dispose();
                    }
                }
                catch (Exception)
                {
                    this._cancellationTokenSource = null;
                }
                this._cancellationTokenSource = null;
                return await CreateServiceAsync(url);
               
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        private async Task<bool> CreateServiceAsync(string? url)
        {
            try
            {
                this._cancellationTokenSource = new CancellationTokenSource();
                // CloseServiceWithEventAsync clears _ws before its first await, so on every path
                // above the field is null by now and a new socket is made.
                if (_ws == null)
                {
                    Uri serverUri = new Uri(url);
                    _ws = new ClientWebSocket();
                    await _ws.ConnectAsync(serverUri, _cancellationTokenSource.Token);
                }
            }
            catch (Exception ex)
            {
                //接口报错，需要重新获取token
                ClondTokenHelper.GetRefreshToken();
                // GetRefreshToken above blocks this thread on the token request before the failure
                // is logged.
                Logs.Log("WebSocketService CreateServiceAsync Message:" + ex.Message);
                // Closing with notification tells listeners the start failed.
                CloseServiceWithEventAsync(true);
                return false;
            }

            return true;
        }

        public async Task<bool> SendDataAsync(string data)
        {
            try
            {
                var responseList = new List<byte>();
                // One ReceiveAsync into this 4096-byte buffer per send; text is parsed only when
                // that single read has EndOfMessage set, so only replies that fit in one read are
                // handled.
                var buffer = new byte[1024 * 4];

                var bytes = Encoding.UTF8.GetBytes(data);
                // Sends only while the socket is open and the token source is present and not
                // cancelled.
                if (this._ws != null && this._ws.State == WebSocketState.Open  && _cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
                {
                    await this._ws?.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cancellationTokenSource.Token);

                  // Waits here until the server replies or the token is cancelled.
                  var result = await this._ws?.ReceiveAsync(new ArraySegment<byte>(buffer), _cancellationTokenSource.Token);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        responseList.AddRange(buffer.Take(result.Count));
                    }
                    if (result.MessageType == WebSocketMessageType.Text && result.EndOfMessage)
                    {
                        var msg = System.Text.Encoding.UTF8.GetString(responseList.ToArray(), 0, responseList.Count);
                        try
                        {
                            var response = System.Text.Json.JsonSerializer.Deserialize<STTConvertTextResponseModel>(msg);
                            // The socket is the event sender; replies without text raise nothing.
                            if (this.OnMessageEvent != null && response != null && !string.IsNullOrEmpty(response.Text))
                            {
                                this.OnMessageEvent?.Invoke(this._ws, response.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logs.Log("WebSocketService SendDataAsync JsonSerializer Message:" + ex.Message);
                        }

                        responseList.Clear();
                    }
                }
                else
                {
                    if (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested)
                    {
                        // A cancelled token means a close is under way or done, so listeners are
                        // notified.
                        this.CloseServiceWithEventAsync(true);
                    }
                    else
                    {
                        // A socket that exists but is not open, with its token not cancelled, gets
                        // nothing sent and raises no event.
                        if (this._ws == null)
                        {
                            // Captured so the compare-exchange below clears the field only if no
                            // newer start has replaced the source.
                            var cts = this._cancellationTokenSource;
                            Task.Run(() =>
                            {
                                this.OnCloseEvent?.Invoke(this._ws, new EventArgs());
                                try
                                {
                                    if (cts != null)
                                    {
                                        cts.Cancel();
                                        cts.Dispose();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                Interlocked.CompareExchange(ref this._cancellationTokenSource, null, cts);
                            });
                        }
                    }
                }
            }
            catch (TaskCanceledException tcx)
            {
                //正常关闭不做打印
            }
            catch (Exception ex)
            {
                // Any other failure closes the connection and raises the close event.
                this.CloseServiceWithEventAsync(true);
            }

            // True on every path, including when nothing was sent.
            return true;
        }

        public delegate void MessageEventHandler(object sender, string data);
        public delegate void ErrorEventHandler(object sender, Exception ex);

        /// <summary>
        /// Callers cannot await this async void method. It runs synchronously up to its first
        /// await, so both fields are detached by the time it returns, while closing continues in
        /// the background with every exception swallowed.
        /// </summary>
        public async void CloseServiceWithEventAsync(bool isSendNotity = false)
        {
            try
            {
                var ws = this._ws;
                // Detached first, so sends and starts that follow see no connection.
                this._ws = null;
                var cts = this._cancellationTokenSource;
                if (isSendNotity)
                {
                    // Raised on its own task and not awaited; the sender is the detached socket,
                    // and listeners may run while it is still closing.
                    Task.Run(() =>
                    {
                        this.OnCloseEvent?.Invoke(ws, new EventArgs());
                    });
                }

                await Task.Run(async () =>
                {
                    try
                    {
                        // Close failures are swallowed below so that cancellation and disposal
                        // still run.
                        if (ws != null  && ws.State != WebSocketState.Connecting)
                        {
                            await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        }
                        else if (ws != null && ws.State == WebSocketState.Connecting)
                        {                          
                            int i = 0;
                            // Waits at least 500 × 2 ms for a connecting socket to leave
                            // Connecting; if it never does, it is left to the abort below.
                            while (i < 500)
                            {
                                await Task.Delay(2);
                                if (ws != null && ws.State != WebSocketState.Connecting)
                                {
                                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                                    break;
                                }
                                else
                                {
                                    i++;
                                }
                            }
                        }

                        // Covers a socket that became Open after the checks above.
                        if (ws != null &&  ws.State == WebSocketState.Open)
                        {
                            await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        }
                    }
                    catch (Exception ex)
                    {
                    }

                    try
                    {
                        if (cts != null)
                        {
                            if (cts.Token.CanBeCanceled)
                            {
                                // Cancelling the detached source can end pending operations that
                                // were started with its token.
                                cts.Cancel();
                            }
                            cts.Dispose();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    Interlocked.CompareExchange(ref this._cancellationTokenSource, null, cts);

                    try
                    {
                        if (ws != null)
                        {
                            // Abort then Dispose releases the socket whatever state the close
                            // attempt left it in.
                            ws?.Abort();
                            ws?.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        ws = null;
                    }
                    ws = null;
                    
                });
            }
            catch (Exception ex)
            {

            }
        }
    }
}
