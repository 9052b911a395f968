using UnityEngine;

/// <summary>
/// Builds and shows the block models for MainBoard, reached through the static instance set in
/// Awake.
/// </summary>
public class DrawManager : MonoBehaviour {

	public float m_fBlocSize;
	
	public static DrawManager m_tDrawManager;
	
	public Transform[] m_tGameModels;
	
	public Vector3 m_tWorldPosition;
	
	public Material[] m_tBlindMaterials;
	public Material[] m_tNormalMaterials;

	void Awake()
	{
		m_tDrawManager = this;
	}

	void Update() {
	
	}
	
	public void ManageBlockChangingColors(MainBoard Board)
	{
		// for each block
		for(int i = 0; i < MainBoard.m_iSize ; i++)
		{
			// get block type
			GlobalVars.BrickType eType = Board.GetBrickTypeByIndex(i);
			
			// Only re-enables renderers of changed blocks, while empty cells just drop the flag. A
			// changed block with no model keeps the flag until it gets one.
			if(Board.m_eBoard[i].m_bTypeHasChanged)
			{
				// if type is invalid or empty dont do anything, a new bloc will be created later
				if(eType == GlobalVars.BrickType.EMPTY)
				{
					Board.m_eBoard[i].m_bTypeHasChanged = false;
					continue;
				}
				
				// if type has changed and block model has been created
				if(Board.m_eBoard[i].m_bDrawInitialized)
				{
					// set visible
					Board.m_eBoard[i].m_Model.renderer.enabled = true;
					
					// unflag bricktype change
					Board.m_eBoard[i].m_bTypeHasChanged = false;
				}
			}
			
		}
	}

	public void CheckUninitializedBlocks(MainBoard Board)
	{
		// for each block
		for(int i = 0; i < MainBoard.m_iSize ; i++)
		{
			// get block info
			GlobalVars.BrickType eType = Board.GetBrickTypeByIndex(i);
			Vector2 Pos = Board.m_eBoard[i].GetPos();

			// if block exist an is not initialized
			if(eType != GlobalVars.BrickType.INVALID && eType != GlobalVars.BrickType.EMPTY && !Board.m_eBoard[i].GetInitialized())
			{
				// instantiate them
				Transform newBlock = (Transform)Object.Instantiate( m_tDrawManager.m_tGameModels[(int)eType],new Vector3(Pos.x * m_tDrawManager.m_fBlocSize, Pos.y * m_tDrawManager.m_fBlocSize , 0) + m_tDrawManager.m_tWorldPosition, Quaternion.identity);
				
				// apply target gameobject
				newBlock.gameObject.name = "brique_" + i;
				
				// store them in brick
				Board.m_eBoard[i].SetModel(newBlock);
			}
			
			Debug.Log("INIT" + i);

		}
	}
	
	// function to call from mainboard
	public static void DrawBoard(MainBoard tGameBoard)
	{
		m_tDrawManager.CheckUninitializedBlocks(tGameBoard);
	}
}
