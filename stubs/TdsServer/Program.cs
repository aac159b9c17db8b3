// SQL Server stand-in: no SQL Server can be had on these machines. It listens on a loopback port,
// speaks the TDS that Mono's System.Data.SqlClient speaks (PRELOGIN without encryption, LOGIN7,
// SQL batches, RPC calls of sp_executesql, transaction-manager requests) and hands every statement
// to MariaDB in sql_mode MSSQL (kept strict), on one MariaDB connection per client.
//
//   dotnet TdsServer.dll --port 14330 --mysql "Server=127.0.0.1;Database=peltazo;SslMode=None"
//
// The client's user name and password log in to MariaDB, and its database, when it names one, is
// used. A batch is split into its statements by the T-SQL parser; the values of sp_executesql's
// parameters are set as MariaDB user variables of the same names (@ID, @Name, ...), which the
// statements then read as they are.
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using MySqlConnector;

// Unlike SQL Server, it listens on the loopback address only and runs every statement on MariaDB.
// Anything that MariaDB in MSSQL mode rejects comes back as an error carrying MariaDB's error
// number.
int port = 14330;
string mysql = "Server=127.0.0.1";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    else if (args[i] == "--mysql") mysql = args[i + 1];
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on {listener.LocalEndpoint}");
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsSession(client, mysql).Run());
}

/// <summary>
/// One client connection and its MariaDB connection.
/// </summary>
class TdsSession
{
    const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    const byte IntN = 0x26, BitN = 0x68, FloatN = 0x6D, DateTimeN = 0x6F, NVarChar = 0xE7, VarBinary = 0xA5;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string mysqlConnection;
    readonly MemoryStream output = new MemoryStream();
    readonly BinaryWriter w;
    MySqlConnection db;
    long transactionId;
    int lastDoneStatus = -1;
    byte packetId;

    public TdsSession(TcpClient client, string mysqlConnection)
    {
        this.client = client;
        this.mysqlConnection = mysqlConnection;
        stream = client.GetStream();
        w = new BinaryWriter(output);
    }

