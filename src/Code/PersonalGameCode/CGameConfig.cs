/*
 * Lazily created single instance holding game settings. The private constructor fixes the
 * heart-beat interval at 0.1 seconds, and the class also has int-keyed dictionaries for CTrainCfg
 * and CRoadMarkCfg. ReadCfg runs the train reader and then the road-mark reader, and both return 0
 * without loading anything.
 */
using System.Collections.Generic;
using UnityEngine;


namespace OBVOLIX.FenraRa.GameData
{
    public class CGameConfig
    {
        private static CGameConfig s_pcInstance = null;

        public static CGameConfig Instance
        {
            get
            {
                if (s_pcInstance == null)
                {
                    s_pcInstance = new CGameConfig();
                }
                return s_pcInstance;
            }
        }

        private CGameConfig()
        {
            m_fHeartBeatSecond      =   0.1f;
        }
        
        private float  m_fHeartBeatSecond;
        public float HeartBeatSecond
        {
            get {return m_fHeartBeatSecond; }
        }

        private Dictionary<int, CTrainCfg> m_pcTrainCfgDic;

        private Dictionary<int, CRoadMarkCfg> m_pcRoadMarkCfgDic;
        
        /*读取配置 暂时只需调用一次*/
        public int  ReadCfg()
        {
            // The readers' results are not checked, and ReadCfg returns 0 in every case.
            ReadTrainCfg();
            ReadRoadMarkCfg();
            return 0;
        }
        private int ReadTrainCfg()
        {
            return 0;
        }
        private int ReadRoadMarkCfg()
        {
	        return 0;
        }
        
    }
}
