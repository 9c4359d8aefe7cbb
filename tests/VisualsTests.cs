/*
 * Drives each visual and UI component through the host's game loop and checks its visible state as
 * time passes. Most tests call StartGame, build objects inactive through Sleeping so that fields
 * are set before the component first runs, then advance time with Host.Step or Host.Wait. Checks
 * cover material offsets, light intensity, destruction, transforms, labels and garbage
 * collections. Prefab loads a resource and clones it, and Tile reads back which atlas cell a
 * material shows.
 */
using System;
using UnityEngine;
using SmoothMoves;
using Xunit;
using Object = UnityEngine.Object;

public class VisualsTests : HostTest
{
	static GameObject Prefab(string path)
	{
		return (GameObject)Object.Instantiate(Resources.Load(path));
	}

	static GameObject Sleeping(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Maps a texture offset to a cell index in a 4 by 2 grid, reading the column from x in
	/// quarters and the row from y in halves; offset (0.5, 0.5) gives 2 + 4 * 1 = 6.
	/// </summary>
	static int Tile(Material m)
	{
		Vector2 o = m.GetTextureOffset("_MainTex");
		return Mathf.RoundToInt(o.x / 0.25f) + 4 * Mathf.RoundToInt(o.y / 0.5f);
	}

	[Fact]
	public void UVAnimatorStepsSharedTilesAndWraps()
	{
		StartGame();
		Material shared = new Material(Shader.Find("Unlit/Transparent"));
		GameObject go = Sleeping("Lava");
		go.AddComponent<Renderer>().sharedMaterial = shared;
		UVAnimator anim = go.AddComponent<UVAnimator>();
		anim.NumTilesU = 4;
		anim.NumTilesV = 2;
		anim.SpeedU = 2;
		go.SetActive(true);

		// The first step makes the animator set the scale to a single cell, so 1/4 by 1/2.
		Host.Step(1f / 60f);
		Assert.Equal(new Vector2(0.25f, 0.5f), shared.GetTextureScale("_MainTex"));
		int tile = Tile(shared);
		// With SpeedU at 2 each half-second step advances exactly one cell, so the index climbs
		// through all eight cells and the modulo checks that it wraps from 7 back to 0.
		for (int i = 0; i < 8; i++)
		{
			Host.Step(0.5f);
			tile = (tile + 1) % 8;
			Assert.Equal(tile, Tile(shared));
		}
		// The animator keeps writing to the shared material and never replaces it with a
		// per-object copy.
		Assert.Same(shared, go.renderer.sharedMaterial);
		anim.SpeedU = 0;
		anim.bRandomize = true;
		int frames = 0;
		// With speed at zero only randomizing can move the offset; the loop ends as soon as the
		// cell is not 0, and reaching 99 frames means it never moved.
		do Host.Step(); while (Tile(shared) == 0 && ++frames < 99);
		Assert.NotEqual(99, frames);

		// With no renderer to animate, the animator has to disable itself without logging an
		// error.
		GameObject bare = new GameObject("Bare");
		UVAnimator lone = bare.AddComponent<UVAnimator>();
		Host.Step();
		Assert.False(lone.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UVScrollerScrollsItsOwnMaterialAndWrapsEveryCycle()
	{
		StartGame();
		Material shared = new Material(Shader.Find("Unlit/Texture")) { name = "Clouds" };
		GameObject go = Sleeping("Clouds");
		go.AddComponent<Renderer>().sharedMaterial = shared;
		UVScroller scroller = go.AddComponent<UVScroller>();
		scroller.ScrollX = true;
		scroller.ScrollY = false;
		go.SetActive(true);

		Host.Step();
		// Reading renderer.material gives this object its own copy, which must differ from the
		// shared material.
		Material own = go.renderer.material;
		Assert.NotSame(shared, own);
		float x = own.mainTextureOffset.x;
		Host.Step(2.5f);
		// A 2.5 second step moves x by 0.25, wrapped into the 0 to 1 range.
		Assert.Equal((x + 0.25f) % 1f, own.mainTextureOffset.x, 3);
		Assert.Equal(0f, own.mainTextureOffset.y);
		Host.Step(7.5f);
		// Another 7.5 seconds makes 10 seconds in total, one whole cycle, so x is back where it
		// started.
		Assert.Equal(x, own.mainTextureOffset.x, 3);
		// The shared material's offset is never touched.
		Assert.Equal(Vector2.zero, shared.mainTextureOffset);
	}

	[Fact]
	public void ShurikenDestroysItsObjectOnceChildParticlesDie()
	{
		StartGame();
		GameObject fx = Sleeping("Explosion");
		fx.AddComponent<CFX_AutoDestructShuriken>();
		GameObject sparks = new GameObject("Sparks");
		sparks.transform.parent = fx.transform;
		ParticleSystem child = sparks.AddComponent<ParticleSystem>();
		child.particleCount = 9;
		child.startLifetime = 1;
		fx.SetActive(true);

		// Children live for 1 second, so at 0.9 seconds the effect still exists and by 1.1 seconds
		// the effect and its child are both gone; the == null checks rely on Unity treating
		// destroyed objects as equal to null.
		Host.Wait(0.9f);
		Assert.True(fx != null);
		Host.Wait(0.2f);
		Assert.True(fx == null);
		Assert.True(sparks == null);
	}

	[Fact]
	public void LightWaitsOffThenFadesAndDestroysItself()
	{
		StartGame();
		GameObject go = Prefab("Visuals/Flash");
		Assert.Single(go.GetComponents<Light>());
		go.SetActive(true);

		// The light stays off during its start delay, turns on with intensity 2 after half a
		// second, and then fades.
		Host.Step(0.25f);
		Assert.False(go.light.enabled);
		Host.Step(0.25f);
		Assert.True(go.light.enabled);
		Assert.Equal(2f, go.light.intensity);
		Host.Step(0.25f);
		Host.Step(0.25f);
		Host.Step(0.25f);
		Assert.Equal(1.5f, go.light.intensity, 4);
		for (int i = 0; i < 5; i++) Host.Step(0.25f);
		Assert.Equal(0.25f, go.light.intensity, 4);
		Assert.True(go != null);
		// The object is destroyed on the step after intensity reads 0.25.
		Host.Step(0.25f);
		Assert.True(go == null);
	}

	[Fact]
	public void LightWithoutAutodestructStays()
	{
		StartGame();
		// Added directly rather than from the prefab, so the light fades to near zero over 2
		// seconds and its object is never destroyed.
		GameObject go = new GameObject("Lamp", typeof(Light), typeof(CFX_LightIntensityFade));
		Host.Wait(2);
		Assert.True(go != null);
		Assert.InRange(go.light.intensity, 0f, 0.05f);
	}

	[Fact]
	public void RewardsPilePopsInLowestFirstAfterDroppingSpritesBelowZero()
	{
		StartGame();
		GameObject go = Prefab("RewardsPile");
		RewardsPile pile = go.GetComponent<RewardsPile>();
		Assert.All(go.GetComponentsInChildren<UISprite>(), s => Assert.False(s.enabled));

		// Setting position 3 and then -1 leaves the pile at the origin, while position 1 places it
		// at y = 40 after a step and leaves no "Coin D" child.
		pile.SetPosition(3);
		pile.SetPosition(-1);
		Assert.Equal(Vector3.zero, go.transform.localPosition);
		pile.SetPosition(1);
		Host.Step();
		Assert.Equal(40f, go.transform.localPosition.y);
		Assert.Null(go.transform.Find("Coin D"));

		pile.StartPoppingIn();
		string order = "";
		for (int i = 0; i < 8; i++)
		{
			Host.Step(0.06f);
			foreach (UISprite s in go.GetComponentsInChildren<UISprite>())
				if (s.enabled && !order.Contains(s.name.Substring(5))) order += s.name.Substring(5);
			order += ".";
		}
		// Each step adds a dot, so B shows during the first step, C during the third and A during
		// the fifth, across eight steps of 0.06 seconds.
		Assert.Equal("B..C..A....", order);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StaticPanelLetsWidgetsUpdateFor15Frames()
	{
		StartGame();
		GameObject go = Sleeping("Panel");
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.widgetsAreStatic = true;
		StaticPanelController spc = go.AddComponent<StaticPanelController>();
		go.SetActive(true);
		// The controller starts disabled and does nothing until it is toggled.
		Assert.False(spc.enabled);

		spc.ToggleStaticWidgets();
		Assert.False(panel.widgetsAreStatic);
		// Widgets stay non-static for 14 frames, become static again on the 15th, and the
		// controller then disables itself.
		Host.Step(14);
		Assert.False(panel.widgetsAreStatic);
		Host.Step();
		Assert.True(panel.widgetsAreStatic);
		Assert.False(spc.enabled);
	}

	[Fact]
	public void ResizeForTextStretchesArtToRightPivotedLabelOnce()
	{
		StartGame();
		GameObject go = ScreenManager.Instance.OpenPopup("ResizeForText", true, true, false, true);
		UILabel label = go.transform.Find("Label").GetComponent<UILabel>();
		Host.Step();
		// On its first step the stretch art is scaled to 82 by 40 and the left art sits at x = -2.
		Assert.Equal(82f, go.transform.Find("ArtStretch").localScale.x);
		Assert.Equal(40f, go.transform.Find("ArtStretch").localScale.y);
		Assert.Equal(-2f, go.transform.Find("ArtLeft").localPosition.x);

		label.text = "Hello";
		// Changing the text does not move the art; only an explicit Resize moves it, here to 50.
		Host.Step();
		Assert.Equal(-2f, go.transform.Find("ArtLeft").localPosition.x);
		go.GetComponent<ResizeForText>().Resize();
		Assert.Equal(50f, go.transform.Find("ArtLeft").localPosition.x);

		label.pivot = UIWidget.Pivot.Left;
		label.text = "Hi";
		// With a left pivot, Resize leaves the art at 50.
		go.GetComponent<ResizeForText>().Resize();
		Assert.Equal(50f, go.transform.Find("ArtLeft").localPosition.x);
	}

	[Fact]
	public void DelayEndOfGameAndCleanUp()
	{
		StartGame();
		new GameObject("MainCamera", typeof(Camera)).tag = "MainCamera";
		ProjectileIndicatorManager pim = new GameObject("Indicators").AddComponent<ProjectileIndicatorManager>();
		new GameObject("Shell").AddComponent<RangeWeapon>();
		RangeWeapon bomb = new GameObject("Bomb").AddComponent<RangeWeapon>();
		bomb.transform.position = new Vector3(0, 50, 0);
		// Only the bomb's flag counts, and only while its object is active.
		Assert.False(pim.DelayEndOfGame());
		bomb.delayEndOfGame = true;
		Assert.True(pim.DelayEndOfGame());
		bomb.gameObject.SetActive(false);
		Assert.False(pim.DelayEndOfGame());
		bomb.gameObject.SetActive(true);
		Host.Step();
		// Two weapons exist, yet exactly one call is recorded after the step.
		Assert.Single(Graphics.calls);

		// CleanUp empties the recorded calls and stops the end of the game from being delayed.
		pim.CleanUp();
		Host.Step();
		Assert.Empty(Graphics.calls);
		Assert.False(pim.DelayEndOfGame());
	}

	[Fact]
	public void ResultsCardShowsPlayerAndKeepsFirstAnimPlaying()
	{
		StartGame();
		GameObject go = Prefab("ResultsPlayerUiItem");
		ResultsPlayerUiItem card = go.GetComponent<ResultsPlayerUiItem>();
		Func<string, GameObject> find = n => go.transform.Find(n).gameObject;
		Assert.Equal(70f, find("frame").transform.localScale.y);
		Assert.False(find("PlayerKills").activeSelf);

		card.playerName = "Robo";
		card.playerScore = "1200";
		card.playerKills = "3";
		card.showBothKillsAndPoints = true;
		// The setters update the labels at once, with no step needed.
		Assert.Equal("Robo", find("PlayerName").GetComponent<UILabel>().text);
		Assert.Equal("1200", find("PlayerScore").GetComponent<UILabel>().text);
		Assert.Equal("3", find("PlayerKills").GetComponent<UILabel>().text);
		Assert.Equal(new Vector3(220, 132, 1), find("frame").transform.localScale);
		Assert.True(find("PlayerKillsTitle").activeSelf);

		// Hiding scoring deactivates the frame and every score and kill object but keeps the name.
		card.showScoring = false;
		foreach (string n in new[] { "frame", "PlayerKills", "PlayerKillsTitle", "PlayerScore", "PlayerScoreTitle" })
			Assert.False(find(n).activeSelf);
		Assert.True(find("PlayerName").activeSelf);

		BoneAnimation bones = go.GetComponentInChildren<BoneAnimation>();
		// The first animation in the list plays, and it starts again after being stopped.
		card.OnPlayerReady(new[] { "Idle", "Cheer" });
		Assert.True(bones.IsPlaying("Idle"));
		bones.Stop();
		Host.Step();
		Assert.True(bones.IsPlaying("Idle"));
		// A later ready call does not replace the animation that is already playing.
		card.OnPlayerReady(new[] { "Dance" });
		Host.Step();
		Assert.True(bones.IsPlaying("Idle"));
		card.isPresent = false;
		Assert.False(go.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReassignMissingTextureFillsOnlyEmptySlots()
	{
		StartGame();
		Texture fallback = new Texture2D(4, 4), own = new Texture2D(8, 8);
		GameObject empty = Sleeping("Empty"), full = Sleeping("Full");
		// Both objects stay inactive until the fallback is assigned, so the component sees it when
		// they are enabled.
		foreach (GameObject go in new[] { empty, full })
		{
			go.AddComponent<UITexture>();
			go.AddComponent<ReassignMissingTexture>().texture = fallback;
		}
		full.GetComponent<UITexture>().mainTexture = own;
		empty.SetActive(true);
		full.SetActive(true);
		Assert.Same(fallback, empty.GetComponent<UITexture>().mainTexture);
		Assert.Same(own, full.GetComponent<UITexture>().mainTexture);
	}

	[Fact]
	public void GarbageCollectorCollectsEveryFrameFreqFramesOnceGameStarted()
	{
		// There is no StartGame here; Setup brings its own GarbageCollector and starts the game on
		// a later frame.
		Setup setup = new GameObject("Setup").AddComponent<Setup>();
		GarbageCollector gc = setup.GetComponent<GarbageCollector>();
		gc.frameFreq = 1;
		int steps = 0;
		for (; steps < 100 && !setup._gameStarted; steps++)
		{
			int n = GC.CollectionCount(2);
			Host.Step();
			// No generation 2 collection may happen before the game has started.
			Assert.True(setup._gameStarted || GC.CollectionCount(2) == n);
		}
		// The game must start after at least 2 steps and before the loop runs out at 100.
		Assert.InRange(steps, 2, 99);

		gc.frameFreq = 4;
		string frames = "";
		for (int i = 0; i < 12; i++)
		{
			int n = GC.CollectionCount(2);
			Host.Step();
			// With frameFreq at 4, twelve steps give exactly three collections, each on a frame
			// whose count is a multiple of 4.
			if (GC.CollectionCount(2) > n) frames += Time.frameCount % 4;
		}
		Assert.Equal("000", frames);
	}
}
