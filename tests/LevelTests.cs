/*
 * Level tests drive the game frame by frame through Host and GameHost and assert on shared static
 * game state in Control, SceneManager, PlayerManager and PetManager. Begin logs in and performs
 * the rest of the start, and Enter opens the level list and taps a level, waiting until the game
 * loop runs. Kill sends a unit a death frame through its own DoAction, and the Rect helpers read
 * FightGUI layout rects and tap their centres. Time is counted in frames, at about 30 to a second,
 * as the HUD clock test shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ComponentEngine;
using UnityEngine;
using Xunit;
using static ShopHost;

/// <summary>
/// Levels and fighting on the levels made for them (ti_changjing): 1 the hub, 2 the tutorial (one monster),
/// 101 two waves (a door at wave 1, a chest at wave 2, fails after 60 s), 102 boss (a statue, conditions on
/// fashion and pets, 60 s limit), 103 two enemy towers. Units are killed the way the combat engine kills them.
/// </summary>
public class LevelTests
{
	// A new game past the login: the button's handler stops at its first line (hidden strings,
	// NetManager.A_SL), so its remaining lines are done here. A new player starts in the tutorial.
	static void Begin(bool keepSave = false)
	{
		// With keepSave false a fresh player is made and lands in the tutorial; Begin() followed
		// by Begin(true) reaches the hub instead.
		GameHost.Login(keepSave);
		BeginGame();
	}

	static void BeginGame()
	{
		// These two steps run before the wait for STATUS_GAMELOOP, and one more frame gives the
		// scene a drawn frame before tests read Host.Drawn or shown texts.
		Control.isHadBeginGame = true;
		Control.sceneManager.FinishSceneLoad();
		RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP);
		Host.Frame();
	}

	// The saved state of a player who has finished the tutorial (the HUD's auto-fight and pause show then).
	static void PastTutorial()
	{
		// Writes 1 into iGuideScene's scene record, the same call Enter uses with 0 to open a
		// level.
		ChooseFubenGUI.InitSceneApp(ChooseFubenGUI.iGuideScene, 1);
	}

	// The level list, then a tap on the level, as the hub's level button does.
	static void Enter(int sceneId, string name)
	{
		// A record below zero leaves the level unopened; setting it to 0 makes the list label it
		// 未通关, the text tapped below.
		if (ChooseFubenGUI.GetSceneApp(sceneId) < 0)
			ChooseFubenGUI.InitSceneApp(sceneId, 0);
		Control.guiManager.OpenGUI(new ChooseFubenGUI(-1, sceneId));
		Host.Frame();
		Assert.True(Host.ClickText(name + "\n" + "未通关"));
		Host.Frame();
		// The base id changes on the tap itself, before the scene has loaded; the loop then waits
		// for the game loop.
		Assert.Equal(sceneId, SceneManager.sceneCore.iBaseId);
		RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP);
		Host.Frame();
	}

	static DomeUnitCore Unit(int realId)
	{
		// Returns null when no actor has that iRealId, which the wave test uses to see a unit not
		// yet summoned.
		return DomeSceneCore.fightManager.Actors.FirstOrDefault(u => u.iRealId == realId);
	}

	// The combat engine's death of a unit.
	static void Kill(int realId)
	{
		// Throws NullReferenceException for an unknown id, since Unit then returns null.
		Unit(realId).DoAction(new FrameDeathSync(realId, 0), SceneManager.sceneCore);
	}

	static Rect FightRect(int index)
	{
		// A new GUIResource is built on every call; indexes are the fight screen's layout
		// positions, such as 22 for pause and 46 for a skill button in the tests below.
		return new GUIResource("FightGUI", true, 0, 0, true).rects[index];
	}

	static void Tap(Rect r)
	{
		// Clicks the centre: a rect at x 100 with width 50 is clicked at x 125.
		Host.Click(r.x + r.width / 2, r.y + r.height / 2);
		Host.Frame();
	}

	static float[] Cold()
	{
		SkillColdState[] states = new SkillColdState[3];
		// The three slots are filled by ref; each entry's fRecordColdTime is -1 in these tests
		// when that skill is not cooling.
		Control.fightGUI.GetSkillSurColdTime(ref states);
		return states.Select(s => s.fRecordColdTime).ToArray();
	}

	/// <summary>
	/// Logs each result as the asset name with its reference count at load time, or the name with
	/// "failed".
	/// </summary>
	class Request : IAssetEvent
	{
		List<string> log;
		public Request(string name, List<string> log) : base(name) { this.log = log; }
		public override bool OnAssetLoad(Asset asset) { log.Add(AssetName + " " + asset.reference_count); return true; }
		public override void OnAssetLoadFailed(string error) { log.Add(AssetName + " failed"); }
	}

	[Fact]
	public void ALevelLoadsThroughTheNullSceneAndItsBundleWhileTheBarFills()
	{
		Begin();
		Assert.Equal("scene_xinshou", Application.loadedLevelName);

		Control.guiManager.OpenGUI(new ChooseFubenGUI(-1, 101));
		Host.Frame();
		Assert.True(Host.ClickText("青云山下\n未通关"));
		Host.Frame();
		// The loading fill is drawn at tipsRes rect 2's origin; its drawn width over the full
		// width gives the fill fraction.
		Rect fill = Resource.tipsRes.rects[2];
		List<string> levels = new List<string>();
		List<float> bar = new List<float>();
		// Runs once per frame; frames where the fill is not drawn add nothing, because the default
		// DrawCall has a null Kind.
		RunUntil(() =>
		{
			levels.Add(Application.loadedLevelName);
			Host.DrawCall d = Host.Drawn.FirstOrDefault(c => c.Kind == "Texture" && c.Rect.x == fill.x && c.Rect.y == fill.y);
			if (d.Kind != null)
				bar.Add(d.Rect.width / fill.width);
			return Control.gameStatus == Control.STATUS_GAMELOOP;
		});
		Assert.Contains("Null", levels);
		Assert.Equal("scene_101", Application.loadedLevelName);
		// The fractions must never drop, must pass through a value between a quarter and full, and
		// end at exactly 1.
		Assert.Equal(bar.OrderBy(v => v), bar);
		Assert.Contains(bar, v => v > 0.25f && v < 1f);
		Assert.Equal(1f, bar.Last());
		SceneInfo info = (SceneInfo)UnityEngine.Object.FindObjectOfType(typeof(SceneInfo));
		Assert.Equal(1f, info.Progress);
		Assert.True(info.transform.Cast<Transform>().All(t => t.gameObject.activeSelf));
		Assert.NotNull(Camera.main);
		Host.Frame();
		Assert.True(GameHost.Shows("波数1/2"));
	}

	[Fact]
	public void WithoutInstallAndExternalResourcesTheLevelAndItsUnitsAreReadFromResources()
	{
		// Both flags are off only during the login and come back in finally, since Config is
		// static and shared by the other tests.
		Config.enableInstall = Config.EXTERNAL_RES = false;
		try
		{
			Begin();
		}
		finally
		{
			Config.enableInstall = Config.EXTERNAL_RES = true;
		}
		// No Scenes folder may appear under EXTERNAL_DIR, yet the tutorial scene and its monster
		// still load.
		Assert.False(Directory.Exists(Resource.EXTERNAL_DIR + "Scenes"));
		Assert.Equal("scene_xinshou", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("山妖_201"));
		Assert.Equal("Player", PlayerManager.playerGameObject.tag);
	}

	[Fact]
	public void BundlesLoadOneAtATimeAreCachedAndCountedAndAFailedOneIsNotTriedAgain()
	{
		Begin();
		List<string> log = new List<string>();
		string dir = Resource.S_DIR + "a/";
		// Five requests: a duplicate, a second model and a missing name twice. One load is
		// expected per frame: the first frame loads model_3090, the second answers the duplicate
		// with count 1 and loads model_3091, and both missing ones fail within two more frames
		// while the error is logged once.
		foreach (string name in new[] { "model_3090", "model_3090", "model_3091", "model_none", "model_none" })
			Control.assetManager.LoadAsset(new Request(name, log), dir);

		Host.Frame();
		Assert.Equal(new[] { "model_3090 0" }, log);
		Host.Frame();
		Assert.Equal(new[] { "model_3090 0", "model_3090 1", "model_3091 0" }, log);
		Host.Run(2);
		Assert.Equal(new[] { "model_3090 0", "model_3090 1", "model_3091 0", "model_none failed", "model_none failed" }, log);
		Assert.Single(Host.Log, l => l.Contains("无法加载资源文件") && l.Contains(dir + "model_none"));

		// Loads are counted: two requests need two unloads; after the first the bundle object
		// stays, after the second it is gone, and a third returns false.
		Assert.True(Control.assetManager.UnLoadAsset("model_3090"));
		Assert.NotNull(Control.assetManager.GetObjectFromAssetBundle("model_3090"));
		Assert.True(Control.assetManager.UnLoadAsset("model_3090"));
		Assert.Null(Control.assetManager.GetObjectFromAssetBundle("model_3090"));
		Assert.False(Control.assetManager.UnLoadAsset("model_3090"));
	}

	[Fact]
	public void ThePlayerIsBuiltFromItsModelAnimationsAndElementsAndChangesThemInTheLevel()
	{
		Begin();
		Assert.NotNull(Control.assetManager.GetObjectFromAssetBundle("model_3000_ani"));
		// The elements change before entering, so the level builds the player with this clothing
		// colour and the wing.
		CharacterDownloader.ModifyCharacterElement(ref PlayerManager.player.elements, "model_3000_yf", Color.red);
		CharacterDownloader.ModifyCharacterElement(ref PlayerManager.player.elements, "wing_cb_01", Color.white);
		Enter(101, "青云山下");

		GameObject player = PlayerManager.playerGameObject;
		Assert.Equal("少侠_60000001", player.name);
		SkinnedMeshRenderer body = player.GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(3, body.sharedMesh.subMeshCount);
		// Three sub-meshes with one material per element, and the clothing's rim colour comes from
		// the Color passed to ModifyCharacterElement.
		Assert.Equal(new[] { "model_3000_yf", "model_3111_tb", "model_3121_wq" }, body.materials.Select(m => m.name).OrderBy(n => n));
		Material cloth = body.materials.First(m => m.name == "model_3000_yf");
		Assert.Equal("TalraLia/RimLight", cloth.shader.name);
		Assert.Equal(Color.red, cloth.GetColor("_RimColor"));
		Assert.Equal(9, body.bones.Length);
		Assert.Equal(new[] { "Bip01", "Spine", "Head" }, body.bones.Take(3).Select(b => b.name));
		// The wing clone hangs under a bone named cb, and the player state holds that same object
		// as WingObject.
		GameObject wing = Utils.GetBodyBone(player, "wing_cb_01(Clone)");
		Assert.Equal("cb", wing.transform.parent.name);
		Assert.Same(wing, PlayerManager.playerState.WingObject);

		// The later change goes through playerState's elements; after three frames model_3000_tb
		// has taken the place of model_3111_tb in the same three sub-meshes.
		CharacterDownloader.ModifyCharacterElement(ref PlayerManager.playerState.elements, "model_3000_tb", Color.white);
		CharacterDownloader.ChangeCharacterElement(PlayerManager.playerState, player, PlayerManager.playerState.elements, "tb");
		Host.Run(3);
		Assert.Equal(3, body.sharedMesh.subMeshCount);
		Assert.Equal(new[] { "model_3000_tb", "model_3000_yf", "model_3121_wq" }, body.materials.Select(m => m.name).OrderBy(n => n));
	}

	[Fact]
	public void ALevelSpawnsThePlayerItsMonstersTheBossAStatueAndTheBattlePet()
	{
		Begin();
		// Owning pet 1 before entering lets the level spawn it as the battle pet.
		PetManager.SetHadPet(1, 0);
		Enter(102, "妖王洞");

		GameObject player = PlayerManager.playerGameObject;
		Assert.Equal("Player", player.tag);
		Assert.Same(PlayerManager.playerState, DomeSceneCore.Instance.LocalPlayerUnit);

		DomeUnitCore monster = Unit(1021);
		Assert.Equal("Monster", monster.BaseGameObject.tag);
		Assert.Equal(new[] { 1 }, monster.Skills.Select(s => s.iBaseSkillId));
		DomeUnitCore boss = Unit(1022);
		Assert.Same(boss, Control.sceneManager.Curr_Boss_Unit);
		Assert.Equal(new[] { 1, 2, 3 }, boss.Skills.Select(s => s.iBaseSkillId));

		DomeUnitCore statue = Unit(1020);
		Assert.Equal(EUnitType.EStatue, statue.uType);
		Assert.Equal("Tower", statue.BaseGameObject.tag);
		Assert.NotNull(statue.GetComponent<StatueBaseComponent>());
		// The statue's particles start with emission off.
		Assert.False(statue.BaseGameObject.GetComponentInChildren<ParticleSystem>().enableEmission);

		BattlePet pet = Assert.Single(PetManager.pets);
		Assert.Equal("小白_70000001", pet.unitCore.BaseGameObject.name);
		Assert.Equal("Daemon", pet.unitCore.BaseGameObject.tag);
		Assert.Equal("少侠", pet.unitCore.Draw.strMasterName);
		Assert.Equal(1, pet.petData.iPetId);
	}

	[Fact]
	public void TheHubHasItsNpcAndTheMainScreenAndNoFight()
	{
		// The first Begin creates the save; the second keeps it, and a kept save starts in the hub
		// instead of the tutorial.
		Begin();
		Begin(true);
		Assert.Equal("scene_zhucheng", Application.loadedLevelName);
		Assert.False(PlayerManager.IsInFuben);
		Assert.NotNull(Control.guiManager.FindGUI(GUIDef.MainGUI));
		Assert.NotNull(GameObject.Find("杂货商_11"));
		Assert.NotNull(PlayerManager.playerGameObject.GetComponent<IdleSwitch>());
		// The hub has no fighting unit: playerState is null while the player object exists with
		// IdleSwitch.
		Assert.Null(PlayerManager.playerState);
		Assert.False(GameHost.Shows("波数"));
	}

	[Fact]
	public void ClearingAWaveSummonsTheNextAndClearingTheLastFinishesTheLevel()
	{
		Begin();
		Enter(101, "青云山下");
		Assert.NotNull(Control.assetManager.GetObjectFromAssetBundle("model_3002"));	// wave 2 preloaded
		Assert.Null(GameObject.Find("精英山妖_1013"));

		Kill(1011);
		Kill(1012);
		// Twenty frames after the first wave falls the next unit is still absent; it must appear
		// within 30 more frames.
		Host.Run(20);
		Assert.Null(Unit(1013));
		RunUntil(() => Unit(1013) != null, 30);
		Host.Frame();
		Assert.True(GameHost.Shows("波数2/2"));

		Kill(1013);
		// The last kill sets hadFinishFuben at once, while the win text shows only after more than
		// 50 frames.
		Assert.True(SceneManager.hadFinishFuben);
		Host.Run(50);
		Assert.False(GameHost.Shows("通关成功"));
		RunUntil(() => GameHost.Shows("通关成功"), 20);
		// Clearing records at least 1 for 101 and leaves 102 at 0.
		Assert.True(ChooseFubenGUI.GetSceneApp(101) >= 1);
		Assert.Equal(0, ChooseFubenGUI.GetSceneApp(102));
	}

	[Fact]
	public void AKilledMonsterGivesItsExperienceAndTheRewardOfItsDropTable()
	{
		Begin();
		// Killing tutorial monster 201 is expected to pay 500 coins and two of prop 1001 and raise
		// a new player to level 2.
		int coins = PlayerManager.currRecord.Coins;
		int stones = PropsManager.GetPropsCount(1001);
		Kill(201);
		Assert.Equal(coins + 500, PlayerManager.currRecord.Coins);
		Assert.Equal(stones + 2, PropsManager.GetPropsCount(1001));
		Assert.Equal(2, PlayerManager.player.Level);
	}

	[Fact]
	public void ADropFallsAlongItsArcGlowsByQualityThenFliesToThePlayerAndIsPickedUp()
	{
		Begin();
		// The drop starts 20 units to the player's side, so it has to fly to be picked up.
		Vector3 from = PlayerManager.playerGameObject.transform.position + new Vector3(20f, 0f, 0f);
		Control.assetManager.LoadAsset(new DropAssetEvent("model_3091", PropsManager.CreateProps(1001, 2), from), Resource.S_DIR + "a/");
		Host.Run(2);
		GameObject drop = GameObject.Find("model_3091(Clone)");
		Assert.NotNull(drop.GetComponent<DropState>());
		Assert.NotNull(drop.transform.Find("gx_lvguang(Clone)"));

		Host.Run(5);
		// After 7 frames it is above its start, after 22 it is back down near that height at
		// another spot, and within 240 more it is gone.
		Assert.True(drop.transform.position.y > from.y + 1f);
		Host.Run(15);
		Assert.True(drop.transform.position.y < from.y + 0.5f);
		Assert.NotEqual(from, drop.transform.position);
		RunUntil(() => drop == null, 240);
	}

	[Fact]
	public void SceneEventsAppearWithTheirWave()
	{
		Begin();
		Enter(101, "青云山下");
		GameObject door = GameObject.Find("scene_event_door(Clone)");
		Assert.Equal(new Vector3(20, 0, 20), door.transform.position);
		Assert.Null(GameObject.Find("scene_event_chest(Clone)"));
		Kill(1011);
		Kill(1012);
		RunUntil(() => GameObject.Find("scene_event_chest(Clone)") != null, 60);
		// Checked to 3 decimal places.
		Assert.Equal(45f, GameObject.Find("scene_event_chest(Clone)").transform.localEulerAngles.y, 3);
	}

	[Fact]
	public void TheBossLevelsConditionsOnFashionAndPetsAreCheckedOnEntryAndGiveStars()
	{
		Begin();
		PetManager.SetHadPet(1, 0);
		Enter(102, "妖王洞");
		BaseCondition[] conditions = Control.sceneManager.CurrCondition;
		// Three conditions on entry, the first unmet and the other two met; clearing then still
		// records 3 for the level.
		Assert.Equal(new[] { false, true, true }, conditions.Select(c => c.IsDone));
		Assert.True(GameHost.Shows("携带灵宠小白 已携带"));

		Kill(1021);
		Kill(1022);
		RunUntil(() => GameHost.Shows("通关成功"), 90);
		Assert.Equal(3, ChooseFubenGUI.GetSceneApp(102));
	}

	[Fact]
	public void TheFailedConditionFailsTheLevelOnceItIsNoLongerMet()
	{
		Begin();
		Enter(101, "青云山下");
		Assert.True(GameHost.Shows("限时60秒"));
		// 59 seconds at 30 frames a second: the level must still be running, end within 2 more
		// seconds, and show its failure text only after more than 60 further frames.
		Host.Run(30 * 59);
		Assert.False(SceneManager.hadFinishFuben);
		RunUntil(() => SceneManager.hadFinishFuben, 60);
		Assert.False(GameHost.Shows("挑战失败"));
		RunUntil(() => GameHost.Shows("挑战失败"), 40);
	}

	[Fact]
	public void ThePlayersDeathOffersToReliveAfterAWhile()
	{
		Begin();
		Enter(101, "青云山下");
		// GUI 8 must not be up after 50 frames but opens within 20 more.
		Kill(PlayerManager.player.iActorId);
		Host.Run(50);
		Assert.Null(Control.guiManager.FindGUI(8));
		RunUntil(() => Control.guiManager.FindGUI(8) != null, 20);
	}

	[Fact]
	public void TheBossEntranceLooksAtTheBossThenBackAtThePlayer()
	{
		Begin();
		Enter(102, "妖王洞");
		// The entrance holds the camera at distance 12 with TargetFlag shown, then within 90
		// frames returns to 8, removes the flag and brings the camera within 15 units of the
		// player.
		Assert.Equal(12f, Control.sceneManager.GetCameraDist());
		Assert.True(GameObject.Find("TargetFlag").activeSelf);
		RunUntil(() => Control.sceneManager.GetCameraDist() == 8f, 90);
		Assert.Null(GameObject.Find("TargetFlag"));
		Assert.True(Vector3.Distance(Camera.main.transform.position, PlayerManager.playerGameObject.transform.position) < 15f);
	}

	[Fact]
	public void TheDestroyTowerLevelIsWonWhenBothTowersFall()
	{
		Begin();
		Enter(103, "镇妖塔");
		DomeUnitCore tower = Unit(1036);
		Assert.Equal("Tower", tower.BaseGameObject.tag);
		// One tower and another unit down is not enough even after 90 frames; the second tower's
		// death ends the level at once.
		Assert.NotNull(tower.Status);
		Kill(1031);
		Kill(1036);
		Host.Run(90);
		Assert.False(SceneManager.hadFinishFuben);
		Kill(1037);
		Assert.True(SceneManager.hadFinishFuben);
		RunUntil(() => GameHost.Shows("通关成功"), 90);
	}

	[Fact]
	public void TheHudShowsConditionsWaveClockComboAndPauses()
	{
		Begin();
		PastTutorial();
		Enter(101, "青云山下");
		Assert.True(GameHost.Shows("90秒内通关 0/90"));
		Assert.True(GameHost.Shows("连击达到10 0/10"));
		Assert.True(GameHost.Shows("波数1/2"));
		Assert.True(GameHost.Shows("00:00"));
		// 31 frames move the clock to one second and the time condition to 1/90.
		Host.Run(31);
		Assert.True(GameHost.Shows("90秒内通关 1/90"));
		Assert.True(GameHost.Shows("00:01"));

		// Ten hits reach the combo target and mark CurrCondition[1] done.
		for (int i = 0; i < 10; i++)
			Control.fightGUI.LocalPlayerHitDelegate(100);
		Host.Frame();
		Assert.True(GameHost.Shows("连击达到10 10/10"));
		Assert.True(Control.sceneManager.CurrCondition[1].IsDone);

		Tap(FightRect(22));
		Assert.NotNull(Control.guiManager.FindGUI(6));
	}

	[Fact]
	public void TheHudApiCoolsLocksAndResetsSkills()
	{
		Begin();
		Enter(101, "青云山下");
		// Slot numbers index the Cold array directly; 2 seconds is 60 frames, so after 61 every
		// slot reads -1 again.
		Control.fightGUI.ColdSkill(1, 2f);
		Host.Frame();
		Assert.Equal(new[] { -1f, 2f, -1f }, Cold());
		Host.Run(61);
		Assert.Equal(new[] { -1f, -1f, -1f }, Cold());

		Control.fightGUI.ColdSkill(2, 5f);
		// A running cooldown is cleared within one frame of ResetSkillCold.
		Control.fightGUI.ResetSkillCold();
		Host.Frame();
		Assert.Equal(new[] { -1f, -1f, -1f }, Cold());
		Assert.True(GameHost.Shows("波数1/2"));
		Control.fightGUI.ColdSkill(2, 5f);
		Assert.Equal(5f, Cold()[2]);

		// In state 1 the tap makes skill 2 the input skill; in state 0 the same tap opens GUI 2
		// instead.
		Control.fightGUI.SetSkillState(2, 1);
		Tap(FightRect(46));
		Assert.Equal(2, SceneManager.sceneCore.iInputSkillId);
		Assert.Null(Control.guiManager.FindGUI(2));
		Control.fightGUI.SetSkillState(2, 0);
		Tap(FightRect(46));
		Assert.NotNull(Control.guiManager.FindGUI(2));
	}

	[Fact]
	public void TheBossLevelHudShowsBossBarsBannersPartnersAndAutoFight()
	{
		Begin();
		PastTutorial();
		PetManager.SetHadPet(1, 0);
		PetManager.SetHadPet(2, 0);
		PropsManager.HandleGetProps(18, 1);
		Enter(102, "妖王洞");
		Func<int, bool> drawn = i => Host.Drawn.Exists(d => d.Kind == "Texture" && d.Rect.Equals(FightRect(i)));
		Assert.True(drawn(30));		// boss banner
		Assert.True(drawn(35) && drawn(37));	// boss HP and armor bars
		Assert.True(drawn(40));		// partners

		// Rect 51 swaps the battle pet to pet 2, and rect 5 hands the player to AI control.
		Tap(FightRect(51));
		Assert.Equal(2, PetManager.pets[0].petData.iPetId);
		Tap(FightRect(5));
		Assert.True(PlayerManager.playerState.IsAiControl);

		// 38 seconds in the warning is not drawn; by 41 seconds it is.
		Host.Run(30 * 38);
		Assert.False(drawn(79));
		Host.Run(30 * 3);
		Assert.True(drawn(79));		// 20 seconds left
	}

	[Theory]
	[InlineData("重新开始", "scene_101")]
	[InlineData("退出关卡", "scene_zhucheng")]
	public void PauseRestartsOrLeavesTheLevelAfterTheQuestion(string button, string level)
	{
		Begin();
		PastTutorial();
		Enter(101, "青云山下");
		Host.Run(31);
		Tap(FightRect(22));
		Host.Frame();
		Assert.True(Host.ClickText(button));
		Host.Run(2);
		Assert.True(Host.ClickText("确定"));
		Host.Frame();
		RunUntil(() => Control.gameStatus == Control.STATUS_GAMELOOP);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Null(Control.guiManager.FindGUI(6));
		Assert.Null(Control.guiManager.FindGUI(1));
		Assert.Equal(level == "scene_101", GameHost.Shows("00:00"));
	}
}
