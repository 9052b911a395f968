/*
 * Runs a falling-block matching game on a grid stored row by row in m_eBoard, with row 0 at the
 * bottom; the grid is m_iSizeX by m_iSizeY cells, 6 by 14 as initialised. Each frame Update spawns
 * a random pattern of blocks when a timer runs out and lets blocks drop one cell at a time into
 * empty cells below. Only once every block has stopped and landed does it look for connected
 * groups of one colour to clear, score and feed into the combo multiplier. The nested Switcher
 * reads input to pick a row and rotate it left or right. SpeedManager holds a global multiplier
 * that shortens the spawn delay and speeds up falling as the score grows. Start must run before
 * Update: it publishes the static instance, sets m_iSize and copies the inspector base values into
 * the static fields.
 */
using UnityEngine;
using System.Collections.Generic;
public class MainBoard : MonoBehaviour {

	/// <summary>
	/// Static initialisers run before any instance exists, so this initialiser sees 6 and 14 and
	/// allocates 84 cells; cell (x, y) lives at index y * m_iSizeX + x.
	/// </summary>
	public Block [ ] m_eBoard = new Block[m_iSizeX * m_iSizeY];
	public static int m_iSizeX = 6;
	public static int m_iSizeY = 14;

	[System.Serializable]
	public class Switcher {
		
		/// <summary>
		/// Wrapped against GetYMax only at the moment the selection changes, so it can sit above
		/// that value if the stack later shrinks.
		/// </summary>
		int m_iLineSelected;
		
		Transform m_Model;
		
		Vector3 m_tTargetPos;

		public float m_tSelectorSpeed;

		public AudioSource m_aSlide;

		/// <summary>
		/// Scratch row of m_iSizeX entries, filled by Move and written back by
		/// CopyLineBufferToMainBoard.
		/// </summary>
		Block[] m_eLineBuffer;
		public void Update(MainBoard Board)
		{
			bool bNewSelection = false;

			if(Inputs.m_bDownJustPressed)
			{
				m_iLineSelected--;
				//Do not go out of the board
				if(m_iLineSelected < 0)
				{
					// Moving down past row 0 wraps to GetYMax(), for example 2 when rows 0–2 hold
					// blocks and row 3 is empty.
					m_iLineSelected = Board.GetYMax();
				}
				bNewSelection = true;

			}
			else if(Inputs.m_bUpJustPressed)
			{
				m_iLineSelected++;
				//Do not go out of the board
				if(m_iLineSelected > Board.GetYMax())
				{
					// Moving up past GetYMax() wraps back to row 0.
					m_iLineSelected = 0;
				}
				bNewSelection = true;
			}
			
			if(bNewSelection)
			{
				// Only the target changes here; the line below eases the selector toward it each
				// frame, covering a fraction m_tSelectorSpeed * deltaTime of the remaining
				// distance.
				m_tTargetPos = new Vector3(m_Model.position.x,m_iLineSelected * DrawManager.m_tDrawManager.m_fBlocSize, m_Model.position.z);
			}

			m_Model.position = Vector3.Lerp(m_Model.position, m_tTargetPos, m_tSelectorSpeed * Time.deltaTime);

			// Either the shared Inputs flag or the shoulder button slides the row, but only when
			// no block in that row is still moving.
			if((Inputs.m_bLeftJustPressed || Input.GetButtonDown("LB")) && Board.LineCanMove(m_iLineSelected))
			{
				Board.Slide(m_iLineSelected,GlobalVars.Direction.LEFT );

				if(m_aSlide)
				{
					m_aSlide.Play();
				}
			}
			else if((Inputs.m_bRightJustPressed || Input.GetButtonDown("RB")) && Board.LineCanMove(m_iLineSelected))
			{
				Board.Slide(m_iLineSelected,GlobalVars.Direction.RIGHT );

				if(m_aSlide)
				{
					m_aSlide.Play();
				}
			}
		}
		public void Init()
		{
			m_eLineBuffer = new Block[MainBoard.m_iSizeX];
			
			m_Model = GameObject.Find("Selector").transform;
			
			m_tTargetPos = m_Model.position;
		}
		/// <summary>
		/// Rotates the given row into m_eLineBuffer by the enum's integer value. Any negative index
		/// maps to the last column and any index past the end maps to column 0. With an offset of
		/// -1, element 0 lands at index 5 and element 1 at index 0.
		/// </summary>
		public void Move(GlobalVars.Direction eDir, Block [] eBaseLineBuffer)
		{
			int iOffset = (int)eDir;
			for(int i = 0; i < MainBoard.m_iSizeX ;++i)
			{
				int iNextIndex = i + iOffset;
				if(iNextIndex < 0)
				{
					iNextIndex = MainBoard.m_iSizeX - 1;
				}
				else if(iNextIndex > MainBoard.m_iSizeX - 1)
				{
					iNextIndex = 0;
				}
				m_eLineBuffer[iNextIndex] = eBaseLineBuffer[i];
			}
		}
		/// <summary>
		/// Writes the rotated buffer back into row iLine and gives each block its new column as
		/// m_TargetPos, so the blocks' own movement animates the slide. It stores the same Block
		/// references, not copies.
		/// </summary>
		public void CopyLineBufferToMainBoard(Block [] Board, int iLine)
		{
			for(int i = 0; i < MainBoard.m_iSizeX; ++i)
			{
				Board[MainBoard.GetIndexByPos(new Vec2(i,iLine))] = m_eLineBuffer[i];
				Board[MainBoard.GetIndexByPos(new Vec2(i,iLine))].m_TargetPos = new Vector2(i,iLine);
			}
		}
	}

