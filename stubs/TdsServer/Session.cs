// One TDS client connection of the SQL Server stand-in, with its own PostgreSQL connection.
// Requests: PRELOGIN (18), LOGIN7 (16), SQL batch (1), RPC (3), transaction manager (14), attention (6). Responses go back as type 4.
using System.Data;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using NpgsqlTypes;

/// <summary>
/// Serves one client connection, one message at a time. Run reads each message and dispatches it by
/// type, and each handler builds its whole reply in a W before Send splits it into packets of the
/// size agreed at login. Login must come first, because it opens pg, which the batch, RPC and
/// transaction handlers reuse. Most exceptions become ERROR and DONE tokens while the connection
/// stays open, but an IOException ends it.
/// </summary>
class Session
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string pgcs;
    readonly int id;
    NpgsqlConnection pg;
    int packetSize = 4096;
    byte packetId;
    bool inTransaction;   // a SqlTransaction of the client is open

    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1 general, case-insensitive, code page 1252
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public Session(TcpClient client, string pgcs, int id)
    {
        this.client = client;
        this.pgcs = pgcs;
        this.id = id;
        net = client.GetStream();
    }

    public void Run()
    {
        Console.WriteLine($"[{id}] connection from {client.Client.RemoteEndPoint}");
        try
        {
            while (Read(out int type, out byte[] data))
            {
                // Requests run one after another, so an attention only arrives once the previous
                // reply has been sent. It just gets a DONE with the attention bit, whereas SQL
                // Server cancels the running request.
                if (type == 18) Send(PreLoginAnswer());
                else if (type == 16) Login(data);
                else if (type == 1) Batch(data);
                else if (type == 3) Rpc(data);
                else if (type == 14) Transaction(data);
                else if (type == 6) { var w = new W(); Done(w, 0xFD, 0x20, 0, 0); Send(w); }
                else throw new NotSupportedException("TDS packet type " + type);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"[{id}] connection error: {e.Message}");
        }
        finally
        {
            pg?.Dispose();
            client.Close();
            Console.WriteLine($"[{id}] closed");
        }
    }

    // Reads one message (packets up to the one with the end-of-message bit).
    bool Read(out int type, out byte[] data)
    {
        type = 0;
        data = null;
        var ms = new MemoryStream();
        var head = new byte[8];
        while (true)
        {
            if (!Fill(head)) return false;
            type = head[0];
            var body = new byte[((head[2] << 8) | head[3]) - 8];
            if (!Fill(body)) return false;
            ms.Write(body);
            // The PostgreSQL session and inTransaction keep their state across such a message,
            // whereas SQL Server resets the session on those flags.
            if ((head[1] & 1) != 0) break;   // status 0x08/0x10 (reset connection) are accepted as they are
        }
        data = ms.ToArray();
        return true;
    }

    bool Fill(byte[] b)
    {
        for (int n = 0; n < b.Length;)
        {
            int r = net.Read(b, n, b.Length - n);
            if (r == 0) return false;
            n += r;
        }
        return true;
    }

    void Send(W w)
    {
        byte[] data = w.S.ToArray();
        int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var p = new byte[n + 8];
            p[0] = 4;
            p[1] = (byte)(off + n == data.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8);
            p[3] = (byte)(n + 8);
            p[5] = (byte)id;
            p[6] = ++packetId;
            Array.Copy(data, off, p, 8, n);
            net.Write(p);
            off += n;
        } while (off < data.Length);
    }

    static W PreLoginAnswer()
    {
        // VERSION, ENCRYPTION (2 = not supported), INSTOPT, MARS; then their data
        var w = new W();
        byte[] kinds = { 0, 1, 2, 4 }, lens = { 6, 1, 1, 1 };
        int off = kinds.Length * 5 + 1;
        for (int i = 0; i < kinds.Length; i++)
        {
            w.B(kinds[i]); w.B(off >> 8); w.B(off); w.B(0); w.B(lens[i]);
            off += lens[i];
        }
        w.B(0xFF);
        w.Raw(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
        w.B(2); w.B(0); w.B(0);
        return w;
    }

    void Login(byte[] d)
    {
        var r = new R(d);
        int size = BitConverter.ToInt32(d, 8);
        if (size >= 512 && size <= 32767) packetSize = size;
        string user = r.Field(40), db = r.Field(68);
        if (db == "") db = "pp";
        // The user name and password are neither checked nor passed on, unlike SQL Server. Every
        // login gets the same PostgreSQL connection string, whatever database it names.
        pg = new NpgsqlConnection(pgcs);
        pg.Open();
        Console.WriteLine($"[{id}] login user '{user}' database '{db}', packet size {packetSize}");

        var w = new W();
        EnvChange(w, 1, db, "master");
        var e = new W();
        e.B(7); e.B(5); e.Raw(Collation); e.B(0);
        w.B(0xE3); w.U16((int)e.S.Length); w.Raw(e.S.ToArray());
        EnvChange(w, 4, packetSize.ToString(), "4096");
        var a = new W();
        a.B(1); a.Raw(new byte[] { 0x74, 0, 0, 4 }); a.BVarChar("TDS stand-in"); a.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
        w.B(0xAD); w.U16((int)a.S.Length); w.Raw(a.S.ToArray());
        Done(w, 0xFD, 0, 0, 0);
        Send(w);
    }

    static void EnvChange(W w, int type, string now, string old)
    {
        w.B(0xE3); w.U16(3 + 2 * now.Length + 2 * old.Length); w.B(type); w.BVarChar(now); w.BVarChar(old);
    }

    static void Done(W w, int token, int status, int curcmd, long count)
    {
        w.B(token); w.U16(status); w.U16(curcmd); w.I64(count);
    }

    void Error(W w, string message, int doneToken)
    {
        Console.WriteLine($"[{id}] error: {message}");
        var e = new W();
        e.I32(50000); e.B(1); e.B(16); e.UsVarChar(message); e.BVarChar("pg"); e.BVarChar(""); e.I32(1);
        w.B(0xAA); w.U16((int)e.S.Length); w.Raw(e.S.ToArray());
        Done(w, doneToken, 0x02, 0, 0);
    }

    // SqlConnection.BeginTransaction, Commit, Rollback: begin/commit/rollback on PostgreSQL, ENVCHANGE 8/9/10.
    void Transaction(byte[] d)
    {
        int request = BitConverter.ToUInt16(d, SkipHeaders(d));
        var w = new W();
        string sql = request == 5 ? "begin" : request == 7 ? "commit" : request == 8 ? "rollback" : null;
        try
        {
            if (sql == null) throw new NotSupportedException("transaction manager request " + request);
            Open();
            new NpgsqlCommand(sql, pg).ExecuteNonQuery();
            inTransaction = request == 5;
            byte[] descriptor = BitConverter.GetBytes((long)id);
            w.B(0xE3); w.U16(11); w.B(request == 5 ? 8 : request == 7 ? 9 : 10);
            if (request == 5) { w.B(8); w.Raw(descriptor); w.B(0); }
            else { w.B(0); w.B(8); w.Raw(descriptor); }
            Done(w, 0xFD, 0, 0, 0);
        }
        catch (Exception e) when (e is not IOException)
        {
            Error(w, e is PostgresException p ? p.MessageText : e.Message, 0xFD);
        }
        Send(w);
    }

    static int SkipHeaders(byte[] d) => BitConverter.ToInt32(d, 0);   // ALL_HEADERS: total length first

    void Open()
    {
        if (pg.State != ConnectionState.Open) { pg.Close(); pg.Open(); }
    }

    void Batch(byte[] d)
    {
        int start = SkipHeaders(d);
        string sql = Encoding.Unicode.GetString(d, start, d.Length - start);
        var w = new W();
        try
        {
            Open();
            using var cmd = new NpgsqlCommand(Dialect.Rewrite(sql), pg);
            long count = Results(cmd, w, 0xFD);
            // The whole batch gets one DONE carrying the total from Results, whereas SQL Server
            // sends a DONE for each statement.
            Done(w, 0xFD, count >= 0 ? 0x10 : 0, 0, Math.Max(count, 0));
        }
        catch (Exception e) when (e is not IOException)
        {
            Error(w, e is PostgresException p ? p.MessageText : e.Message, 0xFD);
        }
        Send(w);
    }

    // Runs the command and writes every result set; returns the rows changed by statements without rows (-1: none).
    long Results(NpgsqlCommand cmd, W w, int doneToken)
    {
        using var rd = cmd.ExecuteReader();
        do
        {
            if (rd.FieldCount > 0) ResultSet(rd, w, doneToken);
        } while (rd.NextResult());
        return rd.RecordsAffected;
    }

    enum K { Str, I2, I4, I8, Dec, Flt, Date, Bit }

    // One result set: COLMETADATA, ROWs, DONE(MORE, COUNT). Rows are read first to choose string and decimal sizes.
    static void ResultSet(NpgsqlDataReader rd, W w, int doneToken)
    {
        int n = rd.FieldCount;
        var kinds = new K[n];
        var schema = rd.GetColumnSchema();
        for (int i = 0; i < n; i++)
        {
            Type t = rd.GetFieldType(i);
            // Any other column type goes out as nvarchar text made by Convert.ToString.
            kinds[i] = t == typeof(short) ? K.I2 : t == typeof(int) ? K.I4 : t == typeof(long) ? K.I8
                : t == typeof(decimal) ? K.Dec : t == typeof(double) || t == typeof(float) ? K.Flt
                : t == typeof(DateTime) ? K.Date : t == typeof(bool) ? K.Bit : K.Str;
        }
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                if (rd.IsDBNull(i)) continue;
                switch (kinds[i])
                {
                    case K.Dec:
                        try { row[i] = rd.GetDecimal(i); }
                        catch (Exception e) when (e is OverflowException || e is InvalidCastException) { row[i] = (decimal)rd.GetDouble(i); }
                        break;
                    case K.Flt: row[i] = Convert.ToDouble(rd.GetValue(i)); break;
                    case K.Date:
                        var dt = rd.GetDateTime(i);
                        row[i] = dt.Kind == DateTimeKind.Utc ? dt.ToLocalTime() : dt;
                        break;
                    case K.Str: row[i] = Convert.ToString(rd.GetValue(i), Inv); break;
                    default: row[i] = rd.GetValue(i); break;
                }
            }
            rows.Add(row);
        }

        // Sizes: NVARCHAR(MAX) when a value is longer than 4000 characters; decimal scale from the type or the values.
        var max = new bool[n];
        var scale = new int[n];
        for (int i = 0; i < n; i++)
        {
            if (kinds[i] == K.Str) max[i] = rows.Any(r => r[i] is string s && s.Length > 4000);
            if (kinds[i] != K.Dec) continue;
            int sc = schema[i].NumericScale ?? 0;
            foreach (var r in rows) if (r[i] is decimal m) sc = Math.Max(sc, m.Scale);
            sc = Math.Min(sc, 28);
            while (sc > 0 && rows.Any(r => r[i] is decimal m && BigInteger.Abs(Unscaled(m, sc)) >= BigInteger.One << 96)) sc--;
            scale[i] = sc;
        }

        w.B(0x81); w.U16(n);
        for (int i = 0; i < n; i++)
        {
            // Every column is marked nullable, and every decimal is declared with precision 38,
            // whatever the PostgreSQL column says.
            w.I32(0); w.U16(1);
            switch (kinds[i])
            {
                case K.Str: w.B(0xE7); w.U16(max[i] ? 0xFFFF : 8000); w.Raw(Collation); break;
                case K.I2: w.B(0x26); w.B(2); break;
                case K.I4: w.B(0x26); w.B(4); break;
                case K.I8: w.B(0x26); w.B(8); break;
                case K.Dec: w.B(0x6A); w.B(17); w.B(38); w.B(scale[i]); break;
                case K.Flt: w.B(0x6D); w.B(8); break;
                case K.Date: w.B(0x6F); w.B(8); break;
                case K.Bit: w.B(0x68); w.B(1); break;
            }
            w.BVarChar(schema[i].ColumnName);
        }
        foreach (var r in rows)
        {
            w.B(0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = r[i];
                if (v == null)
                {
                    if (kinds[i] != K.Str) w.B(0);
                    else if (max[i]) w.I64(-1);
                    else w.U16(0xFFFF);
                    continue;
                }
                switch (kinds[i])
                {
                    case K.Str:
                        byte[] b = Encoding.Unicode.GetBytes((string)v);
                        if (!max[i]) { w.U16(b.Length); w.Raw(b); break; }
                        w.I64(b.Length);
                        if (b.Length > 0) { w.I32(b.Length); w.Raw(b); }
                        w.I32(0);
                        break;
                    case K.I2: w.B(2); w.U16((short)v); break;
                    case K.I4: w.B(4); w.I32((int)v); break;
                    case K.I8: w.B(8); w.I64((long)v); break;
                    case K.Dec:
                        var u = Unscaled((decimal)v, scale[i]);
                        w.B(17); w.B(u.Sign < 0 ? 0 : 1);
                        var bytes = new byte[16];
                        BigInteger.Abs(u).TryWriteBytes(bytes, out _, isUnsigned: true);
                        w.Raw(bytes);
                        break;
                    case K.Flt: w.B(8); w.I64(BitConverter.DoubleToInt64Bits((double)v)); break;
                    case K.Date:
                        var dt = (DateTime)v;
                        int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                        // Each date and time goes out as an 8-byte datetime counted in 1/300 s.
                        // For example, 12:00:00.0017 becomes tick 12960001 and comes back as
                        // 12:00:00.003, so finer precision is lost.
                        long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        if (ticks >= 300L * 86400) { days++; ticks -= 300L * 86400; }
                        w.B(8); w.I32(days); w.I32((int)ticks);
                        break;
                    case K.Bit: w.B(1); w.B((bool)v ? 1 : 0); break;
                }
            }
        }
        Done(w, doneToken, 0x11, 0xC1, rows.Count);
    }

    // The decimal as an integer at the given scale (rounded half away from zero when the scale is smaller).
    static BigInteger Unscaled(decimal m, int scale)
    {
        int[] bits = decimal.GetBits(m);
        var u = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
        int s = m.Scale;
        if (scale >= s) u *= BigInteger.Pow(10, scale - s);
        else u = (u + 5 * BigInteger.Pow(10, s - scale - 1)) / BigInteger.Pow(10, s - scale);
        return m < 0 ? -u : u;
    }

    // An RPC parameter as it arrived: name (without @) and value (null for NULL).
    record Param(string Name, object Value);

    void Rpc(byte[] d)
    {
        var r = new R(d) { Pos = SkipHeaders(d) };
        int nameLen = r.U16();
        string proc = nameLen == 0xFFFF ? "#" + r.U16() : r.Str(nameLen);
        r.U16();   // option flags
        var ps = new List<Param>();
        while (r.Pos < d.Length && d[r.Pos] != 0x80 && d[r.Pos] != 0xFF)
        {
            string name = r.Str(r.U8()).TrimStart('@');
            // The flags that mark an output parameter are dropped, so no RETURNVALUE tokens come
            // back, unlike SQL Server.
            r.U8();   // status flags
            ps.Add(new Param(name, r.Value()));
        }
        proc = proc.Replace("[", "").Replace("]", "");
        proc = proc.Substring(proc.LastIndexOf('.') + 1).ToLowerInvariant();
        Console.WriteLine($"[{id}] rpc {proc}({string.Join(", ", ps.Select(p => p.Name))})");

        var w = new W();
        NpgsqlTransaction tx = null;
        try
        {
            Open();
            if (proc == "#10" || proc == "sp_executesql")
            {
                using var cmd = new NpgsqlCommand(Dialect.Rewrite((string)ps[0].Value), pg);
                foreach (var p in ps.Skip(2)) cmd.Parameters.Add(Typed(p));
                long count = Results(cmd, w, 0xFF);
                if (count >= 0) Done(w, 0xFF, 0x11, 0, count);
            }
            else
            {
                if (proc.StartsWith("#")) throw new NotSupportedException("RPC procedure id " + proc.Substring(1));
                var sql = new StringBuilder("select * from \"" + proc.Replace("\"", "\"\"") + "\"(");
                using var cmd = new NpgsqlCommand { Connection = pg };
                for (int i = 0; i < ps.Count; i++)
                {
                    if (i > 0) sql.Append(", ");
                    if (ps[i].Name != "") sql.Append('"').Append(ps[i].Name.ToLowerInvariant().Replace("\"", "\"\"")).Append("\" => ");
                    sql.Append('$').Append(i + 1);
                    cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = (object)AsText(ps[i].Value) ?? DBNull.Value });
                }
                cmd.CommandText = sql.Append(')').ToString();
                if (!inTransaction) tx = pg.BeginTransaction();
                cmd.Transaction = tx;
                var cursors = new List<string>();
                bool done = false;
                using (var rd = cmd.ExecuteReader())
                {
                    string type = rd.FieldCount == 1 ? rd.GetDataTypeName(0) : "";
                    if (type == "refcursor") while (rd.Read()) cursors.Add(rd.GetString(0));
                    else if (type == "void") while (rd.Read()) { }
                    else ResultSet(rd, w, 0xFF);
                    done = type != "refcursor";
                }
                if (!done)
                    foreach (var c in cursors)
                    {
                        using var fetch = new NpgsqlCommand("fetch all from \"" + c.Replace("\"", "\"\"") + "\"", pg, tx);
                        using var rd = fetch.ExecuteReader();
                        ResultSet(rd, w, 0xFF);
                    }
                tx?.Commit();
            }
            // The return status is always 0, whereas SQL Server sends the value from the
            // procedure's RETURN.
            w.B(0x79); w.I32(0);   // return status
            Done(w, 0xFE, 0, 0, 0);
        }
        catch (Exception e) when (e is not IOException)
        {
            try { tx?.Rollback(); } catch (Exception) { }
            Error(w, e is PostgresException p ? p.MessageText : e.Message, 0xFE);
        }
        finally
        {
            tx?.Dispose();
        }
        Send(w);
    }

    // Stored procedure values go as text of unknown type, so PostgreSQL fits them to the function's parameter types.
    static string AsText(object v) => v switch
    {
        null => null,
        DateTime t => t.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv),
        bool b => b ? "1" : "0",
        byte[] b => "\\x" + Convert.ToHexString(b),
        _ => Convert.ToString(v, Inv),
    };

    // sp_executesql values are bound with their own types; strings as unknown, so PostgreSQL fits them to the column.
    static NpgsqlParameter Typed(Param p)
    {
        var np = new NpgsqlParameter { ParameterName = p.Name, Value = p.Value ?? DBNull.Value };
        if (p.Value is string || p.Value == null) np.NpgsqlDbType = NpgsqlDbType.Unknown;
        else if (p.Value is DateTime) np.NpgsqlDbType = NpgsqlDbType.Timestamp;
        return np;
    }
}

