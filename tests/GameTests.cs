/*
 * Exercises the game end to end by sending typed commands through Levels.Command and inspecting
 * scene objects, UILabel texts, captured console lines and the saved prefs file. Each test
 * instance gets its own prefs folder and console writer, set in the constructor and removed in
 * Dispose. Most tests Boot, then StartRound to reach the PLAY step, then mix touch, stick, click
 * and wait commands before checking worked values. Engine.objects, MapManager.instance and
 * DataManager are static, so every check reads shared game state.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each feature as a player runs it: the example's levels, typed commands, a new prefs folder.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh temporary folder and
	/// starts with no saved player.
	/// </summary>
	readonly string prefs = Directory.CreateTempSubdirectory().FullName;
	/// <summary>
	/// Sound, ad and caught messages reach the console, and tests compare this text, such as
	/// "sound: CLICK\n" once per click.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// This must be set before Boot, so that PlayerPrefs.txt is written where Saved reads it.
		Application.persistentDataPath = prefs;
		Console.SetOut(output);
	}

	/// <summary>
	/// The delete is recursive, so the folder goes even though the game has written files into it.
	/// </summary>
	public void Dispose() { Directory.Delete(prefs, true); }

	/// <summary>
	/// Commands run in order, and their returned strings are joined with no separator, so a
	/// trailing "look" dump can be searched with Contains.
	/// </summary>
	static string Do(params string[] commands) { return string.Concat(commands.Select(Levels.Command)); }
	/// <summary>
	/// First throws when no object has the name; with several items named the same, such as
	/// MissionItem, it returns the earliest in Engine.objects.
	/// </summary>
	static GameObject Obj(string name) { return Engine.objects.First(g => g.name == name); }
	static string Text(string name) { return Obj(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// The file is read anew on every access, so it always shows the latest save.
	/// </summary>
	string Saved { get { return File.ReadAllText(Path.Combine(prefs, "PlayerPrefs.txt")); } }

	static void Boot(GlobalEnum.AppLanguageType language = GlobalEnum.AppLanguageType.Korean)
	{
		// The 1.5 second wait lets start-up finish before the Camp labels are read.
		Levels.Start(language);
		Do("wait 1.5");
	}

	static void StartRound()
	{
		// BtnPlay opens the panel between 0.5 and 1.2 seconds; after Start, PLAY is reached 2.2
		// seconds in (0.1 + 0.8 + 0.3 + 1), so 2.5 leaves a margin.
		Do("click BtnPlay", "wait 1.2", "click MissionItem 1", "click BtnStart", "wait 2.5");
		Assert.Equal(GlobalEnum.GAME_STEP.PLAY, MapManager.instance._step);
	}

	static void SaveChoiceCar(int id)
	{
		// Writing these before Boot makes it load a returning player with 500 gold and the given
		// car.
		ObscuredPrefs.SetBool("IsPlay", true);
		ObscuredPrefs.SetInt("Gold", 500);
		ObscuredPrefs.SetInt("ChoiceCar", id);
	}

	[Fact]
	public void BootRegistersANewPlayerAndOpensCamp()
	{
		Boot();

		Assert.Contains("level: Camp\nGoldLabel: 0\nPlayLabel: 플레이\n", Do("look"));
		Assert.Contains("IsPlay=1\nGold=0\nChoiceCar=0\n10001_Purchase=0", Saved);
		Assert.Contains("10006_Power=0", Saved);
		Assert.Equal(10, DataManager.missionDB._missionData.Length);
		// A missing key yields a message string rather than an exception.
		Assert.Equal("Not exist Key : NOPE", DataManager.localization.Get("NOPE"));
	}

	[Fact]
	public void BootLoadsAReturningPlayer()
	{
		SaveChoiceCar(10003);
		Boot();

		Assert.Contains("GoldLabel: 500", Do("look"));
		Assert.Equal(10003, (int)DataManager.PlayerDB.choiceCar);
		Assert.Contains("10003_Fuel=0", Saved);
	}

	[Theory]
	[InlineData(GlobalEnum.AppLanguageType.Korean, "{0} 털기", "예상 수익 : ")]
	[InlineData(GlobalEnum.AppLanguageType.English, "Rob the {0}", "Expected profit : ")]
	public void PlayPanelListsFiveMissionsAndShowsThePick(GlobalEnum.AppLanguageType language, string title, string profit)
	{
		Boot(language);
		Assert.False(Obj("PlayPanel").activeSelf);
		Do("click BtnPlay", "wait 0.5");
		Assert.False(Obj("PlayPanel").activeSelf);
		Do("wait 0.7");
		Assert.True(Obj("PlayPanel").activeSelf);
		Assert.False(Obj("MainPanel").activeSelf);

		string[] titles = Engine.objects.Where(g => g.name == "MissionLabel").Select(g => g.GetComponent<UILabel>().text).ToArray();
		Assert.Equal(5, titles.Length);
		Do("click MissionItem 2");

		// Localizes each TARGET_TYPE name and finds the picked title among them; the +1 matches
		// the 1-based _targetIdx. A title matching the third name gives 3.
		int target = Array.IndexOf(Enum.GetNames(typeof(GlobalEnum.TARGET_TYPE)).Select(DataManager.localization.Get).ToArray(), titles[1]) + 1;
		Assert.Equal(target, (int)DataManager.inGameDB._targetIdx);
		Assert.Equal(string.Format(title, titles[1]), Text("TitleLabel"));
		Assert.Equal(profit + DataManager.inGameDB._rewardGold, Text("ContentLabel"));
		// The bounds add the smallest parts from the gold table (level 50, target 100, finish 50)
		// and the largest (149, 499, 149).
		Assert.InRange((int)DataManager.inGameDB._rewardGold, 50 + 100 + 50, 149 + 499 + 149);
		// One CLICK each for BtnPlay and MissionItem 2.
		Assert.Equal("sound: CLICK\nsound: CLICK\n", output.ToString());
	}

	[Fact]
	public void RefreshDrawsFiveNewMissionsAndBackReturnsToTheMainPanel()
	{
		Boot();
		Do("click BtnPlay", "wait 1.2", "click MissionItem 1");
		GameObject first = Obj("MissionItem");

		Do("click BtnRefresh", "wait 0.1");
		// This uses == rather than Assert.Null, so GameObject's own equality decides whether the
		// old item is gone after the refresh.
		Assert.True(first == null);
		Assert.Equal(5, Engine.objects.Count(g => g.name == "MissionItem"));
		Assert.Equal("", Text("TitleLabel"));
		// A refresh drops the pick, so the title is empty and the index is -1.
		Assert.Equal(-1, (int)DataManager.inGameDB._targetIdx);

		Do("click MissionItem 1", "click BtnBack", "wait 1.2");
		Assert.Equal(-1, (int)DataManager.inGameDB._targetIdx);
		Assert.True(Obj("MainPanel").activeSelf);
		Assert.False(Obj("PlayPanel").activeSelf);
		Assert.EndsWith("sound: REFRESH_SOUND\nsound: CLICK\nsound: CLOSE_BOOK\n", output.ToString());
	}

	[Fact]
	public void StartWithoutAPickShowsThePopupUntilItsClipEnds()
	{
		Boot();
		Do("click BtnPlay", "wait 1.2", "click BtnStart");

		Assert.Contains("PopupLabel: 미션을 선택하세요", Do("look"));
		// The popup lasts just over two seconds, and the level never leaves Camp.
		Do("wait 2.1");
		Assert.DoesNotContain("PopupLabel", Do("look"));
		Assert.Equal("Camp", Engine.level);
		Assert.DoesNotContain("ad:", output.ToString());
	}

	[Fact]
	public void StartWithAPickShowsAnAdAndPlaysThatMission()
	{
		Boot();
		Do("click BtnPlay", "wait 1.2", "click MissionItem 3", "click BtnStart", "wait 0.1");

		Assert.Equal("InGame", Engine.level);
		Assert.Contains("ad: shown", output.ToString());
		Vector3 target = Obj("Target").transform.position;
		// The position comes from the index: target 1 gives x = -90 and target 4 gives 0;
		// destination 1 gives a finish x of -30 and destination 2 gives 30.
		Assert.Equal((DataManager.inGameDB._targetIdx - 1) * 30 - 90, target.x);
		Assert.Contains(target.z, new[] { 80f, 120f });
		Assert.Equal((DataManager.inGameDB._destinationIdx - 1) * 60 - 30, MapManager.instance._finish.x);

		Do("wait 0.8");
		Assert.Equal(GlobalEnum.GAME_STEP.READY, MapManager.instance._step);
		Do("wait 0.3");
		Assert.Equal(GlobalEnum.GAME_STEP.START, MapManager.instance._step);
		Do("wait 1");
		Assert.Equal(GlobalEnum.GAME_STEP.PLAY, MapManager.instance._step);
	}

	[Fact]
	public void AWonRoundPaysTheRewardAndSavesTheGold()
	{
		Boot();
		StartRound();
		Do("stick 1 0", "press BtnRun", "wait 1");
		// One second of running with the stick held leaves 70 of the bar.
		Assert.Contains("HpBar: 0.70\nHpLabel: 70\n", Do("look"));
		Do("wait 3");
		Assert.Equal(1f, Obj("BtnRun").transform.localScale.x);
		Assert.InRange(Obj("Player").transform.position.z, 37f, 38f);
		Do("release BtnRun", "stick 0 1", "wait 0.5", "stick 0 0");
		// Half a second of upward stick turns the player to 50 degrees, compared to three decimal
		// places.
		Assert.Equal(50f, Obj("Player").transform.localEulerAngles.y, 3);

		Do("touch Player Target", "wait 5");
		// Five seconds of contact fills half the target bar.
		Assert.Contains("TargetBar: 0.50", Do("look"));
		Do("wait 5.2");
		// After the bar fills, the target sits 300 units further along z, so 80 becomes 380 and
		// 120 becomes 420.
		Assert.Contains(Obj("Target").transform.position.z, new[] { 380f, 420f });
		Do("leave Player Target", "touch Player Target", "wait 0.1");

		string[] time = Text("TimeLabel").Split(" : ");
		int seconds = int.Parse(time[0]) * 60 + int.Parse(time[1]);
		Assert.InRange(seconds, 16, 17);
		int km = int.Parse(Text("DistanceLabel").Replace("Km", ""));
		// For example, gold 300, 16 seconds and 3 km give 300 + 180 - 16 + 30 = 494.
		int reward = DataManager.inGameDB._rewardGold + 180 - seconds + km * 10;
		Assert.Equal(reward.ToString(), Text("CoinLabel"));
		Assert.Equal("0", Text("CaughtLabel"));
		Assert.Contains("WinLabel: 성공", Do("look"));
		// Starting from 0 gold, the saved value equals the round's reward.
		Assert.Contains("Gold=" + reward + "\n", Saved);

		Do("click BtnClose", "wait 0.1");
		Assert.Contains("level: Camp\nGoldLabel: " + reward, Do("look"));
	}

	[Fact]
	public void WaterEndsTheRoundInDefeat()
	{
		Boot();
		StartRound();
		Do("touch Player Water", "wait 0.1");

		Assert.Contains("DefeatLabel: 실패", Do("look"));
		Assert.False(Obj("WinPanel").activeSelf);
		Assert.False(MapManager.instance.IsPlay());
		// A defeat pays nothing, so the saved gold stays 0.
		Assert.Contains("Gold=0\n", Saved);
	}

	[Fact]
	public void AGuardLocksOnChasesAndCatches()
	{
		Boot();
		StartRound();
		NavMeshAgent patrol = Obj("PatrolGuard").GetComponent<NavMeshAgent>();
		Func<float> away = () => Vector3.Distance(patrol.transform.position, Obj("Player").transform.position);
		Do("touch Player PatrolGuard", "wait 0.1");
		Assert.Equal(5f, patrol.speed);
		float near = away();
		Do("leave Player PatrolGuard", "wait 1");
		// The chase runs at speed 5; once contact is lost the guard drops back to 2 and the
		// distance grows.
		Assert.Equal(2f, patrol.speed);
		Assert.True(away() > near);

		Do("touch Player PostGuard", "wait 0.5", "leave Player PostGuard", "wait 2");
		// The post guard walks back to within 0.1 of its post at (-10, 0, 10) and stands with
		// speed 0.
		Assert.InRange(Vector3.Distance(new Vector3(-10, 0, 10), Obj("PostGuard").transform.position), 0f, 0.1f);
		Assert.Equal(0f, Obj("PostGuard").GetComponent<NavMeshAgent>().speed);

		Do("touch Player PostGuard", "wait 1");
		// One second of contact is not yet a catch; by three seconds the round is lost and three
		// catches are counted.
		Assert.True(MapManager.instance.IsPlay());
		Do("wait 2");
		Assert.Contains("잡힘!", output.ToString());
		Assert.Contains("DefeatLabel: 실패", Do("look"));
		Assert.Equal(3, MapManager.instance._caughtCnt);
		Assert.True(Vector3.Distance(Obj("PostGuard").transform.position, Obj("Player").transform.position) < 3);
	}

	[Fact]
	public void TheChosenCarDrivesOnFuelAndBrakes()
	{
		SaveChoiceCar(10002);
		Boot();
		StartRound();
		CarManager car = Obj("Car_10002").GetComponent<CarManager>();
		Assert.False(Obj("BtnGetIn").activeSelf);
		Do("touch Player Car_10002", "click BtnGetIn", "wait 0.1");
		Assert.Contains("sound: Engine", output.ToString());
		Assert.Same(car.transform, Obj("MainCamera").transform.parent);
		// While parked, each wheel holds a 1000 brake torque.
		Assert.Equal(1000f, car._rlWheel.brakeTorque);

		Do("stick 1 0.5", "wait 30");
		// After 30 seconds of driving, the fuel needle reads 90 degrees, rounded to whole degrees.
		Assert.Equal(90f, Obj("FuelNeedle").transform.localEulerAngles.z, 0);
		Assert.Equal(-1000f, car._rrWheel.motorTorque);
		Assert.Equal(0f, car._rlWheel.brakeTorque);
		Assert.Equal(20f, car._flWheel.steerAngle);
		Do("wait 31");
		// At 61 seconds the needle reads 155, and all four wheels lock at 10000.
		Assert.Equal(155f, Obj("FuelNeedle").transform.localEulerAngles.z, 0);
		Assert.All(new[] { car._flWheel, car._frWheel, car._rlWheel, car._rrWheel }, w => Assert.Equal(10000f, w.brakeTorque));

		Do("stick 0 0", "click BtnGetIn");
		Assert.Contains("sound stops: Engine", output.ToString());
		// Getting out puts the player 2 units along z from the car and shows the character again.
		Assert.Equal(car.transform.position + new Vector3(0, 0, 2), Obj("Player").transform.position);
		Assert.True(Obj("Character").activeSelf);
	}

	[Fact]
	public void TheBikeIsNotDrivenOnFuel()
	{
		SaveChoiceCar((int)GlobalEnum.CAR_TYPE.BIKE);
		Boot();
		StartRound();
		Do("touch Player Car_10001", "click BtnGetIn", "stick 1 0", "wait 1");

		// The bike gets no motor torque, and its needle stays at 0.
		Assert.Equal(0f, Obj("Car_10001").GetComponent<CarManager>()._rlWheel.motorTorque);
		Assert.Equal(0f, Obj("FuelNeedle").transform.localEulerAngles.z);
	}

	[Fact]
	public void ASecondRoundPlaysLikeTheFirst()
	{
		Boot();
		StartRound();
		Do("touch Player Water", "wait 0.1", "click BtnClose", "wait 0.1");
		Assert.Equal("Camp", Engine.level);
		StartRound();

		Vector3 before = Obj("PatrolGuard").transform.position;
		Do("wait 1");
		// The patrol guard moving again shows that the second round starts its guards afresh.
		Assert.NotEqual(before, Obj("PatrolGuard").transform.position);
		Do("touch Player Water", "wait 0.1");
		Assert.Contains("DefeatLabel: 실패", Do("look"));
	}

	[Fact]
	public void MissionGoldAddsTheLevelTargetAndFinishParts()
	{
		// A -1 leaves that part out. Level 2, target 4 and finish 1 sum 75–124, 300–499 and 50–99
		// into 425–722. Indices past every table give 0.
		int[][] cases =
		{
			// level, target, finish, min, max
			new[] { 1, -1, -1, 50, 99 }, new[] { 2, -1, -1, 75, 124 }, new[] { 3, -1, -1, 100, 149 },
			new[] { 0, 0, -1, 100, 199 }, new[] { 0, 1, -1, 150, 249 }, new[] { 0, 2, -1, 130, 229 },
			new[] { 0, 3, -1, 200, 269 }, new[] { 0, 4, -1, 300, 499 }, new[] { 0, 5, -1, 250, 349 },
			new[] { 0, 6, -1, 200, 299 }, new[] { 0, -1, 0, 100, 149 }, new[] { 0, -1, 1, 50, 99 },
			new[] { 2, 4, 1, 425, 722 }, new[] { 4, 7, 2, 0, 0 },
		};
		// The gold is random, so each case is drawn 50 times to catch values outside the range.
		foreach (int[] c in cases)
			for (int i = 0; i < 50; i++)
				Assert.InRange(GlobalEnum.GetMissionGold(c[0], c[1], c[2]), c[3], c[4]);
	}

	[Fact]
	public void CarSaveKeysNameTheCarAndTheValue()
	{
		Assert.Equal("10001_Purchase", GlobalEnum.CarSaveType(10001, GlobalEnum.CAR_SAVE_TYPE.PURCHASE));
		Assert.Equal("10002_Fuel", GlobalEnum.CarSaveType(10002, GlobalEnum.CAR_SAVE_TYPE.FUEL));
		Assert.Equal("10003_Speed", GlobalEnum.CarSaveType(10003, GlobalEnum.CAR_SAVE_TYPE.SPEED));
		Assert.Equal("10004_Power", GlobalEnum.CarSaveType(10004, GlobalEnum.CAR_SAVE_TYPE.POWER));
		// A save type with no name yields null rather than a key.
		Assert.Null(GlobalEnum.CarSaveType(10005, (GlobalEnum.CAR_SAVE_TYPE)9));
	}

	[Fact]
	public void LocalizeFillsAnInputsDefaultTextAndAButtonsSprite()
	{
		Boot(GlobalEnum.AppLanguageType.English);
		GameObject field = new GameObject("Field");
		UIInput input = field.AddComponent<UIInput>();
		GameObject text = new GameObject("Text");
		text.transform.parent = field.transform;
		input.label = text.AddComponent<UILabel>();
		// The label belongs to a UIInput, so the localized word fills the default text and leaves
		// the label empty.
		text.AddComponent<Localize>().key = "GYM";

		GameObject button = new GameObject("Button");
		UIButton uiButton = button.AddComponent<UIButton>();
		uiButton.tweenTarget = button;
		button.AddComponent<UISprite>();
		// On a button, the localized word becomes both the normal sprite and the sprite name.
		button.AddComponent<Localize>().key = "CINEMA";
		// This short wait lets the Localize components apply their keys.
		Do("wait 0.1");

		Assert.Equal("Gym", input.defaultText);
		Assert.Equal("", input.label.text);
		Assert.Equal("Cinema", uiButton.normalSprite);
		Assert.Equal("Cinema", button.GetComponent<UISprite>().spriteName);
	}
}
