/*
 * Links a user id to a channel id with an EnterNum count. All members are plain get/set
 * properties; nothing here increments EnterNum or checks the ids.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class CUserChannelInfo
	{
	    #region private
		/// <summary>
		/// Id
		/// </summary>
		private uint m_un32Id;
		public uint Id
		{
			get{return m_un32Id; }
			set { m_un32Id = value;}
		}

		private uint m_un32UserId;

		public uint UserId
		{
			get { return m_un32UserId; }
			set { m_un32UserId = value; }
		}
		
		private uint m_un32ChannelId;
		
		public uint ChannelId
		{
			get { return m_un32ChannelId; }
			set { m_un32ChannelId = value; }
		}
		    
		private uint m_un32EnterNum;
		public uint EnterNum
		{
			get { return m_un32EnterNum; }
			set { m_un32EnterNum = value; }
		}
		    
		#endregion
	}
}
