/*
 * Holds text as an in-memory list of lines with a cursor, so lines can be read, inserted and
 * written back. Load fills the list and rewinds; ReadLine, WriteLine and Seek share the cursor
 * m_position, kept between 0 and the line count; Flash writes every line from the start.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Windows.Forms;

namespace AlbumMaker
{
  public class ReadWriteBuffer
  {
    protected List<String> m_buffer = new List<String>();
    protected int m_position = 0;

    public Int32 Position { get { return m_position; } }
    public bool EndOfBuffer { get { return m_position == m_buffer.Count; } }

    /// <summary>
    /// Clamps the target to 0..Count. With 5 lines, End with offset 2 gives 3 and Current with
    /// offset 10 gives 5. An empty buffer leaves the position unchanged.
    /// </summary>
    public Int32 Seek(Int64 offset, SeekOrigin origin)
    {
      if (m_buffer.Count > 0)
      {
        if (origin == SeekOrigin.Begin)
        {
          m_position = (Int32)Math.Min(Math.Max(offset, 0), m_buffer.Count);
        }
        else if (origin == SeekOrigin.Current)
        {
          m_position = (Int32)Math.Min(Math.Max(m_position + offset, 0), m_buffer.Count);
        }
        else if (origin == SeekOrigin.End)
        {
          m_position = (Int32)Math.Min(Math.Max(m_buffer.Count - offset, 0), m_buffer.Count);
        }
      }

      return m_position;
    }

    public String ReadLine()
    {
      String result = String.Empty;

      if (m_position < m_buffer.Count)
      {
        result = m_buffer[m_position++];
      }

      return result;
    }

    /// <summary>
    /// Inserts at the cursor instead of overwriting, shifting later lines down by one.
    /// </summary>
    public void WriteLine(String value)
    {
      m_buffer.Insert(m_position++, value);
    }

    public void Clear()
    {
      m_buffer.Clear();
      m_position = 0;
    }

    public void Load(StreamReader streamReader)
    {
      Clear();

      while (!streamReader.EndOfStream)
      {
        WriteLine(streamReader.ReadLine());
      }

      Seek(0, SeekOrigin.Begin);
    }

    public void Flash(StreamWriter streamWriter)
    {
      Seek(0, SeekOrigin.Begin);

      while (!EndOfBuffer)
      {
        streamWriter.WriteLine(ReadLine());
      }
    }
  }
}