    [System.Serializable]
	public class SpeedManager
	{
		public float m_fMaxFallSpeed;
		public float m_speedMultiplierStep;
        public float m_fBlockAppearTimeIncrement;
        public float m_minBlocAppearDelay;
		

		public int m_iScoreStep;
		public float m_fGlobalSpeedMultiplier {get; set;}
		public int m_iScoreAtLastSpeedUp { get; set;}

		public void Init()
		{
			m_iScoreAtLastSpeedUp = 0;
			m_fGlobalSpeedMultiplier = 1.0f;
        }

        public bool NeedToUpdateSpeed(int iScore)
		{
			// True only when the score gained since the last speed-up strictly exceeds
			// m_iScoreStep. With a step of 100 and the last speed-up at 0, a score of 100 returns
			// false and 101 returns true.
			if((iScore - m_iScoreAtLastSpeedUp) > m_iScoreStep)
			{
				return true;
			} 
			else
			{
				return false;
			}
		}
	}
	
	public Switcher m_tTheSwitcher;

	/// <summary>
	/// Set to this instance in Start; null until then.
	/// </summary>
	public static MainBoard m_tMainBoard;

	/// <summary>
	/// Live tuning values held in static fields; Start and ReinitializeRatios reset them from the
	/// buffered base values below.
	/// </summary>
	static float m_fMovmentSpeed;

	static float m_fFallSpeed;

	static float m_fPointsRatio;

    static float m_fSpawnInterval;

    static int m_iPointsPerBlock;

    public float m_fBaseMovmentSpeed;
    public float m_fBaseFallSpeed;
    public float m_fBasePointsRatio;
    public float m_fBaseSpawnInterval;
    public int m_iBasePointsPerBlock;

    /// <summary>
    /// Static copies of the inspector base values, taken in Start, so that ReinitializeRatios can
    /// restore them without an instance.
    /// </summary>
    public static float m_fBaseMovSpBuf;
    public static float m_fBaseFallSpBuf;
    public static float m_fBasePntsRatBuf;
    public static float m_fBaseSpawnIntBuf;
    public static int m_iBasePointsPerBlockBuf;

	int m_iCurrentScore;

	public TextMesh m_ScoreText;

	private float m_fCurrentMultiplicator = 1.0f;
	public TextMesh m_MultiplicatorText;

	public static int m_iSize { get; private set;}

	public SpeedManager m_tSpeedManager;

	public static bool m_bColorBlindActive = false;

    public static void SetPointsPerBlocks(int iPointsPerBlock)
    {
        m_iPointsPerBlock = iPointsPerBlock;
    }

    public static void SetMovementSpeedRatio(float fRatio)
    {
        // Multiplies rather than assigns, so repeated calls compound until ReinitializeRatios
        // runs: a base of 2 with two calls at 1.5 gives 4.5.
        m_fMovmentSpeed *= fRatio;
    }

    public static void SetFallSpeedRatio(float fRatio)
    {
        Debug.Log("pre" + m_fFallSpeed);
        m_fFallSpeed *= fRatio;
        Debug.Log("post" + m_fFallSpeed);
    }

