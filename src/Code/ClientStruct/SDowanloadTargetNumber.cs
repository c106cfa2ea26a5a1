/*
 * Tracks the download progress of one channel as a current count against a total.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class SDowanloadTargetNumber
	{
		#region Fields and Properties
		private uint m_un32ChannelId;
		public uint ChannelId
		{
			get{return m_un32ChannelId;}
			set{m_un32ChannelId = value;}
		}

		private int m_n32TotalNumber;
		public int TotalNumber
		{
			get { return m_n32TotalNumber; }
			set { m_n32TotalNumber = value; }
		}
		private int m_n32CurNumber;
		public int CurNumber
		{
			get { return m_n32CurNumber; }
			set { m_n32CurNumber = value; }
		}
		#endregion

		#region Public
		/// <summary>
		/// Adds one to CurNumber without comparing it to TotalNumber; for example, two calls from 0
		/// give 2.
		/// </summary>
		public void LoadOneComplete()
		{
			m_n32CurNumber ++;
		}
	    #endregion
	}
}
