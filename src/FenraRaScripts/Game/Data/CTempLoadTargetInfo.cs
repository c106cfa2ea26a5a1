/*
 * Value struct grouping channel and target ids, picture and asset names, their new versions, and a
 * second picture name.
 */
using System;

namespace OBVOLIX.FenraRa.GameData
{
    public struct STempLoadTargetInfo
    {
        public UInt32 m_un32ChannelId;
        public UInt32 m_un32TargetId;
        public string m_pszPicName;
        public UInt32 m_un32NewPicVer;
        public string m_pszAssetName;
        public UInt32 m_un32NewAssetVer;
        public string m_pszPicName2;
    }
}