    public static void SetPointsRatio(float fPointsRatio)
    {
        // Unlike the two speed setters, this setter and the next replace the current value
        // outright.
        m_fPointsRatio = fPointsRatio;
    }
    
    public static void SetSpawnInterval(float fSpawnInterval)
    {
        m_fSpawnInterval = fSpawnInterval;
    }
    
    public static void ReinitializeRatios()
    {
        m_fMovmentSpeed = m_fBaseMovSpBuf;
        m_fFallSpeed = m_fBaseFallSpBuf;
        m_fPointsRatio = m_fBasePntsRatBuf;
        m_fSpawnInterval = m_fBaseSpawnIntBuf;
        m_iPointsPerBlock = m_iBasePointsPerBlockBuf;
    }

    // Use this for initialization
    void Start () {
		m_tMainBoard = this;

		// Must be set before the loop below, and before Update, since both iterate over m_iSize
		// cells.
		m_iSize = m_iSizeX * m_iSizeY;

        m_fBaseMovSpBuf = m_fBaseMovmentSpeed;
        m_fBaseFallSpBuf = m_fBaseFallSpeed;
        m_fBasePntsRatBuf = m_fBasePointsRatio;
        m_fBaseSpawnIntBuf = m_fBaseSpawnInterval;
        m_iBasePointsPerBlockBuf = m_iBasePointsPerBlock;

        m_fMovmentSpeed = m_fBaseMovSpBuf;
        m_fFallSpeed = m_fBaseFallSpBuf;
        m_fPointsRatio = m_fBasePntsRatBuf;
        m_fSpawnInterval = m_fBaseSpawnIntBuf;
        m_iPointsPerBlock = m_iBasePointsPerBlockBuf;

		m_fCurrentMultiplicator = 1.0f;
		m_iCurrentScore = 0;

        m_fSpawnStartTime = Time.time;

		m_bGameOver = false;

		m_bColorBlindActive = false;

		CharacterManager.m_Instance.ActivateCharacterByIndex(0);
		// Every cell gets an EMPTY Block with no model, so the per-cell loops can read any index
		// without meeting null. Only SpawnAndCreateMesh creates models.
		for(int i = 0; i < m_iSize; ++i)
		{
			GlobalVars.BrickType Type =  GlobalVars.BrickType.EMPTY;
			
			SpawnBlock(i, Type);
		}
		DrawManager.DrawBoard(this);

		// Update calls the switcher every frame, so its lookup and buffer allocation must already
		// have happened.
		this.m_tTheSwitcher.Init();

		m_fLastSlideTime = Time.time;

		m_tSpeedManager.Init();
	}

	//return true if a cell has moved
	public bool CheckVerticalCellMove(int iIndex)
	{
		// A block drops only once it has nearly reached its current target, so it descends one
		// cell at a time instead of skipping rows.
		if(m_eBoard[iIndex].GetBlockType() != GlobalVars.BrickType.EMPTY)
		{
			if(!m_eBoard[iIndex].m_bHaveReacheNearTarget)
			{
				return false;
			}
		
			Vec2 pos = GetPosByIndex(iIndex);
			if(pos.y > 0)
			{
				if(m_eBoard[GetIndexByPos(new Vec2(pos.x, pos.y -1))].GetBlockType() == GlobalVars.BrickType.EMPTY)
				{
					// Swaps the falling block with the empty one below. The falling block takes
					// the lower index and a target one row down. The empty block moves up to this
					// index, with its position and target reset to the vacated cell.
					m_eBoard[iIndex].m_TargetPos = new Vector3(m_eBoard[iIndex].m_TargetPos.x, pos.y -1 , 0);
					Block Tempo = m_eBoard[GetIndexByPos(new Vec2(pos.x, pos.y -1))];
					// Cleared so this block cannot drop again until its own update marks it as
					// near the new target.
					m_eBoard[iIndex].m_bHaveReacheNearTarget = false;
					m_eBoard[iIndex].m_bIsMoving = true;
					m_eBoard[GetIndexByPos(new Vec2(pos.x, pos.y -1))] = m_eBoard[iIndex];
					m_eBoard[iIndex] = Tempo;
					m_eBoard[iIndex].m_Pos = new Vector3(pos.x , pos.y * DrawManager.m_tDrawManager.m_fBlocSize , 0);
					m_eBoard[iIndex].m_TargetPos = m_eBoard[iIndex].m_Pos;
					m_eBoard[iIndex].m_bHaveReacheNearTarget = false;
					return true;
				}
			}
		}
		return false;
	}
	public void CheckAllVerticalCellMove()
	{
		// Scans from index 0 upward, so the bottom row comes first. A block moved down lands at an
		// index already scanned, so it falls at most one cell per call.
		for (int i = 0; i < m_iSize; ++i)
		{
			CheckVerticalCellMove(i);
		}
	}

