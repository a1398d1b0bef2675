// Stand-in for SQL Server written for this project (SQL Server can't be had here):
// a TDS front end over PostgreSQL. This file: TDS TYPE_INFO descriptors and value codecs.
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStub
{
    /// <summary>An error to send to the client as a TDS ERROR token.</summary>
    sealed class TdsError : Exception
    {
        public readonly int Number;

        public TdsError(int number, string message) : base(message) { Number = number; }
    }

    /// <summary>A TDS TYPE_INFO plus the codec of its values.</summary>
    /// <remarks>Values are kept as long, bool, double, BigInteger (decimal/money, already scaled to
    /// <see cref="Scale"/>), DateTime, Guid, string or byte[]; null is NULL.</remarks>
    sealed class TdsType
    {
        #region Constants

        public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DecimalN = 0x6A, NumericN = 0x6C, DateTimeN = 0x6F,
            Guid = 0x24, NVarChar = 0xE7, NChar = 0xEF, VarChar = 0xA7, Char = 0xAF, VarBinary = 0xA5, Binary = 0xAD,
            Text = 0x23, NText = 0x63, Image = 0x22;

        /// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// VARCHAR, CHAR and TEXT values are always encoded and decoded as code page 1252 in this
        /// stub, whatever collation the client sends or the data has; SQL Server converts them by
        /// the collation of the column or parameter.
        /// </summary>
        public static readonly Encoding Ansi = GetAnsi();
        static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);
        static readonly DateTime MinDateTime = new DateTime(1753, 1, 1);
        static readonly DateTime MaxDateTime = new DateTime(9999, 12, 31, 23, 59, 59, 997);

        static Encoding GetAnsi()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1252);
        }

        #endregion

        public byte Token;
        public int Length;
        public byte Precision, Scale;

        public TdsType(byte token, int length, byte precision = 0, byte scale = 0)
        {
            Token = token; Length = length; Precision = precision; Scale = scale;
        }

        public bool IsPlp => Length == 0xFFFF && (Token == NVarChar || Token == VarChar || Token == VarBinary);
        bool IsUnicode => Token == NVarChar || Token == NChar || Token == NText;
        bool IsAnsi => Token == VarChar || Token == Char || Token == Text;
        bool IsBinary => Token == VarBinary || Token == Binary || Token == Image;
        bool IsLong => Token == Text || Token == NText || Token == Image;

        public static TdsType NVarCharMax() => new TdsType(NVarChar, 0xFFFF);

        #region Reading (RPC parameters)

        /// <summary>Reads a TYPE_INFO (SqlClient sends the nullable forms of fixed-length types).</summary>
        public static TdsType Read(BinaryReader r)
        {
            byte tok = r.ReadByte();
            switch (tok)
            {
                case IntN: case BitN: case FltN: case DateTimeN: case Guid:
                    return new TdsType(tok, r.ReadByte());
                case DecimalN: case NumericN:
                    return new TdsType(DecimalN, r.ReadByte(), r.ReadByte(), r.ReadByte());
                case NVarChar: case NChar: case VarChar: case Char:
                    var t = new TdsType(tok, r.ReadUInt16());
                    // The five collation bytes are read and ignored here, while SQL Server uses
                    // them to interpret the parameter's text.
                    r.ReadBytes(5);
                    return t;
                case VarBinary: case Binary:
                    return new TdsType(tok, r.ReadUInt16());
                case Text: case NText: case Image:
                    var l = new TdsType(tok, r.ReadInt32());
                    if (tok != Image) r.ReadBytes(5);
                    return l;
                default:
                    // Any other TYPE_INFO, such as the MONEYN, DATE, TIME or DATETIME2 forms, gets
                    // error 50000 in this stub, whereas SQL Server accepts these as RPC
                    // parameters.
                    throw new TdsError(50000, $"Parameter type 0x{tok:X2} is not supported by this server.");
            }
        }

        /// <summary>Reads a value of this type (TYPE_VARBYTE as sent in RPC parameters).</summary>
        public object ReadValue(BinaryReader r)
        {
            if (IsPlp) return Decode(ReadPlp(r));
            if (IsLong)
            {
                int n = r.ReadInt32();
                return n == -1 ? null : Decode(r.ReadBytes(n));
            }
            if (Token == NVarChar || Token == NChar || Token == VarChar || Token == Char || IsBinary)
            {
                int n = r.ReadUInt16();
                return n == 0xFFFF ? null : Decode(r.ReadBytes(n));
            }
            int len = r.ReadByte();
            return len == 0 ? null : Decode(r.ReadBytes(len));
        }

        static byte[] ReadPlp(BinaryReader r)
        {
            ulong total = r.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n));
            return ms.ToArray();
        }

        object Decode(byte[] b)
        {
            if (b == null) return null;
            if (IsUnicode) return Encoding.Unicode.GetString(b);
            if (IsAnsi) return Ansi.GetString(b);
            if (IsBinary) return b;
            switch (Token)
            {
                case IntN:
                    return b.Length switch { 1 => (long)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
                case BitN: return b[0] != 0;
                case FltN: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                case DecimalN:
                    var m = new BigInteger(b.AsSpan(1), isUnsigned: true);
                    return b[0] == 0 ? -m : m;
                case DateTimeN:
                    if (b.Length == 4) return Epoch1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return Epoch1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds((int)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5));
                case Guid: return new System.Guid(b);
            }
            throw new TdsError(50000, $"Parameter type 0x{Token:X2} is not supported by this server.");
        }

        /// <summary>The Npgsql type and value for a parameter of this type.</summary>
        public (NpgsqlDbType, object) ToNpgsql(object v)
        {
            switch (Token)
            {
                case IntN when Length <= 2: return (NpgsqlDbType.Smallint, v == null ? null : Convert.ToInt16(v));
                case IntN when Length == 4: return (NpgsqlDbType.Integer, v == null ? null : Convert.ToInt32(v));
                case IntN: return (NpgsqlDbType.Bigint, v);
                case BitN: return (NpgsqlDbType.Boolean, v);
                case FltN: return Length == 4 ? (NpgsqlDbType.Real, v == null ? null : Convert.ToSingle(v)) : (NpgsqlDbType.Double, v);
                case DecimalN:
                    return (NpgsqlDbType.Numeric, v == null ? null : decimal.Parse(FormatScaled((BigInteger)v, Scale), CultureInfo.InvariantCulture));
                case DateTimeN: return (NpgsqlDbType.Timestamp, v);
                case Guid: return (NpgsqlDbType.Uuid, v);
            }
            return IsBinary ? (NpgsqlDbType.Bytea, v) : (NpgsqlDbType.Text, v);
        }

        #endregion

        #region Text conversion (PostgreSQL text form to value)

        /// <summary>Parses PostgreSQL's text form of a value into this type's value.</summary>
        public object FromText(string s)
        {
            if (s == null) return null;
            var ci = CultureInfo.InvariantCulture;
            switch (Token)
            {
                case IntN:
                    if (s == "t" || s == "f") return s == "t" ? 1L : 0L;
                    return long.TryParse(s, NumberStyles.Integer, ci, out long l) ? l : (long)Math.Round(decimal.Parse(s, NumberStyles.Float, ci));
                case BitN:
                    s = s.Trim().ToLowerInvariant();
                    return s == "t" || s == "true" || s == "y" || s == "yes" || s == "on" || s != "f" && s != "false" && s != "n" && s != "no" && s != "off" && decimal.Parse(s, ci) != 0;
                case FltN: return double.Parse(s, NumberStyles.Float, ci);
                case DecimalN: return ParseScaled(s, Scale);
                case DateTimeN: return ParseDate(s);
                case Guid: return System.Guid.Parse(s);
            }
            if (IsBinary) return s.StartsWith("\\x") ? Convert.FromHexString(s.AsSpan(2)) : Encoding.UTF8.GetBytes(s);
            return s;
        }

        /// <summary>Parses a decimal number into an integer scaled by 10^scale (rounded half away from zero).</summary>
        public static BigInteger ParseScaled(string s, int scale)
        {
            if (s.IndexOfAny(new[] { 'e', 'E' }) >= 0) s = decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            s = s.Trim();
            bool neg = s.StartsWith('-');
            s = s.TrimStart('-', '+');
            int dot = s.IndexOf('.');
            string ip = dot < 0 ? s : s.Substring(0, dot), fp = dot < 0 ? "" : s.Substring(dot + 1);
            bool roundUp = fp.Length > scale && fp[scale] >= '5';
            fp = fp.Length > scale ? fp.Substring(0, scale) : fp.PadRight(scale, '0');
            var m = BigInteger.Parse("0" + ip + fp, CultureInfo.InvariantCulture) + (roundUp ? 1 : 0);
            if (m.GetByteCount(isUnsigned: true) > 16) throw new TdsError(8115, $"Arithmetic overflow converting {s} to decimal.");
            return neg ? -m : m;
        }

        public static string FormatScaled(BigInteger m, int scale)
        {
            string d = BigInteger.Abs(m).ToString(CultureInfo.InvariantCulture).PadLeft(scale + 1, '0');
            return (m.Sign < 0 ? "-" : "") + (scale == 0 ? d : d.Substring(0, d.Length - scale) + "." + d.Substring(d.Length - scale));
        }

        static DateTime ParseDate(string s)
        {
            if (s == "infinity") return MaxDateTime;
            if (s == "-infinity" || s.EndsWith(" BC")) return MinDateTime;
            int cut = s.Length;
            for (int i = 10; i < s.Length; i++)
                if (s[i] == '+' || s[i] == '-') { cut = i; break; }
            return DateTime.Parse(s.Substring(0, cut), CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        #endregion

        #region Writing (result columns and output parameters)

        /// <summary>This type as it may be sent back: long types become (MAX) types, decimals get full size.</summary>
        public TdsType ForOutput()
        {
            // TEXT, NTEXT and IMAGE are reported as the MAX types, and decimals as precision 38
            // with 17-byte values, in this stub; SQL Server describes each column with its
            // declared type and precision.
            switch (Token)
            {
                case Text: return new TdsType(VarChar, 0xFFFF);
                case NText: return NVarCharMax();
                case Image: return new TdsType(VarBinary, 0xFFFF);
                case DecimalN: return new TdsType(DecimalN, 17, 38, Scale);
            }
            return this;
        }

        public void WriteInfo(BinaryWriter w)
        {
            w.Write(Token);
            switch (Token)
            {
                case DecimalN: case NumericN: w.Write((byte)Length); w.Write(Precision); w.Write(Scale); break;
                case NVarChar: case NChar: case VarChar: case Char: w.Write((ushort)Length); w.Write(Collation); break;
                case VarBinary: case Binary: w.Write((ushort)Length); break;
                default: w.Write((byte)Length); break;
            }
        }

        public void WriteValue(BinaryWriter w, object v)
        {
            bool nul = v == null || v is DBNull;
            if (IsPlp || Token == NVarChar || Token == NChar || Token == VarChar || Token == Char || IsBinary)
            {
                byte[] b = nul ? null : v as byte[] ?? (IsUnicode ? Encoding.Unicode : Ansi).GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                if (IsPlp)
                {
                    w.Write(nul ? ulong.MaxValue : (ulong)b.Length);
                    if (nul) return;
                    if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                    w.Write(0);
                    return;
                }
                if (nul) { w.Write((ushort)0xFFFF); return; }
                int n = Math.Min(b.Length, Length & ~(IsUnicode ? 1 : 0));
                w.Write((ushort)n); w.Write(b, 0, n);
                return;
            }
            if (nul) { w.Write((byte)0); return; }
            switch (Token)
            {
                case IntN:
                    long l = Convert.ToInt64(v);
                    w.Write((byte)Length);
                    if (Length == 1) w.Write((byte)l); else if (Length == 2) w.Write((short)l); else if (Length == 4) w.Write((int)l); else w.Write(l);
                    break;
                case BitN: w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                case FltN:
                    w.Write((byte)Length);
                    if (Length == 4) w.Write(Convert.ToSingle(v)); else w.Write(Convert.ToDouble(v));
                    break;
                case DecimalN: case NumericN:
                    var m = (BigInteger)v;
                    w.Write((byte)Length); w.Write((byte)(m.Sign < 0 ? 0 : 1));
                    var mag = new byte[Length - 1];
                    BigInteger.Abs(m).TryWriteBytes(mag, out _, isUnsigned: true);
                    w.Write(mag);
                    break;
                case DateTimeN: WriteDateTime(w, (DateTime)v); break;
                case Guid: w.Write((byte)16); w.Write(((System.Guid)v).ToByteArray()); break;
                default: throw new TdsError(50000, $"Cannot send type 0x{Token:X2}.");
            }
        }

        void WriteDateTime(BinaryWriter w, DateTime d)
        {
            // Dates outside the DATETIME range are clamped to its ends here, whereas SQL Server
            // raises an out-of-range conversion error.
            d = d < MinDateTime ? MinDateTime : d > MaxDateTime ? MaxDateTime : d;
            int days = (d.Date - Epoch1900).Days;
            if (Length == 4)
            {
                w.Write((byte)4); w.Write((ushort)Math.Max(0, days)); w.Write((ushort)(d.TimeOfDay.Ticks / TimeSpan.TicksPerMinute));
                return;
            }
            long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
            if (ticks >= 300L * 86400) { days++; ticks = 0; }
            w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
        }

        #endregion
    }
}
