using UnityEngine;

/// <summary>
/// One board cell: its logical position, the target it glides to, and the model drawn for it.
/// </summary>
public class Block{

	public Vector2 m_Pos;

	public Vector2 m_TargetPos;

	public bool m_bDrawInitialized;

	public bool m_bIsMoving;

	public Transform m_Model;

	GlobalVars.BrickType m_eType;
	/// <summary>
	/// Set only in Init: blue and red read as BLACK, other colours as WHITE, and EMPTY stays EMPTY.
	/// </summary>
	public GlobalVars.BrickType m_eVirtualType;

	// flags to manage state of blocks
	public bool m_bHaveBeenChecked;
	public bool m_bTypeHasChanged;
	public bool m_bHaveLanded;
	public bool m_bHaveReacheNearTarget;
	public void Init(Vector2 Pos, GlobalVars.BrickType Type)
	{
		m_Pos = Pos;
		m_TargetPos = m_Pos;
		m_eType = Type;

		if(Type == GlobalVars.BrickType.EMPTY)
		{
			m_eVirtualType = GlobalVars.BrickType.EMPTY;
		}

		else if(Type == GlobalVars.BrickType.BLUE || Type == GlobalVars.BrickType.RED)
		{
			m_eVirtualType = GlobalVars.BrickType.BLACK;
		}

		else
		{
			m_eVirtualType = GlobalVars.BrickType.WHITE;
		}
		Debug.Log("creation : " + m_eVirtualType);

		m_bDrawInitialized = false;
		m_bHaveBeenChecked = false;
		m_bTypeHasChanged = false;
		m_bHaveLanded = false;
		// Starts true, so a new block counts as already near its target.
		m_bHaveReacheNearTarget = true;
	}

	public void SetType(GlobalVars.BrickType Type)
	{
		m_eType = Type;
		// Flags the change so DrawManager shows the model again on its next pass; m_eVirtualType
		// is not recomputed here.
		m_bTypeHasChanged = true;
	}

	public void SetModel(Transform Model)
	{
		m_Model = Model;
		m_bDrawInitialized = true;

		if(m_Model)
		{
			// The integer Range excludes its max, so the yaw is 0, 90 or 180 degrees.
			int RandStep = Random.Range(0,3);
			Debug.Log(RandStep + " - " + RandStep*90);
			m_Model.transform.eulerAngles = new Vector3(0, RandStep * 90, 0);
		}
	}

	public bool GetInitialized()
	{
		return m_bDrawInitialized;
	}
	
	public Vector2 GetPos()
	{
		return m_Pos;
	}

	public GlobalVars.BrickType GetBlockType()
	{
		return m_eType;
	}

	public void Update( float fMovmentSpeed , float fFallSpeed )
	{

		// Blocks freeze once the game is over.
		if(GameStateManager.m_Instance.m_eGameState == GlobalVars.GAME_STATE.GAME_OVER)
		{
			return;
		}

		// update current position
		Vector2 Pos = Vector2.Lerp(m_Pos,m_TargetPos,fMovmentSpeed*Time.deltaTime);

		// if block is empty place it at the target position
		if(m_eType == GlobalVars.BrickType.EMPTY)
		{
			// to true to avoid checking after empty bock
			m_bIsMoving = false;
			// Empty cells never move and count as landed, so they are treated as settled.
			m_bHaveLanded = true;
			return;
		}

		// if x position is close enough
		if((m_TargetPos.x - m_Pos.x)*(m_TargetPos.x - m_Pos.x) < 0.005)
		{
			// if y position is to high for block to land 
			if((m_TargetPos.y - m_Pos.y)*(m_TargetPos.y - m_Pos.y) > 0.005 && (m_TargetPos.y - m_Pos.y) < 0)
			{
				// update y pos for it to go down
				Pos.y = m_Pos.y - fFallSpeed*Time.deltaTime;
			}

			// else y pos become targetpos
			else
			{
				Pos.y = m_TargetPos.y;
			}
			// and x become target x
			Pos.x = m_TargetPos.x;
		}
		// else if x posiionpos is not close enough keep old y position
		else
		{
			Pos.y = m_Pos.y;
		}

		// update block position
		m_Pos = Pos;

		// if block is close enough to dtarget point stop him 
		if((m_TargetPos - m_Pos).sqrMagnitude < 0.005)
		{
			m_bHaveLanded = true;
			m_bIsMoving = false;
			m_Pos = m_TargetPos;
			m_bHaveReacheNearTarget = true;
		}

		else{

			m_bIsMoving = true ;
			m_bHaveLanded = false;
		}

		// update visuals
		if(m_Model != null)
		{
			// update block model position
			m_Model.position = new Vector3(m_Pos.x * DrawManager.m_tDrawManager.m_fBlocSize,m_Pos.y * DrawManager.m_tDrawManager.m_fBlocSize,0) + DrawManager.m_tDrawManager.m_tWorldPosition;
		}
	}
}