	/// <summary>
	/// Flood fill over the four neighbours: it counts each unvisited cell of tType connected to
	/// pos, marks it and records its index in m_iCellToDelete. The marks stay until
	/// CheckCellsToDelete clears them, so a cell joins at most one group per pass. A start cell of
	/// another type adds nothing.
	/// </summary>
	public void CheckCell(Vec2 pos, GlobalVars.BrickType tType , ref int cpt)
	{
		int iIndex = GetIndexByPos(pos);
		// The x and y edges are checked before each recursive call because an overflowing column
		// still gives an in-range index: (6, 0) maps to 6, which is cell (0, 1).
		if( iIndex >= 0 && iIndex < m_iSize && tType == m_eBoard[iIndex].GetBlockType() && !m_eBoard[iIndex].m_bHaveBeenChecked)
		{
			++cpt;
			m_eBoard[iIndex].m_bHaveBeenChecked = true;
			m_iCellToDelete.Add(iIndex);
			if(pos.x + 1 < m_iSizeX)
			{
				CheckCell(new Vec2(pos.x + 1, pos.y), tType, ref cpt );
			}
			if( pos.x - 1 >= 0)
			{
				CheckCell(new Vec2(pos.x -1,pos.y), tType , ref cpt);
			}
			if( pos.y + 1 < m_iSizeY)
			{
				CheckCell(new Vec2(pos.x ,pos.y +1), tType , ref cpt);
			}
			if( pos.y - 1 >= 0)
			{
				CheckCell(new Vec2(pos.x ,pos.y -1), tType , ref cpt);
			}
		}
	}

	/// <summary>
	/// Same flood fill, but YELLOW and GREEN count as one colour. A yellow or green start joins any
	/// connected mix of the two, while other types still need an exact match.
	/// </summary>
	public void CheckCellBlindColor(Vec2 pos, GlobalVars.BrickType tType, ref int cpt)
	{
		int iIndex = GetIndexByPos(pos);
		if(iIndex >= 0 && iIndex < m_iSize)
		{

			GlobalVars.BrickType eCellType = m_eBoard[iIndex].GetBlockType();
			//Yellow and green comparison
			if((tType == GlobalVars.BrickType.YELLOW || tType == GlobalVars.BrickType.GREEN) &&
			   (eCellType == GlobalVars.BrickType.YELLOW || eCellType == GlobalVars.BrickType.GREEN))
			{
				if(!m_eBoard[iIndex].m_bHaveBeenChecked)
				{
					++cpt;
					m_eBoard[iIndex].m_bHaveBeenChecked = true;
					m_iCellToDelete.Add(iIndex);
					if(pos.x + 1 < m_iSizeX)
					{
						CheckCellBlindColor(new Vec2(pos.x + 1, pos.y), tType, ref cpt );
					}
					if( pos.x - 1 >= 0)
					{
						CheckCellBlindColor(new Vec2(pos.x -1,pos.y), tType , ref cpt);
					}
					if( pos.y + 1 < m_iSizeY)
					{
						CheckCellBlindColor(new Vec2(pos.x ,pos.y +1), tType , ref cpt);
					}
					if( pos.y - 1 >= 0)
					{
						CheckCellBlindColor(new Vec2(pos.x ,pos.y -1), tType , ref cpt);
					}
				}
			}
			else
			{
				if(tType == m_eBoard[iIndex].GetBlockType() && !m_eBoard[iIndex].m_bHaveBeenChecked)
				{
					++cpt;
					m_eBoard[iIndex].m_bHaveBeenChecked = true;
					m_iCellToDelete.Add(iIndex);
					if(pos.x + 1 < m_iSizeX)
					{
						CheckCellBlindColor(new Vec2(pos.x + 1, pos.y), tType, ref cpt );
					}
					if( pos.x - 1 >= 0)
					{
						CheckCellBlindColor(new Vec2(pos.x -1,pos.y), tType , ref cpt);
					}
					if( pos.y + 1 < m_iSizeY)
					{
						CheckCellBlindColor(new Vec2(pos.x ,pos.y +1), tType , ref cpt);
					}
					if( pos.y - 1 >= 0)
					{
						CheckCellBlindColor(new Vec2(pos.x ,pos.y -1), tType , ref cpt);
					}
				}
			}
		}
	}
	
