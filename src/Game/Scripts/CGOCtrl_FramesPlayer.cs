/*
 * Plays a sprite sequence frame by frame onto a child RawImage that Awake looks up.
 * StartPlayAnimation sets the frames, interval and range and shows the begin frame. Each
 * FixedUpdate then adds elapsed time, and CheckPlayFrames steps one frame toward the end index
 * whenever PlayCD milliseconds have built up, jumping back to the begin index when looping. Only
 * when MasterGOCtrl is set does SetCurFrame update IfComplete, IfRunning and the loop count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CGOCtrl_FramesPlayer : MonoBehaviour 
{
	#region Fields and Properties
	private CGOCtrl_GameObject 		m_pcMasterGOCtrl;
	private int 	m_n32CurFrameIdx;
	private int 	m_n32EndFrameIdx;
	private int     m_n32BeginFrameIdx;
	private RawImage m_pcRawImage;
	private bool 	m_bIfLoop;
	private bool 	m_bIfRunning;
	private bool 	m_bIfComplete;
	private int		m_n32LoopTimes;
	private float	m_fPlayerTimeAcc;
	private Vector3 m_localScale;
	private Sprite[] 				m_paSprites;
	public 	Sprite[] Sprites
	{
		get{return m_paSprites;}
		set{m_paSprites = value;}
	}
	
	private int 	m_n32PlayCD; 	//ms
	public 	int PlayCD
	{
		get{return m_n32PlayCD;}
		set{m_n32PlayCD = value;}
	}
	
	public CGOCtrl_GameObject MasterGOCtrl
	{
		get{return m_pcMasterGOCtrl;}
		set{m_pcMasterGOCtrl = value;}
	}
	
	public bool IfRunning
	{
		get{return m_bIfRunning;}
		set{m_bIfRunning = value;}
	}
	// first time frame is finished , update is Running next time, so can use IfRunning to check if complete
	public bool IfComplete
	{
		get{return m_bIfComplete;}
	}
	#endregion
	
	#region public
	public int 	GetBeginFrameIdx()
	{
		return m_n32BeginFrameIdx;
	}
	
	public int 	GetEndFrameIdx()
	{
		return m_n32EndFrameIdx;
	}
	
	public int 	GetCurFrameIdx()
	{
		return m_n32CurFrameIdx;
	}
	
	public int 	GetToFrameIdx()
	{
		return m_n32EndFrameIdx;
	}
	
	//player from n32BeginFrameIdx to n32EndFrameIdx,n32BeginFrameIdx can > n32EndFrameIdx(loop count is down)
	public int StartPlayAnimation(Sprite[] paSprites,int n32PlayCD,int n32BeginFrameIdx,int n32EndFrameIdx,bool bIfLoop,bool bFlipX)
	{
		Sprites = paSprites;
		PlayCD = n32PlayCD;
		m_n32BeginFrameIdx = n32BeginFrameIdx;
		m_n32EndFrameIdx = n32EndFrameIdx;
		m_bIfLoop = bIfLoop;
		m_fPlayerTimeAcc = 0;
		m_n32LoopTimes = 0;
		IfRunning = true;
		m_bIfComplete = false;
		m_localScale = gameObject.transform.localScale;
		// The flip is only the sign of the x scale and the size is kept, so repeated starts never
		// compound it.
		m_localScale.x = bFlipX ? -System.Math.Abs(m_localScale.x) : System.Math.Abs(m_localScale.x);
		gameObject.transform.localScale = m_localScale;
		SetCurFrame(m_n32BeginFrameIdx);
		return 0;
	}
	
	public int TryStopPlayAnimation(bool bForce)
	{
		// Turning looping off makes play halt at its next arrival on the end frame; bForce jumps
		// there at once.
		m_bIfLoop = false;
		if(bForce)
		{
			SetCurFrame(m_n32EndFrameIdx);
		}
		return 0;
	}
	#endregion
	
	#region  MonoBehaviour
	void Awake () 
	{
		m_pcRawImage = transform.FindChild("RawImage").GetComponent<RawImage>();
		m_n32CurFrameIdx = -1;
	}
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void FixedUpdate () 
	{
		// Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s with PlayCD 100, a frame
		// advances about every fifth step.
		m_fPlayerTimeAcc += Time.deltaTime;
		CheckPlayFrames();
	}
	#endregion
	
	//n32Idx为帧的真实数组下标
	#region private
	private void	SetCurFrame( int n32Idx )
	{
		if(null == m_paSprites)
			return;
		
		if(null == m_pcRawImage)
			return;
		if(null != m_paSprites && n32Idx < m_paSprites.Length)
			m_pcRawImage.texture = m_paSprites[n32Idx ].texture;
		// Subtracting one interval instead of zeroing keeps the overshoot, so the average rate
		// stays at PlayCD; at start the sum is 0 and stays 0.
		if(0 < m_fPlayerTimeAcc)
		    m_fPlayerTimeAcc -= PlayCD/1000f;
		else
    		m_fPlayerTimeAcc = 0;
		
		m_n32CurFrameIdx = n32Idx;
		// Without a MasterGOCtrl, IfComplete stays false and IfRunning stays true, though frames
		// still stop at the end when not looping.
		if(null != m_pcMasterGOCtrl)
		{
			m_bIfComplete = false;
			if(m_n32EndFrameIdx == m_n32CurFrameIdx)
			{
				m_bIfComplete = true;
				if(false == m_bIfLoop)
				{
					IfRunning = false;
				}
				m_n32LoopTimes++;
			}
		}
	}
	
	private void  	CheckPlayFrames()
	{
		if(null == m_paSprites)
			return;
		
		//loop check
		if(m_n32EndFrameIdx == m_n32CurFrameIdx)
		{
			if(!m_bIfLoop)
			{
				return;
			}
			else
			{
				//back to one before the begin frame, so that the next step shows the begin frame
				m_n32CurFrameIdx = m_n32EndFrameIdx < m_n32BeginFrameIdx ? m_n32BeginFrameIdx + 1 : m_n32BeginFrameIdx - 1;
				m_bIfComplete = false;
			}
		}
		// Frames wait until PlayCD (in seconds) has built up. Stopped at the end without looping,
		// time keeps accumulating until the next start resets it.
		if(PlayCD/1000f  > m_fPlayerTimeAcc)
			return;

		int n32FramesAcc = 1;
		if(m_n32EndFrameIdx < m_n32BeginFrameIdx)
			n32FramesAcc = -1;
		
		int n32NextFrameIdx = m_n32CurFrameIdx + n32FramesAcc;
		// Indices wrap around the array: with 10 sprites, stepping back from 0 gives 9 and
		// stepping forward from 9 gives 0.
		if(0 > n32NextFrameIdx)
		{
			 n32NextFrameIdx = m_paSprites.Length - 1;
		}
		else if(m_paSprites.Length <= n32NextFrameIdx)
		{
			n32NextFrameIdx = 0;
		}
		
		SetCurFrame(n32NextFrameIdx);
	}
	
	/// <summary>
	/// Picks the shorter way round to the end frame: -1 when the forward distance exceeds the
	/// backward one, +1 otherwise, and 0 at the end or with no sprites. With 10 sprites, current 1
	/// and end 8, forward is 7 and backward is 3, so the result is -1.
	/// </summary>
	private int 	GetFramesAcc()
	{
		if(m_n32EndFrameIdx == m_n32CurFrameIdx)
			return 0;
		if(null == m_paSprites)
			return 0;
		
		int n32Ret = 1;
		int n32AddFrames = GetAddFramesNum();
		int n32SubstractFrames = GetSubstractFramesNum();
		if(n32AddFrames > n32SubstractFrames)
			n32Ret = -1;
		
		return n32Ret;
	}
	
	/// <summary>
	/// Counts forward steps from the current frame to the end with wraparound; m_paSprites must be
	/// set when the two indices differ.
	/// </summary>
	private int 	GetAddFramesNum()
	{
		int n32Ret = 0;
		if(m_n32EndFrameIdx > m_n32CurFrameIdx)
		{
			n32Ret = m_n32EndFrameIdx - m_n32CurFrameIdx;
		}
		else if(m_n32EndFrameIdx < m_n32CurFrameIdx)
		{
			n32Ret = m_paSprites.Length + m_n32EndFrameIdx - m_n32CurFrameIdx;
		}
		else if(m_n32EndFrameIdx == m_n32CurFrameIdx)
		{
			n32Ret = 0;
		}
			
		return n32Ret;
	}
	private int 	GetSubstractFramesNum()
	{
		int n32Ret = 0;
		if(m_n32EndFrameIdx > m_n32CurFrameIdx)
		{
			n32Ret = m_paSprites.Length - (m_n32EndFrameIdx - m_n32CurFrameIdx);
		}
		else if(m_n32EndFrameIdx < m_n32CurFrameIdx)
		{
			n32Ret = m_n32CurFrameIdx - m_n32EndFrameIdx;
		}
		else if(m_n32EndFrameIdx == m_n32CurFrameIdx)
		{
			n32Ret = 0;
		}
			
		return n32Ret;
	}
	
	#endregion
}
