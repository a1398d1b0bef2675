// Stand-in for SQL Server written for this project (SQL Server can't be had here):
// a TDS front end over PostgreSQL. This file: one client connection and its request types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    /// <summary>An RPC parameter as the client sent it.</summary>
    sealed class TdsParam
    {
        public string Name;
        public byte Status;
        public TdsType Type;
        public object Value;

        /// <summary>fByRefValue: the caller wants the value back.</summary>
        public bool IsOutput => (Status & 1) != 0;
    }

    /// <summary>One client connection: pre-login, login, then requests until the client leaves.</summary>
    sealed class TdsSession
    {
        static int lastSpid = 50;

        readonly TcpClient client;
        readonly TdsWire wire;
        readonly PgBackend pg;
        readonly Timer attentionWatch;
        long txnId;

        public TdsSession(TcpClient client, string pgConnString)
        {
            this.client = client;
            wire = new TdsWire(client.GetStream(), (ushort)(Interlocked.Increment(ref lastSpid) % 30000 + 1));
            pg = new PgBackend(pgConnString);
            attentionWatch = new Timer(_ => WatchAttention());
        }

        /// <summary>While a request runs: cancels the PostgreSQL command when an attention packet is waiting.</summary>
        void WatchAttention()
        {
            try
            {
                var peek = new byte[1];
                if (client.Client.Available > 0 && client.Client.Receive(peek, SocketFlags.Peek) == 1 && peek[0] == 0x06)
                {
                    if (Program.Verbose) Program.Log("attention while busy: cancelling");
                    pg.Cancel();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>Serves the connection until the client closes it.</summary>
        public void Run()
        {
            try
            {
                while (wire.ReadMessage(out byte type, out byte status, out byte[] payload))
                {
                    if ((status & 0x08) != 0 && type != 0x06)
                    {
                        pg.ResetSession();
                        wire.EnvChange(18, new byte[0], new byte[0]);
                    }
                    bool watch = type == 0x01 || type == 0x03 || type == 0x0E;
                    if (watch)
                    {
                        pg.BeginRequest();
                        attentionWatch.Change(50, 50);
                    }
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(payload); break;
                        case 0x01: Batch(payload); break;
                        case 0x03: Rpc(payload); break;
                        case 0x0E: Transaction(payload); break;
                        case 0x06:
                            wire.DoneToken(TdsWire.Done, TdsWire.DoneAttn, 0, 0);
                            wire.EndMessage();
                            break;
                        default:
                            wire.Error(50000, $"TDS message type {type} is not supported by this server.");
                            wire.DoneToken(TdsWire.Done, TdsWire.DoneError, 0, 0);
                            wire.EndMessage();
                            break;
                    }
                    if (watch)
                    {
                        attentionWatch.Change(Timeout.Infinite, Timeout.Infinite);
                        pg.EndRequest();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                Program.Log($"connection ended by an internal error: {e}");
            }
            finally
            {
                attentionWatch.Dispose();
                pg.Dispose();
                client.Close();
            }
        }

        #region Login

        void PreLogin()
        {
            // Encryption is answered as not supported, whereas SQL Server can negotiate TLS with
            // the client.
            var options = new (byte Id, byte[] Data)[]
            {
                (0, new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }), // VERSION 12.0.2000
                (1, new byte[] { 2 }),                       // ENCRYPTION: ENCRYPT_NOT_SUP
                (2, new byte[] { 0 }),                       // INSTOPT
                (3, BitConverter.GetBytes(Environment.CurrentManagedThreadId)), // THREADID
                (4, new byte[] { 0 }),                       // MARS off
            };
            var w = wire.W;
            int offset = options.Length * 5 + 1;
            foreach (var (id, data) in options)
            {
                w.Write(id);
                w.Write((byte)(offset >> 8)); w.Write((byte)offset);
                w.Write((byte)(data.Length >> 8)); w.Write((byte)data.Length);
                offset += data.Length;
            }
            w.Write((byte)0xFF);
            foreach (var (_, data) in options) w.Write(data);
            wire.EndMessage();
        }

        void Login(byte[] p)
        {
            // Only the TDS version, packet size and database name are read from the login record.
            // User name and password are never checked, so every login succeeds, whereas SQL
            // Server rejects bad credentials. A database that does not exist is also accepted
            // here, whereas SQL Server fails such a login.
            uint version = BitConverter.ToUInt32(p, 4);
            int size = BitConverter.ToInt32(p, 8);
            if (size < 512 || size > 32767) size = 4096;
            string db = LoginString(p, 68);
            if (db.Length == 0) db = "master";
            wire.EnvChange(1, db, "master");
            wire.EnvChange(7, TdsType.Collation, new byte[0]);
            wire.EnvChange(2, "us_english", "");
            wire.LoginAck(version >= 0x74000004 ? 0x74000004 : version);
            wire.EnvChange(4, size.ToString(CultureInfo.InvariantCulture), "4096");
            wire.DoneToken(TdsWire.Done, 0, 0, 0);
            wire.EndMessage();
            wire.PacketSize = size;
        }

        static string LoginString(byte[] p, int at) =>
            Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), BitConverter.ToUInt16(p, at + 2) * 2);

        #endregion

        #region Requests

        static BinaryReader Open(byte[] payload)
        {
            var r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
            uint headers = r.ReadUInt32();   // ALL_HEADERS (TDS 7.2+): skipped
            r.BaseStream.Position = headers;
            return r;
        }

        static string ReadChars(BinaryReader r, int count) => Encoding.Unicode.GetString(r.ReadBytes(count * 2));

        void Batch(byte[] payload)
        {
            var r = Open(payload);
            int start = (int)r.BaseStream.Position;
            string text = Encoding.Unicode.GetString(payload, start, payload.Length - start);
            try
            {
                pg.RunStatements(wire, text, new List<TdsParam>(), false);
                wire.DoneToken(TdsWire.Done, 0, 0, 0);
            }
            catch (Exception e) when (!(e is IOException))
            {
                pg.Fail(wire, e, "");
                wire.DoneToken(TdsWire.Done, TdsWire.DoneError, 0, 0);
            }
            wire.EndMessage();
        }

        void Rpc(byte[] payload)
        {
            var calls = new List<(string Name, int ProcId, List<TdsParam> Params)>();
            try
            {
                var r = Open(payload);
                while (r.BaseStream.Position < payload.Length)
                {
                    int nameLen = r.ReadUInt16(), procId = 0;
                    string name = null;
                    if (nameLen == 0xFFFF) procId = r.ReadUInt16(); else name = ReadChars(r, nameLen);
                    r.ReadUInt16(); // option flags
                    var ps = new List<TdsParam>();
                    while (r.BaseStream.Position < payload.Length)
                    {
                        byte b = payload[r.BaseStream.Position];
                        if (b == 0x80 || b == 0xFF || b == 0xFE) { r.ReadByte(); break; } // next RPC in the batch
                        var p = new TdsParam { Name = ReadChars(r, r.ReadByte()), Status = r.ReadByte(), Type = TdsType.Read(r) };
                        p.Value = p.Type.ReadValue(r);
                        ps.Add(p);
                    }
                    calls.Add((name, procId, ps));
                }
            }
            catch (Exception e) when (!(e is IOException) || e is EndOfStreamException)
            {
                pg.Fail(wire, e is TdsError ? e : new TdsError(50000, "Malformed RPC request: " + e.Message), "");
                wire.DoneToken(TdsWire.DoneProc, TdsWire.DoneError, 0, 0);
                wire.EndMessage();
                return;
            }
            for (int i = 0; i < calls.Count; i++)
                pg.ExecRpc(wire, calls[i].Name, calls[i].ProcId, calls[i].Params, i < calls.Count - 1 ? TdsWire.DoneMore : (ushort)0);
            wire.EndMessage();
        }

        /// <summary>Transaction manager requests (SqlConnection.BeginTransaction and friends).</summary>
        void Transaction(byte[] payload)
        {
            var r = Open(payload);
            byte[] none = new byte[0];
            try
            {
                int request = r.ReadUInt16();
                switch (request)
                {
                    case 5: // TM_BEGIN_XACT
                        // The isolation level and transaction name that TM_BEGIN_XACT carries are
                        // never read, whereas SQL Server starts the transaction at the requested
                        // isolation level.
                        pg.BeginUser();
                        wire.EnvChange(8, BitConverter.GetBytes(++txnId), none);
                        break;
                    case 7: // TM_COMMIT_XACT
                    case 8: // TM_ROLLBACK_XACT
                        string name = ReadChars(r, r.ReadByte());
                        bool beginNew = (r.ReadByte() & 1) != 0;
                        if (request == 8 && name.Length > 0)
                        {
                            pg.RollbackTo(name);
                            break;
                        }
                        pg.EndUser(request == 7);
                        wire.EnvChange((byte)(request == 7 ? 9 : 10), none, BitConverter.GetBytes(txnId));
                        if (beginNew)
                        {
                            pg.BeginUser();
                            wire.EnvChange(8, BitConverter.GetBytes(++txnId), none);
                        }
                        break;
                    case 9: // TM_SAVE_XACT
                        pg.Save(ReadChars(r, r.ReadByte()));
                        break;
                    default:
                        // Distributed-transaction requests such as TM_PROMOTE_XACT end here as an
                        // error, whereas SQL Server serves them.
                        throw new TdsError(50000, $"Transaction request {request} is not supported by this server.");
                }
                wire.DoneToken(TdsWire.Done, 0, 0, 0);
            }
            catch (Exception e) when (!(e is IOException))
            {
                pg.Fail(wire, e, "");
                wire.DoneToken(TdsWire.Done, TdsWire.DoneError, 0, 0);
            }
            wire.EndMessage();
        }

        #endregion
    }
}
