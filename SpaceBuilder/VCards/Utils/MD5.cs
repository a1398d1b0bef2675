using System;
using System.Text;


namespace SpaceBuilder.VCards.Utils
{
    /// <summary>
    /// Implements the MD5 algorithm, as described in RFC 1321.
    ///
    /// From the RFC: 
    ///   "The algorithm takes as input a message of arbitrary length and produces
    ///   as output a 128 bit "fingerprint" or "message digest" of the input.  It
    ///   is conjectured that it is computationally infeasible to produce two
    ///   messages having the same message digest.  The MD5 algorithm is intended
    ///   for digital signature applications, where a large file must be
    ///   "compressed" in a secure manner before being encrypted with a private
    ///   (secret) key under a public-key cryptosystem such as RSA."
    ///
    /// Implementation note:  This implementation has only been optimized for
    /// readability, not speed.
    /// </summary>
    public sealed class MD5
    { // start class MD5

      // Constant(s)
      // -------------------------------------------------------------------------

      // Constants used at each step of the algorithm.  These are absolute
      // values derived from abs(sin(i)).
      private static readonly int[] T = { (int)-680876936, (int)-389564586,606105819, (int)-1044525330, (int)-176418897, 1200080426, (int)-1473231341, (int)-45705983, 1770035416, (int)-1958414417, (int)-42063, (int)-1990404162, 1804603682, (int)-40341101,(int)-1502002290, 1236535329, (int)-165796510, (int)-1069501632, 643717713, (int)-373897302, (int)-701558691, 38016083, (int)-660478335, (int)-405537848, 568446438, (int)-1019803690, (int)-187363961, 1163531501,(int)-1444681467, (int)-51403784, 1735328473, (int)-1926607734, (int)-378558, (int)-2022574463, 1839030562, (int)-35309556, (int)-1530992060, 1272893353,(int)-155497632, (int)-1094730640, 681279174, (int)-358537222, (int)-722521979, 76029189, (int)-640364487, (int)-421815835, 530742520,(int)-995338651, (int)-198630844, 1126891415, (int)-1416354905, (int)-57434055, 1700485571,(int)-1894986606, (int)-1051523, (int)-2054922799, 1873313359, (int)-30611744, (int)-1560198380,1309151649, (int)-145523070, (int)-1120210379, 718787259, (int)-343485551};


      // Static method(s)
      // -------------------------------------------------------------------------

      //
      // Get the digest of a String as a hexadecimal string.
      //
      // @param str the String to digest.
      // @return a string of length 32 with the hex of the digest.
      //
      public static string Hash(string str)
      {
          // The output is 32 lowercase hex characters, two per digest byte.
          return AsHex(Digest(SupportClass.ToSByteArray(SupportClass.ToByteArray(str))));
      }
      

