/*
 * Stores ints, uints, floats, bytes and length-prefixed strings in a growing byte array in
 * little-endian order, and reads them back from a separate read position. Writes append at
 * m_n32Size through Write, and reads consume from m_n32ReadPos through Read. Values must therefore
 * be read back in the order and types they were added.
 */
using System;
using System.Text;

namespace OBVOLIX.FenraRa.Tools
{
	//可增长的字节缓冲，带读位置，小端
	public class CMemBuffer_Normal
	{
		byte[] m_pbyBuffer = new byte[64];
		int m_n32Size;
		int m_n32ReadPos;

		void Write(byte[] pbyData)
		{
			if (m_n32Size + pbyData.Length > m_pbyBuffer.Length)
			{
				// Grows to twice the capacity or to exactly what is needed, whichever is larger:
				// with 64 bytes of which 60 are used, adding 8 gives max(128, 68) = 128.
				Array.Resize(ref m_pbyBuffer, Math.Max(m_pbyBuffer.Length * 2, m_n32Size + pbyData.Length));
			}
			Array.Copy(pbyData, 0, m_pbyBuffer, m_n32Size, pbyData.Length);
			m_n32Size += pbyData.Length;
		}

		byte[] Read(int n32Length)
		{
			// Checks against the bytes written, not the capacity, and throws before the read
			// position moves.
			if (m_n32ReadPos + n32Length > m_n32Size)
			{
				throw new IndexOutOfRangeException("CMemBuffer_Normal: read past the end");
			}
			byte[] pbyData = new byte[n32Length];
			Array.Copy(m_pbyBuffer, m_n32ReadPos, pbyData, 0, n32Length);
			m_n32ReadPos += n32Length;
			return pbyData;
		}

		static byte[] LittleEndian(byte[] pbyData)
		{
			// Reverses in place only on big-endian hosts; the same call serves both writing and
			// reading because a reversal undoes itself.
			if (!BitConverter.IsLittleEndian) Array.Reverse(pbyData);
			return pbyData;
		}

		public void Add(int n32Value) { Write(LittleEndian(BitConverter.GetBytes(n32Value))); }
		public void Add(uint un32Value) { Write(LittleEndian(BitConverter.GetBytes(un32Value))); }
		public void Add(float fValue) { Write(LittleEndian(BitConverter.GetBytes(fValue))); }
		public void Add(byte byValue) { Write(new byte[] { byValue }); }

		//字符串：uint字节数，然后是目标编码的字节
		public void Add(string pszValue, Encoding pcSrcEncoding, Encoding pcDstEncoding)
		{
			// A null string is written as empty, and the uint prefix counts bytes in the
			// destination encoding, not characters.
			byte[] pbyData = Encoding.Convert(pcSrcEncoding, pcDstEncoding, pcSrcEncoding.GetBytes(pszValue ?? string.Empty));
			Add((uint)pbyData.Length);
			Write(pbyData);
		}

		public int GetInt32() { return BitConverter.ToInt32(LittleEndian(Read(4)), 0); }
		public uint GetUInt32() { return BitConverter.ToUInt32(LittleEndian(Read(4)), 0); }
		public float GetFloat() { return BitConverter.ToSingle(LittleEndian(Read(4)), 0); }
		public byte GetByte() { return Read(1)[0]; }

		public string GetString(uint un32Size, Encoding pcSrcEncoding, Encoding pcDstEncoding)
		{
			// Reads un32Size raw bytes, normally the prefix just taken with GetUInt32, and
			// converts them from the destination encoding back to the source one.
			return pcSrcEncoding.GetString(Encoding.Convert(pcDstEncoding, pcSrcEncoding, Read((int)un32Size)));
		}

		public void GetByteArray(byte[] pbyData, int n32Length)
		{
			Array.Copy(Read(n32Length), pbyData, n32Length);
		}

		/// <summary>
		/// Counts bytes written, not the buffer's capacity, which can be larger after growth.
		/// </summary>
		public int GetMsgSize() { return m_n32Size; }
		public int GetReadPos() { return m_n32ReadPos; }
	}

	public struct SGUID_KEY
	{
	}
}
