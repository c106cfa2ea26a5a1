using UnityEngine;

/// <summary>
/// 游戏对象控制器（大球 bee shot wall）
/// </summary>
public class CGOCtrl_GameObject : MonoBehaviour
{
	/// <summary>
	/// Gets or sets the speed.
	/// </summary>
	/// <value>The speed.</value>
	public float Speed
	{
		get { return m_fSpeed; }
		set { m_fSpeed = value; }
	}

	/// <summary>
	/// Gets or sets the dir.
	/// </summary>
	/// <value>The dir.</value>
	public Vector3 Dir
	{
		get {return m_sDir; }
		set { m_sDir = value; }
	}
	#region Fields and Properties
	private float m_fSpeed;
	private Vector3 m_sDir;
	
	private bool m_bMoving = false;
	#endregion

	#region MonoBehaviour
	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		// Overwrites any speed or direction assigned before Start runs.
		Speed = 1;
		Dir = Vector3.right;
	}
	
	void OnEnable()
	{
	    
	}

	void OnDisable()
	{
	   
	}

	void RegisteGameEvent()
	{
	}
	
	void UnregisteGameEvent()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void FixedUpdate()
	{
		CheckMove();
	}
	#endregion

	#region Method



	/// <summary>
	/// Sets only the flag and speed; Dir keeps its current value.
	/// </summary>
	public int BeginMove(float fSpeed)
	{
		m_bMoving = true;
		m_fSpeed = fSpeed;
	    
	    return 0;
	}

	/// <summary>
	/// Checks the move.
	/// </summary>
	private void CheckMove()
	{
		// A zero or negative speed means no movement, so reversing must be done through Dir.
		if (0 >= m_fSpeed || !m_bMoving)
		{
			return;
		}

		// Moves in local space by speed times the fixed time step on each fixed update.
		transform.Translate(m_fSpeed*Time.deltaTime*m_sDir);
	}
#endregion
}
