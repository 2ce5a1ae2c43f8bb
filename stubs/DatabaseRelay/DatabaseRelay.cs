// Stand-in for the database relay server (not in src/) that GameDatabaseManager and
// CommonAgentDatabaseManager reach over Lidgren: it answers their requests on MariaDB. A request is
// one message (a Lidgren string) of JSON text: {"BucketID":N,"Direction":D,"MessageType":"Name",
// "DatabaseIndex":I,"UUID":"..","UserUUID":"..","StoreType":S,"Value":V} (Bulk: "Datas":[requests]).
// The answer is {"Result":{...},"BucketID":N,"ErrorCode":E} (E 1 = Success, 2 = Failed), each member
// of Result one value. The common database's account requests (database index 100) run the account
// procedures of data/sql/schema.sql; every other request keeps its values in the table RelayData,
// by database index, message type, user and key.
//   mono DatabaseRelay.exe [port] [connection string]   (defaults: 7800, the servers' MySQL login)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySql.Data.MySqlClient;

public sealed class DatabaseRelay
{
    public const int DefaultPort = 7800;
    public const string DefaultConnection = "Server=127.0.0.1;Port=3306;Database=game;Uid=game;Pwd=game;AllowUserVariables=true;CharSet=utf8mb4;SslMode=None";

    const int CommonDBIndex = 100;
    const int Success = 1, Failed = 2;
    const int Get = 1, GetAll = 2, Set = 3, Delete = 4, GetRDB = 6;

    /// <summary>The guild server's rows that src writes with the table's name as key and the guild as user: each is the row of
    /// the members of its value named here (a player is a member of one guild at a time: his row moves with him), and holds
    /// the guild as its GUILD_UUID (which a member's value leaves out, and the guild server's load reads).</summary>
    static readonly Dictionary<string, string[]> GuildRows = new Dictionary<string, string[]>
    {
        { "guildmember", new[] { "USER_UUID" } },
        { "guildjournal", new[] { "GUILD_UUID", "JOURNAL_INDEX" } },
        { "guildskill", new[] { "GUILD_UUID", "LINE" } },
    };

    /// <summary>Each request and its answer are written to the console (environment variable RELAY_TRACE set).</summary>
    static readonly bool Trace = Environment.GetEnvironmentVariable("RELAY_TRACE") != null;

    readonly TcpListener m_listener;
    readonly string m_connection;
    volatile bool m_running = true;

