using UnityEngine;

/// <summary>
/// Items 관련하여 처리를 통해 오브젝트 풀링 처리하고 있다. like 별, 몬스터들, 화장실, 폭탄. 위치 등도 변경가능 definition
/// </summary>
public class SceneryBlock : MonoBehaviour
{
	/// <summary>
	/// The width of this block. All the child elements which make up the block should fit within this width
	/// </summary>
	[Tooltip("The width of this block. All the child elements which make up the block should fit within this width")]
	public float width = 16.0f;

	/// <summary>
	/// Child components are cached once; blocks are pooled and reused rather than recreated.
	/// </summary>
	Collectable[] collectables;
	EnemyControl[] enemies;
	MovingTile[] movingTiles;
	BossControl boss;
	ScenerySection parentSection;

	// Use this for initialization
	void Start ()
	{
		// Find all the collectables in this block
		collectables = GetComponentsInChildren<Collectable>();
		enemies = GetComponentsInChildren<EnemyControl>();
		movingTiles = GetComponentsInChildren<MovingTile>();
		boss = GetComponentInChildren<BossControl>();
	}

	/// <summary>
	/// Resets the items of this block when it is placed in the world
	/// </summary>
	public void OnAddedToWorld (ScenerySection section)
	{
		// The owning section is kept so Hide can return the block to that section's used pool.
		parentSection = section;

		// Reset all items on this platform to their initial position
		if (collectables != null) {
			for (int i = 0; i < collectables.Length; i++) {
				collectables [i].Reset ();
			}
		}

		if (enemies != null) {
			for (int i = 0; i < enemies.Length; i++) {
				enemies [i].Reset ();
			}
		}

		if (movingTiles != null) {
			for (int i = 0; i < movingTiles.Length; i++) { 
				movingTiles [i].Reset ();
			}
		}

		if (boss != null) {
			boss.Reset ();
		}
	}


	public void Hide() {
		// When destroy some blocks, item extract duty
		if (movingTiles != null) {
			// Moving tiles leaving the screen are reparented to the second active block, so the
			// list needs at least two entries at this point.
			Transform blockToAddTo = this.GetComponentInParent<ParallaxLayer>().activeBlocks[1].transform;
			for (int i = 0; i < movingTiles.Length; i++) {
				movingTiles[i].transform.parent = blockToAddTo;
			}
		}
		parentSection.HideBlock (this);
	}

	/// <summary>
	/// Looks good when scene view
	/// </summary>
	void OnDrawGizmos ()
	{
		// Draws the block width at full camera height to help lay out blocks in the scene view.
		Vector3 size = new Vector3 (width, 2 * Camera.main.orthographicSize, 1);
		Gizmos.color = Color.black;
		Gizmos.DrawWireCube (transform.position, size);
	}
}
