using System;
using System.Text;

namespace SpaceBuilder.VCards.Utils
{
    /// <summary>
    /// Static helpers for quoted-printable text; CRLF pairs are hard line breaks and long lines are
    /// split with soft breaks ending in '='.
    /// </summary>
    public class QuotedPrintable
    {
        private QuotedPrintable()
        { /* utility class: no instances */
        }

        private const char CR = '\r';
        private const char LF = '\n';
        private const char SPACE = ' ';
        private const char TAB = '\t';
        private const char EQUAL = '=';
        private const string CRLF = "\r\n";
        private const string HEXDIGITS = "0123456789ABCDEF";
        private const int SOFT_LINEBREAK_CHARS = 75;

        /// <summary>
        ///   Encode a string.</summary>
        /// <param name="data">
        ///   The string to be encoded.</param>
        /// <returns>
        ///   The encoded string.</returns>
        public static string Encode(string data)
        {
            // conversion in1 is done to make sure chars are processed as bytes here.
            sbyte[] bytes = null;
            try
            {
                // Each char becomes one byte here, so Latin-1 text keeps one byte per character;
                // if the encoding lookup throws, the fallback conversion is used instead.
                bytes = SupportClass.ToSByteArray(Encoding.GetEncoding("ISOLatin1").GetBytes(data));
            }
            catch (Exception)
            {
                bytes = SupportClass.ToSByteArray(SupportClass.ToByteArray(data));
            }
            int size = bytes.Length;
            StringBuilder buffer = new StringBuilder(2 * size);
            StringBuilder line = new StringBuilder(240);  // leave some slack!
            StringBuilder white = new StringBuilder(80);
            for (int i = 0; i < size; ++i)
            {
                // The sbyte is sign-extended, so bytes 0x80 and above give chars above 0x7E and
                // are hex-encoded; AppendHex masks them back to 0..255.
                char c = (char) bytes[i];
                // Only a CR directly followed by LF is a hard break; a lone CR or LF falls through
                // and is hex-encoded.
                if (c == CR && i != size - 1 && bytes[i + 1] == LF)
                {
                    EncodeEndOfLine(buffer, line, white);
                    ++i; // skip LF
                    continue;
                }
                // space & tab are a problem.  Buffer them until a non-ws char is seen.
                if (c == SPACE || c == TAB)
                {
                    // Whitespace is held back because trailing space or tab before a line break
                    // must be encoded, while inner whitespace stays literal.
                    white.Append(c);
                    continue;
                }
                // output buffered whitespace
                if (white.Length > 0)
                {
                    line.Append(white);
                    white.Length = 0;
                }
                // the ONLY characters you can literally are the printable ones, ~ and above are octets, and = is special
                if ((c < 0x21) || (c > 0x7E) || (c == EQUAL))
                    AppendHex(line, c);
                else
                    line.Append(c);
            }
            // flush partial line (won't happen if input is \r\n terminated or if empty)
            if ((line.Length > 0) || (white.Length > 0))
                EncodeEndOfLine(buffer, line, white);
            return buffer.ToString();
        }
        /// <summary>
        ///  termination with soft-linebreak, flushes raw data.</summary>
        /// <param name="buffer">
        ///  StringBuilder, where buffer is copied.</param>
        /// <param name="line">
        ///  StringBuilder, contains partial line. (which is then cleared)</param>
        /// <param name="white">
        ///  whitespace, which is added before linebreak.
        ///  usually trailing space or tab. (which is then cleared)</param>
        private static void EncodeEndOfLine(StringBuilder buffer, StringBuilder line, StringBuilder white)
        {
            int i;
            for (i = 0; i < white.Length; i++)
                AppendHex(line, white[i]);
            // write a soft linebreak according to spec, add a linebreak character to buffer.
            int next;
            // Splits the line into chunks of at most 75 characters, each ending in "=" plus CRLF
            // except the last.
            string lineString = line.ToString();
            int lineLength = lineString.Length;
            for (i = 0; i < lineLength; i = next)
            {
                next = i + SOFT_LINEBREAK_CHARS;
                // if remainder is <= SOFT_LINEBREAK_CHARS + CR
                if ((next == lineLength - 1) || (next > lineLength))
                    next = lineLength;
                if (next > 2)
                {
                    // Pulls the break back so an "=XX" escape is never cut in two; for example a
                    // chunk ending "=4" moves next back by 2.
                    if (lineString[next - 1] == EQUAL) next--;
                    if (lineString[next - 2] == EQUAL) next -= 2;
                }
                buffer.Append(lineString.Substring(i, next - i));
                if (next != lineLength)
                    buffer.Append(EQUAL);
                buffer.Append(CRLF);
            }
            line.Length = 0;
            white.Length = 0;
        }
        private static void AppendHex(StringBuilder line, int c)
        {
            // Masking keeps the index within 0..255, so sign-extended bytes still map to two hex
            // digits: 0xE9 gives "=E9".
            c &= 0xFF;
            line.Append(EQUAL);
            line.Append(HEXDIGITS[(c >> 4)]);
            line.Append(HEXDIGITS[(c & 0x0F)]);
        }


        /// <summary>
        /// Turns "=XX" into one char and drops "=" CRLF soft breaks; only uppercase hex is
        /// recognised, and an invalid pair is copied through unchanged.
        /// </summary>
        public static string Decode(string s)
        {
            StringBuilder strBuf = new StringBuilder(s.Length);
            StringBuilder whiteBuf = new StringBuilder(80);  // usually buffered only 1 char

            int size = s.Length;
            for (int i = 0; i < size; ++i)
            {
                char c = s[i];
                // An "=" among the last two characters has no full pair after it and falls through
                // to the literal branch.
                if ((c == EQUAL) && (i + 2 < size))
                {
                    if (whiteBuf.Length > 0)
                        strBuf.Append(whiteBuf);
                    whiteBuf.Length = 0;
                    char one = s[++i];
                    char two = s[++i];
                    if ((one == CR) && (two == LF))
                        continue;  // soft line break
                    int ret = HEXDIGITS.IndexOf(one);
                    int shi = HEXDIGITS.IndexOf(two);
                    if ((ret == -1) || (shi == -1))
                    {
                        strBuf.Append(EQUAL);
                        strBuf.Append(one);
                        strBuf.Append(two);
                    }
                    else
                    {
                        strBuf.Append((char) ((ret << 4) | shi));  // decode a single character.
                    }
                }
                // unencoded whitespace.  Need to potentially strip off some chars.
                else if ((c == ' ') || (c == (char)9))
                {
                    // Whitespace is held until a non-whitespace char arrives, so whitespace at the
                    // end of the input is dropped.
                    whiteBuf.Append(c);
                    continue;
                }
                else
                {
                    if (whiteBuf.Length > 0)
                        strBuf.Append(whiteBuf);
                    strBuf.Append(c);
                    whiteBuf.Length = 0;
                }
            }
            return strBuf.ToString();
        }
    }
}
