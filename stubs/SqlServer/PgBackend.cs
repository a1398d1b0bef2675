// Stand-in for SQL Server written for this project (SQL Server can't be had here):
// a TDS front end over PostgreSQL. This file: running procedures and SQL text on PostgreSQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStub
{
    /// <summary>A PostgreSQL function that stands for a stored procedure.</summary>
    sealed class ProcSig
    {
        public string Schema, Name;
        public string[] ArgNames, ArgTypes;
        public char[] Modes;
        public bool[] Required;
        public bool RetSet, RetCursor, RetVoid;

        public bool HasOut => Modes.Any(m => m == 'o' || m == 'b');

        /// <summary>The argument for a T-SQL parameter: @Name maps to p_name (or to name).</summary>
        public int IndexOf(string param)
        {
            string bare = param.TrimStart('@');
            int i = Array.FindIndex(ArgNames, a => string.Equals(a, "p_" + bare, StringComparison.OrdinalIgnoreCase));
            return i >= 0 ? i : Array.FindIndex(ArgNames, a => string.Equals(a, bare, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The caller's parameters are all arguments and cover every argument without a default.</summary>
        public bool Fits(List<TdsParam> ps)
        {
            var given = ps.Select(p => IndexOf(p.Name)).ToList();
            return given.All(i => i >= 0 && Modes[i] != 't') && Enumerable.Range(0, Modes.Length).All(i => !Required[i] || given.Contains(i));
        }
    }

    /// <summary>The PostgreSQL side of one TDS connection.</summary>
    sealed class PgBackend : IDisposable
    {
        static readonly ConcurrentDictionary<string, ProcSig[]> Sigs = new ConcurrentDictionary<string, ProcSig[]>();
        readonly string connString;
        NpgsqlConnection conn;
        bool inUserTxn;
        volatile NpgsqlCommand current;
        volatile bool cancelled;

        public PgBackend(string connString) { this.connString = connString; }

        #region Connection and transactions

        NpgsqlConnection Conn
        {
            get
            {
                if (conn != null && conn.FullState == ConnectionState.Open) return conn;
                Drop();
                conn = new NpgsqlConnection(connString);
                conn.Open();
                return conn;
            }
        }

        void Drop()
        {
            try { conn?.Dispose(); } catch { }
            conn = null;
            inUserTxn = false;
        }

        public void Dispose() => Drop();

        NpgsqlCommand Command(string sql, bool textResults = true)
        {
            if (cancelled) throw new TdsError(0, "Operation cancelled by user.");
            return current = new NpgsqlCommand(sql, Conn) { AllResultTypesAreUnknown = textResults };
        }

        /// <summary>A new request starts: forget an earlier cancel.</summary>
        public void BeginRequest() => cancelled = false;

        /// <summary>A request ended: outside a client transaction the connection goes back to Npgsql's pool.</summary>
        public void EndRequest()
        {
            if (!inUserTxn) Drop();
        }

        /// <summary>The client sent an attention: cancel what runs and what would follow in this request.</summary>
        public void Cancel()
        {
            if (cancelled) return;
            cancelled = true;
            try { current?.Cancel(); } catch (Exception e) { Program.Log("cancel failed: " + e.Message); }
        }

        void Exec(string sql)
        {
            using var c = new NpgsqlCommand(sql, Conn);
            c.ExecuteNonQuery();
        }

        /// <summary>Runs a request in its own transaction, or under a savepoint inside the client's transaction.</summary>
        void RunTxn(Action body)
        {
            // Each request runs in a single transaction, so a failing statement also rolls back
            // the earlier statements of the same batch. SQL Server in autocommit mode instead
            // keeps the statements that had already completed.
            Exec(inUserTxn ? "SAVEPOINT tds_request" : "BEGIN");
            try
            {
                body();
            }
            catch
            {
                try { Exec(inUserTxn ? "ROLLBACK TO SAVEPOINT tds_request" : "ROLLBACK"); } catch { Drop(); }
                throw;
            }
            Exec(inUserTxn ? "RELEASE SAVEPOINT tds_request" : "COMMIT");
        }

        public void BeginUser()
        {
            // Nesting is refused here. In SQL Server a second BEGIN TRANSACTION only raises
            // @@TRANCOUNT, and the outermost COMMIT commits.
            if (inUserTxn) throw new TdsError(50000, "A transaction is already open on this connection.");
            Exec("BEGIN");
            inUserTxn = true;
        }

        public void EndUser(bool commit)
        {
            // A ROLLBACK with no open transaction also gets error 3902 and the COMMIT text here,
            // where SQL Server reports 3903.
            if (!inUserTxn) throw new TdsError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            inUserTxn = false;
            Exec(commit ? "COMMIT" : "ROLLBACK");
        }

        public void Save(string name) => Exec("SAVEPOINT " + Quote(name));

        public void RollbackTo(string name) => Exec("ROLLBACK TO SAVEPOINT " + Quote(name));

        /// <summary>A pooled client connection is being reused: drop its transaction.</summary>
        public void ResetSession()
        {
            try { if (inUserTxn) EndUser(false); } catch (Exception) { Drop(); }
        }

        #endregion

        #region Errors

        /// <summary>Sends an exception as an ERROR token (the caller sends the DONE).</summary>
        public void Fail(TdsWire w, Exception e, string proc)
        {
            w.Discard();
            int number = 50000;
            string msg;
            if (e is TdsError te) { number = te.Number; msg = te.Message; }
            else if (e is PostgresException pe)
            {
                msg = $"{pe.MessageText} (SQLSTATE {pe.SqlState})";
                if (pe.SqlState == "42883") Sigs.Clear();
            }
            else if (e is OperationCanceledException) msg = "Operation cancelled by user.";
            else
            {
                msg = e.Message;
                Program.Log(e.ToString());
            }
            Program.Log($"error in {(proc.Length > 0 ? proc : "batch")}: {msg}");
            w.Error(number, msg, proc);
        }

        #endregion

        #region RPC

        /// <summary>Runs one RPC and ends it with DONEPROC.</summary>
        public void ExecRpc(TdsWire w, string name, int procId, List<TdsParam> ps, ushort more)
        {
            string display = name ?? $"procid {procId}";
            if (Program.Verbose) Program.Log($"rpc {display} ({string.Join(", ", ps.Select(p => p.Name))})");
            try
            {
                // Only procid 10, sp_executesql, is handled among the TDS well-known procedure
                // IDs. The others, such as those of sp_prepare and sp_execute, get error 2812
                // here, while SQL Server runs them.
                if (procId == 10 || name != null && BareName(name) == "sp_executesql")
                {
                    if (ps.Count == 0 || !(ps[0].Value is string sql)) throw new TdsError(50000, "sp_executesql needs a statement.");
                    // The second parameter, the declaration list, is skipped and the values are
                    // bound with their own names and types, where SQL Server types them from that
                    // declaration.
                    var named = ps.Skip(2).ToList();
                    RunStatements(w, BindNames(sql, named), named, true);
                    w.ReturnStatus(0);
                    SendOutputs(w, ps, null);
                }
                else if (name == null) throw new TdsError(2812, $"System procedure {procId} is not supported by this server.");
                else ExecProc(w, name, ps);
                w.DoneToken(TdsWire.DoneProc, more, 0, 0);
            }
            catch (Exception e) when (!(e is System.IO.IOException))
            {
                Fail(w, e, display);
                w.DoneToken(TdsWire.DoneProc, (ushort)(more | TdsWire.DoneError), 0, 0);
            }
        }

        void ExecProc(TdsWire w, string rpcName, List<TdsParam> ps)
        {
            long written = w.Written;
            try
            {
                ExecProcOnce(w, rpcName, ps);
            }
            catch (PostgresException e) when (e.SqlState == "42883" && w.Written == written && Sigs.TryRemove(BareName(rpcName), out _))
            {
                ExecProcOnce(w, rpcName, ps); // the function was replaced since its signature was cached
            }
        }

        void ExecProcOnce(TdsWire w, string rpcName, List<TdsParam> ps)
        {
            string name = BareName(rpcName);
            ProcSig sig = FindSig(name, ps) ?? throw new TdsError(2812, $"Could not find stored procedure '{rpcName}'.");
            using var cmd = Command("");
            var args = new List<string>();
            foreach (var p in ps)
            {
                int i = sig.IndexOf(p.Name);
                if (i < 0 || sig.Modes[i] == 't') throw new TdsError(8145, $"{p.Name} is not a parameter for procedure {name}.");
                if (sig.Modes[i] == 'o') continue;
                var (type, value) = p.Type.ToNpgsql(p.Value);
                cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = type, Value = value ?? DBNull.Value });
                args.Add($"{Quote(sig.ArgNames[i])} => ${cmd.Parameters.Count}::{sig.ArgTypes[i]}");
            }
            for (int i = 0; i < sig.Modes.Length; i++)
                if (sig.Required[i] && !ps.Any(p => sig.IndexOf(p.Name) == i))
                    throw new TdsError(201, $"Procedure or function '{name}' expects parameter '@{Regex.Replace(sig.ArgNames[i], "^p_", "")}', which was not supplied.");
            string call = $"{Quote(sig.Schema)}.{Quote(sig.Name)}({string.Join(", ", args)})";
            Dictionary<string, string> outRow = null;
            RunTxn(() =>
            {
                cmd.CommandText = "select * from " + call;
                if (sig.HasOut && !sig.RetSet)
                {
                    // (a) one row: refcursor columns are result sets, p_xxx columns output values.
                    var cols = new List<(string Name, uint Oid, string Value)>();
                    using (var r = cmd.ExecuteReader())
                        if (r.Read())
                            for (int i = 0; i < r.FieldCount; i++)
                                cols.Add((r.GetName(i), r.GetDataTypeOID(i), r.IsDBNull(i) ? null : r.GetString(i)));
                    outRow = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var c in cols)
                    {
                        outRow[c.Name] = c.Value;
                        if (c.Oid == 1790 && c.Value != null) FetchCursor(w, c.Value);
                    }
                }
                else if (sig.RetCursor)
                {
                    // (b) each row names a cursor.
                    var cursors = new List<string>();
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                            if (!r.IsDBNull(0)) cursors.Add(r.GetString(0));
                    foreach (var c in cursors) FetchCursor(w, c);
                }
                else if (sig.RetVoid)
                {
                    cmd.CommandText = "select " + call; // (c)
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    using var r = cmd.ExecuteReader(); // (d)
                    SendResultSet(w, r, TdsWire.DoneInProc);
                }
            });
            string rv = null;
            outRow?.TryGetValue("return_value", out rv);
            w.ReturnStatus(rv == null ? 0 : (int)Math.Round(decimal.Parse(rv, NumberStyles.Float, CultureInfo.InvariantCulture)));
            SendOutputs(w, ps, outRow);
        }

        /// <summary>RETURNVALUE tokens for the caller's output parameters, typed as the caller typed them.</summary>
        static void SendOutputs(TdsWire w, List<TdsParam> ps, Dictionary<string, string> row)
        {
            for (int i = 0; i < ps.Count; i++)
            {
                var p = ps[i];
                if (!p.IsOutput) continue;
                var type = p.Type.ForOutput();
                object value = p.Value;
                string bare = p.Name.TrimStart('@');
                if (row != null && (row.TryGetValue("p_" + bare, out string s) || row.TryGetValue(bare, out s)))
                    value = type.FromText(s);
                w.ReturnValue(i, p.Name, type, value);
            }
        }

        void FetchCursor(TdsWire w, string cursor)
        {
            using var c = Command("FETCH ALL FROM " + Quote(cursor));
            using var r = c.ExecuteReader();
            SendResultSet(w, r, TdsWire.DoneInProc);
        }

        static string BareName(string rpcName)
        {
            string n = rpcName.Replace("[", "").Replace("]", "").Replace("\"", "");
            return n.Substring(n.LastIndexOf('.') + 1).Trim().ToLowerInvariant();
        }

        static string Quote(string ident) => "\"" + ident.Replace("\"", "\"\"") + "\"";

        /// <summary>The function for a procedure name; a cached signature that lacks a caller's parameter is re-read.</summary>
        ProcSig FindSig(string name, List<TdsParam> ps)
        {
            while (true)
            {
                bool cached = Sigs.TryGetValue(name, out var sigs);
                if (!cached)
                {
                    sigs = LoadSigs(name);
                    if (sigs.Length == 0) return null;
                    Sigs[name] = sigs;
                }
                var sig = sigs.FirstOrDefault(s => s.Fits(ps));
                if (sig != null || !cached) return sig ?? sigs[0];
                Sigs.TryRemove(name, out _);
            }
        }

        ProcSig[] LoadSigs(string name)
        {
            const string sql = @"select p.proname, n.nspname, coalesce(p.proargnames, '{}'), coalesce(p.proargmodes::text[], '{}'),
                    p.proretset, p.prorettype = 'refcursor'::regtype, p.prorettype = 'void'::regtype, p.pronargdefaults::int,
                    array(select format_type(t, null) from unnest(coalesce(p.proallargtypes, p.proargtypes::oid[]))
                          with ordinality u(t, i) order by i)
                from pg_proc p join pg_namespace n on n.oid = p.pronamespace
                where n.nspname = 'dbo' and lower(p.proname) = $1 and p.prokind = 'f' order by p.oid";
            using var c = Command(sql, false);
            c.Parameters.Add(new NpgsqlParameter { Value = name });
            var list = new List<ProcSig>();
            using var r = c.ExecuteReader();
            while (r.Read())
            {
                var types = r.GetFieldValue<string[]>(8);
                var names = r.GetFieldValue<string[]>(2);
                var modes = r.GetFieldValue<string[]>(3).Select(m => m[0]).ToArray();
                if (modes.Length != types.Length) modes = types.Select(_ => 'i').ToArray();
                var inputs = Enumerable.Range(0, types.Length).Where(i => modes[i] == 'i' || modes[i] == 'b').ToList();
                var required = new bool[types.Length];
                foreach (int i in inputs.Take(inputs.Count - r.GetInt32(7))) required[i] = true;
                list.Add(new ProcSig
                {
                    Name = r.GetString(0), Schema = r.GetString(1), ArgTypes = types, Modes = modes, Required = required,
                    ArgNames = names.Length == types.Length ? names : types.Select(_ => "").ToArray(),
                    RetSet = r.GetBoolean(4), RetCursor = r.GetBoolean(5), RetVoid = r.GetBoolean(6),
                });
            }
            return list.ToArray();
        }

        #endregion

        #region SQL text (batches and sp_executesql)

        /// <summary>Runs SQL text (after dbo.tsql, when present) statement by statement, one result set or count each.</summary>
        public void RunStatements(TdsWire w, string text, List<TdsParam> ps, bool inProc)
        {
            if (Program.Verbose) Program.Log($"sql {text}");
            text = Translate(text);
            byte token = inProc ? TdsWire.DoneInProc : TdsWire.Done;
            RunTxn(() =>
            {
                foreach (string stmt in Split(text))
                {
                    using var cmd = Command(stmt);
                    foreach (var p in ps)
                    {
                        var (type, value) = p.Type.ToNpgsql(p.Value);
                        cmd.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = type, Value = value ?? DBNull.Value });
                    }
                    using var r = cmd.ExecuteReader();
                    if (r.FieldCount > 0)
                    {
                        SendResultSet(w, r, token);
                        continue;
                    }
                    r.Close();
                    if (r.RecordsAffected >= 0) w.DoneToken(token, TdsWire.DoneMore | TdsWire.DoneCount, 0, r.RecordsAffected);
                }
            });
        }

        /// <summary>Passes T-SQL through the function dbo.tsql(text) when the database has one.</summary>
        string Translate(string text)
        {
            // Without a dbo.tsql function the text reaches PostgreSQL unchanged, so T-SQL syntax
            // that PostgreSQL lacks, such as TOP or square-bracket names, fails where SQL Server
            // would run it.
            using (var c = Command("select to_regprocedure('dbo.tsql(text)') is not null", false))
                if (!(bool)c.ExecuteScalar()) return text;
            using var t = Command("select dbo.tsql($1)", false);
            t.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Text, Value = text });
            return t.ExecuteScalar() as string ?? "";
        }

        /// <summary>End of the quoted string, quoted name, comment or dollar-quoted text at i, or i.</summary>
        static int SkipQuoted(string s, int i)
        {
            char c = s[i], next = i + 1 < s.Length ? s[i + 1] : '\0';
            int j;
            if (c == '\'' || c == '"') j = s.IndexOf(c, i + 1) + 1;
            else if (c == '-' && next == '-') j = s.IndexOf('\n', i) + 1;
            else if (c == '/' && next == '*') { j = s.IndexOf("*/", i + 2, StringComparison.Ordinal); j = j < 0 ? 0 : j + 2; }
            else if (c == '$' && (i == 0 || !IsIdent(s[i - 1])))
            {
                int k = i + 1;
                while (k < s.Length && (char.IsLetter(s[k]) || s[k] == '_')) k++;
                if (k >= s.Length || s[k] != '$') return i;
                string tag = s.Substring(i, k - i + 1);
                j = s.IndexOf(tag, k + 1, StringComparison.Ordinal);
                j = j < 0 ? 0 : j + tag.Length;
            }
            else return i;
            return j <= 0 ? s.Length : j;
        }

        static bool IsIdent(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>Splits SQL text into statements at top-level semicolons.</summary>
        static List<string> Split(string s)
        {
            var list = new List<string>();
            int start = 0;
            for (int i = 0; i <= s.Length;)
            {
                int j = i < s.Length ? SkipQuoted(s, i) : i;
                if (j != i) { i = j; continue; }
                if (i == s.Length || s[i] == ';')
                {
                    string stmt = s.Substring(start, i - start);
                    if (stmt.Trim().Length > 0) list.Add(stmt);
                    start = i + 1;
                }
                i++;
            }
            return list;
        }

        /// <summary>Replaces @name references to sp_executesql parameters with $1, $2, ...</summary>
        static string BindNames(string s, List<TdsParam> ps)
        {
            var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int n = 0; n < ps.Count; n++) map["@" + ps[n].Name.TrimStart('@')] = n + 1;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length;)
            {
                int j = SkipQuoted(s, i);
                if (j != i) { sb.Append(s, i, j - i); i = j; continue; }
                if (s[i] != '@') { sb.Append(s[i++]); continue; }
                int k = i + 1;
                while (k < s.Length && (IsIdent(s[k]) || s[k] == '@' || s[k] == '#')) k++;
                string name = s.Substring(i, k - i);
                sb.Append(map.TryGetValue(name, out int pos) ? "$" + pos : name);
                i = k;
            }
            return sb.ToString();
        }

        #endregion

        #region Result sets

        /// <summary>Sends the reader's rows as COLMETADATA, ROWs and a DONE-type token with the row count.</summary>
        static void SendResultSet(TdsWire w, NpgsqlDataReader r, byte doneToken)
        {
            int n = r.FieldCount;
            var types = new TdsType[n];
            var names = new string[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = r.GetName(i);
                types[i] = MapType(r.GetDataTypeOID(i), r.GetDataTypeName(i));
            }
            long count = 0;
            var values = new object[n];
            if (types.Any(t => t == null))
            {
                // An unconstrained numeric: read all rows first to choose its precision and scale.
                var rows = new List<string[]>();
                while (r.Read()) rows.Add(Enumerable.Range(0, n).Select(i => r.IsDBNull(i) ? null : r.GetString(i)).ToArray());
                for (int i = 0; i < n; i++)
                    if (types[i] == null) types[i] = FitDecimal(rows.Select(row => row[i]));
                w.ColMetadata(types, names);
                foreach (var row in rows)
                {
                    for (int i = 0; i < n; i++) values[i] = types[i].FromText(row[i]);
                    w.Row(types, values);
                    count++;
                }
            }
            else
            {
                w.ColMetadata(types, names);
                while (r.Read())
                {
                    for (int i = 0; i < n; i++) values[i] = r.IsDBNull(i) ? null : types[i].FromText(r.GetString(i));
                    w.Row(types, values);
                    count++;
                }
            }
            w.DoneToken(doneToken, TdsWire.DoneMore | TdsWire.DoneCount, TdsWire.CmdSelect, count);
        }

        /// <summary>The TDS type of a PostgreSQL result column; null for a numeric without precision.</summary>
        static TdsType MapType(uint oid, string typeName)
        {
            switch (oid)
            {
                case 21: return new TdsType(TdsType.IntN, 2);
                case 23: return new TdsType(TdsType.IntN, 4);
                case 20: return new TdsType(TdsType.IntN, 8);
                case 16: return new TdsType(TdsType.BitN, 1);
                case 700: return new TdsType(TdsType.FltN, 4);
                case 701: return new TdsType(TdsType.FltN, 8);
                case 1082: case 1114: case 1184: return new TdsType(TdsType.DateTimeN, 8);
                case 2950: return new TdsType(TdsType.Guid, 16);
                case 17: return new TdsType(TdsType.VarBinary, 0xFFFF);
                case 1700:
                    var m = Regex.Match(typeName, @"\((\d+)(?:,\s*(-?\d+))?\)");
                    if (!m.Success) return null;
                    int s = Math.Clamp(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0, 0, 38);
                    return new TdsType(TdsType.DecimalN, 17, (byte)Math.Clamp(int.Parse(m.Groups[1].Value), s, 38), (byte)s);
            }
            return TdsType.NVarCharMax();
        }

        /// <summary>decimal(p, s) wide enough for the given numbers.</summary>
        static TdsType FitDecimal(IEnumerable<string> values)
        {
            int whole = 1, frac = 0;
            foreach (var v in values.Where(v => v != null))
            {
                string t = v.TrimStart('-');
                int dot = t.IndexOf('.');
                whole = Math.Max(whole, dot < 0 ? t.Length : dot);
                frac = Math.Max(frac, dot < 0 ? 0 : t.Length - dot - 1);
            }
            frac = Math.Min(frac, Math.Max(0, 38 - whole));
            return new TdsType(TdsType.DecimalN, 17, (byte)Math.Min(38, whole + frac), (byte)frac);
        }

        #endregion
    }
}