	public static int GetIndexByPos(Vec2 Position)
	{
		// (2, 3) gives 3 * 6 + 2 = 20. There is no bounds check, so callers must keep x within 0
		// to 5.
		int iIndex = m_iSizeX * Position.y + Position.x;
		return iIndex;
	}

	public static Vec2 GetPosByIndex(int iIndex)
	{
		// Inverse of GetIndexByPos: 20 gives y = 20 / 6 = 3 and x = 20 − 18 = 2.
		int y = iIndex / m_iSizeX;
		int x = iIndex - y * m_iSizeX;
		return new Vec2(x,y);
	}
	public GlobalVars.BrickType GetBrickTypeByIndex(int iIndex)
	{
		// Out-of-range indices return INVALID instead of throwing.
		if(iIndex >= 0 && iIndex < m_iSize)
		{
			return m_eBoard[iIndex].GetBlockType();
		}
		return GlobalVars.BrickType.INVALID;
	}

	/// <summary>
	/// iSize + 1 blocks: the first two go in the top row at iSpawnX and iSpawnX + 1, the rest in
	/// the row below from iSpawnX. Blocks in columns past the right edge are left out.
	/// </summary>
	public void SpawnRandomPattern(int iSize, int iSpawnX)
	{
		for(int i= 0; i <= iSize; ++i)
		{
			if(i < 2)
			{
				Vec2 temp = new Vec2(iSpawnX + i,m_iSizeY-1);
				// The top row starts at index 78, so column 6 gives 84 and is skipped; the lower
				// row checks x directly.
				if(GetIndexByPos(temp) < m_iSize)
				{
					// The integer overload of Random.Range excludes its upper bound, so the type
					// is one of the enum values from 0 to COLOR_COUNT − 1.
					SpawnAndCreateMesh(GetIndexByPos(temp) , (GlobalVars.BrickType)Random.Range(0,(int)GlobalVars.BrickType.COLOR_COUNT));
				}
			}
			else
			{
				Vec2 temp = new Vec2(iSpawnX + i - 2,m_iSizeY-2);
				if(temp.x < m_iSizeX)
				{
					SpawnAndCreateMesh(GetIndexByPos(temp) , (GlobalVars.BrickType)Random.Range(0,(int)GlobalVars.BrickType.COLOR_COUNT));
				}
			}
		}
	}

	/// <summary>
	/// If the target cell already holds a non-empty block, the game ends. Otherwise the cell's
	/// Block is initialised and given a model instantiated from the prefab for its type. The model
	/// is placed at the grid position scaled by block size, plus the world offset.
	/// </summary>
	public void SpawnAndCreateMesh(int iIndex, GlobalVars.BrickType Type)
	{
		Vec2 pos = GetPosByIndex(iIndex);
		if(m_eBoard[iIndex] == null)
		{
			m_eBoard[iIndex] = new Block();
		}
		if(m_eBoard[iIndex].GetBlockType() != GlobalVars.BrickType.EMPTY)
		{
			m_bGameOver = true;
			GameStateManager.m_Instance.SetStateGameOver();
		}
		else
		{
			m_eBoard[iIndex].Init(new Vector2(pos.x,pos.y),Type);
			Transform tModel = (Transform)Instantiate(DrawManager.m_tDrawManager.m_tGameModels[(int)Type],new Vector3(pos.x * DrawManager.m_tDrawManager.m_fBlocSize,pos.y * DrawManager.m_tDrawManager.m_fBlocSize ,0) + DrawManager.m_tDrawManager.m_tWorldPosition,Quaternion.identity);
			
			tModel.gameObject.name = "brique_" + iIndex;
			
			m_eBoard[iIndex].SetModel(tModel);

			//color blindess option check
			if(m_bColorBlindActive)
			{
				if(m_eBoard[iIndex].m_Model && m_eBoard[iIndex].GetBlockType() == GlobalVars.BrickType.YELLOW)
				{
					m_eBoard[iIndex].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tBlindMaterials[(int)GlobalVars.BrickType.YELLOW];
				}
				else if(m_eBoard[iIndex].m_Model && m_eBoard[iIndex].GetBlockType() == GlobalVars.BrickType.GREEN)
				{
					m_eBoard[iIndex].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tBlindMaterials[(int)GlobalVars.BrickType.GREEN];
				}
			}
		}
		// Every spawn, including the one that ends the game, resets the combo multiplier to 1.
		m_fCurrentMultiplicator = 1.0f;
	}

