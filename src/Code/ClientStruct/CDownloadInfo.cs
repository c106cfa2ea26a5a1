/*
 * Describes one download: the constructor sets directory, URL, file path and channel id, while
 * sTempTargetVersionInfo keeps its default until assigned.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class CDownloadInfo
	{
		public string m_pszDirPath;
		public string m_pszURL;
		public string m_pszFilePath;
		public uint m_uint32ChannelId;
		public STargetVersionInfo sTempTargetVersionInfo;

		public CDownloadInfo(string pszDirPath,string pszURL,string pszFilePath,uint id)
		{
			m_pszDirPath = pszDirPath;
			m_pszURL = pszURL;
			m_pszFilePath = pszFilePath;
			m_uint32ChannelId = id; 
		}
	}
}
