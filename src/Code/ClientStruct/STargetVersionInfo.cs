/*
 * Value-type record of one target's picture version and asset version; a default instance has its
 * id and both versions at 0.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public struct STargetVersionInfo
	{
	    #region private
		
		private uint m_un32TarId;
		public uint TarId
		{
			get { return m_un32TarId; }
			set { m_un32TarId = value; }
		}
		
		private uint m_un32PicVersion;
		public uint PicVersion
		{
			get { return m_un32PicVersion; }
			set { m_un32PicVersion = value; }
		}
		
		private uint m_un32AssetVersion;
		public uint AssetVersion
		{
			get { return m_un32AssetVersion; }
			set { m_un32AssetVersion = value; }
		}
		    
		#endregion
	}
}
