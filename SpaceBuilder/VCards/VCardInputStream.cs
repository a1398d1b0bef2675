/*
 * Reads a vCard stream as logical lines. It joins folded lines, meaning a break followed by a
 * space or tab, and quoted-printable soft breaks, meaning "=" at the end of a line. ReadLine pulls
 * characters through ReadCharacter, which first serves a single pushed-back character before
 * reading the stream. UnreadCharacter pushes a lookahead back when that character belongs to the
 * next step or the next line. Reaching the end of the stream ends the current line and makes
 * HasLine return false.
 */
using System.IO;
using System.Text;

namespace SpaceBuilder.VCards
{
    public class VCardInputStream
	{
        public const char CR = '\r';
        public const char LF = '\n';
        public const char SPACE = ' ';
        public const char HTAB = '\t';
        public const char EQUAL = '=';

        private StreamReader m_Input;
        private int m_Char;
        private bool m_hasLine = true;

        private bool m_Unread = false;

        public VCardInputStream(Stream in_Renamed)
		{
            m_Input = new StreamReader(in_Renamed, Encoding.Default);
        }

        public VCardInputStream(Stream in_Renamed, string enc)
        {
            m_Input = new StreamReader(in_Renamed, Encoding.GetEncoding(enc));

        }

        public virtual string ReadLine()
		{
			StringBuilder strbuff = new StringBuilder(100);
			bool stop = false;
			char c = '\u0000';
			bool isQuotedPrintable = false;

			try
			{
				while (!stop)
				{
					c = ReadCharacter();

					// An "=" directly before a break is dropped and marks a soft break. Any other
					// "=" is kept, and the lookahead is pushed back for the next pass.
					if (c == '=')
					{
						c = ReadCharacter();
						if (c == CR || c == LF)
						{
							isQuotedPrintable = true;
                        }
                        else
                        {
							isQuotedPrintable = false;
							strbuff.Append('=');
						}
						UnreadCharacter(c);
					}
					else if (c == CR || c == LF)
					{
						c = ReadCharacter();

						if (c == SPACE || c == HTAB)
						{
							continue;
						}
						else if (c == CR || c == LF)
						{
							c = ReadCharacter();
							if (c == SPACE || c == HTAB)
							{
								continue;
							}
							else if (c == CR || c == LF)
							{
								// An empty line; the break is put back and read again.
								UnreadCharacter(c);
								continue;
							}
							else
							{
								// After "=\r\n", the first character of the next physical line is
								// appended and the line continues.
								if (isQuotedPrintable)
								{
									isQuotedPrintable = false;
									strbuff.Append(c);
								}
								else
								{
									UnreadCharacter(c);
									stop = true;
								}
							}
						}
						else
						{
							UnreadCharacter(c);
							if (isQuotedPrintable)
							{
								isQuotedPrintable = false;
							}
							else
							{
								stop = true;
							}
						}
					}
					else
					{
						strbuff.Append(c);
					}
				}
			}
			catch (EndOfStreamException)
			{
				// End of Stream doesn't matter here as we have reached EOF
			}
			return strbuff.ToString();
		}

		private char ReadCharacter() 
		{
			int nextChar;
			if (m_Unread)
			{
				nextChar = m_Char;
				m_Unread = false;
			}
			else
			{
				nextChar = m_Input.Read();
			}

			if (nextChar == - 1)
			{
				m_hasLine = false;

				throw new EndOfStreamException();
			}

			return (char) nextChar;
		}

		private void UnreadCharacter(char b)
		{
			m_Unread = true;
			m_Char = b;
		}

		public virtual bool HasLine()
		{
			return m_hasLine;
		}
	}
    
}
