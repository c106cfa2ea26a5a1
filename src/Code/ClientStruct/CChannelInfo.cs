/*
 * Describes one channel (id, type, version, popularity, last time, name, description and picture)
 * and keeps its CTargetInfo entries in a dictionary keyed by target Id. The dictionary is created
 * lazily by AddTargetInfo or the TargetDic getter, so GetTargetInfo may find none and then returns
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace OBVOLIX.FenraRa.GameData
{
	public class CChannelInfo
	{
		#region private
		private uint 		m_un32Id;

		private int 		m_n32Type;
		private int 		m_n32Version;
		private int 		m_n32LastTime;
		private string 		m_pszPicName;
		private string 		m_pszName;
		private string 		m_pszDescription;
		private Sprite 		m_pcPicSprite;
		private int 		m_n32Popularity;
		private Dictionary< uint,CTargetInfo > m_pcTargetDic;
		
		/// <summary>
		/// Id
		/// </summary>
		public uint Id
		{
			get{return m_un32Id; }
			set{ m_un32Id = value;}
		}
		
		public int Type
		{
			get { return m_n32Type; }
			set { m_n32Type = value; }
		}

		public int Popularity
		{
			get { return m_n32Popularity; }
			set { m_n32Popularity = value; }
		}
		
		public int Version
		{
			get { return m_n32Version; }
			set { m_n32Version = value; }
		}

		public int LastTime
		{
			get { return m_n32LastTime; }
			set { m_n32LastTime = value; }
		}

		public string PicName
		{
			get { return m_pszPicName; }
			set { m_pszPicName = value; }
		}

		public string Name
		{
			get { return m_pszName; }
			set { m_pszName = value; }
		}

		public string Description
		{
			get { return m_pszDescription; }
			set { m_pszDescription = value; }
		}

		public Sprite PicSprite
		{
			get { return m_pcPicSprite; }
			set { m_pcPicSprite = value; }
		}
		
		public CTargetInfo 	GetTargetInfo(uint un32Id)
		{
			// Returns null rather than throwing, both when no dictionary exists yet and when the
			// id is absent.
			if(null == m_pcTargetDic)
				return null;
			if(m_pcTargetDic.ContainsKey(un32Id))
				return m_pcTargetDic[un32Id];
			return null;
		}
		public int 			AddTargetInfo(CTargetInfo pcTargetInfo)
		{
			if(null == m_pcTargetDic)
				m_pcTargetDic = new Dictionary<uint, CTargetInfo>();
			// A duplicate Id leaves the stored entry unchanged and returns eEC_TheTargetInfoExist
			// as an int, while success returns 0; a null argument throws when its Id is read.
			if(m_pcTargetDic.ContainsKey(pcTargetInfo.Id))
				return (int)EErrorCode.eEC_TheTargetInfoExist;
			m_pcTargetDic.Add(pcTargetInfo.Id,pcTargetInfo);
			return 0;
		}
		public Dictionary< uint,CTargetInfo > TargetDic
		{
			// Setting null is allowed, and the next get replaces it with a new empty dictionary.
			get{ if(null == m_pcTargetDic)   m_pcTargetDic = new Dictionary < uint, CTargetInfo >();	return m_pcTargetDic;}
			set { m_pcTargetDic = value;}
		}
		#endregion
	}
}
