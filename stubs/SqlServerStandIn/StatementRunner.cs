// Stand-in for Microsoft SQL Server: reads SQL batches and RPC requests, rewrites the T-SQL that
// ZentatorWs sends into PostgreSQL's SQL and runs it, answering with TDS result sets.
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

/// <summary>An RPC request: sp_executesql (Procedure null) or a stored procedure by name, with its parameters.</summary>
sealed class RpcRequest
{
    public readonly string Procedure;
    public readonly List<(string Name, object Value)> Parameters = new();

    public RpcRequest(byte[] message)
    {
        var reader = new BinaryReader(new MemoryStream(message));
        reader.BaseStream.Position = BitConverter.ToInt32(message, 0);
        var nameLength = reader.ReadUInt16();
        if (nameLength == 0xFFFF)
        {
            var id = reader.ReadUInt16();
            // Only sp_executesql, procedure id 10, is accepted by id; SQL Server also runs its
            // other special procedures, such as sp_prepare, by id.
            Procedure = id == 10 ? null : throw new NotSupportedException("procedure id " + id);
        }
        else Procedure = Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
        reader.ReadUInt16();
        while (reader.BaseStream.Position < message.Length)
        {
            var name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
            reader.ReadByte();
            Parameters.Add((name, ReadValue(reader)));
        }
    }

    static object ReadValue(BinaryReader reader)
    {
        var type = reader.ReadByte();
        if (type is 0xE7 or 0xEF or 0xA7 or 0xAF)
        {
            var encoding = type is 0xE7 or 0xEF ? Encoding.Unicode : Encoding.Latin1;
            var maxLength = reader.ReadUInt16();
            reader.ReadBytes(5);
            if (maxLength != 0xFFFF)
            {
                var length = reader.ReadUInt16();
                return length == 0xFFFF ? DBNull.Value : encoding.GetString(reader.ReadBytes(length));
            }
            if (reader.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
            var value = new MemoryStream();
            for (uint chunk; (chunk = reader.ReadUInt32()) != 0;) value.Write(reader.ReadBytes((int)chunk));
            return encoding.GetString(value.ToArray());
        }
        // Parameters of other TDS types, such as decimal, binary or date, are refused here, while
        // SQL Server accepts them.
        if (type is not (0x26 or 0x6D or 0x6F or 0x68)) throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        reader.ReadByte();
        var size = reader.ReadByte();
        if (size == 0) return DBNull.Value;
        var epoch = new DateTime(1900, 1, 1);
        return type switch
        {
            0x26 => size switch { 1 => reader.ReadByte(), 2 => reader.ReadInt16(), 4 => reader.ReadInt32(), _ => (object)reader.ReadInt64() },
            0x6D => size == 4 ? reader.ReadSingle() : reader.ReadDouble(),
            0x68 => reader.ReadByte() != 0,
            _ => size == 4
                ? epoch.AddDays(reader.ReadUInt16()).AddMinutes(reader.ReadUInt16())
                : epoch.AddDays(reader.ReadInt32()).AddTicks(reader.ReadUInt32() * 100000L / 3),
        };
    }
}

/// <summary>Runs one request on the catalog's PostgreSQL database and writes its answer.</summary>
sealed class StatementRunner
{
    static readonly Regex IfSqlExec = new(@"^\s*IF\s+(?<condition>.+?)\s+exec\s+sp_sqlexec\s+'(?<statement>.*)'\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    static readonly Regex IfExecuteSql = new(@"^\s*IF\s+(?<condition>.+?)\s+BEGIN\s+DECLARE\s+@SQL\s+\S+\s+SET\s+@SQL\s*=\s*'(?<statement>.*)'\s+exec\s+sp_executesql\s+@SQL\s+END\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    static readonly Regex SelectTop = new(@"\bSELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
    readonly NpgsqlConnection database;

    public StatementRunner(NpgsqlConnection database)
    {
        this.database = database;
    }

    public byte[] RunBatch(string sql) => Run(sql, new List<object>());

    public byte[] RunRpc(RpcRequest rpc)
    {
        var values = rpc.Parameters.Select(p => p.Value).ToList();
        if (rpc.Procedure == null) return Run((string)values[0], values.Skip(2).ToList());
        var arguments = rpc.Parameters.Select((p, i) => p.Name.TrimStart('@').ToLowerInvariant() + " => @P" + i);
        // A named stored procedure is run as a PostgreSQL function call in a SELECT, with each
        // parameter passed by its lower-cased name.
        return Run("SELECT * FROM " + rpc.Procedure + "(" + string.Join(", ", arguments) + ")", values);
    }

    byte[] Run(string sql, List<object> values)
    {
        var answer = new TdsWriter();
        try
        {
            var conditional = IfSqlExec.Match(sql);
            if (!conditional.Success) conditional = IfExecuteSql.Match(sql);
            if (conditional.Success)
            {
                using var test = new NpgsqlCommand("SELECT " + Rewrite(conditional.Groups["condition"].Value, out _), database);
                if (!(bool)test.ExecuteScalar()) return answer.Done(0, 0, 0).ToArray();
                sql = conditional.Groups["statement"].Value.Replace("''", "'");
            }
            using var command = new NpgsqlCommand(Rewrite(sql, out var order), database);
            foreach (var index in order)
            {
                var value = values[index];
                command.Parameters.Add(value is string or DBNull
                    ? new NpgsqlParameter { Value = value, NpgsqlDbType = NpgsqlDbType.Unknown }
                    : new NpgsqlParameter { Value = value });
            }
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0)
                return answer.Done((ushort)(reader.RecordsAffected >= 0 ? 0x10 : 0), 0xC3, Math.Max(reader.RecordsAffected, 0)).ToArray();
            var columns = Enumerable.Range(0, reader.FieldCount).Select(i =>
            {
                var name = reader.GetName(i);
                // PostgreSQL folds unquoted names to lower case, so all-lowercase column names are
                // sent upper-cased, even where SQL Server would return them in lower case.
                return (name == name.ToLowerInvariant() ? name.ToUpperInvariant() : name, reader.GetFieldType(i));
            }).ToList();
            answer.ColumnMetadata(columns);
            var rows = 0;
            var row = new object[columns.Count];
            while (reader.Read())
            {
                reader.GetValues(row);
                answer.Row(columns, row);
                rows++;
            }
            return answer.Done(0x10, 0xC1, rows).ToArray();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message + "\n  in: " + sql);
            // Every failure becomes error 50000 with severity 16, not the error number SQL Server
            // would give.
            return new TdsWriter().Error(e is PostgresException p ? p.MessageText : e.Message).Done(0x02, 0, 0).ToArray();
        }
    }

