/*
 * Pairs an AssetBundle with two target Transforms through plain get/set properties; nothing here
 * loads or unloads the bundle or checks the Transforms for null.
 */
using UnityEngine;

namespace OBVOLIX.FenraRa.GameData
{
	public  class CAssetbundleTarget
	{
		private AssetBundle m_pcAssetbundle;

		public AssetBundle AssetBundle
		{
			get { return m_pcAssetbundle; }
			set { m_pcAssetbundle = value; }
		}
		
		private Transform m_pcTarget1;

		public Transform Target1
		{
			get { return m_pcTarget1; }
			set { m_pcTarget1 = value; }
		}
		
		private Transform m_pcTarget2;

		public Transform Target2
		{
			get { return m_pcTarget2; }
			set { m_pcTarget2 = value; }
		}

	}
}