	/// <summary>
	/// Initialises block data only, without a model; Start uses it to fill the board with EMPTY
	/// cells.
	/// </summary>
	public void SpawnBlock(int iIndex, GlobalVars.BrickType Type)
	{
		Vec2 pos = GetPosByIndex(iIndex);
		if(m_eBoard[iIndex] == null)
		{
			m_eBoard[iIndex] = new Block();
		}
		
		m_eBoard[iIndex].Init(new Vector2(pos.x,pos.y),Type);
	}

	public void SwitchToColorBlind()
	{
		// Only swaps materials on existing yellow and green models. It leaves m_bColorBlindActive
		// unchanged, and that flag decides the matching rules and the materials for later spawns.
		for(int i = 0; i < m_iSize; ++i)
		{
			if(m_eBoard[i].m_Model && m_eBoard[i].GetBlockType() == GlobalVars.BrickType.YELLOW)
			{
				m_eBoard[i].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tBlindMaterials[(int)GlobalVars.BrickType.YELLOW];
			}
			else if(m_eBoard[i].m_Model && m_eBoard[i].GetBlockType() == GlobalVars.BrickType.GREEN)
			{
				m_eBoard[i].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tBlindMaterials[(int)GlobalVars.BrickType.GREEN];
			}
		}
	}
	
	public void SwitchToNormalColor()
	{
		for(int i = 0; i < m_iSize; ++i)
		{
			if(m_eBoard[i].m_Model && m_eBoard[i].GetBlockType() == GlobalVars.BrickType.YELLOW)
			{
				m_eBoard[i].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tNormalMaterials[(int)GlobalVars.BrickType.YELLOW];
			}
			else if(m_eBoard[i].m_Model && m_eBoard[i].GetBlockType() == GlobalVars.BrickType.GREEN)
			{
				m_eBoard[i].m_Model.renderer.material = DrawManager.m_tDrawManager.m_tNormalMaterials[(int)GlobalVars.BrickType.GREEN];
			}
		}
	}

