using UnityEngine;

/// <summary>
/// Same logic related to get, set items
/// </summary>

public class ScenerySection : MonoBehaviour
{
	/// <summary>
	/// Maxmimum number of blocks that will be generated before moving to the next section
	/// </summary>
	[Tooltip("Maxmimum number of blocks that will be generated before moving to the next section")]
	public int maxBlockCount = 5;

	/// <summary>
	/// Blocks move between three containers; the inactive and used ones are disabled so their
	/// contents are hidden.
	/// </summary>
	Transform inactiveBlocks;
	Transform activeBlocks;
	Transform usedBlocks;

	int numBlocksCreated;

	// (BTW, This is just check when section is being changed)
	public bool IsFinished
	{
		// True once maxBlockCount blocks have been handed out since the last Restart.
		get { return numBlocksCreated >= maxBlockCount; }
	}

	// Use this for initialization
	void Start ()
	{
		// Create containers
		activeBlocks = new GameObject ("ActiveBlocks").transform;
		inactiveBlocks = new GameObject ("InactiveBlocks").transform;
		usedBlocks = new GameObject ("UsedBlocks").transform;


		activeBlocks.parent = transform;
		inactiveBlocks.parent = transform;
		usedBlocks.parent = transform;

		inactiveBlocks.gameObject.SetActive (false);
		usedBlocks.gameObject.SetActive (false);

		SceneryBlock[] blocks = GetComponentsInChildren<SceneryBlock> ();

		if (blocks.Length == 0) {
			Debug.LogError ("No SceneryBlock objects found in section " + gameObject.name);
		} else if (blocks.Length < 3 && gameObject.name != "BossSection") {
			for (int i = blocks.Length; i < 3; i++) {
				GameObject block = Instantiate (blocks [0].gameObject);
				block.transform.parent = transform;
			}
			blocks = GetComponentsInChildren<SceneryBlock> ();
		}

		Restart ();
	}

	public void Restart ()
	{
		numBlocksCreated = 0;

		// Includes inactive children so items inside hidden blocks are reset too.
		foreach (Items b in GetComponentsInChildren<Items>(true))
			b.Used = false;
		
		// Includes inactive children so blocks in the disabled containers go back too.
		foreach (SceneryBlock block in GetComponentsInChildren<SceneryBlock>(true)) {
			block.transform.parent = inactiveBlocks;
		}
	}
					
	/// <summary>
	/// Generate the specified xPos.
	/// </summary>
	/// <param name="xPos">X position.</param>
	public SceneryBlock GenerateBlock (float xPos)
	{
		SceneryBlock block;

		// Inactive blocks are preferred; when none remain the oldest used block is taken, and
		// usedBlocks must then be non-empty.
		int index = inactiveBlocks.childCount;
		if (index == 0) {
			// If there are no inactive blocks then use a used block again
			block = usedBlocks.GetChild (0).GetComponent<SceneryBlock> ();
		} else {
			// Move a random block from the inactive list to the active one
			index = Random.Range (0, inactiveBlocks.childCount);
			block = inactiveBlocks.GetChild (index).GetComponent<SceneryBlock> ();
		}
		// Centred at xPos plus half the width so its left edge sits at xPos; width 16 at xPos 10
		// gives centre 18.
		block.transform.position = new Vector3 (xPos + 0.5f * block.width, 0, 0);
		block.transform.parent = activeBlocks;

		// Reset runs after reparenting so items start active in the world.
		block.OnAddedToWorld(this);

		numBlocksCreated++;

		return block;
	}

	public void HideBlock(SceneryBlock block)
	{
		block.transform.parent = usedBlocks;
	}
}
