/*
 * Config entry for a train: an int id, a name and a prefab loaded by name from Resources.
 */
using UnityEngine;

namespace OBVOLIX.FenraRa.GameData
{
	public class CTrainCfg
	{
        private int m_n32Id;
        private string m_pszName;
        private string m_pszPrefabName;
        private GameObject m_pcPrefab;
        public int Id
        {
            get { return m_n32Id; }
            set { m_n32Id = value; }
        }
        public string Name
        {
            get { return m_pszName; }
            set { m_pszName = value; }
        }
        public string PrefabName
        {
            get { return m_pszPrefabName; }
            set { m_pszPrefabName = value; }
        }
        public GameObject Prefab
        {
            get
            {
                // The prefab is loaded once by PrefabName and cached. A missing asset, or one that
                // is not a GameObject, yields null and is retried on the next get, and setting
                // Prefab directly skips loading.
                if (null == m_pcPrefab && null != m_pszPrefabName)
                {
                    m_pcPrefab = Resources.Load(m_pszPrefabName) as GameObject;
                }
                return m_pcPrefab;
            }
            set { m_pcPrefab = value; }
        }

	}
}
