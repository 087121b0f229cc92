// Stand-in for Microsoft SQL Server: writes the TDS tokens of its answers (login, result sets,
// counts and errors) as SQL Server sends them.
using System.Text;

sealed class TdsWriter
{
    static readonly DateTime SqlEpoch = new(1900, 1, 1);
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream buffer = new();
    readonly BinaryWriter writer;

    public TdsWriter()
    {
        writer = new BinaryWriter(buffer, Encoding.Unicode);
    }

    public byte[] ToArray() => buffer.ToArray();

    void BVarChar(string text) => writer.Write(BVarCharBytes(text));

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        writer.Write((byte)0xE3);
        writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
        writer.Write(type);
        writer.Write(newValue);
        writer.Write(oldValue);
    }

    static byte[] BVarCharBytes(string text) => new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

    public TdsWriter LoginAck(string catalog, int packetSize)
    {
        EnvChange(1, BVarCharBytes(catalog), BVarCharBytes("master"));
        EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
        EnvChange(4, BVarCharBytes(packetSize.ToString()), BVarCharBytes(packetSize.ToString()));
        var program = "Microsoft SQL Server";
        writer.Write((byte)0xAD);
        writer.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
        writer.Write((byte)1);
        writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(program);
        writer.Write(new byte[] { 16, 0, 0, 0 });
        return Done(0, 0, 0);
    }

    public TdsWriter Done(ushort status, ushort command, long count)
    {
        writer.Write((byte)0xFD);
        writer.Write(status);
        writer.Write(command);
        writer.Write(count);
        return this;
    }

    public TdsWriter Error(string message, int number = 50000)
    {
        var server = "STANDIN";
        writer.Write((byte)0xAA);
        writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        writer.Write(number);
        writer.Write((byte)1);
        writer.Write((byte)16);
        writer.Write((ushort)message.Length);
        writer.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        BVarChar("");
        writer.Write(1);
        return this;
    }

    /// <summary>The TDS type written for a column of this .NET type.</summary>
    static byte TypeOf(Type type) =>
        type == typeof(int) || type == typeof(short) || type == typeof(long) ? (byte)0x26
        : type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? (byte)0x6D
        : type == typeof(DateTime) ? (byte)0x6F
        : type == typeof(bool) ? (byte)0x68
        : (byte)0xE7;

    /// <summary>
    /// Decimals are declared as FLTN doubles and every unmapped type as NVARCHAR(MAX), whereas SQL
    /// Server sends decimal and each other type in its own TDS form.
    /// </summary>
    public TdsWriter ColumnMetadata(IList<(string Name, Type Type)> columns)
    {
        writer.Write((byte)0x81);
        writer.Write((ushort)columns.Count);
        foreach (var (name, type) in columns)
        {
            writer.Write(0u);
            writer.Write((ushort)0x0009);
            var tds = TypeOf(type);
            writer.Write(tds);
            switch (tds)
            {
                case 0x26: writer.Write((byte)4); break;
                case 0x6D or 0x6F: writer.Write((byte)8); break;
                case 0x68: writer.Write((byte)1); break;
                default: writer.Write((ushort)0xFFFF); writer.Write(Collation); break;
            }
            BVarChar(name);
        }
        return this;
    }

    public TdsWriter Row(IList<(string Name, Type Type)> columns, object[] values)
    {
        writer.Write((byte)0xD1);
        for (var i = 0; i < columns.Count; i++)
        {
            var value = values[i];
            var tds = TypeOf(columns[i].Type);
            if (value is DBNull or null)
            {
                if (tds == 0xE7) writer.Write(ulong.MaxValue); else writer.Write((byte)0);
                continue;
            }
            switch (tds)
            {
                case 0x26:
                    // Every integer value goes out in four bytes, whatever its column type, while
                    // SQL Server sends smallint in two and bigint in eight.
                    writer.Write((byte)4);
                    writer.Write(Convert.ToInt32(value));
                    break;
                case 0x6D:
                    writer.Write((byte)8);
                    writer.Write(Convert.ToDouble(value));
                    break;
                case 0x68:
                    writer.Write((byte)1);
                    writer.Write((bool)value ? (byte)1 : (byte)0);
                    break;
                case 0x6F:
                    var time = (DateTime)value;
                    var days = (time.Date - SqlEpoch).Days;
                    var ticks = (uint)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    writer.Write((byte)8);
                    writer.Write(days);
                    writer.Write(ticks);
                    break;
                default:
                    var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    writer.Write((ulong)bytes.Length);
                    if (bytes.Length > 0)
                    {
                        writer.Write(bytes.Length);
                        writer.Write(bytes);
                    }
                    writer.Write(0);
                    break;
            }
        }
        return this;
    }
}
