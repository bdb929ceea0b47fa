// Stand-in for the DravoVel.Utility background service (a Windows service on the real machine)
// that the app reaches through IpcClient.dll on the pipes DRAVOVEL_SERVICE and DRAVOVEL_UPDATE.
// It listens on the Unix sockets that stubs/IpcClient connects to (<dir>/<pipe>.sock, <dir> =
// $DRAVOVEL_IPC_DIR or /tmp) and speaks that library's frame protocol (see IpcClient.c).
// Start: DravoVel.Utility startservice
using System.Net.Sockets;
using System.Text;

namespace DravoVel.Utility;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || args[0] != "startservice")
        {
            Console.Error.WriteLine("usage: DravoVel.Utility startservice");
            return 1;
        }
        string dir = Environment.GetEnvironmentVariable("DRAVOVEL_IPC_DIR");
        if (string.IsNullOrEmpty(dir))
            dir = "/tmp";
        var service = new Service(Path.Combine(dir, "DravoVel.Utility.log"));
        service.Main = new PipeServer(dir, "DRAVOVEL_SERVICE", service);
        service.Update = new PipeServer(dir, "DRAVOVEL_UPDATE", service);
        if (!service.Main.Listen() || !service.Update.Listen())
        {
            Console.Error.WriteLine("DravoVel.Utility is already running");
            return 0;
        }
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { service.Main.Close(); service.Update.Close(); };
        Console.WriteLine("DravoVel.Utility started");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}

/// <summary>One pipe: a listening socket and the clients connected to it.</summary>
public class PipeServer(string dir, string name, Service service)
{
    public readonly string Name = name;
    private readonly string _path = Path.Combine(dir, name + ".sock");
    private readonly List<Client> _clients = new();
    private Socket _listener;

    public bool Listen()
    {
        if (File.Exists(_path))
        {
            try
            {
                using var probe = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                probe.Connect(new UnixDomainSocketEndPoint(_path));
                return false;
            }
            catch (SocketException)
            {
                File.Delete(_path);
            }
        }
        _listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
        _listener.Bind(new UnixDomainSocketEndPoint(_path));
        _listener.Listen();
        new Thread(() =>
        {
            while (true)
            {
                var client = new Client(_listener.Accept(), this, service);
                lock (_clients) _clients.Add(client);
                new Thread(client.Run) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        return true;
    }

    public void Close()
    {
        _listener?.Close();
        File.Delete(_path);
    }

    public void Remove(Client client)
    {
        lock (_clients) _clients.Remove(client);
    }

    /// <summary>Sends an event to every client that registered a handler for it.</summary>
    public void Raise(string name, string json)
    {
        Client[] targets;
        lock (_clients) targets = _clients.Where(c => c.Handles(name)).ToArray();
        foreach (var client in targets)
            client.Send('E', 0, name, json);
    }
}

public class Client(Socket socket, PipeServer server, Service service)
{
    private readonly HashSet<string> _handlers = new();
    private readonly NetworkStream _stream = new(socket, true);

    public bool Handles(string name)
    {
        lock (_handlers) return _handlers.Contains(name);
    }

    public void Run()
    {
        try
        {
            var head = new byte[4];
            while (true)
            {
                _stream.ReadExactly(head);
                var body = new byte[BitConverter.ToUInt32(head)];
                _stream.ReadExactly(body);
                char kind = (char)body[0];
                uint id = BitConverter.ToUInt32(body, 1);
                int nameLength = (int)BitConverter.ToUInt32(body, 5);
                string name = Encoding.UTF8.GetString(body, 9, nameLength);
                var payload = body.AsSpan(9 + nameLength);
                switch (kind)
                {
                    case 'C':
                        Send('A', id, name, service.Call(server.Name, name, payload));
                        break;
                    case 'N':
                        service.Notify(server.Name, name, payload);
                        break;
                    case 'R':
                    case 'U':
                        lock (_handlers)
                            _ = kind == 'R' ? _handlers.Add(name) : _handlers.Remove(name);
                        if (id != 0)
                            Send('A', id, name, "");
                        break;
                }
            }
        }
        catch (Exception)
        {
            server.Remove(this);
            _stream.Dispose();
        }
    }

    public void Send(char kind, uint id, string name, string json)
    {
        byte[] nameBytes = Encoding.UTF8.GetBytes(name), payload = Encoding.UTF8.GetBytes(json);
        var frame = new byte[13 + nameBytes.Length + payload.Length];
        BitConverter.TryWriteBytes(frame.AsSpan(0), (uint)(frame.Length - 4));
        frame[4] = (byte)kind;
        BitConverter.TryWriteBytes(frame.AsSpan(5), id);
        BitConverter.TryWriteBytes(frame.AsSpan(9), (uint)nameBytes.Length);
        nameBytes.CopyTo(frame, 13);
        payload.CopyTo(frame, 13 + nameBytes.Length);
        try
        {
            lock (_stream) _stream.Write(frame);
        }
        catch (Exception)
        {
        }
    }
}
