// Stand-in for SQL Server written for this project (SQL Server can't be had here):
// a TDS front end over PostgreSQL. This file: TDS packets in and out, and the response tokens.
using System;
using System.IO;
using System.Text;

namespace SqlServerStub
{
    /// <summary>Reads TDS messages and writes TDS response tokens, split into packets of the negotiated size.</summary>
    sealed class TdsWire
    {
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public const ushort CmdSelect = 0xC1;

        readonly Stream net;
        readonly MemoryStream tok = new MemoryStream();
        byte[] packet = new byte[4096];
        int fill = 8;
        byte packetId;
        readonly ushort spid;

        /// <summary>Bytes committed to the response so far.</summary>
        public long Written;

        /// <summary>Token bytes are written here, then moved into packets by <see cref="Commit"/>.</summary>
        public readonly BinaryWriter W;

        public TdsWire(Stream net, ushort spid)
        {
            this.net = net;
            this.spid = spid;
            W = new BinaryWriter(tok, Encoding.Unicode);
        }

        public int PacketSize
        {
            get => packet.Length;
            set { packet = new byte[value]; fill = 8; }
        }

        #region Packets

        /// <summary>Reads one message (all its packets up to EOM); false at the end of the stream.</summary>
        public bool ReadMessage(out byte type, out byte status, out byte[] payload)
        {
            var ms = new MemoryStream();
            var hdr = new byte[8];
            type = status = 0;
            payload = null;
            for (bool first = true; ; first = false)
            {
                if (!ReadExact(hdr)) return false;
                if (first) { type = hdr[0]; status = hdr[1]; }
                var body = new byte[(hdr[2] << 8 | hdr[3]) - 8];
                if (!ReadExact(body)) return false;
                ms.Write(body);
                if ((hdr[1] & 1) != 0) break;
            }
            payload = ms.ToArray();
            return true;
        }

        bool ReadExact(byte[] b)
        {
            for (int off = 0, n; off < b.Length; off += n)
                if ((n = net.Read(b, off, b.Length - off)) == 0) return false;
            return true;
        }

        /// <summary>Moves the token bytes written so far into packets, sending each full packet.</summary>
        public void Commit()
        {
            byte[] buf = tok.GetBuffer();
            Written += tok.Length;
            for (int off = 0, n = (int)tok.Length; n > 0;)
            {
                if (fill == packet.Length) SendPacket(false);
                int c = Math.Min(n, packet.Length - fill);
                Buffer.BlockCopy(buf, off, packet, fill, c);
                fill += c; off += c; n -= c;
            }
            tok.SetLength(0);
        }

        /// <summary>Drops token bytes not yet committed.</summary>
        public void Discard() => tok.SetLength(0);

        /// <summary>Sends the rest of the response with the EOM bit.</summary>
        public void EndMessage()
        {
            Commit();
            SendPacket(true);
            net.Flush();
        }

        void SendPacket(bool eom)
        {
            packet[0] = 4; packet[1] = (byte)(eom ? 1 : 0);
            packet[2] = (byte)(fill >> 8); packet[3] = (byte)fill;
            packet[4] = (byte)(spid >> 8); packet[5] = (byte)spid;
            packet[6] = ++packetId; packet[7] = 0;
            net.Write(packet, 0, fill);
            fill = 8;
        }

        #endregion

        #region Tokens

        public void BVarChar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            W.Write((byte)s.Length); W.Write(Encoding.Unicode.GetBytes(s));
        }

        public void DoneToken(byte token, ushort status, ushort curCmd, long count)
        {
            W.Write(token); W.Write(status); W.Write(curCmd); W.Write(count);
            Commit();
        }

        public void Error(int number, string msg, string proc = "")
        {
            const string server = "SQLSTUB";
            if (msg.Length > 4000) msg = msg.Substring(0, 4000);
            if (proc.Length > 128) proc = proc.Substring(0, 128);
            W.Write((byte)0xAA);
            W.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4));
            // State is always 1 and class always 16 here, with a fixed server name and line number
            // 1 written below; SQL Server sends each error's own values.
            W.Write(number); W.Write((byte)1); W.Write((byte)16);
            W.Write((ushort)msg.Length); W.Write(Encoding.Unicode.GetBytes(msg));
            BVarChar(server); BVarChar(proc);
            W.Write(1);
            Commit();
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            W.Write((byte)0xE3); W.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            W.Write(type); BVarChar(newValue); BVarChar(oldValue);
            Commit();
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            W.Write((byte)0xE3); W.Write((ushort)(3 + newValue.Length + oldValue.Length));
            W.Write(type);
            W.Write((byte)newValue.Length); W.Write(newValue);
            W.Write((byte)oldValue.Length); W.Write(oldValue);
            Commit();
        }

        public void LoginAck(uint tdsVersion)
        {
            const string prog = "Microsoft SQL Server";
            W.Write((byte)0xAD); W.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
            W.Write((byte)1);
            W.Write((byte)(tdsVersion >> 24)); W.Write((byte)(tdsVersion >> 16)); W.Write((byte)(tdsVersion >> 8)); W.Write((byte)tdsVersion);
            BVarChar(prog);
            // A fixed server version is reported in this stub, not one taken from a running
            // server.
            W.Write(new byte[] { 12, 0, 0x07, 0xD0 });
            Commit();
        }

        public void ColMetadata(TdsType[] types, string[] names)
        {
            W.Write((byte)0x81); W.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                // Every column goes out with user type 0 and flags 1 (nullable) in this stub; SQL
                // Server sends each column's real nullability and other flags.
                W.Write(0u); W.Write((ushort)1);
                types[i].WriteInfo(W);
                BVarChar(names[i]);
            }
            Commit();
        }

        /// <summary>Writes a ROW token; nothing is written when a value cannot be encoded.</summary>
        public void Row(TdsType[] types, object[] values) => Atomic(() =>
        {
            W.Write((byte)0xD1);
            for (int i = 0; i < types.Length; i++) types[i].WriteValue(W, values[i]);
        });

        void Atomic(Action write)
        {
            try
            {
                write();
                Commit();
            }
            catch
            {
                Discard();
                throw;
            }
        }

        public void ReturnStatus(int value)
        {
            W.Write((byte)0x79); W.Write(value);
            Commit();
        }

        public void ReturnValue(int ordinal, string name, TdsType type, object value) => Atomic(() =>
        {
            W.Write((byte)0xAC); W.Write((ushort)ordinal);
            BVarChar(name);
            W.Write((byte)1); W.Write(0u); W.Write((ushort)1);
            type.WriteInfo(W);
            type.WriteValue(W, value);
        });

        #endregion
    }
}