    public void Run()
    {
        try
        {
            for (var message = ReadMessage(); message.Payload != null; message = ReadMessage())
            {
                try
                {
                    switch (message.Type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(message.Payload); break;
                        case 0x01: Batch(message.Payload); break;
                        case 0x03: Rpc(message.Payload); break;
                        case 0x0E: TransactionManager(message.Payload); break;
                        // The attention is answered, but nothing is cancelled, because each
                        // request has already run to completion before the next message is read.
                        // SQL Server stops the running request.
                        case 0x06: Done(DoneAttention, 0, 0); break;
                        default: throw new NotSupportedException($"TDS message type 0x{message.Type:X2}");
                    }
                }
                catch (Exception e) when (e is MySqlException || e is NotSupportedException || e is FormatException)
                {
                    output.SetLength(0);
                    lastDoneStatus = -1;
                    Error(e is MySqlException m ? m.Number : 50000, e.Message);
                    Done(DoneError, 0, 0);
                }
                Flush();
                if (db == null && message.Type == 0x10)
                    break;
            }
        }
        catch (IOException)
        {
        }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    #region packets
    (byte Type, byte[] Payload) ReadMessage()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            try
            {
                stream.ReadExactly(header);
                var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
                stream.ReadExactly(body);
                message.Write(body);
            }
            catch (EndOfStreamException)
            {
                return (0, null);
            }
            if ((header[1] & 0x01) != 0)
                return (header[0], message.ToArray());
        }
    }

    /// <summary>
    /// Sends the tokens written so far as one tabular response; its last DONE says no more follows.
    /// </summary>
    void Flush()
    {
        byte[] data = output.ToArray();
        if (lastDoneStatus >= 0)
            data[lastDoneStatus] &= unchecked((byte)~DoneMore);
        output.SetLength(0);
        lastDoneStatus = -1;
        int offset = 0;
        do
        {
            int size = Math.Min(4088, data.Length - offset);
            var packet = new byte[size + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + size == data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(size + 8));
            packet[5] = 0x35;
            packet[6] = ++packetId;
            Array.Copy(data, offset, packet, 8, size);
            stream.Write(packet);
            offset += size;
        }
        while (offset < data.Length);
    }
    #endregion

    #region login
    /// <summary>
    /// The client's PRELOGIN is not read, and every client gets this same answer. A client that
    /// requires encryption therefore cannot connect, whereas SQL Server can encrypt.
    /// </summary>
    void PreLogin()
    {
        // VERSION 12.0.2000, ENCRYPTION not supported, INSTOPT, THREADID, MARS off.
        byte[][] options = { new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            w.Write((byte)i);
            w.Write(BinaryPrimitives.ReverseEndianness((ushort)offset));
            w.Write(BinaryPrimitives.ReverseEndianness((ushort)options[i].Length));
            offset += options[i].Length;
        }
        w.Write((byte)0xFF);
        foreach (byte[] option in options)
            w.Write(option);
    }

    void Login(byte[] p)
    {
        string Field(int at) => Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);
        // The password is sent with each byte's nibbles swapped and XORed with 0xA5.
        byte[] password = p.AsSpan(BitConverter.ToUInt16(p, 44), BitConverter.ToUInt16(p, 46) * 2).ToArray();
        for (int i = 0; i < password.Length; i++)
        {
            int b = password[i] ^ 0xA5;
            password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
        }
        var builder = new MySqlConnectionStringBuilder(mysqlConnection)
        {
            UserID = Field(40),
            Password = Encoding.Unicode.GetString(password),
            AllowUserVariables = true
        };
        if (Field(68) != "")
            builder.Database = Field(68);
        var connection = new MySqlConnection(builder.ConnectionString);
        try
        {
            connection.Open();
            new MySqlCommand("SET SESSION sql_mode = CONCAT(@@SESSION.sql_mode, ',MSSQL')", connection).ExecuteNonQuery();
        }
        catch (MySqlException e)
        {
            connection.Dispose();
            Error(18456, $"Login failed for user '{builder.UserID}'. {e.Message}");
            Done(DoneError, 0, 0);
            return;
        }
        db = connection;
        // The packet size the client asked for is confirmed as given, but Flush still splits every
        // response into packets of at most 4096 bytes. SQL Server confirms the size it actually
        // uses.
        string packetSize = BitConverter.ToInt32(p, 8).ToString(CultureInfo.InvariantCulture);
        EnvChange(1, BVarChar(db.Database), BVarChar(""));
        EnvChange(7, BVarByte(Collation), BVarByte(new byte[0]));
        byte[] name = BVarChar("Microsoft SQL Server");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + name.Length + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        w.Write(name);
        w.Write(new byte[] { 12, 0, 0x07, 0xD0 });
        EnvChange(4, BVarChar(packetSize), BVarChar(packetSize));
        Done(0, 0, 0);
    }
    #endregion

    #region requests
    void Batch(byte[] p)
    {
        int headers = BitConverter.ToInt32(p, 0);
        Run(Encoding.Unicode.GetString(p, headers, p.Length - headers), new List<(string, object)>());
    }

    void Rpc(byte[] p)
    {
        var r = new PayloadReader(p, BitConverter.ToInt32(p, 0));
        ushort nameLength = r.U16();
        string procedure = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "") : r.Text(nameLength);
        r.U16();
        var values = new List<(string Name, object Value)>();
        while (!r.End)
        {
            string name = r.Text(r.U8());
            r.U8();
            values.Add((name, r.Value()));
        }
        // Only sp_executesql is served, by name or by procedure ID; any other procedure, which SQL
        // Server would run, fails with this error. Each parameter's status byte is skipped, so
        // output parameters are never returned.
        if (procedure != "sp_executesql")
            throw new NotSupportedException($"Could not find stored procedure '{procedure}'.");
        // The first value is the statement text; the second, the parameter declarations, is
        // skipped, so declared types are not applied. The values become MariaDB session variables
        // that stay set after the call, whereas SQL Server scopes these parameters to the one
        // call.
        Run((string)values[0].Value, values.Skip(2).ToList());
    }

    void TransactionManager(byte[] p)
    {
        var r = new PayloadReader(p, BitConverter.ToInt32(p, 0));
        ushort request = r.U16();
        byte[] descriptor = BitConverter.GetBytes(transactionId);
        switch (request)
        {
            case 5:
                // Only begin, commit and rollback are served; other transaction requests that SQL
                // Server accepts, such as save points, fail here.
                string level = r.U8() switch { 1 => "READ UNCOMMITTED", 2 => "READ COMMITTED", 3 => "REPEATABLE READ", 4 => "SERIALIZABLE", 5 => "REPEATABLE READ", _ => null };
                if (level != null)
                    NonQuery("SET TRANSACTION ISOLATION LEVEL " + level);
                NonQuery("START TRANSACTION");
                EnvChange(8, BVarByte(BitConverter.GetBytes(++transactionId)), BVarByte(new byte[0]));
                break;
            case 7:
                NonQuery("COMMIT");
                EnvChange(9, BVarByte(new byte[0]), BVarByte(descriptor));
                break;
            case 8:
                NonQuery("ROLLBACK");
                EnvChange(10, BVarByte(new byte[0]), BVarByte(descriptor));
                break;
            default:
                throw new NotSupportedException($"Transaction request {request} is not supported.");
        }
        Done(0, 0, 0);
    }

    void NonQuery(string sql)
    {
        using var command = new MySqlCommand(sql, db);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Sets the parameters as user variables, then runs each statement of the batch in order; an
    /// error ends the batch.
    /// </summary>
    void Run(string sql, List<(string Name, object Value)> parameters)
    {
        try
        {
            if (parameters.Count > 0)
            {
                using var set = new MySqlCommand("SET " + string.Join(", ", parameters.Select(v => v.Name + " = ?")), db);
                foreach (var parameter in parameters)
                    set.Parameters.Add(new MySqlParameter { Value = parameter.Value });
                set.ExecuteNonQuery();
            }
            foreach (string statement in Split(sql))
                Execute(statement);
        }
        catch (MySqlException e)
        {
            Error(e.Number, e.Message);
            Done(DoneError | DoneMore, 0, 0);
        }
        if (lastDoneStatus < 0)
            Done(0, 0, 0);
    }

    static IEnumerable<string> Split(string sql)
    {
        var script = new TSql160Parser(true).Parse(new StringReader(sql), out IList<ParseError> errors) as TSqlScript;
        if (errors.Count > 0 || script == null || script.Batches.Count == 0)
            return new[] { sql };
        return script.Batches.SelectMany(b => b.Statements).Select(s => sql.Substring(s.StartOffset, s.FragmentLength)).ToList();
    }

    void Execute(string statement)
    {
        using var command = new MySqlCommand(statement, db);
        using var reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0)
            {
                Done(DoneCount | DoneMore, 0, Math.Max(reader.RecordsAffected, 0));
                continue;
            }
            // Every column is sent as nullable with no user type. Decimals go out as 8-byte
            // floats, and any type not listed in Column, such as Guid or TimeSpan, goes out as
            // text. SQL Server would send its own column types.
            var columns = Enumerable.Range(0, reader.FieldCount).Select(i => Column(reader.GetFieldType(i))).ToArray();
            w.Write((byte)0x81);
            w.Write((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0001);
                w.Write(columns[i].Type);
                if (columns[i].Length == 0)
                    w.Write((ushort)0xFFFF);
                else
                    w.Write(columns[i].Length);
                if (columns[i].Type == NVarChar)
                    w.Write(Collation);
                w.Write(BVarChar(reader.GetName(i)));
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < columns.Length; i++)
                    Write(columns[i], reader.IsDBNull(i) ? null : reader.GetValue(i));
            }
            Done(DoneCount | DoneMore, 0xC1, rows);
        }
        while (reader.NextResult());
    }
    #endregion

    #region tokens
    /// <summary>
    /// The TDS type a column of this CLR type is sent as; length 0 is a (max) type sent in chunks.
    /// </summary>
    static (byte Type, byte Length) Column(Type type)
    {
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: return (BitN, 1);
            case TypeCode.Byte: return (IntN, 1);
            case TypeCode.SByte:
            case TypeCode.Int16: return (IntN, 2);
            case TypeCode.UInt16:
            case TypeCode.Int32: return (IntN, 4);
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64: return (IntN, 8);
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal: return (FloatN, 8);
            case TypeCode.DateTime: return (DateTimeN, 8);
        }
        return type == typeof(byte[]) ? (VarBinary, (byte)0) : (NVarChar, (byte)0);
    }

    void Write((byte Type, byte Length) column, object value)
    {
        if (column.Length == 0)
        {
            if (value == null)
            {
                w.Write(ulong.MaxValue);
                return;
            }
            byte[] data = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
            w.Write((ulong)data.Length);
            if (data.Length > 0)
            {
                w.Write(data.Length);
                w.Write(data);
            }
            w.Write(0);
            return;
        }
        if (value == null)
        {
            w.Write((byte)0);
            return;
        }
        w.Write(column.Length);
        switch (column.Type)
        {
            case BitN: w.Write((byte)((bool)value ? 1 : 0)); break;
            case FloatN: w.Write(Convert.ToDouble(value)); break;
            case DateTimeN:
                var date = (DateTime)value;
                w.Write((date.Date - Epoch).Days);
                w.Write((uint)Math.Round(date.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                break;
            default:
                if (column.Length == 1) w.Write(Convert.ToByte(value));
                else if (column.Length == 2) w.Write(Convert.ToInt16(value));
                else if (column.Length == 4) w.Write(Convert.ToInt32(value));
                else w.Write(value is ulong u ? unchecked((long)u) : Convert.ToInt64(value));
                break;
        }
    }

    void Done(byte status, ushort command, long count)
    {
        w.Write((byte)0xFD);
        lastDoneStatus = (int)output.Position;
        w.Write((ushort)status);
        w.Write(command);
        w.Write(count);
    }

    void Error(int number, string message)
    {
        byte[] server = BVarChar("peltazo");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write(server);
        w.Write((byte)0);
        w.Write(0);
    }

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    static byte[] BVarChar(string text) => BVarByte(Encoding.Unicode.GetBytes(text), text.Length);

    static byte[] BVarByte(byte[] data, int length = -1) => new[] { (byte)(length < 0 ? data.Length : length) }.Concat(data).ToArray();
    #endregion
}

/// <summary>
/// Reads the little-endian values of a request's payload.
/// </summary>
class PayloadReader
{
    readonly byte[] data;
    int position;

    public PayloadReader(byte[] data, int position)
    {
        this.data = data;
        this.position = position;
    }

    public bool End => position >= data.Length;

    public byte U8() => data[position++];

    public ushort U16() => BitConverter.ToUInt16(Bytes(2));

    public int I32() => BitConverter.ToInt32(Bytes(4));

    public byte[] Bytes(int count)
    {
        byte[] result = data.AsSpan(position, count).ToArray();
        position += count;
        return result;
    }

    public string Text(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

    /// <summary>
    /// A parameter's TYPE_INFO and value, as the CLR value MariaDB is handed.
    /// </summary>
    public object Value()
    {
        byte type = U8();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F:
            {
                U8();
                int length = U8();
                if (length == 0)
                    return DBNull.Value;
                byte[] b = Bytes(length);
                switch (type)
                {
                    case 0x68: return b[0] != 0;
                    case 0x6D: return length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    case 0x6F:
                        return length == 4
                            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddTicks(BitConverter.ToUInt32(b, 4) * TimeSpan.TicksPerSecond / 300);
                }
                return length == 1 ? b[0] : length == 2 ? BitConverter.ToInt16(b) : length == 4 ? BitConverter.ToInt32(b) : (object)BitConverter.ToInt64(b);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                bool max = U16() == 0xFFFF;
                bool binary = type == 0xA5 || type == 0xAD;
                if (!binary)
                    Bytes(5);
                byte[] b = max ? Chunks() : Sized(U16(), 0xFFFF);
                if (b == null)
                    return DBNull.Value;
                return binary ? b : (type >= 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetString(b);
            }
            case 0x63: case 0x23: case 0x22:
            {
                I32();
                if (type != 0x22)
                    Bytes(5);
                byte[] b = Sized(I32(), -1);
                if (b == null)
                    return DBNull.Value;
                return type == 0x22 ? b : (type == 0x63 ? Encoding.Unicode : Encoding.Latin1).GetString(b);
            }
        }
        throw new NotSupportedException($"TDS parameter type 0x{type:X2} is not supported.");
    }

    byte[] Sized(int length, int nullLength) => length == nullLength ? null : Bytes(length);

    byte[] Chunks()
    {
        if (BitConverter.ToUInt64(Bytes(8)) == ulong.MaxValue)
            return null;
        var result = new MemoryStream();
        for (int chunk = I32(); chunk > 0; chunk = I32())
            result.Write(Bytes(chunk));
        return result.ToArray();
    }
}