	void CheckCellsToDelete()
	{
		
		// Starts a flood fill from every cell. In normal mode only the fill for the start cell's
		// own colour can count, so iCpt is the size of its group, or 0 if an earlier start already
		// took it. In colour-blind mode blue, red and sand groups count into iCpt, and merged
		// yellow-green groups count into iCpt2.
		for(int i = 0; i< m_iSize ; ++i)
		{
			int iCpt = 0, iCpt2 = 0;
			m_iCellToDelete.Clear();

			//Normal MODE
			if(!m_bColorBlindActive)
			{
				//CheckCells
				CheckCell(GetPosByIndex(i), GlobalVars.BrickType.BLUE,ref iCpt);
				CheckCell(GetPosByIndex(i), GlobalVars.BrickType.GREEN,ref iCpt);
				CheckCell(GetPosByIndex(i), GlobalVars.BrickType.RED, ref iCpt);
				CheckCell(GetPosByIndex(i), GlobalVars.BrickType.YELLOW, ref iCpt);
				CheckCell(GetPosByIndex(i), GlobalVars.BrickType.SAND, ref iCpt);
			}
			//SPECIAL
			else
			{
				//CheckCells
				CheckCellBlindColor(GetPosByIndex(i), GlobalVars.BrickType.BLUE,ref iCpt);
				CheckCellBlindColor(GetPosByIndex(i), GlobalVars.BrickType.GREEN,ref iCpt2);
				CheckCellBlindColor(GetPosByIndex(i), GlobalVars.BrickType.RED, ref iCpt);
				CheckCellBlindColor(GetPosByIndex(i), GlobalVars.BrickType.YELLOW, ref iCpt2);
				CheckCellBlindColor(GetPosByIndex(i), GlobalVars.BrickType.SAND, ref iCpt);
			}
			//Explosing
			foreach(int j in m_iCellToDelete)
			{
				//Normal MODE

				if(iCpt >= 4)
				{

					// A group of 4 or more clears: each cell turns EMPTY, and its model's
					// SpriteExplode, if present, is activated.
					m_eBoard[j].SetType(GlobalVars.BrickType.EMPTY);
					SpriteExplode tSpriteExplode = m_eBoard[j].m_Model.GetComponent<SpriteExplode>();
					if(tSpriteExplode)
					{
						tSpriteExplode.Activate();
					}
				}
				//Special Mode
				if(m_bColorBlindActive)
				{
					// Merged yellow-green groups in colour-blind mode need 8 cells to clear.
					if(iCpt2 >= 8)
					{
						m_eBoard[j].SetType(GlobalVars.BrickType.EMPTY);
						SpriteExplode tSpriteExplode = m_eBoard[j].m_Model.GetComponent<SpriteExplode>();
						if(tSpriteExplode)
						{
							tSpriteExplode.Activate();
						}
					}
				}
			}
			
			//Play sound
			if(iCpt >= 4 || iCpt2 >= 8)
			{
				if(m_aExplode)
                {
					m_aExplode.Play();
                }
				// play combo sound
				CharacterManager.m_Instance.PlayComboSound((int)m_fCurrentMultiplicator);
				
				// Clearing restarts the spawn timer, which delays the next pattern.
				m_fSpawnStartTime = Time.time;
				if(iCpt >= 4)
				{
					// The score grows with the square of the cells beyond the minimum. With 10
					// points per block and multiplier 1, a group of 4 gives 10 and a group of 6
					// gives 2 * 2 * 10 + 10 = 50; multiplier 2 doubles these.
					m_iCurrentScore += (int)(((iCpt - 4) * (iCpt - 4) * m_iPointsPerBlock + m_iPointsPerBlock)*m_fCurrentMultiplicator);
				}
				else if (iCpt2 >= 8)
				{
					m_iCurrentScore += (int)(((iCpt2 - 8) * (iCpt2 - 8) * m_iPointsPerBlock + m_iPointsPerBlock)*m_fCurrentMultiplicator);
				}

				// Each cleared group raises the multiplier for the next group; the combo sound
				// above used the value before this increment.
				m_fCurrentMultiplicator++;
			}
		}
		
		
		// The marks are cleared only after every start cell is processed, which keeps a group from
		// being counted once per member.
		for(int i = 0; i < m_iSize; ++i)
		{
			m_eBoard[i].m_bHaveBeenChecked = false;
		}
		m_iCellToDelete.Clear();
	}

	/// <summary>
	/// Scratch list, emptied and refilled for each start cell in CheckCellsToDelete.
	/// </summary>
	public List<int> m_iCellToDelete = new List<int>();
	public AudioSource m_aExplode;
	/// <summary>
	/// Time of the last spawn or clear; Update spawns a pattern once the adjusted interval has
	/// passed since then.
	/// </summary>
	private float m_fSpawnStartTime;
	public SpriteExplode m_explosionSprite;
	private float m_fLastSlideTime;
	public float m_fSlideEachTime;


	/// <summary>
	/// Set by SpawnAndCreateMesh when a spawn hits an occupied cell.
	/// </summary>
	bool m_bGameOver;


