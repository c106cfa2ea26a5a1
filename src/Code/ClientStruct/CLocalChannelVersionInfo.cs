/*
 * Records a channel's current version and its list of STargetInfo entries.
 */
using System.Collections.Generic;

namespace OBVOLIX.FenraRa.GameData
{
	public class CLocalChannelVersionInfo
	{
		private uint m_un32ChannleId;

		public uint ChannelId
		{
			get { return m_un32ChannleId; }
			set { m_un32ChannleId = value; }
		}
		private uint m_un32CurVersion;

		public uint CurVersion
		{
			get { return m_un32CurVersion; }
			set { m_un32CurVersion = value; }
		}
		
		private List<STargetInfo> m_pcTarVerList;

		public List<STargetInfo> TarVerList
		{
			// The list is created on first get when null. Because STargetInfo is a struct,
			// TarVerList[i].TarId = x does not compile, so change a copy and store it back.
			get { if(null == m_pcTarVerList) m_pcTarVerList = new List<STargetInfo>(); return m_pcTarVerList; }
			set { m_pcTarVerList = value; }
		}

	}
}
