using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배경 관련. 건물 블록 등 있는데 이걸 scrollLayer를 활용해서 움직여줌.
/// </summary>

public class ParallaxLayer : MonoBehaviour
{
	/// <summary>
	/// Relative speed that this layer scrolls at
	/// </summary>
	[Tooltip("Relative speed that this layer scrolls at")]
	public float parallaxSpeed = 1.0f;

	// List of active scenery blocks (All blocks which are currently in world and not tucked away in inactiveBlocks list)
	public List<SceneryBlock> activeBlocks;

	// All sections (elements) which make up this layer
	ScenerySection[] sections;
	/// <summary>
	/// Index into sections; a wrap skips StartSection so it is only used after a restart.
	/// </summary>
	int currentSection = 0;


	void Awake ()
	{
		sections = GetComponentsInChildren<ScenerySection>();
		activeBlocks = new List<SceneryBlock>();
	}
		
	public void Restart ()
	{
		currentSection = 0;
		// Only clears the list; sections move their blocks back to inactive in their own Restart.
		activeBlocks.Clear();

		for (int i = 0; i < sections.Length; i++)
		{
			sections[i].Restart();
		}
	}


	/// <summary>
	///   Called when the players moves forwards
	/// </summary>
	/// <param name="distance">Distance.</param>
	public void ScrollLayer(float distance) {
		// Get left and right edge of the screen in world coords using viewport position
		float screenLeftEdge = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 1)).x;
		// Viewport z of 1 keeps the conversion in front of the camera.
		float screenRightEdge = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 1)).x;

		int blockIndex = 0;
		// Starts at the left edge so an empty layer fills the whole screen.
		float blockX = screenLeftEdge;

		// Move existing blocks on the backward based on the speed
		while (blockIndex < activeBlocks.Count) {
			SceneryBlock block = activeBlocks[blockIndex];

			// Move the object
			Vector3 currentPosition = block.transform.position;
			currentPosition.x = currentPosition.x - parallaxSpeed * distance;
			block.transform.position = currentPosition;

			// Calculate the right hand edge (used in cases where there aren't enough blocks to fill the screen)
			blockX = currentPosition.x + 0.5f * block.width;

			// Remove blocks which are off the left hand side of the screen
			if (blockX < screenLeftEdge)
			{
				block.Hide ();
				// The index is not advanced after removal because the next block shifts into this
				// slot.
				activeBlocks.RemoveAt(blockIndex);
			}
			else
			{
				blockIndex++;
			}
		}

		// blockX is the right edge of the last surviving block, so new blocks continue from there
		// without gaps.
		GenerateNewBlocks(blockX, screenRightEdge);
	}

	/// <summary>
	/// Blocks of items til fill the screen with
	/// </summary>
	/// <param name="blockX">Block x.</param>
	/// <param name="screenRightEdge">Screen right edge.</param>
	void GenerateNewBlocks(float blockX, float screenRightEdge)
	{
		while (blockX < screenRightEdge)
		{
			// Grab a new random block from the current section and place it on the right hand side of the screen
			SceneryBlock block = sections[currentSection].GenerateBlock(blockX);
			activeBlocks.Add(block);

			blockX += block.width;

			// If this section is finished then start the next one.
			if (sections[currentSection].IsFinished || sections[currentSection].name == "BossSection")
			{
				MoveToNextSection();
			}
		}
	}

	void MoveToNextSection() {
		// With a single section it is reused without a restart, so IsFinished stays true and every
		// block re-triggers this.
		if(sections.Length > 1) {
			currentSection = (currentSection + 1) % sections.Length;
			if (sections[currentSection].name == "StartSection") {
				// If StartSection is the last child, the increment runs past the array end.
				currentSection++;
			}
			sections[currentSection].Restart();
		}
	}
}
