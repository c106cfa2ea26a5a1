/*
 * Holds the same fields as CTargetInfo (id, channel id, name, two recognition picture names, asset
 * bundle name and a ChanelNum count) and parses them the same way in JsonToDate.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class SwithChannelInfo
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

		private string m_pszName;
		
		/// <summary>
		/// 对应某一场景所有靶数
		/// </summary>
		private int m_n32ChanelNum;
		public int ChanelNum
		{
			get { return m_n32ChanelNum; }
			set { m_n32ChanelNum = value; }
		}
		
		private uint m_n32ChannelId;
		public uint ChannelId
		{
			get { return m_n32ChannelId; }
			set { m_n32ChannelId = value; }
		}
		
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return m_pszName; }
			set { m_pszName = value; }
		}
		    
		/// <summary>
		/// 靶数两 识别图片名字
		/// </summary>
		private string m_pszRecognitionPictureName;
		public string RecognitionPictureName
		{
			get { return m_pszRecognitionPictureName; }
			set { m_pszRecognitionPictureName = value; }
		}


		private string m_pszRecognitionPictureName2;
		public string RecognitionPictureName2
		{
			get{ return m_pszRecognitionPictureName2; }
			set{ m_pszRecognitionPictureName2 = value;}
		}
		
		private string m_pszAssetBundleName;
		public string AssetBundleName
		{
			get{return m_pszAssetBundleName; }
			set{m_pszAssetBundleName=value;}
		}
		    
		#endregion
		    
		/// <summary>
		/// ChannelId comes from the argument, not from json, and ChanelNum is not read. Id must be
		/// unsigned digit text for uint.Parse, so "7" gives 7 and anything else throws before any
		/// field is set; a failure at a later key leaves the object partly filled.
		/// </summary>
		public  void JsonToDate(LitJson.JsonData json, uint n32ChannelId)
		{
			Id = uint.Parse(json["Id"].ToString());
			ChannelId = n32ChannelId;
			Name = json["Name"].ToString();
			RecognitionPictureName = json["RecognitionPictureName"].ToString();
			RecognitionPictureName2 = json["RecognitionPictureName2"].ToString();
			AssetBundleName = json["AssetBundleName"].ToString();
		}

	}
}
