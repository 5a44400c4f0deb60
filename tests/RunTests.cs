/*
 * Plays whole runs of the game and checks them, mostly by reading back the text that Show()
 * returns. Each check starts from the fresh scene that Play builds and drives it with "tap",
 * "press", "touch" and "wait" commands. Shown picks one "Label: value" line out of that text, and
 * Hearts, Distance, World and Buttons turn such lines into numbers or name lists. Other checks
 * read GameManager.Game, PointManager.Point or scene components directly. Place and NextBlock set
 * up a situation by moving a pooled object or adding a scenery block ahead of the player, instead
 * of waiting for the level to bring one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A run: its start, distance and areas, jumping and shooting, enemies, items, hazards, the
/// trampoline and the scenery, driven through the example's commands.
/// </summary>
public class RunTests : Play
{
	/// <summary>
	/// Read on each use rather than stored, so it gives whatever player GameManager.Game holds at
	/// that moment, including after a second Program.Start.
	/// </summary>
	static PlayerControl Player
	{
		get { return GameManager.Game.Player; }
	}

	/// <summary>Taps to the title, lets a new player's welcome gift play out, then plays.</summary>
	static void Begin()
	{
		// Unlike Play.StartRun, this waits 360 frames on the title rather than 60, giving the
		// welcome gift time to play out before Play is tapped.
		Run("tap Tap", "wait 360", "tap Play", "wait 150");
	}

	/// <summary>The line of Show() that starts with the given label, without the label.</summary>
	static string Shown(string label)
	{
		// The match includes ": ", so a label that only begins with the requested one is not
		// taken. The result is null when no line matches, and then the int.Parse callers throw.
		string line = Show().Split('\n').FirstOrDefault(l => l.StartsWith(label + ": "));
		// The text is split on '\n' only, so a trailing '\r' from "\r\n" endings is trimmed. For
		// example, "Distance: 12 m\r" becomes "12 m".
		return line == null ? null : line.Substring(label.Length + 2).TrimEnd('\r');
	}

	static int Hearts()
	{
		return int.Parse(Shown("Hearts"));
	}

	static int Distance()
	{
		// "Distance: 812 m" gives "812 m" from Shown, then 812.
		return int.Parse(Shown("Distance").Replace(" m", ""));
	}

	/// <summary>The names of the world objects in view.</summary>
	static List<string> World()
	{
		// Entries look like "Player (-2.8, -2.5), BG_Wall (0, 0)". The coordinates also contain ",
		// ", so a name counts only when it starts the text or follows ", " and is followed by a
		// bracketed pair of numbers. This example yields Player and BG_Wall, never "-2.5),".
		return Regex.Matches(Shown("World"), @"(?:^|, )(\S+) \(-?[\d.]+, -?[\d.]+\)").Select(m => m.Groups[1].Value).ToList();
	}

	static bool InView(string name)
	{
		// The name must match exactly, so "Poo(Clone)" is not found by asking for "Poo".
		return World().Contains(name);
	}

	static List<string> Buttons()
	{
		return Shown("Buttons").Split(", ").ToList();
	}

	/// <summary>
	/// Takes a pooled level object out of its block and puts it on the ground dx ahead of the
	/// player: into the block there, so that it scrolls with the level, or (scroll false) into the
	/// scene's root, so that it stays put while the ground scrolls under it.
	/// </summary>
	static T Place<T>(T c, float dx, bool scroll = true) where T : Component
	{
		float x = Player.transform.position.x + dx;
		// The block chosen is the one whose span, centre ± half width, holds x. For example, a
		// block centred at 10 with width 8 covers 6 to 14. First throws if x lies beyond every
		// active block.
		Transform parent = scroll
			? GameManager.Game.mainLayer.activeBlocks.First(b => Mathf.Abs(b.transform.position.x - x) <= 0.5f * b.width).transform
			: Scene.Root.transform;
		// worldPositionStays is true, so reparenting keeps the object where it was until the next
		// line moves it.
		c.transform.SetParent(parent, true);
		// A y of -2.5 is the player's standing height, as the first test's World check shows.
		c.transform.position = new Vector3(x, -2.5f, 0f);
		// The object is activated only after it is moved, so its first active frame is already at
		// the new spot.
		c.gameObject.SetActive(true);
		return c;
	}

	static T[] All<T>(string name) where T : Component
	{
		// This includes inactive objects, in scene order. Callers index the array, so the one that
		// uses [2] needs at least three matches.
		return Scene.Root.GetComponentsInChildren<T>(true).Where(c => c.name == name).ToArray();
	}

	/// <summary>Puts a block of the named section right after the level's last block, as if that section came next.</summary>
	static SceneryBlock NextBlock(string section)
	{
		List<SceneryBlock> blocks = GameManager.Game.mainLayer.activeBlocks;
		SceneryBlock last = blocks[blocks.Count - 1];
		// The new block is centred at the last block's right edge. For example, a last block at x
		// 20 with width 10 gives 25.
		SceneryBlock block = Find<ScenerySection>(section).GenerateBlock(last.transform.position.x + 0.5f * last.width);
		// Adding the block to activeBlocks makes Place and the section-tracking lambda see it as
		// part of the level.
		blocks.Add(block);
		return block;
	}

	[Fact]
	public void PlayShowsTheMissionHelpAndHudAndEachRunStartsAfresh()
	{
		// Only 90 frames after Play, so the intro screen is still up. The 120 frames below take it
		// away.
		Run("tap Tap", "wait 360", "tap Play", "wait 90");
		string shown = Show();
		Assert.Contains("Screen: IntroScreen", shown);
		Assert.Contains("MissionTitle: Run 100 Meters", shown);
		Assert.Contains("HelpText: Left: jump  Right: shoot", shown);
		Assert.Contains("Music: GameMusic volume 0.5", shown);
		Run("wait 120");
		Assert.Equal("none", Shown("Screen"));
		Assert.Equal(2, Hearts());
		Assert.Contains("Pause", Buttons());

		// A run that got a cape (worn 5 s, a tuned inspector value) and a life, then home and Play
		// again: all is back to the start.
		Player.invincibleTimer = 5f;
		WaitUntil(() => Player.capeWear.enabled && Hearts() == 3, 600, "cape and life");
		Assert.NotEqual("0", Shown("Coins"));
		// From the pause menu back home, then a new run; after 31 frames everything is checked
		// against a first start.
		Run("tap Pause", "wait 60", "tap Home", "wait 120", "tap Play", "wait 31");
		Assert.Equal("0 m", Shown("Distance"));
		Assert.Equal("0", Shown("Score"));
		Assert.Equal("0", Shown("Coins"));
		Assert.StartsWith("Player (-2.8, -2.5), BG_Wall (0, 0)", Shown("World"));
		Assert.DoesNotContain("CapeWear", World());
		// Stripping "(Clone)" makes pooled copies and the original count alike, so Distinct must
		// leave StartBlock alone.
		Assert.Equal(new[] { "StartBlock" }, GameManager.Game.mainLayer.activeBlocks.Select(b => b.name.Replace("(Clone)", "")).Distinct());
		// The last run's cape does not end in this one, and once down to two the hearts are not
		// shown afresh a second later.
		bool alarm = false, two = false;
		for (int i = 0; i < 240; i++)
		{
			Run("wait 1");
			alarm |= InView("PlayerAlarm");
			// This is checked before two is updated, so it looks only at frames after the one
			// where hearts first reach 2.
			Assert.False(two && Hearts() != 2);
			two |= Hearts() == 2;
		}
		Assert.False(alarm);
		Assert.Equal(2, Hearts());
		Assert.Contains("Music: GameMusic volume 0.5", Show());
	}

	[Fact]
	public void TheRunSpeedsUpAndChangesAreaAt800And1800Metres()
	{
		Begin();
		// A faster run, as a tuned inspector value would make it.
		Player.runSpeed = 60f;
		Player.runSpeedMax = 120f;
		var sections = new List<string>();
		// While waiting, this also records each active block's section (the block's grandparent)
		// in the order first seen, which the later order check relies on.
		Func<int, bool> reached = metres =>
		{
			foreach (SceneryBlock b in GameManager.Game.mainLayer.activeBlocks)
				if (!sections.Contains(b.transform.parent.parent.name))
					sections.Add(b.transform.parent.parent.name);
			return Distance() > metres;
		};
		int start = Distance();
		// Distance is sampled once per frame, so it may pass the target by a little; the range
		// check below allows 2 m.
		WaitUntil(() => reached(start + 60), 70, "60 m more");
		// The speed is still the set runSpeed this early, before delayBeforeSpeedIncreases has
		// passed.
		Assert.Equal(60f, Player.CurrentSpeed);
		Assert.InRange(Distance() - start, 60, 62);
		Assert.Equal(GameManager.Game.GetScore.ToString(), Shown("Score"));
		Assert.NotEqual("0", Shown("Score"));

		// This wall is taken before the area change, so it can be told apart from the wall that
		// fades in.
		SpriteRenderer blue = GameObject.FindWithTag("BG_Wall").GetComponent<SpriteRenderer>();
		Assert.All(UnityEngine.Object.FindObjectsOfType<SetBG>(), b => Assert.Equal("BG1", b.GetComponent<SpriteRenderer>().sprite.name));
		WaitUntil(() => reached(800), 800, "800 m");
		Run("wait 2");
		Assert.Equal("MapSign", Shown("Screen"));
		Assert.Equal("City", Shown("MapText"));
		Assert.True(blue.color.a < 1f);
		// Single requires exactly two walls while the fade is under way.
		SpriteRenderer purple = GameObject.FindGameObjectsWithTag("BG_Wall").Select(w => w.GetComponent<SpriteRenderer>()).Single(r => r != blue);
		Assert.Equal("BGPuple", purple.sprite.name);
		Assert.InRange(purple.color.a, 0.01f, 0.99f);
		Run("wait 60");
		// Unity's == reports a destroyed object as null even though the C# reference remains,
		// which Assert.Null would not see.
		Assert.True(blue == null);
		Assert.True(purple.color.a >= 1f);
		Assert.Equal(new[] { "BG_Wall(Clone)" }, World().Where(n => n.StartsWith("BG_Wall")));
		Assert.Equal(60f, Player.CurrentSpeed);

		WaitUntil(() => Player.runTime > Player.delayBeforeSpeedIncreases + 1f, 600, "20 s");
		Assert.True(Player.CurrentSpeed > 60f);
		WaitUntil(() => reached(1800), 900, "1800 m");
		Run("wait 2");
		Assert.Equal("Home", Shown("MapText"));
		Assert.True(purple.color.a < 1f);
		Assert.Equal("BGGreen", GameObject.FindGameObjectsWithTag("BG_Wall").Select(w => w.GetComponent<SpriteRenderer>()).Single(r => r != purple).sprite.name);
		// reached(0) holds as soon as the distance is positive. The call is there for its side
		// effect of recording sections until the boss's one appears.
		WaitUntil(() => reached(0) && sections.Contains("BossSection"), 120, "the boss's block");
		Assert.Equal(new[] { "StartSection", "ItemSection", "EnemySection", "HazardSection", "FieldSection", "BossSection" }, sections);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<SetBG>(), b => b.GetComponent<SpriteRenderer>().sprite.name == "BG2");
	}

	[Fact]
	public void JumpAndFireShowTheirTouchAndHelperAndAShotKillsAnEnemy()
	{
		Begin();
		Image left = Player.touchLeft.GetComponent<Image>(), right = Player.touchRight.GetComponent<Image>();
		Transform jumpHelper = Find<HelperAction>("JumpHelper").transform, shootHelper = Find<HelperAction>("ShootHelper").transform;
		float ground = Player.transform.position.y;
		Run("press Jump");
		Assert.True(left.color.a > 0.8f);
		Assert.InRange(jumpHelper.localScale.x, 0.75f, 0.85f);
		Assert.Equal(1f, shootHelper.localScale.x);
		Run("wait 12");
		Assert.True(Player.transform.position.y > ground + 1f);
		Assert.True(left.color.a <= 0f);
		Run("wait 80");
		// With precision 1, both values are rounded to one decimal place before comparing, so
		// small landing jitter passes.
		Assert.Equal(ground, Player.transform.position.y, 1);
		Assert.InRange(jumpHelper.localScale.x, 0.98f, 1.02f);

		// With scroll false, the enemy sits in the scene root, so it stays put while the level
		// moves toward it.
		EnemyControl enemy = Place(Find<EnemyControl>("Enemy"), 4f, false);
		Run("press Fire1");
		Assert.Contains("Poo(Clone)", World());
		Assert.True(right.color.a > 0.8f);
		Assert.InRange(shootHelper.localScale.x, 0.75f, 0.85f);
		// The enemy is deactivated rather than destroyed, so activeSelf is checked instead of
		// null.
		WaitUntil(() => !enemy.gameObject.activeSelf, 60, "enemy shot");
		Assert.Contains("DeathParticles(Clone)", World());
		Assert.DoesNotContain("Poo(Clone)", World());
		Assert.Equal(1, GameManager.Game.KillEnemy);
		Assert.Equal(0, GameManager.Game.KillFeet);
	}

	[Fact]
	public void OnMobileTheLeftHalfJumpsAndTheRightHalfShoots()
	{
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
		// Play's constructor started with no platform set, so the scene is started again for the
		// Android setting to apply.
		Program.Start();
		Begin();
		Image left = Player.touchLeft.GetComponent<Image>(), right = Player.touchRight.GetComponent<Image>();
		float ground = Player.transform.position.y;
		// 200 and 1000 are taken as points on the left and right halves of the screen.
		Run("touch 200");
		Assert.True(left.color.a > 0.8f);
		Assert.True(right.color.a <= 0f);
		Assert.InRange(Find<HelperAction>("JumpHelper").transform.localScale.x, 0.75f, 0.85f);
		Run("wait 12");
		Assert.True(Player.transform.position.y > ground + 1f);
		Run("wait 80", "touch 1000");
		Assert.True(right.color.a > 0.8f);
		Assert.InRange(Find<HelperAction>("ShootHelper").transform.localScale.x, 0.75f, 0.85f);
		Assert.Contains("Poo(Clone)", World());
		Assert.Equal(ground, Player.transform.position.y, 1);
	}

	[Fact]
	public void AShotBouncesOffAMaskedEnemy()
	{
		Begin();
		EnemyControl masked = Place(Find<EnemyControl>("MaskedEnemy"), 4f, false);
		Run("press Fire1");
		// The shot's disappearance marks the bounce; the masked enemy must still be active
		// afterwards.
		WaitUntil(() => !InView("Poo(Clone)"), 60, "shot gone");
		Assert.True(masked.gameObject.activeSelf);
		Assert.Contains("MaskedEnemy", World());
		Assert.Contains("ImpactParticles(Clone)", World());
		Assert.Equal(0, GameManager.Game.KillEnemy);
	}

	[Fact]
	public void AStompKillsAnEnemyForAFeetKillAndShakesTheCamera()
	{
		Begin();
		Transform cam = Camera.main.transform;
		Vector3 rest = cam.position;
		int score = GameManager.Game.GetScore;
		Run("press Jump");
		// The enemy is placed only once the player is falling, so contact comes from above.
		WaitUntil(() => Player.body.velocity.y < 0f, 60, "falling");
		// An enemy on the ground under the falling player.
		EnemyControl enemy = Place(Find<EnemyControl>("Enemy"), 0.3f, false);
		WaitUntil(() => !enemy.gameObject.activeSelf, 60, "enemy stomped");
		Assert.True(cam.position != rest);
		Assert.Equal(1, GameManager.Game.KillFeet);
		Assert.Equal(score + 10, GameManager.Game.GetScore);
		Assert.Equal(2, Hearts());
		Run("wait 20");
		// After 20 frames the shake has ended and the camera is back at exactly its earlier
		// position.
		Assert.True(cam.position == rest);
		Assert.Equal((score + 10).ToString(), Shown("Score"));
	}

	[Fact]
	public void SideHitsCostAHeartWithAFlickerUntilNoneIsLeftAndThePlayerDies()
	{
		Begin();
		// Index 0 is reused for the second hit and index 2 for the last one.
		EnemyControl[] enemies = All<EnemyControl>("Enemy");
		Assert.Equal(2, Hearts());
		Place(enemies[0], 2f, false);
		WaitUntil(() => Hearts() == 1, 240, "first hit");
		// The flicker hides the player on at least one of these 40 frames; 30 frames later it must
		// be showing again.
		bool hidden = false;
		for (int i = 0; i < 40; i++)
		{
			Run("wait 1");
			hidden |= !InView("Player");
		}
		Assert.True(hidden);
		Run("wait 30");
		Assert.Contains("Player", World());

		// The same enemy, switched off and on again as its block's reuse does, hits again.
		enemies[0].gameObject.SetActive(false);
		// One frame runs while the enemy is off, so the switch-off is handled before it is placed
		// again.
		Run("wait 1");
		Place(enemies[0], 2f, false);
		WaitUntil(() => Hearts() == 0, 240, "second hit");
		// At zero hearts the run goes on; only the next hit brings the finish menu.
		Assert.Equal("none", Shown("Screen"));
		Place(enemies[2], 2f, false);
		WaitUntil(() => Shown("Screen") == "FinishMenu", 300, "finish screen");
		Assert.Contains("GameOver: Game Over", Show());
		Assert.Contains("Continue", Buttons());
		Assert.Equal(0, GameManager.Game.KillFeet);
	}

	[Fact]
	public void ARunPicksUpCoinFoodCapeLifeAndSuperWeaponWhichBreaksTheMovingTile()
	{
		Begin();
		int coins = GameManager.Game.CoinCollect;
		// Nothing is placed here; the run must reach each item by itself within the given frames.
		WaitUntil(() => GameManager.Game.CoinCollect == coins + 1, 200, "a coin");
		Assert.Equal((coins + 1).ToString(), Shown("Coins"));
		// Every coin adds 10 to the score, so coins + 1 coins give 10 × (coins + 1).
		Assert.Equal((10 * (coins + 1)).ToString(), Shown("Score"));
		Assert.Contains("PointGet(Clone)", World());

		WaitUntil(() => Player.capeWear.enabled, 500, "the cape");
		Assert.Equal(1, GameManager.Game.FoodCollect);
		Assert.Contains("CapeWear", World());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<PointGet>(), p => p.value == 100 && p.GetComponent<SpriteRenderer>().sprite.name == "100");
		WaitUntil(() => Hearts() == 3, 60, "a life");
		// The cape's invincibility keeps the poison off and shows the shield.
		WaitUntil(() => Player.shield.enabled, 60, "the shield");
		Assert.Contains("Shield", World());
		Assert.Equal(1f, Player.transform.localScale.x);
		Weapon weapon = Player.GetComponentInChildren<Weapon>();
		WaitUntil(() => weapon.superpooOn, 60, "the super weapon");
		Assert.Contains("AbilitySign", World());

		Run("press Jump", "wait 5", "press Fire1");
		Assert.Contains("Superpoo(Clone)", World());
		WaitUntil(() => !InView("MovingTile"), 30, "tile broken");
		Assert.Contains("TileParticles(Clone)", World());
	}

	[Fact]
	public void PoisonMakesThePlayerSmallAndWeakUntilItWearsOffInTwoStages()
	{
		Begin();
		// This is placed with scrolling, so the poison moves with the ground into the player.
		Items poison = Place(Find<Items>("Poison"), 2f);
		WaitUntil(() => !poison.gameObject.activeSelf, 60, "poison taken");
		// A poison taken while poisoned runs its own full time.
		Run("wait 120");
		Place(poison, 2f);
		WaitUntil(() => !poison.gameObject.activeSelf, 60, "poison taken again");
		// The smaller scale and 520 jump force are counted from the second poison: they last
		// through 559 frames and are gone 45 frames later.
		Assert.Equal(0.5f, Player.transform.localScale.x);
		Assert.Equal(520f, Player.jumpForce);
		Assert.Contains("PlayerAlarm", World());
		Run("wait 30", "press Fire1", "wait 5");
		Assert.Contains("Poo(Clone)", World());
		Run("wait 524");
		Assert.Equal(0.5f, Player.transform.localScale.x);
		Assert.Equal(520f, Player.jumpForce);
		Run("wait 45");
		Assert.Equal(1f, Player.transform.localScale.x);
		Assert.Equal(600f, Player.jumpForce);
		Assert.Contains("PlayerAlarm", World());
	}

	[Fact]
	public void SpikesCostAHeartAndFallingGroundDropsThePlayerOffTheScreen()
	{
		Begin();
		SceneryBlock hazard = NextBlock("HazardSection");
		FallingGround falling = hazard.GetComponentInChildren<FallingGround>();
		Rigidbody2D fallingBody = falling.GetComponent<Rigidbody2D>();
		WaitUntil(() => Hearts() == 1, 600, "spiked");
		Assert.Contains("Spikes", World());

		// A jump from the start of the falling ground lands in its gap.
		WaitUntil(() => falling.transform.position.x - 4f < Player.transform.position.x - 0.6f, 300, "on the falling ground");
		// The falling ground stays kinematic until the player jumps from it; the next wait sees it
		// turn dynamic.
		Assert.True(fallingBody.isKinematic);
		Run("press Jump");
		WaitUntil(() => !fallingBody.isKinematic, 30, "ground falls");
		WaitUntil(() => Shown("Screen") == "FinishMenu", 300, "finish screen");
		Assert.Contains("GameOver: Game Over", Show());
		Assert.True(Player.transform.position.y < -5f);
		Assert.True(falling.transform.position.y < -5f);
	}

	[Fact]
	public void TheItemSlotPutsOutATrampolineThatBouncesThePlayer()
	{
		Run("tap Tap", "wait 360");
		// Set after the title wait and before Play, so the run starts with one trampoline in the
		// slot.
		PointManager.Point.MyTrampoline = 1;
		Run("tap Play", "wait 60");
		Assert.Contains("ItemSlot", Buttons());
		GameObject trampoline = Find<ItemSlot>().trampoline;
		Run("tap ItemSlot");
		Assert.Equal(0, PointManager.Point.MyTrampoline);
		Assert.DoesNotContain("ItemSlot", Buttons());
		Assert.True(trampoline.activeSelf);
		float top = Player.transform.position.y;
		Run("wait 2");
		Assert.False(trampoline.activeSelf);
		for (int i = 0; i < 60; i++)
		{
			Run("wait 1");
			top = Math.Max(top, Player.transform.position.y);
		}
		// A plain jump tops out near y 0.4.
		Assert.True(top > 2f);
		Assert.DoesNotContain("Trampoline", World());
	}

	[Fact]
	public void SceneryFliesHopsTurnsAnimatesAndShrinks()
	{
		// Found before the run starts; Find includes inactive objects, so a hidden wheel is
		// returned.
		LoadingWheel wheel = Find<LoadingWheel>();
		Begin();
		FlyingControl bird = UnityEngine.Object.FindObjectOfType<FlyingControl>();
		JamesJump hopper = UnityEngine.Object.FindObjectOfType<JamesJump>();
		Rotator sun = UnityEngine.Object.FindObjectOfType<Rotator>();
		SpriteRenderer grass = UnityEngine.Object.FindObjectOfType<SpriteAnim>().GetComponent<SpriteRenderer>();
		CloudControl cloud = UnityEngine.Object.FindObjectOfType<CloudControl>();
		// A scale strictly between 0 and 1 shows the cloud partway through shrinking; after 120
		// frames it is inactive and back at scale 1.
		Assert.InRange(cloud.transform.localScale.x, 0.01f, 0.99f);
		float birdLow = 99f, birdHigh = -99f, hopperLow = 99f, hopperHigh = -99f;
		var grasses = new HashSet<string>();
		float turn = sun.transform.eulerAngles.z;
		for (int i = 0; i < 120; i++)
		{
			Run("wait 1");
			birdLow = Math.Min(birdLow, bird.transform.position.y);
			birdHigh = Math.Max(birdHigh, bird.transform.position.y);
			hopperLow = Math.Min(hopperLow, hopper.transform.position.y);
			hopperHigh = Math.Max(hopperHigh, hopper.transform.position.y);
			grasses.Add(grass.sprite.name);
		}
		Assert.InRange(birdHigh - birdLow, 0.3f, 1f);
		Assert.True(hopperHigh - hopperLow > 0.2f);
		Assert.NotEqual(turn, sun.transform.eulerAngles.z);
		Assert.Equal(new[] { "Grass1", "Grass2" }, grasses.OrderBy(g => g));
		Assert.False(cloud.gameObject.activeSelf);
		Assert.Equal(1f, cloud.transform.localScale.x);
		Assert.All(UnityEngine.Object.FindObjectsOfType<SetBG>(), b => Assert.Equal("BG1", b.GetComponent<SpriteRenderer>().sprite.name));
		// A wheel left showing hides itself after its 500 frames.
		wheel.gameObject.SetActive(true);
		// 499 frames leave it on, and 2 more pass its 500-frame limit.
		Run("wait 499");
		Assert.True(wheel.gameObject.activeSelf);
		Run("wait 2");
		Assert.False(wheel.gameObject.activeSelf);
	}

	[Fact]
	public void ThePlayersAnimatorDropsTheWingSwapsTheCapeAndFloatsWhenHappy()
	{
		Begin();
		Animator anim = Player.GetComponent<Animator>();
		// A death on the last heart, then the free continue: the wing drops off on landing.
		Player.LivesLeft = 0;
		Place(Find<EnemyControl>("Enemy"), 2f, false);
		WaitUntil(() => Shown("Screen") == "FinishMenu", 300, "finish screen");
		Run("tap Continue", "wait 2");
		Assert.Contains("ContinueWing", World());
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("HeroContinue"));
		WaitUntil(() => !Player.continueWing.activeSelf, 300, "wing dropped");
		Assert.Contains("WingParticles(Clone)", World());
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("HeroRun"));

		// The cape shows its shooting sprite while attacking.
		Place(Find<Items>("Cape"), 2f);
		WaitUntil(() => Player.capeWear.enabled, 60, "cape on");
		Run("press Fire1", "wait 1");
		Assert.Equal("CapeShoot", Player.capeWear.sprite.name);
		Run("wait 30");
		Assert.Equal("CapeRun", Player.capeWear.sprite.name);

		// Reaching the finish makes the player happy, which lifts it to float.
		float y = Player.transform.position.y;
		// The finish marker is placed like any level object, so the player runs into it.
		Place(Find<Transform>("Finish"), 2f);
		WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("HeroHappy"), 60, "happy");
		Assert.True(Player.transform.position.y > y + 0.4f);
	}

	[Fact]
	public void AStompedTeteDiesForAFeetKillAndCleanTeteClearsTheRest()
	{
		Begin();
		BossControl boss = Find<BossControl>();
		Run("press Jump");
		WaitUntil(() => Player.body.velocity.y < 0f, 60, "falling");
		// A tete floating under the falling player, as the boss shoots them.
		GameObject tete = UnityEngine.Object.Instantiate(boss.tetePrefeb, Player.transform.position + new Vector3(0.3f, -1.8f, 0f), Quaternion.identity);
		// Unity's == reports the destroyed tete as null.
		WaitUntil(() => tete == null, 60, "tete stomped");
		Assert.Equal(1, GameManager.Game.KillFeet);
		Assert.Equal(2, Hearts());

		foreach (float dy in new[] { 0.4f, 1.1f, 1.8f })
			UnityEngine.Object.Instantiate(boss.tetePrefeb, new Vector3(4f, -2.5f + dy, 0f), Quaternion.identity).GetComponent<TeteControl>().moveSpeed = 1f;
		Run("wait 1");
		Assert.Equal(3, World().Count(n => n == "Tete(Clone)"));
		// CleanTete is called directly rather than through the boss's own flow.
		boss.CleanTete();
		Run("wait 1");
		Assert.DoesNotContain("Tete(Clone)", World());
	}
}
