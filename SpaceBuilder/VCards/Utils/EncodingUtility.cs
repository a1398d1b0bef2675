namespace SpaceBuilder.VCards.Utils
{
    using System;
    using System.IO;

    /// <summary>
    /// Provides methods for performing stream encoding, decoding etc.
    /// </summary>
    public class EncodingUtility
    {
        /// <summary>
        /// Decodes the Base64 encoded data.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the decoded data.</returns>
        public static sbyte[] DecodeBase64(sbyte[] data)
        {
            return Base64.Decode(data);
        }

        /// <summary>
        /// Decodes the Base64 encoded data.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the decoded data.</returns>
        public static sbyte[] DecodeBase64(System.String data)
        {
            // The string is turned into bytes before decoding, so it must contain only Base64
            // characters.
            return Base64.Decode(SupportClass.ToSByteArray(SupportClass.ToByteArray(data)));
        }

        /// <summary>
        /// Encodes the data with Base64.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the encoded data.</returns>
        public static sbyte[] EncodeBase64(sbyte[] data)
        {
            return Base64.Encode(data);
        }

        /// <summary>
        /// Decodes the Quoted-Printable encoded data. Does not remove the soft-line break.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the decoded data.</returns>
        public static System.String DecodeQP(System.String data)
        {
            // Soft line breaks are not removed here; callers must join folded lines first.
            return QuotedPrintable.Decode(data);
        }

        /// <summary>
        /// Encodes the data with Quoted-Printable.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the encoded data.</returns>
        public static System.String EncodeQP(System.String data)
        {
            return QuotedPrintable.Encode(data);
        }

        /// <summary>
        /// Removes whitespace characters from a byte array. 
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the data without whitespace.</returns>
        public static sbyte[] RemoveWhiteSpace(sbyte[] data)
        {
            // Drops only LF, CR, tab and space, which are the characters that may fold Base64
            // text. Example: "QU J\r\nD" becomes "QUJD".
            MemoryStream bOut = new MemoryStream(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                // skip line feed, carriage return, tab and space. 
                if (data[i] == 0x0A || data[i] == 0x0D || data[i] == 0x09 || data[i] == 0x20)
                    continue;

                bOut.WriteByte((System.Byte) data[i]);
            }
            return SupportClass.ToSByteArray(bOut.ToArray());
        }

        /// <summary>
        /// Removes whitespace characters from a stream. 
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the data without whitespace.</returns>
        public static System.IO.Stream RemoveWhiteSpace(System.IO.Stream data)
        {
            // Only the bytes from the current position on are read, and the stream is left at its
            // end. Length must fit in an int for the capacity.
            long length = data.Length - data.Position;
            MemoryStream bOut = new MemoryStream((System.Int32) length);
            int tmp = 0;
            while (tmp != - 1)
            {
                tmp = data.ReadByte();
                if (tmp == - 1)
                    break;

                // skip line feed, carriage return, tab and space.
                if (tmp == 0x0A || tmp == 0x0D || tmp == 0x09 || tmp == 0x20)
                    continue;

                bOut.WriteByte((System.Byte) tmp);
            }

            // The result is a new stream positioned at 0 and the input is not rewound.
            return new MemoryStream(SupportClass.ToByteArray(SupportClass.ToSByteArray(bOut.ToArray())));
        }

        /// <summary>
        /// The two bytes backslash and 'n', the escaped line break written in place of CR, LF or CR
        /// LF.
        /// </summary>
        private static readonly sbyte[] NEWLINE_ENC = new sbyte[]{(sbyte) (int) 0x5C, (sbyte) (int) 0x6E};

        /// <summary>
        /// Encodes LineBreaks. Replaces CR and LF occurrences with \n.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the encoded data.</returns>
        public static sbyte[] EncodeLineBreaks(sbyte[] data)
        {
            try
            {
                MemoryStream bOut = new MemoryStream(data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    // A CR LF pair becomes one escape, not two. Example: "a\r\nb" gives "a\nb"
                    // with a literal backslash-n, four bytes instead of five.
                    if (data[i] == (sbyte) '\r' && i + 1 < data.Length && data[(i + 1)] == (sbyte) '\n')
                    {
                        sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                        bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                        // skip \n
                        i++;
                    }
                    else if (data[i] == (sbyte) '\r')
                    {
                        sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                        bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                    }
                    else if (data[i] == (sbyte) '\n')
                    {
                        sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                        bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                    }
                    else
                    {
                        bOut.WriteByte((System.Byte) data[i]);
                    }
                }
                return SupportClass.ToSByteArray(bOut.ToArray());
            }
            catch (System.Exception)
            {
                // On any error the input is returned unchanged, so callers cannot tell whether
                // line breaks were encoded.
                return data;
            }
        }

        /// <summary>
        /// Encodes LineBreaks. Replaces CR and LF occurrences with \n.
        /// </summary>
        /// <param name="str">the source string.</param>
        /// <returns>the encoded string.</returns>
        public static System.String EncodeLineBreaks(System.String str)
        {
            // The string goes through byte conversions both ways, so characters outside one byte
            // may not survive the round trip.
            return new System.String(
                SupportClass.ToCharArray(SupportClass.ToByteArray(EncodeLineBreaks(SupportClass.ToSByteArray(SupportClass.ToByteArray(str))))));
        }

        /// <summary>
        /// Encodes LineBreaks. Replaces CR and LF occurrences with \n.
        /// </summary>
        /// <param name="data">the source data.</param>
        /// <returns>the encoded data.</returns>
        public static System.IO.Stream EncodeLineBreaks(System.IO.Stream data)
        {
            long length = data.Length - data.Position;
            MemoryStream bOut = new MemoryStream((System.Int32) length);
            int tmp = 0;
            while (tmp != - 1)
            {
                tmp = data.ReadByte();
                if (tmp == - 1)
                    break;

                // After a CR one more byte is read to detect CR LF. Each further CR in a row
                // writes the escape for the CR before it.
                if (tmp == (sbyte) '\r')
                {
                    tmp = data.ReadByte();
                    while (tmp == (sbyte) '\r')
                    {
                        bOut.Write(SupportClass.ToByteArray(EncodingUtility.NEWLINE_ENC), 0, EncodingUtility.NEWLINE_ENC.Length);
                        tmp = data.ReadByte();
                    }

                    if (tmp == (sbyte) '\n')
                    {
                        sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                        bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                    }
                    else
                    {
                        sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                        bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                        // At end of stream after a lone CR only the escape is written, and the
                        // outer loop then stops on the next read.
                        if (tmp != - 1)
                            bOut.WriteByte((System.Byte) tmp);
                    }
                }
                else if (tmp == (sbyte) '\n')
                {
                    sbyte[] ns = EncodingUtility.NEWLINE_ENC;
                    bOut.Write(SupportClass.ToByteArray(ns), 0, ns.Length);
                }
                else
                {
                    bOut.WriteByte((System.Byte) tmp);
                }
            }

            return new MemoryStream(SupportClass.ToByteArray(SupportClass.ToSByteArray(bOut.ToArray())));
        }
    }
}
