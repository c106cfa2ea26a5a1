/*
 * Plain id and name pair for a channel type, with no logic beyond get/set properties.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class CChannelType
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
		
		/// <summary>
		/// 类型名字
		/// </summary>
		private string m_pszName;
		public string Name
		{
			get{return m_pszName;}
			set{ m_pszName = value;}
		}
	    #endregion
	}
}
