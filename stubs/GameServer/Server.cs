// Stand-in for the game's servers: the socket server (AMF or protobuf frames answered from data files) and the web hosts (data files by URL path).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        private const int PACKAGE_HEAD = unchecked((int)0x88301C24);
        private const int REQUEST_HEAD_LENGTH = 28;     //head, length, sn, dest, cmd, time
        private const int REPLY_HEAD_LENGTH = 32;       //head, length, sn, dest, cmd, time, zip
        private const string PROTOBUF = "$protobuf";     //a body with this key goes as protobuf of the game type it names

        private TcpListener mSocketListener;
        private TcpListener mWebListener;
        private List<TcpClient> mClients = new List<TcpClient>();
        private List<string> mLog = new List<string>();
        private volatile bool mStopped;

        public Server(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        /// <summary>The folder the answers are read from, at each request.</summary>
        public string DataFolder { get; set; }

        /// <summary>0 picks a free port; the chosen port is here after Start.</summary>
        public int SocketPort { get; set; }

        /// <summary>0 picks a free port; the chosen port is here after Start.</summary>
        public int WebPort { get; set; }

        /// <summary>A copy of the requests so far: "dest-cmd {json}" (" (unanswered)" added when no file answers), "GET /path?query", "POST /path body".</summary>
        public List<string> Log
        {
            get
            {
                lock (mLog)
                {
                    return new List<string>(mLog);
                }
            }
        }

        public void Start()
        {
            mStopped = false;
            mSocketListener = new TcpListener(IPAddress.Loopback, SocketPort);
            mSocketListener.Start();
            SocketPort = ((IPEndPoint)mSocketListener.LocalEndpoint).Port;
            mWebListener = new TcpListener(IPAddress.Loopback, WebPort);
            mWebListener.Start();
            WebPort = ((IPEndPoint)mWebListener.LocalEndpoint).Port;
            StartThread(() => Accept(mSocketListener, "socket", ServeSocket, true));
            StartThread(() => Accept(mWebListener, "web", ServeWeb, false));
        }

        public void Stop()
        {
            mStopped = true;
            if (mSocketListener != null)
            {
                mSocketListener.Stop();
                mSocketListener = null;
            }
            if (mWebListener != null)
            {
                mWebListener.Stop();
                mWebListener = null;
            }
            lock (mClients)
            {
                foreach (TcpClient client in mClients)
                {
                    client.Close();
                }
                mClients.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>True once the log has an entry starting with prefix (already there or within the timeout).</summary>
        public bool WaitForRequest(string prefix, int timeoutMs)
        {
            long deadline = Environment.TickCount64 + timeoutMs;
            lock (mLog)
            {
                while (!mLog.Exists(entry => entry.StartsWith(prefix, StringComparison.Ordinal)))
                {
                    long remaining = deadline - Environment.TickCount64;
                    if (remaining <= 0)
                    {
                        return false;
                    }
                    Monitor.Wait(mLog, (int)remaining);
                }
                return true;
            }
        }

        /// <summary>Sends a packet (sn 0) to every connected client.</summary>
        public void Push(int dest, int cmd, ASObject body)
        {
            byte[] frame = Frame(0, dest, cmd, body);
            List<TcpClient> clients;
            lock (mClients)
            {
                clients = new List<TcpClient>(mClients);
            }
            foreach (TcpClient client in clients)
            {
                try
                {
                    Write(client, frame);
                }
                catch (Exception e)
                {
                    Console.WriteLine("push failed: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Serves each client that connects on its own thread; socket clients are kept for Push and Stop.
        /// </summary>
        private void Accept(TcpListener listener, string name, Action<TcpClient> serve, bool keep)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    if (keep)
                    {
                        lock (mClients)
                        {
                            mClients.Add(client);
                        }
                    }
                    StartThread(() => serve(client));
                }
            }
            catch (Exception e)
            {
                if (!mStopped)
                {
                    Console.WriteLine(name + " listener stopped: " + e.Message);
                }
            }
        }

        #region Socket
        private void ServeSocket(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] chunk = new byte[8192];
                byte[] data = new byte[0];
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    byte[] joined = new byte[data.Length + read];
                    Buffer.BlockCopy(data, 0, joined, 0, data.Length);
                    Buffer.BlockCopy(chunk, 0, joined, data.Length, read);
                    data = joined;

                    int offset = 0;
                    while (data.Length - offset >= 8)
                    {
                        if (ReadInt(data, offset) != PACKAGE_HEAD)
                        {
                            offset += 4;
                            continue;
                        }
                        int length = ReadInt(data, offset + 4);
                        if (data.Length - offset - 8 < length)
                        {
                            break;
                        }
                        int sn = ReadInt(data, offset + 8);
                        int dest = ReadInt(data, offset + 12);
                        int cmd = ReadInt(data, offset + 16);
                        byte[] body = new byte[length - 20];
                        Buffer.BlockCopy(data, offset + REQUEST_HEAD_LENGTH, body, 0, body.Length);
                        offset += 8 + length;
                        Answer(client, sn, dest, cmd, body);
                    }
                    data = data.AsSpan(offset).ToArray();
                }
            }
            catch (Exception e)
            {
                if (!mStopped)
                {
                    Console.WriteLine("socket client error: " + e.Message);
                }
            }
            finally
            {
                lock (mClients)
                {
                    mClients.Remove(client);
                }
                client.Close();
            }
        }

        private void Answer(TcpClient client, int sn, int dest, int cmd, byte[] body)
        {
            object request = body.Length > 0 ? AMFCoder.Decode(body) : null;
            string entry = dest + "-" + cmd + " " + JsonData.ToJson(request);
            string path = Path.Combine(DataFolder, dest + "-" + cmd + ".json");
            if (!File.Exists(path))
            {
                AddLog(entry + " (unanswered)");
                return;
            }

            List<byte[]> frames = new List<byte[]>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = document.RootElement;
                bool hasReply = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$reply", out _);
                bool hasPush = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$push", out _);
                if (!hasReply && !hasPush)
                {
                    frames.Add(Frame(sn, dest, cmd, JsonData.ToValue(root, request)));
                }
                else
                {
                    // "$reply" and "$push" go out in the order they stand in the file.
                    foreach (JsonProperty property in root.EnumerateObject())
                    {
                        if (property.Name == "$reply")
                        {
                            frames.Add(Frame(sn, dest, cmd, JsonData.ToValue(property.Value, request)));
                        }
                        else if (property.Name == "$push")
                        {
                            foreach (JsonElement packet in property.Value.EnumerateArray())
                            {
                                JsonElement packetBody;
                                object value = packet.TryGetProperty("body", out packetBody) ? JsonData.ToValue(packetBody, request) : null;
                                frames.Add(Frame(0, packet.GetProperty("dest").GetInt32(), packet.GetProperty("cmd").GetInt32(), value));
                            }
                        }
                    }
                }
            }
            foreach (byte[] frame in frames)
            {
                Write(client, frame);
            }
            AddLog(entry);
        }

        private static byte[] Frame(int sn, int dest, int cmd, object body)
        {
            int zip = 0;    //plain AMF
            byte[] bytes;
            ASObject value = body as ASObject;
            if (value != null && value.ContainsKey(PROTOBUF))
            {
                Type type = typeof(ASObject).Assembly.GetType((string)value[PROTOBUF], true);
                value.Remove(PROTOBUF);
                bytes = Network.ProtobufCoder.Encode(TypeHelper.ChangeType(value, type));
                zip = 2;    //protobuf
            }
            else
            {
                bytes = AMFCoder.Encode(body);
            }
            byte[] frame = new byte[REPLY_HEAD_LENGTH + bytes.Length];
            Span<byte> span = frame;
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(0), PACKAGE_HEAD);
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(4), 24 + bytes.Length);
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(8), sn);
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(12), dest);
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(16), cmd);
            BinaryPrimitives.WriteInt64BigEndian(span.Slice(20), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            BinaryPrimitives.WriteInt32BigEndian(span.Slice(28), zip);
            Buffer.BlockCopy(bytes, 0, frame, REPLY_HEAD_LENGTH, bytes.Length);
            return frame;
        }

        private static void Write(TcpClient client, byte[] frame)
        {
            lock (client)
            {
                client.GetStream().Write(frame, 0, frame.Length);
            }
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(offset));
        }
        #endregion

        #region Web
        private void ServeWeb(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    string[] requestLine = ReadLine(stream).Split(' ');
                    int contentLength = 0;
                    string header;
                    while ((header = ReadLine(stream)) != "")
                    {
                        int colon = header.IndexOf(':');
                        if (colon > 0 && header.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                        {
                            contentLength = int.Parse(header.Substring(colon + 1).Trim());
                        }
                    }
                    byte[] body = new byte[contentLength];
                    stream.ReadExactly(body, 0, contentLength);

                    //absolute form (as a proxy gets it) or origin form
                    string target = requestLine[1];
                    int scheme = target.IndexOf("://", StringComparison.Ordinal);
                    if (scheme >= 0)
                    {
                        int slash = target.IndexOf('/', scheme + 3);
                        target = slash >= 0 ? target.Substring(slash) : "/";
                    }
                    AddLog(requestLine[0] + " " + target + (body.Length > 0 ? " " + Encoding.UTF8.GetString(body) : ""));

                    string path = target;
                    int query = path.IndexOf('?');
                    if (query >= 0)
                    {
                        path = path.Substring(0, query);
                    }
                    string file = Path.Combine(DataFolder, Uri.UnescapeDataString(path).TrimStart('/'));

                    string status = "200 OK";
                    string type = ContentType(file);
                    byte[] content;
                    if (File.Exists(file))
                    {
                        content = File.ReadAllBytes(file);
                    }
                    else if (Directory.Exists(file))
                    {
                        //a folder asked for as a file (the config bundle) is served as a zip of its files
                        type = "application/zip";
                        content = Zip(file);
                    }
                    else
                    {
                        status = "404 Not Found";
                        type = "text/plain";
                        content = Encoding.UTF8.GetBytes("Not Found");
                    }
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
            }
            catch (Exception e)
            {
                if (!mStopped)
                {
                    Console.WriteLine("web client error: " + e.Message);
                }
            }
        }

        private static byte[] Zip(string folder)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
                return memory.ToArray();
            }
        }

        private static string ReadLine(Stream stream)
        {
            List<byte> line = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Add((byte)b);
                }
            }
            if (b < 0 && line.Count == 0)
            {
                throw new EndOfStreamException("connection closed");
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml; charset=utf-8";
                case ".json": return "application/json; charset=utf-8";
                case ".html": return "text/html; charset=utf-8";
                case ".txt":
                case ".php": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
        #endregion

        private void AddLog(string entry)
        {
            lock (mLog)
            {
                mLog.Add(entry);
                Monitor.PulseAll(mLog);
            }
            Console.WriteLine(entry);
        }

        private static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