    /// <summary>T-SQL into PostgreSQL's SQL; order lists the @Pn that $1, $2, ... stand for.</summary>
    static string Rewrite(string sql, out List<int> order)
    {
        sql = Regex.Replace(sql, @"\[(\w+)\]", m => "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");
        sql = Regex.Replace(sql, @"WITH\s*\(\s*(READPAST|NOLOCK)\s*\)", "", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"CONVERT\(\s*NVARCHAR\(\d+\)\s*,\s*(.+?)\s*,\s*108\s*\)", "to_char($1, 'HH24:MI:SS')", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bNVARCHAR\b", "VARCHAR", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bAS\s+([A-Z]\w*[a-z]\w*)\b", "AS \"$1\"");
        foreach (var top in SelectTop.Matches(sql).Reverse())
        {
            var start = top.Index + top.Length;
            var end = EndOfSelect(sql, start);
            sql = sql[..top.Index] + "SELECT " + sql[start..end] + " LIMIT " + top.Groups[1].Value + sql[end..];
        }
        // Each use of a parameter gets a number of its own, so that PostgreSQL takes its type from that place.
        var used = new List<int>();
        sql = Regex.Replace(sql, @"@P(\d+)\b", m =>
        {
            used.Add(int.Parse(m.Groups[1].Value));
            return "$" + used.Count;
        });
        order = used;
        return sql;
    }

    /// <summary>Where the SELECT that starts before start ends: the closing parenthesis around it, or the end.</summary>
    static int EndOfSelect(string sql, int start)
    {
        var depth = 0;
        var quoted = false;
        for (var i = start; i < sql.Length; i++)
        {
            if (sql[i] == '\'') quoted = !quoted;
            else if (quoted) continue;
            else if (sql[i] == '(') depth++;
            else if (sql[i] == ')' && depth-- == 0) return i;
        }
        return sql.Length;
    }
}
