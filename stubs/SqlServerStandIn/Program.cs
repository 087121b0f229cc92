// Stand-in for Microsoft SQL Server: listens on 127.0.0.1:1433, speaks TDS 7.4 (with MARS) to the
// unchanged SqlClient of ZentatorWs and runs each statement on PostgreSQL, one database per catalog.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

const string postgres = "Host=127.0.0.1;Username=zentator;Password=zentator";
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsConnection(client, postgres).Run());
}

/// <summary>One client connection: PRELOGIN, LOGIN7, then requests, in SMP (MARS) frames when asked for.</summary>
sealed class TdsConnection
{
    const int PacketSize = 4096;
    readonly TcpClient client;
    readonly Stream stream;
    readonly string postgres;
    NpgsqlConnection database;
    bool mars;
    readonly Dictionary<ushort, MarsSession> sessions = new();

    sealed class MarsSession
    {
        public uint Sent, Received;
        public readonly MemoryStream Message = new();
        public byte MessageType;
    }

    public TdsConnection(TcpClient client, string postgres)
    {
        this.client = client;
        stream = client.GetStream();
        this.postgres = postgres;
    }

    public void Run()
    {
        try
        {
            var prelogin = ReadPlainMessage(out _);
            mars = PreloginOption(prelogin, 0x04) is { Length: > 0 } option && option[0] == 1;
            SendPlain(PreloginAnswer());
            var login = ReadPlainMessage(out _);
            // The login's user name and password are never read, so any credentials are accepted,
            // unlike SQL Server, which checks them; the catalog name is lower-cased to pick the
            // PostgreSQL database.
            var catalog = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
            try
            {
                database = new NpgsqlConnection(postgres + ";Database=" + catalog.ToLowerInvariant());
                database.Open();
            }
            catch (Exception e)
            {
                SendPlain(new TdsWriter().Error(e.Message, 4060).Done(0x02, 0, 0).ToArray());
                return;
            }
            SendPlain(new TdsWriter().LoginAck(catalog, PacketSize).ToArray());
            if (mars) ServeMars(); else ServePlain();
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            database?.Dispose();
            client.Dispose();
        }
    }

    void ServePlain()
    {
        while (true)
        {
            var message = ReadPlainMessage(out var type);
            SendPlain(Answer(type, message));
        }
    }

    void ServeMars()
    {
        var header = new byte[16];
        while (true)
        {
            stream.ReadExactly(header);
            var flags = header[1];
            var sid = BitConverter.ToUInt16(header, 2);
            var payload = new byte[BitConverter.ToUInt32(header, 4) - 16];
            stream.ReadExactly(payload);
            if ((flags & 0x01) != 0) sessions[sid] = new MarsSession();
            if ((flags & 0x04) != 0) sessions.Remove(sid);
            // SMP ACK frames (flag 0x02) are dropped and the client's window in the header is
            // never read, whereas SQL Server tracks both; a DATA frame for a session that was
            // never opened is skipped.
            if ((flags & 0x08) == 0 || !sessions.TryGetValue(sid, out var session)) continue;
            session.Received = BitConverter.ToUInt32(header, 8);
            session.MessageType = payload[0];
            session.Message.Write(payload, 8, payload.Length - 8);
            if ((payload[1] & 0x01) == 0) continue;
            var answer = Answer(session.MessageType, session.Message.ToArray());
            session.Message.SetLength(0);
            foreach (var packet in Packets(answer))
            {
                var frame = new byte[16 + packet.Length];
                frame[0] = 0x53;
                frame[1] = 0x08;
                BitConverter.TryWriteBytes(frame.AsSpan(2), sid);
                BitConverter.TryWriteBytes(frame.AsSpan(4), (uint)frame.Length);
                BitConverter.TryWriteBytes(frame.AsSpan(8), ++session.Sent);
                BitConverter.TryWriteBytes(frame.AsSpan(12), session.Received + 4);
                packet.CopyTo(frame, 16);
                stream.Write(frame);
            }
        }
    }

    /// <summary>The token stream answering one request message.</summary>
    byte[] Answer(byte type, byte[] message)
    {
        var executor = new StatementRunner(database);
        switch (type)
        {
            case 0x01:
                var headers = BitConverter.ToInt32(message, 0);
                return executor.RunBatch(Encoding.Unicode.GetString(message, headers, message.Length - headers));
            case 0x03:
                return executor.RunRpc(new RpcRequest(message));
            case 0x06:
                return new TdsWriter().Done(0x20, 0, 0).ToArray();
            // Other message types, such as transaction manager requests, get a bare DONE token and
            // are not carried out, unlike in SQL Server.
            default:
                return new TdsWriter().Done(0, 0, 0).ToArray();
        }
    }

    static byte[] PreloginOption(byte[] prelogin, byte token)
    {
        for (var i = 0; prelogin[i] != 0xFF; i += 5)
        {
            if (prelogin[i] != token) continue;
            var offset = prelogin[i + 1] << 8 | prelogin[i + 2];
            var length = prelogin[i + 3] << 8 | prelogin[i + 4];
            return prelogin.AsSpan(offset, length).ToArray();
        }
        return null;
    }

    byte[] PreloginAnswer()
    {
        // VERSION, ENCRYPTION = 2 (not supported), INSTOPT, THREADID (empty), MARS; then the data.
        byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { (byte)(mars ? 1 : 0) } };
        var answer = new List<byte>();
        var offset = options.Length * 5 + 1;
        for (var i = 0; i < options.Length; i++)
        {
            answer.AddRange(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length });
            offset += options[i].Length;
        }
        answer.Add(0xFF);
        foreach (var option in options) answer.AddRange(option);
        return answer.ToArray();
    }

    byte[] ReadPlainMessage(out byte type)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            stream.ReadExactly(header);
            type = header[0];
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(data);
            message.Write(data);
            if ((header[1] & 0x01) != 0) return message.ToArray();
        }
    }

    void SendPlain(byte[] message)
    {
        foreach (var packet in Packets(message)) stream.Write(packet);
    }

    /// <summary>Splits a message into TDS packets (type 0x04, tabular result) of the negotiated size.</summary>
    static IEnumerable<byte[]> Packets(byte[] message)
    {
        byte id = 1;
        var offset = 0;
        do
        {
            var length = Math.Min(PacketSize - 8, message.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + length == message.Length ? 0x01 : 0x00);
            packet[2] = (byte)(packet.Length >> 8);
            packet[3] = (byte)packet.Length;
            // Bytes 4 and 5, the SPID, stay zero here, while SQL Server puts the session's process
            // id there.
            packet[6] = id++;
            Array.Copy(message, offset, packet, 8, length);
            offset += length;
            yield return packet;
        } while (offset < message.Length);
    }
}