// Writes little-endian TDS values.
class W
{
    public readonly MemoryStream S = new MemoryStream();
    public void B(int v) => S.WriteByte((byte)v);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Raw(byte[] b) => S.Write(b);
    public void BVarChar(string s) { B(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
}

// Reads little-endian TDS values, and RPC parameter values by their TYPE_INFO.
class R
{
    readonly byte[] d;
    public int Pos;
    public R(byte[] d) { this.d = d; }
    public int U8() => d[Pos++];
    public int U16() { int v = d[Pos] | (d[Pos + 1] << 8); Pos += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(d, Pos); Pos += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(d, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Str(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }

    // A LOGIN7 string field: offset and length (in characters) at the given place.
    public string Field(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2);

    public object Value()
    {
        int type = U8();
        switch (type)
        {
            case 0x1F: return null;
            case 0x30: return (long)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (long)(short)U16();
            case 0x38: return (long)I32();
            case 0x7F: return I64();
            case 0x3E: return BitConverter.Int64BitsToDouble(I64());
            case 0x3D: return DateTime8(Bytes(8));
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E:
            {
                U8();
                int len = U8();
                if (len == 0) return null;
                byte[] b = Bytes(len);
                if (type == 0x26) return len == 1 ? (short)b[0] : len == 2 ? BitConverter.ToInt16(b) : len == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                if (type == 0x68) return b[0] != 0;
                if (type == 0x6D) return len == 4 ? (double)BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                if (type == 0x6F) return len == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2)) : DateTime8(b);
                if (type == 0x24) return new Guid(b);
                long money = len == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4);
                return money / 10000m;
            }
            case 0x6A: case 0x6C:
            {
                U8(); U8();
                int scale = U8(), len = U8();
                if (len == 0) return null;
                bool positive = U8() == 1;
                var u = new BigInteger(Bytes(len - 1), isUnsigned: true);
                decimal m = (decimal)u / (decimal)BigInteger.Pow(10, scale);
                return positive ? m : -m;
            }
            case 0x28: case 0x29: case 0x2A: case 0x2B:
            {
                int scale = type == 0x28 ? 0 : U8();
                int len = U8();
                if (len == 0) return null;
                byte[] b = Bytes(len);
                long time = 0;
                int tlen = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                for (int i = tlen - 1; i >= 0; i--) time = (time << 8) | b[i];
                int days = b[tlen] | (b[tlen + 1] << 8) | (b[tlen + 2] << 16);
                long ticks = time * (long)Math.Pow(10, 7 - scale);
                if (type == 0x29) return new TimeSpan(ticks);
                var dt = new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                return type == 0x2B ? dt.AddMinutes(BitConverter.ToInt16(b, tlen + 3)) : dt;   // offset: UTC to local time of the sender
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int max = U16();
                bool text = type != 0xA5 && type != 0xAD;
                if (text) Bytes(5);
                byte[] b = max == 0xFFFF ? Plp() : Short();
                if (b == null) return null;
                if (!text) return b;
                return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            }
            case 0x63: case 0x23: case 0x22:
            {
                I32();
                if (type != 0x22) Bytes(5);
                int len = I32();
                if (len == -1) return null;
                byte[] b = Bytes(len);
                return type == 0x63 ? Encoding.Unicode.GetString(b) : type == 0x23 ? Encoding.Latin1.GetString(b) : b;
            }
            default: throw new NotSupportedException("RPC parameter type 0x" + type.ToString("X2"));
        }
    }

    static DateTime DateTime8(byte[] b) =>
        new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));

    byte[] Short()
    {
        int len = U16();
        return len == 0xFFFF ? null : Bytes(len);
    }

    byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n));
        return ms.ToArray();
    }
}