	void Update () {
		if(GameStateManager.m_Instance.m_eGameState == GlobalVars.GAME_STATE.GAME_OVER)
		{
			// Once the state manager reports GAME_OVER, the board stops updating entirely.
			return;
		}

		if(m_bGameOver)
		{
			Debug.Log("GAME OVER");
		}
		
		// The spawn delay shrinks linearly as the multiplier grows and is floored at
		// m_minBlocAppearDelay. A base of 2, multiplier 1.5 and increment 0.4 give 2 − 0.5 * 0.4 =
		// 1.8.
		float fRealSpawnInterval = m_fSpawnInterval - (m_tSpeedManager.m_fGlobalSpeedMultiplier - 1.0f) * m_tSpeedManager.m_fBlockAppearTimeIncrement;

        if (fRealSpawnInterval < m_tSpeedManager.m_minBlocAppearDelay)
        {
            fRealSpawnInterval = m_tSpeedManager.m_minBlocAppearDelay;
        }

		if(m_fSpawnStartTime + fRealSpawnInterval < Time.time)
		{
           
			// Places 2 to 4 blocks starting in any column, since Range(1,4) yields 1 to 3 and
			// SpawnRandomPattern places iSize + 1 blocks.
			SpawnRandomPattern(Random.Range(1,4),Random.Range(0,m_iSizeX));
			m_fSpawnStartTime = Time.time;
		}
		DrawManager.m_tDrawManager.ManageBlockChangingColors(this);

		// Fall speed scales with the multiplier but is capped at m_fMaxFallSpeed.
		float fFallSpeedModifier = m_fFallSpeed * m_tSpeedManager.m_fGlobalSpeedMultiplier;

		if(fFallSpeedModifier > m_tSpeedManager.m_fMaxFallSpeed)
		{
			fFallSpeedModifier = m_tSpeedManager.m_fMaxFallSpeed;
		}


		//UPDATE ALL
		for(int i = 0; i < m_iSize; ++i)
		{
			m_eBoard[i].Update(m_fMovmentSpeed, fFallSpeedModifier);
		}
		//CheckVerticalMove

		{//Simple Mode
			CheckAllVerticalCellMove();
		}

		//CheckCells
		bool bAllCellReachedTheirTarget = true;
		// Matches are resolved only on a settled board; setting i to m_iSize ends the scan at the
		// first block still moving or not yet landed.
		for(int i = 0; i< m_iSize; ++i)
		{
			if(m_eBoard[i].m_bIsMoving || !m_eBoard[i].m_bHaveLanded )
			{
				bAllCellReachedTheirTarget = false;
				i = m_iSize;
			}
		}

		if(bAllCellReachedTheirTarget)
		{
			CheckCellsToDelete();
		}
		m_tTheSwitcher.Update(this);


		if(m_tSpeedManager.NeedToUpdateSpeed(m_iCurrentScore))
		{
			//Speed up
			m_tSpeedManager.m_fGlobalSpeedMultiplier += m_tSpeedManager.m_speedMultiplierStep;
			// Recording the score here means the next speed-up needs more than another
			// m_iScoreStep points.
			m_tSpeedManager.m_iScoreAtLastSpeedUp = m_iCurrentScore;
		}

		CharacterManager.m_Instance.UpdateCharacterEnter();

		m_ScoreText.text = "<b>" + m_iCurrentScore +"</b>";

		m_MultiplicatorText.text = "<b>" + "x" + m_fCurrentMultiplicator + " </b>";


	}

	public Block[] GetLine(int iY)
	{
		// Returns a new array holding references to the row's blocks, so Slide can overwrite the
		// row in m_eBoard without disturbing its source.
		Block[] ResultLine = new Block[m_iSizeX];
		for(int x = 0; x < m_iSizeX; x++)
		{
			ResultLine[x] = m_eBoard[GetIndexByPos(new Vec2(x,iY))];
		}

		return ResultLine;
	}
	public void Slide(int iLine, GlobalVars.Direction eDirection)
	{
		m_tTheSwitcher.Move(eDirection, GetLine(iLine));
		m_tTheSwitcher.CopyLineBufferToMainBoard(m_eBoard, iLine);
	}
	public bool LineCanMove(int iLine)
	{
		// A row with any block still moving cannot slide.
		for(int x = 0; x < m_iSizeX; x++)
		{
			if(m_eBoard[GetIndexByPos(new Vec2(x,iLine))].m_bIsMoving)
			{
				return false;
			}
		}
		return true;
	}

	public int GetYMax()
	{
		// Scans rows from the bottom for the first row with no blocks and returns the row below
		// it, clamped to 0. Rows 0–2 occupied with row 3 empty gives 2, and an empty board gives
		// 0. With every row occupied, the scan ends at row 13 and returns 12.
		bool bPass = true;
		int iMax = 0;

		for(int y = 0; y < m_iSizeY; ++y)
		{
			bPass = true;
			for(int x = 0; x < m_iSizeX && bPass; ++x)
			{
				//cell not passing
				if(m_eBoard[GetIndexByPos(new Vec2(x,y))].GetBlockType() != GlobalVars.BrickType.EMPTY)
				{
					bPass = false;
					x = MainBoard.m_iSizeX;
				}
			}
			if(bPass)
			{
				iMax = y-1;
				if(iMax < 0)
				{
					iMax = 0;
				}
				// Setting y to m_iSizeY stops the scan at the first empty row.
				y = m_iSizeY;
			}
			else
			{
				iMax = y-1;
				if(iMax < 0)
				{
					iMax = 0;
				}
			}
		}

		return iMax;
	}
}