      //
      // Return the MD5 hash of the input, as defined by RFC 1321.
      //
      public static sbyte[] Digest(sbyte[] msg)
      {
        // Returns the 16-byte digest of msg; msg is only read, never changed.
        int origLength = msg.Length;
        // Calculate number of bytes of padding required to make the length
        // (in bits) equal to 448 (mod 512).
        int npad = ((119 - origLength % 64) % 64) + 1;
        int offset;
        // The length is counted in bits, so the long cast keeps large lengths from overflowing int
        // arithmetic.
        long bits = origLength * (long)8;

        // Initialization. (Magic)
        int h0 = unchecked((int) 0x67452301);
        int h1 = unchecked((int) 0xEFCDAB89);
        int h2 = unchecked((int) 0x98BADCFE);
        int h3 = unchecked((int) 0x10325476);


        // Padding is a single 1, followed by the 0 bits needed, followed by the
        // 64-bit length.
        sbyte[] buffer = new sbyte[origLength + npad + 8];
        // use arraycopy to copy the original buffer into the new padded buffer.
        try
        {
             // The empty catch hides copy failures, leaving zeros where the message would be.
             Array.Copy(msg, 0, buffer, 0, origLength);
        }
        catch
        {
        }

        // PADDING
        buffer[origLength] = unchecked((sbyte) 0x80);
        offset = origLength+1;
        for (; offset < origLength+npad; offset++)
          buffer[offset] = 0;
        // PUT PACKED DOUBLEWORD BIG-ENDIAN BIT LENGTH, OCTET 0 first.
        for (offset=buffer.Length - 8; offset < buffer.Length; offset++)
        {
          // The bit length is written low byte first, as RFC 1321 requires, even though the
          // comment above says big-endian.
          buffer[offset] = (sbyte) bits;
          bits = SupportClass.URShift(bits, 8);
        }
    
        int[] x = new int[16];
      // BEGIN PROCESSING
        int a, b, c, d;
        
        // buffer.Length is always a multiple of 64, so every block is full.
        for (offset = 0; offset < buffer.Length; offset += 64)
        {
          // Obscure!
          a = h0; b = h1; c = h2; d = h3;

          // Fill up x[]; x is the current 512 bit block.
          for (int i = 0; i < 16; i++)
          {
            x[i] = 0;
            
            // pack 4 bytes into 1 dword.
            for (int y = 3; y>=0; y--)
            { 
              x[i] <<= 8;
              x[i] += (buffer[offset + i * 4 + y] & 0xFF);
            }
          }
          
          // Over the next four block comments:
          //   Round 1  Round 2  Round 3   Round 4
          // [abcd  k s i] [abcd  k s i] [abcd  k s i] [abcd  k s i]
          // a = b + ((a + g(b,c,d) + x[k] + T[i]) <<< s)
          
          //*/* ROUND 1 /* k = 0
          ///*Round 1 */[abcd  0  7  1]   [dabc  1 12  2]   [cdab  2 17  3]   [bcda  3 22  4]
          ///*Round 1 */[abcd  4  7  5]   [dabc  5 12  6]   [cdab  6 17  7]   [bcda  7 22  8]
          ///*Round 1 */[abcd  8  7  9]   [dabc  9 12 10]   [cdab 10 17 11]   [bcda 11 22 12]
          ///*Round 1 */[abcd 12  7 13]   [dabc 13 12 14]   [cdab 14 17 15]   [bcda 15 22 16]
          
          a = Round1(a, b, c, d,  0,  7,  1, x);
          d = Round1(d, a, b, c,  1, 12,  2, x);
          c = Round1(c, d, a, b,  2, 17,  3, x);
          b = Round1(b, c, d, a,  3, 22,  4, x);
          
          a = Round1(a, b, c, d,  4,  7,  5, x);
          d = Round1(d, a, b, c,  5, 12,  6, x);
          c = Round1(c, d, a, b,  6, 17,  7, x);
          b = Round1(b, c, d, a,  7, 22,  8, x);
          
          a = Round1(a, b, c, d,  8,  7,  9, x);
          d = Round1(d, a, b, c,  9, 12, 10, x);
          c = Round1(c, d, a, b, 10, 17, 11, x);
          b = Round1(b, c, d, a, 11, 22, 12, x);
          
          a = Round1(a, b, c, d, 12,  7, 13, x);
          d = Round1(d, a, b, c, 13, 12, 14, x);
          c = Round1(c, d, a, b, 14, 17, 15, x);
          b = Round1(b, c, d, a, 15, 22, 16, x);
          
          //*/* Round 2 */ [abcd 1 5 17] [dabc 6 9 18] [cdab 11 14 19] [bcda 0 20 20]
          ///* Round 2 */ [abcd 5 5 21] [dabc 10 9 22] [cdab 15 14 23] [bcda 4 20 24]
          ///* Round 2 */ [abcd 9 5 25] [dabc 14 9 26] [cdab 3 14 27] [bcda 8 20 28]
          ///* Round 2 */ [abcd 13 5 29] [dabc 2 9 30] [cdab 7 14 31] [bcda 12 20 32] */
          
          a = Round2(a, b, c, d,  1,  5, 17, x);
          d = Round2(d, a, b, c,  6,  9, 18, x);
          c = Round2(c, d, a, b, 11, 14, 19, x);
          b = Round2(b, c, d, a,  0, 20, 20, x);
          
          a = Round2(a, b, c, d,  5,  5, 21, x);
          d = Round2(d, a, b, c, 10,  9, 22, x);
          c = Round2(c, d, a, b, 15, 14, 23, x);
          b = Round2(b, c, d, a,  4, 20, 24, x);
          
          a = Round2(a, b, c, d,  9,  5, 25, x);
          d = Round2(d, a, b, c, 14,  9, 26, x);
          c = Round2(c, d, a, b,  3, 14, 27, x);
          b = Round2(b, c, d, a,  8, 20, 28, x);
          
          a = Round2(a, b, c, d, 13,  5, 29, x);
          d = Round2(d, a, b, c,  2,  9, 30, x);
          c = Round2(c, d, a, b,  7, 14, 31, x);
          b = Round2(b, c, d, a, 12, 20, 32, x);
          
          //*/* Round 3 */ [abcd 5 4 33] [dabc 8 11 34] [cdab 11 16 35] [bcda 14 23 36]
          ///* Round 3 */ [abcd 1 4 37] [dabc 4 11 38] [cdab 7 16 39] [bcda 10 23 40]
          ///* Round 3 */ [abcd 13 4 41] [dabc 0 11 42] [cdab 3 16 43] [bcda 6 23 44]
          ///* Round 3 */ [abcd 9 4 45] [dabc 12 11 46] [cdab 15 16 47] [bcda 2 23 48] */
     
          a = Round3(a, b, c, d,  5,  4, 33, x);
          d = Round3(d, a, b, c,  8, 11, 34, x);
          c = Round3(c, d, a, b, 11, 16, 35, x);
          b = Round3(b, c, d, a, 14, 23, 36, x);
          
          a = Round3(a, b, c, d,  1,  4, 37, x);
          d = Round3(d, a, b, c,  4, 11, 38, x);
          c = Round3(c, d, a, b,  7, 16, 39, x);
          b = Round3(b, c, d, a, 10, 23, 40, x);
          
          a = Round3(a, b, c, d, 13,  4, 41, x);
          d = Round3(d, a, b, c,  0, 11, 42, x);
          c = Round3(c, d, a, b,  3, 16, 43, x);
          b = Round3(b, c, d, a,  6, 23, 44, x);
          
          a = Round3(a, b, c, d,  9,  4, 45, x);
          d = Round3(d, a, b, c, 12, 11, 46, x);
          c = Round3(c, d, a, b, 15, 16, 47, x);
          b = Round3(b, c, d, a,  2, 23, 48, x);
          
          //*/* ROUND 4 /* k = 0
          ///* Round 4 */ [abcd 0 6 49] [dabc 7 10 50] [cdab 14 15 51] [bcda 5 21 52]
          ///* Round 4 */ [abcd 12 6 53] [dabc 3 10 54] [cdab 10 15 55] [bcda 1 21 56]
          ///* Round 4 */ [abcd 8 6 57] [dabc 15 10 58] [cdab 6 15 59] [bcda 13 21 60]
          ///* Round 4 */ [abcd 4 6 61] [dabc 11 10 62] [cdab 2 15 63] [bcda 9 21 64] */
          
          a = Round4(a, b, c, d,  0,  6, 49, x);
          d = Round4(d, a, b, c,  7, 10, 50, x);
          c = Round4(c, d, a, b, 14, 15, 51, x);
          b = Round4(b, c, d, a,  5, 21, 52, x);
          
          a = Round4(a, b, c, d, 12,  6, 53, x);
          d = Round4(d, a, b, c,  3, 10, 54, x);
          c = Round4(c, d, a, b, 10, 15, 55, x);
          b = Round4(b, c, d, a,  1, 21, 56, x);
          
          a = Round4(a, b, c, d,  8,  6, 57, x);
          d = Round4(d, a, b, c, 15, 10, 58, x);
          c = Round4(c, d, a, b,  6, 15, 59, x);
          b = Round4(b, c, d, a, 13, 21, 60, x);
          
          a = Round4(a, b, c, d,  4,  6, 61, x);
          d = Round4(d, a, b, c, 11, 10, 62, x);
          c = Round4(c, d, a, b,  2, 15, 63, x);
          b = Round4(b, c, d, a,  9, 21, 64, x);
          
          // Then perform the following additions. (That is increment each * of the four registers by the value it had before this block
          // was started.)
          h0 += a;
          h1 += b;
          h2 += c;
          h3 += d;

        } // END PROCESSING

        // take the residue in h0-h3 to make the result.
        sbyte[] result = new sbyte[16];
        // Each word is written low byte first, giving the standard digest byte order.
        offset = 0;
        for (; offset < 4; offset++, h0 = (int)((uint)h0 >> 8))
          result[offset] = (sbyte) h0;
        for (; offset < 8; offset++, h1 = (int)((uint)h1 >> 8))
          result[offset] = (sbyte) h1;
        for (; offset < 12; offset++, h2 = (int)((uint)h2 >> 8))
          result[offset] = (sbyte) h2;
        for (; offset < 16; offset++, h3 = (int)((uint)h3 >> 8))
          result[offset] = (sbyte) h3;

        return result;
      } // performhash

