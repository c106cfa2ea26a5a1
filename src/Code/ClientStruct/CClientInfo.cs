/*
 * Holds the client's id together with its about-us text and version-info text as plain get/set
 * properties. Nothing here fills, checks or formats the values: the strings stay null and the id
 * stays 0 until something assigns them.
 */
namespace OBVOLIX.FenraRa.GameData
{
    /// <summary>
    /// 客户端关于通过获取通道信息通过网络请求过来
    /// </summary>
    public class CClientInfo
    {
        private uint m_un32Id;

        public uint Id
        {
            get { return m_un32Id; }
            set { m_un32Id = value; }
        }
        
        /// <summary>
        /// 关于我们
        /// </summary>
        private string m_pszAboutUs;
        
        /// <summary>
        /// 关于我们
        /// </summary>
        public string AboutUs
        {
            get { return m_pszAboutUs; }
            set { m_pszAboutUs = value; }
        }
        /// <summary>
        /// 版本信息
        /// </summary>
        private string m_pszVersionInfo;
        
        /// <summary>
        /// 版本信息
        /// </summary>
        public string VersionInfo
        {
            get { return m_pszVersionInfo; }
            set { m_pszVersionInfo = value; }
        }

    }
}
