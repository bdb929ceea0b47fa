/*
 * Sends one text message to a named-pipe server on the local machine and returns the server's
 * reply as a string. Both directions use UTF-32, the same encoding NamedPipeService reads and
 * writes. ConnectAsync is awaited with no timeout, and an IOException during the exchange makes
 * the method return an empty string.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

namespace DravoVel.Framework.NamedPipe
{
    public class NamedPipeClient
    {
        public static readonly string _DravoVelToPPTName = "DravoVel Add-in PPT Pipe";
        public static readonly string _DravoVelToOutLookName = "DravoVel Add-in OutLook Pipe";

        /// <summary>
        /// 초쎘륩蛟포豚冀，뻘茄뚤蹶관북던뒀륩蛟포鑒앴
        /// </summary>
        /// <param name="message">륩蛟포鑒앴</param>
        /// <param name="pipeName">륩蛟포츰냔</param>
        public static async Task<string> SendMessageToServerAsync(string message, string pipeName)
        {
            using (NamedPipeClientStream clientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                await clientStream.ConnectAsync();

                try
                {
                    // UTF-32 takes four bytes per character and GetBytes adds no byte order mark,
                    // so "ok" is sent as 8 bytes.
                    byte[] messageBytes = Encoding.UTF32.GetBytes(message);
                    await clientStream.WriteAsync(messageBytes, 0, messageBytes.Length);
                    clientStream.WaitForPipeDrain();

                    byte[] buffer = new byte[1024];
                    int bytesRead = 0;

                    var messageBuilder = new StringBuilder();

                    // Reading continues until ReadAsync returns 0, which happens when the server
                    // closes its end, as SendMessageToClientAsync does after replying.
                    while ((bytesRead = await clientStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        messageBuilder.Append(Encoding.UTF32.GetString(buffer, 0, bytesRead));
                    }
                    return messageBuilder.ToString();
                }
                catch (IOException)
                {

                }
                finally
                {
                    clientStream.Close();
                }
            }
            return string.Empty;
        }
    }
}