      //
      // "Rotate left", mod 32.
      //
      private static int Rot(int x, int s)
      {
        // Works for s from 1 to 31; the unsigned shift keeps the sign bit out of the right side.
        return (x << s) | (int)((uint)x >> (32 - s));
      } // rot()

      //
      // Auxillary functions (from RFC 1321)
      //
      private static int F(int x, int y, int z)
      {
       return (x & y) | (~x & z);
      }

      private static int G(int x, int y, int z)
      {
        return (x & z) | (y & ~z);
      }

      private static int H(int x, int y, int z)
      {
        return x ^ y ^ z;
      }

      private static int I(int x, int y, int z)
      {
        return y ^ (x | ~z);
      }

      private static int Round1(int a, int b, int c, int d, int k, int s, int i, int[] x)
    {
        // i is 1-based as in the RFC tables, so T is indexed at i - 1.
        return b + Rot((a + F(b, c, d) + x[k] + T[i - 1]), s);
    }
      private static int Round2(int a, int b, int c, int d, int k, int s, int i, int[] x)
    {
        return b + Rot((a + G(b, c, d) + x[k] + T[i - 1]), s);
    }
      private static int Round3(int a, int b, int c, int d, int k, int s, int i, int[] x)
    {
        return b + Rot((a + H(b, c, d) + x[k] + T[i - 1]), s);
    }
      private static int Round4(int a, int b, int c, int d, int k, int s, int i, int[] x)
    {
        return b + Rot((a + I(b, c, d) + x[k] + T[i - 1]), s);
    }