    DatabaseRelay(TcpListener listener, string connection) { m_listener = listener; m_connection = connection; }

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        DatabaseRelay relay = Start(port, args.Length > 1 ? args[1] : DefaultConnection);
        Console.WriteLine("[relay] database relay on 127.0.0.1:" + relay.Port);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Listens on 127.0.0.1:<paramref name="port"/>; each connection is served on a thread of its own.</summary>
    public static DatabaseRelay Start(int port, string connection)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        var relay = new DatabaseRelay(listener, connection ?? DefaultConnection);
        new Thread(relay.AcceptLoop) { IsBackground = true, Name = "relay accept" }.Start();
        return relay;
    }

    void AcceptLoop()
    {
        while (m_running)
        {
            Socket socket;
            try { socket = m_listener.AcceptSocket(); }
            catch (Exception) { return; }
            new Thread(() => Serve(socket)) { IsBackground = true, Name = "relay connection" }.Start();
        }
    }

    // ---- framing: a 4-byte little-endian length, then the payload ----

    void Serve(Socket socket)
    {
        try
        {
            using (var stream = new NetworkStream(socket, true))
            {
                var header = new byte[4];
                while (m_running)
                {
                    if (!ReadFully(stream, header, 4)) break;
                    int length = BitConverter.ToInt32(header, 0);
                    if (length < 0) break;
                    var payload = new byte[length];
                    if (!ReadFully(stream, payload, length)) break;
                    if (length == 0) continue;
                    string request = ReadLidgrenString(payload), text = Answer(request);
                    if (Trace) Console.WriteLine("[relay] " + request + "\n     -> " + text);
                    byte[] answer = Encoding.UTF8.GetBytes(text);
                    var frame = new byte[answer.Length + 4];
                    BitConverter.GetBytes(answer.Length).CopyTo(frame, 0);
                    Buffer.BlockCopy(answer, 0, frame, 4, answer.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
    }

    static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        int at = 0;
        while (at < count)
        {
            int n = stream.Read(buffer, at, count - at);
            if (n <= 0) return false;
            at += n;
        }
        return true;
    }

    /// <summary>A Lidgren string: its UTF-8 length, 7 bits a byte, then the bytes.</summary>
    static string ReadLidgrenString(byte[] data)
    {
        int length = 0, shift = 0, at = 0;
        while (at < data.Length)
        {
            byte b = data[at++];
            length |= (b & 0x7f) << shift;
            if ((b & 0x80) == 0) break;
            shift += 7;
        }
        return Encoding.UTF8.GetString(data, at, Math.Min(length, data.Length - at));
    }

    // ---- requests ----

    /// <summary>The answer to one request (text of JSON).</summary>
    public string Answer(string request)
    {
        Dictionary<string, string> fields = Json.Object(request);
        string bucketID = fields != null && fields.ContainsKey("BucketID") ? fields["BucketID"] : "0";
        var result = new List<KeyValuePair<string, string>>();
        int error;
        try { error = fields == null ? Failed : Run(fields, result); }
        catch (MySqlException e)
        {
            Console.Error.WriteLine("[relay] " + Json.Text(fields, "MessageType") + ": " + e.Message);
            error = Failed;
        }
        var text = new StringBuilder("{\"Result\":{");
        for (int i = 0; i < result.Count; i++)
        {
            if (i > 0) text.Append(',');
            text.Append(Json.Quote(result[i].Key)).Append(':').Append(result[i].Value);
        }
        text.Append("},\"BucketID\":").Append(bucketID).Append(",\"ErrorCode\":").Append(error).Append('}');
        return text.ToString();
    }

    int Run(Dictionary<string, string> fields, List<KeyValuePair<string, string>> result)
    {
        int direction = Json.Int(fields, "Direction");
        int dbIndex = Json.Int(fields, "DatabaseIndex");
        string name = Json.Text(fields, "MessageType");
        using (var db = new MySqlConnection(m_connection))
        {
            db.Open();
            // a Bulk body is sent with the header direction of GetRDB by CommonAgentDatabaseManager.SendBulkData
            if (fields.ContainsKey("Datas"))
            {
                foreach (string element in Json.Array(fields["Datas"]))
                {
                    Dictionary<string, string> data = Json.Object(element);
                    if (data != null && Run(db, data, Json.Int(data, "Direction"), Json.Int(data, "DatabaseIndex"), Json.Text(data, "MessageType"), result) != Success)
                        return Failed;
                }
                result.Clear();
                return Success;
            }
            return Run(db, fields, direction, dbIndex, name, result);
        }
    }

    int Run(MySqlConnection db, Dictionary<string, string> fields, int direction, int dbIndex, string name, List<KeyValuePair<string, string>> result)
    {
        string uuid = Json.Text(fields, "UUID"), user = Json.Text(fields, "UserUUID");
        string value = fields.ContainsKey("Value") ? fields["Value"] : "\"\"";
        if (dbIndex == CommonDBIndex)
        {
            int answered = Common(db, name, uuid, Json.Object(value), result);
            if (answered != 0) return answered;
        }
        switch (direction)
        {
            case Set:
                string[] columns;
                Dictionary<string, string> row;
                if (uuid == name && GuildRows.TryGetValue(name, out columns) && (row = Json.Object(value)) != null)
                {
                    if (!row.ContainsKey("GUILD_UUID"))
                    {
                        value = "{\"GUILD_UUID\":" + Json.Quote(user) + (row.Count > 0 ? "," : "") + value.Substring(value.IndexOf('{') + 1);
                        row["GUILD_UUID"] = Json.Quote(user);
                    }
                    uuid = string.Join(":", Array.ConvertAll(columns, c => Json.Text(row, c)));
                    Execute(db, "DELETE FROM `RelayData` WHERE `DatabaseIndex` = @db AND `MessageType` = @name AND `UUID` = @uuid", dbIndex, name, user, uuid, null);
                }
                Execute(db, "INSERT INTO `RelayData` (`DatabaseIndex`, `MessageType`, `UserUUID`, `UUID`, `Value`) VALUES (@db, @name, @user, @uuid, @value) " +
                    "ON DUPLICATE KEY UPDATE `Value` = @value", dbIndex, name, user, uuid, value);
                return Success;
            case Delete:
                // with no user, the key names the row (a guild's member, an arena's history) or the owner of the rows (a guild,
                // an arena team, a raid, whose rows src writes with it as user)
                Execute(db, "DELETE FROM `RelayData` WHERE `DatabaseIndex` = @db AND `MessageType` = @name AND (`UserUUID` = @user AND (@uuid = '' OR `UUID` = @uuid) " +
                    "OR @user = '' AND @uuid <> '' AND (`UUID` = @uuid OR `UserUUID` = @uuid))", dbIndex, name, user, uuid, null);
                return Success;
            case Get:
            case GetAll:
            case GetRDB:
                {
                    long offset = fields.ContainsKey("PageOffset") ? Json.Long(fields, "PageOffset") : 0;
                    long count = fields.ContainsKey("PageCount") ? Json.Long(fields, "PageCount") : long.MaxValue;
                    // a GetRDB's user may be an SQL list of quoted, escaped names ('a','b': RepresentInfoManager's lookups);
                    // its UUID then names the hash, and the rows are those of the users listed, each a row of the table (its
                    // value in the column VALUE_DATA)
                    string[] users = direction == GetRDB && user.StartsWith("'") ? QuotedList(user) : null;
                    // a key that names the message type itself asks for all its rows (the friend server's pages of every friend
                    // manager and friend); a user's rows with no key are his and the record named by him with no user (a player's
                    // managers, which GameDatabaseManager.SetManager writes under his UUID alone)
                    if (uuid == name) uuid = "";
                    string userMatch = users == null ? "(@user = '' OR `UserUUID` = @user OR (@uuid = '' AND `UserUUID` = '' AND `UUID` = @user)) AND (@uuid = '' OR `UUID` = @uuid)"
                        : "`UserUUID` IN (" + string.Join(", ", Array.ConvertAll(users, u => "@u" + Array.IndexOf(users, u))) + ")";
                    using (MySqlCommand command = Command(db, "SELECT `UUID`, `Value` FROM `RelayData` WHERE `DatabaseIndex` = @db AND `MessageType` = @name " +
                        "AND " + userMatch + " ORDER BY `UserUUID`, `UUID` LIMIT @offset, @count", dbIndex, name, user, uuid, null))
                    {
                        for (int i = 0; users != null && i < users.Length; i++) command.Parameters.AddWithValue("@u" + i, users[i]);
                        command.Parameters.AddWithValue("@offset", Math.Max(0, offset));
                        command.Parameters.AddWithValue("@count", count <= 0 ? long.MaxValue : count);
                        // rows that share a UUID (every guild is kept under "guild", by its own UserUUID) are answered each under its number
                        using (MySqlDataReader reader = command.ExecuteReader())
                            while (reader.Read()) result.Add(new KeyValuePair<string, string>(reader.GetString(0) == "" || result.Exists(r => r.Key == reader.GetString(0)) ? result.Count.ToString() : reader.GetString(0),
                                users == null ? reader.GetString(1) : "{\"VALUE_DATA\":" + reader.GetString(1) + "}"));
                    }
                    // nothing found is an error code: a page past the last one ends the paging (as the readers of pages stop
                    // on), and a Get without pages is not found (RealDatabase.Load creates the user on it)
                    return result.Count == 0 ? Failed : Success;
                }
        }
        return Failed;
    }

    /// <summary>The common database's account requests; 0 for a request that is not one of them.</summary>
    int Common(MySqlConnection db, string name, string key, Dictionary<string, string> value, List<KeyValuePair<string, string>> result)
    {
        value = value ?? new Dictionary<string, string>();
        switch (name)
        {
            case "GetGameDBInfo":
                using (MySqlCommand command = Command(db, "CALL GetGameDBInfo()"))
                using (MySqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(new KeyValuePair<string, string>(result.Count.ToString(), "{\"game_db_index\":" + reader.GetInt32(0) + ",\"user_count\":" + reader.GetInt32(1) + "}"));
                return Success;
            case "AccountInfoByPlayerID":
                return Account(db, "CALL GetAccountInfoByPlayerId(@key)", key, result);
            case "AccountInfoByNickName":
                return Account(db, "CALL GetAccountInfoByNickName(@key)", key, result);
            case "AccountInfo":
                using (MySqlCommand command = Command(db, "CALL SetAccountInfo(@id, @zat, @lang, @market, @country, @nick, @shard, @written); SELECT @written"))
                {
                    command.Parameters.AddWithValue("@id", Json.Text(value, "PlayerId"));
                    command.Parameters.AddWithValue("@zat", Json.Text(value, "ZAT"));
                    command.Parameters.AddWithValue("@lang", Json.Text(value, "Lang"));
                    command.Parameters.AddWithValue("@market", Json.Text(value, "Market"));
                    command.Parameters.AddWithValue("@country", Json.Text(value, "Country"));
                    command.Parameters.AddWithValue("@nick", Json.Text(value, "NickName"));
                    command.Parameters.AddWithValue("@shard", Json.Int(value, "ShardingIndex"));
                    return Convert.ToInt32(command.ExecuteScalar()) == 1 ? Success : Failed;
                }
            case "AddGameDBInfoCount":
                using (MySqlCommand command = Command(db, "CALL AddGameDBInfoCount(@key)"))
                {
                    command.Parameters.AddWithValue("@key", Json.Int(value, "DBIndex"));
                    command.ExecuteNonQuery();
                }
                return Success;
            case "UpdateLastLoginTime":
                using (MySqlCommand command = Command(db, "CALL UpdateLastLoginTime(@key)"))
                {
                    command.Parameters.AddWithValue("@key", Json.Text(value, "PlayerId"));
                    command.ExecuteNonQuery();
                }
                return Success;
            case "WithdrawUser":
                using (MySqlCommand command = Command(db, "CALL WithdrawUser(@key)"))
                {
                    command.Parameters.AddWithValue("@key", Json.Text(value, "PlayerID"));
                    command.ExecuteNonQuery();
                }
                return Success;
        }
        return 0;
    }

    /// <summary>One account as AccountInfoData reads it; Failed when there is none.</summary>
    static int Account(MySqlConnection db, string sql, string key, List<KeyValuePair<string, string>> result)
    {
        using (MySqlCommand command = Command(db, sql))
        {
            command.Parameters.AddWithValue("@key", key);
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                if (!reader.Read()) return Failed;
                var account = new StringBuilder("{");
                account.Append("\"PlayerId\":").Append(Json.Quote(Column(reader, 0)));
                account.Append(",\"AccessToken\":").Append(Json.Quote(Column(reader, 1)));
                // unset language, market and country are left out, as AccountInfoData writes them
                if (Column(reader, 2) != "") account.Append(",\"Lang\":").Append(Json.Quote(Column(reader, 2)));
                if (Column(reader, 3) != "") account.Append(",\"Market\":").Append(Json.Quote(Column(reader, 3)));
                if (Column(reader, 4) != "") account.Append(",\"Country\":").Append(Json.Quote(Column(reader, 4)));
                account.Append(",\"NickName\":").Append(Json.Quote(Column(reader, 5)));
                account.Append(",\"DatabaseIndex\":").Append(reader.GetInt32(6));
                account.Append(",\"ReloadDB\":").Append(reader.GetInt32(7) != 0 ? "true" : "false");
                account.Append('}');
                result.Add(new KeyValuePair<string, string>("0", account.ToString()));
                return Success;
            }
        }
    }

    static string Column(MySqlDataReader reader, int i) { return reader.IsDBNull(i) ? "" : reader.GetString(i); }

    static MySqlCommand Command(MySqlConnection db, string sql) { return new MySqlCommand(sql, db); }

    /// <summary>The values of an SQL list of quoted strings escaped as MySqlHelper.EscapeString does ('a','b\'c').</summary>
    static string[] QuotedList(string list)
    {
        var values = new List<string>();
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(list, @"'((?:[^'\\]|\\.)*)'"))
            values.Add(System.Text.RegularExpressions.Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
        return values.ToArray();
    }

    static MySqlCommand Command(MySqlConnection db, string sql, int dbIndex, string name, string user, string uuid, string value)
    {
        var command = new MySqlCommand(sql, db);
        command.Parameters.AddWithValue("@db", dbIndex);
        command.Parameters.AddWithValue("@name", name ?? "");
        command.Parameters.AddWithValue("@user", user ?? "");
        command.Parameters.AddWithValue("@uuid", uuid ?? "");
        if (value != null) command.Parameters.AddWithValue("@value", value);
        return command;
    }

    static void Execute(MySqlConnection db, string sql, int dbIndex, string name, string user, string uuid, string value)
    {
        using (MySqlCommand command = Command(db, sql, dbIndex, name, user, uuid, value)) command.ExecuteNonQuery();
    }

    /// <summary>Just enough JSON: the members of an object and the elements of an array as their text
    /// (a comma before the closing bracket is allowed, as the bulk requests end with one).</summary>
    static class Json
    {
        public static Dictionary<string, string> Object(string text)
        {
            int at = Skip(text, 0);
            if (at >= text.Length || text[at] != '{') return null;
            var members = new Dictionary<string, string>();
            at++;
            while (true)
            {
                at = Skip(text, at);
                if (at >= text.Length) return null;
                if (text[at] == '}') return members;
                if (text[at] == ',') { at++; continue; }
                if (text[at] != '"') return null;
                int end = SkipValue(text, at);
                string name = Unquote(text.Substring(at, end - at));
                at = Skip(text, end);
                if (at >= text.Length || text[at] != ':') return null;
                at = Skip(text, at + 1);
                end = SkipValue(text, at);
                members[name] = text.Substring(at, end - at).Trim();
                at = end;
            }
        }

        public static List<string> Array(string text)
        {
            var elements = new List<string>();
            int at = Skip(text, 0);
            if (at >= text.Length || text[at] != '[') return elements;
            at++;
            while (true)
            {
                at = Skip(text, at);
                if (at >= text.Length || text[at] == ']') return elements;
                if (text[at] == ',') { at++; continue; }
                int end = SkipValue(text, at);
                elements.Add(text.Substring(at, end - at).Trim());
                at = end;
            }
        }

        static int Skip(string text, int at)
        {
            while (at < text.Length && char.IsWhiteSpace(text[at])) at++;
            return at;
        }

        /// <summary>The end of the value that starts at <paramref name="at"/>.</summary>
        static int SkipValue(string text, int at)
        {
            int depth = 0;
            bool inString = false;
            for (; at < text.Length; at++)
            {
                char c = text[at];
                if (inString)
                {
                    if (c == '\\') at++;
                    else if (c == '"') { inString = false; if (depth == 0) return at + 1; }
                    continue;
                }
                if (c == '"') inString = true;
                else if (c == '{' || c == '[') depth++;
                else if (c == '}' || c == ']') { if (depth == 0) return at; if (--depth == 0) return at + 1; }
                else if (c == ',' && depth == 0) return at;
            }
            return at;
        }

        public static string Text(Dictionary<string, string> members, string name)
        {
            if (members == null || !members.TryGetValue(name, out string raw)) return "";
            return raw.StartsWith("\"") ? Unquote(raw) : raw == "null" ? "" : raw;
        }

        public static long Long(Dictionary<string, string> members, string name)
        {
            long.TryParse(Text(members, name), out long n);
            return n;
        }

        public static int Int(Dictionary<string, string> members, string name) { return (int)Long(members, name); }

        static string Unquote(string raw)
        {
            var text = new StringBuilder();
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char c = raw[i];
                if (c != '\\' || i + 1 >= raw.Length - 1) { text.Append(c); continue; }
                char e = raw[++i];
                switch (e)
                {
                    case 'n': text.Append('\n'); break;
                    case 'r': text.Append('\r'); break;
                    case 't': text.Append('\t'); break;
                    case 'b': text.Append('\b'); break;
                    case 'f': text.Append('\f'); break;
                    case 'u':
                        if (i + 4 < raw.Length) { text.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16)); i += 4; }
                        break;
                    default: text.Append(e); break;
                }
            }
            return text.ToString();
        }

        public static string Quote(string value)
        {
            var text = new StringBuilder("\"");
            foreach (char c in value ?? "")
            {
                switch (c)
                {
                    case '"': text.Append("\\\""); break;
                    case '\\': text.Append("\\\\"); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    default:
                        if (c < ' ') text.Append("\\u").Append(((int)c).ToString("x4"));
                        else text.Append(c);
                        break;
                }
            }
            return text.Append('"').ToString();
        }
    }
}
