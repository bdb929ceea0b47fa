/*
 * Runs a local named-pipe server that reads one UTF-32 message from each connecting client. For
 * each message it raises the static ReveivedMessageEvent with the text, a fresh GUID for the
 * client and the pipe name. StartPipeServerAsync accepts clients one after another and stores each
 * connected stream in the shared clientPipes dictionary under that GUID. SendMessageToClientAsync
 * later looks the stream up, writes a reply, then closes and removes it. A handler must therefore
 * reply using the event's Id, and each connection can be answered once.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

namespace DravoVel.Framework.NamedPipe
{
    public class NamedPipeService
    {
        //뎠품움莉소땔HashCode蘆寧땜륩蛟포
        private static ConcurrentDictionary<string, NamedPipeServerStream> clientPipes = new ConcurrentDictionary<string, NamedPipeServerStream>();
        public static readonly string _PPTToDravoVelName = "Add-in PPT TO DravoVel Pipe";
        public static readonly string _OutLookToDravoVelName = "Add-in OutLook TO DravoVel Pipe";

        /// <summary>
        /// 촉螺륩蛟포슥윅
        /// </summary>
        /// <param name="pipeName">륩蛟포츰냔</param>
        /// <returns></returns>
        public static async Task StartPipeServerAsync(string pipeName)
        {
            Logs.Log("NamedPipeService StartPipeServerAsync");
            if (string.IsNullOrWhiteSpace(pipeName))
            {
                Logs.Log("NamedPipeService StartPipeServerAsync Parameters error");
                return;
            }

            try
            {
                while (true)
                {
                    // Message transmission mode is what gives IsMessageComplete meaning in the
                    // reader. MaxAllowedServerInstances lets a new instance be created while
                    // earlier ones stay open awaiting replies.
                    var serverStream = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
                    await serverStream.WaitForConnectionAsync();

                    var Id = Guid.NewGuid().ToString();
                    Logs.Log("NamedPipeService StartPipeServerAsync Client connected: " + Id);
                    clientPipes.TryAdd(Id, serverStream);
                    // This is awaited before the loop creates the next instance. So one client's
                    // message, including any event handlers it triggers, is processed before
                    // another client is accepted.
                    await HandleClientConnection(serverStream, Id, pipeName);
                }
            }
            catch (Exception ex)
            {
                Logs.Log("NamedPipeService StartPipeServerAsync Exception: " + ex.Message);
            }
        }
        /// <summary>
        /// 륩蛟포믿륩돨륩蛟포뚤蹶륩蛟포鑒앴
        /// </summary>
        /// <param name="clientId">륩蛟포Id</param>
        /// <param name="message">륩蛟포鑒앴</param>
        public static async Task<bool> SendMessageToClientAsync(string clientId, string message)
        {
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(message))
            {
                Logs.Log("NamedPipeService SendMessageToClientAsync Parameters error ");
                return false;
            }
            NamedPipeServerStream serverStream;
            clientPipes.TryGetValue(clientId, out serverStream);
            // TryGetValue leaves serverStream null for an unknown id; a stream whose client has
            // disconnected is refused as well.
            if (serverStream == null || !serverStream.IsConnected)
            {
                Logs.Log("NamedPipeService SendMessageToClientAsync Client find error ");
                return false;
            }

            try
            {
                byte[] messageBytes = Encoding.UTF32.GetBytes(message);
                await serverStream.WriteAsync(messageBytes, 0, messageBytes.Length);
                // WaitForPipeDrain blocks until the client has read the bytes, so the close below
                // does not discard an unread reply.
                serverStream.WaitForPipeDrain();
            }
            catch (Exception ex)
            {
                Logs.Log("NamedPipeService SendMessageToClientAsync Exception:" + ex.Message);
                return false;
            }
            finally
            {
                // The stream is closed and dropped from the dictionary whether the write succeeded
                // or failed. Closing it is what ends the client's read loop.
                serverStream?.Close();
                clientPipes.TryRemove(clientId, out var ignored);

            }
            return true;
        }

        private static async Task HandleClientConnection(NamedPipeServerStream serverStream, string clientId, string pipeName)
        {
            Logs.Log("NamedPipeService HandleClientConnection ");
            try
            {


                byte[] buffer = new byte[1024];
                int bytesRead = 0;
                var messageBuilder = new StringBuilder();

                // Reads in 1024-byte chunks until the pipe reports the end of the current message.
                // The stream is not closed here, so it stays open in clientPipes for the reply.
                while ((bytesRead = await serverStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    // 쉥뗿돕돨俚륜눔속쏵돕竟俚륜눔緤寮
                    messageBuilder.Append(Encoding.UTF32.GetString(buffer, 0, bytesRead));
                    // 頓契角뤠눼쉔供냥
                    if (serverStream.IsMessageComplete)
                        break;
                }

                var message = messageBuilder.ToString();
                Logs.Log("NamedPipeService HandleClientConnection Received message: " + message);

                // A blank message raises no event, so no handler gets its id, yet its stream
                // remains in clientPipes.
                if (!string.IsNullOrWhiteSpace(message))
                {
                    var eventArgs = new ReveivedMessageEventArgs(clientId, message, pipeName);
                    // The sender is null because the event is static; handlers run synchronously
                    // inside the accept loop.
                    ReveivedMessageEvent?.Invoke(null, eventArgs);
                }

            }
            catch (Exception ex)
            {
                Logs.Log("NamedPipeService HandleClientConnection Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// 藤접륩蛟포썼澗속斤口，훙젯렀륩蛟포ID毆묾저돤족륩蛟포鑒앴
        /// </summary>
        public static event EventHandler<ReveivedMessageEventArgs> ReveivedMessageEvent;
    }

    /// <summary>
    /// Carries the client id that SendMessageToClientAsync needs, plus the message text and the
    /// pipe it arrived on.
    /// </summary>
    public class ReveivedMessageEventArgs : EventArgs
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public string PipeName { get; set; }
        public ReveivedMessageEventArgs(string id, string message, string pipeName)
        {
            Id = id;
            Message = message;
            PipeName = pipeName;
        }
    }
}