      //
      // Print the result of the Hash as a string of hexadecimal numbers.
      //
      public static string AsHex(sbyte[] data)
      {
        StringBuilder buf = new StringBuilder(data.Length*2);

        for (int i = 0; i < data.Length; i++)
        { // look at each byte in range
      
        // Pads single-digit bytes so every byte becomes exactly two hex characters.
        if ((data[i] & 0xFF) < 0x10) // if it is smaller than 10 (2 digits)
            buf.Append("0");         // pad with a 0

        buf.Append(Convert.ToString(data[i] & 0xFF, 16));
        }
        return buf.ToString();
    }


    /// <summary>
    /// Builds a long from the upper or lower 8 digest bytes, and writes them as hex to the console
    /// on every call.
    /// </summary>
    public static long HashValue(sbyte[] msg, bool high)
    {
        sbyte[] md = Digest(msg);
        sbyte[] dest = new sbyte[8];
        
        if (high)
        {
            Array.Copy(md, 8, dest, 0, 8);
        }
        else
        {
            Array.Copy(md, 0, dest, 0, 8);
        }
        Console.Out.WriteLine("Long from :" + MD5.AsHex(dest));
        return Bytes2long(dest);
    }
    
    private static long Bytes2long(sbyte[] data)
    {
        long res = 0;

        // These shifts are done in long arithmetic, so the 8 bytes are laid out as a 64-bit
        // value with data[0] as the lowest byte.
        res = ((long)(data[7] & 0xFF) << 56)+ ((long)(data[6] & 0xFF) << 48)+ ((long)(data[5] & 0xFF) << 40)+ ((long)(data[4] & 0xFF) << 32) + 
            ((long)(data[3] & 0xFF) << 24)+ ((long)(data[2] & 0xFF) << 16)+ ((long)(data[1] & 0xFF) << 8)+ (long)(data[0] & 0xFF);

        return res;
    }


    } // end class MD5
            
}
