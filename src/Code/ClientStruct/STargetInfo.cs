/*
 * Value-type record of one target: id, two picture names and an asset name. As a struct it is
 * copied on assignment and when read from a list.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public struct STargetInfo
	{
	    #region private
		
		private uint m_un32TarId;
		public uint TarId
		{
			get { return m_un32TarId; }
			set { m_un32TarId = value; }
		}

		private string m_pszPicName1;
		
		public string PicName1
		{
			get { return m_pszPicName1; }
			set { m_pszPicName1 = value; }
		}

		private string m_pszPicName2;
		
		public string PicName2
		{
			get { return m_pszPicName2; }
			set { m_pszPicName2 = value; }
		}
		
		private string m_pszAssetName;
		public string AssetName
		{
			get{return m_pszAssetName;}
			set{ m_pszAssetName = value;}
		}
		 
		#endregion
	}
}
