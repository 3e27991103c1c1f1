// The start: does the engine host's part that Unity's scenes and prefabs would, creating the
// game's real classes with the fields a scene sets, then plays it from typed commands (README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The argument EN picks English and anything else picks Korean. Commands are then read one
	/// line at a time until input ends; each reply already carries its own line breaks, so Write is
	/// used rather than WriteLine.
	/// </summary>
	public static void Main(string[] args)
	{
		Levels.Start(args.Length > 0 && args[0] == "EN" ? GlobalEnum.AppLanguageType.English : GlobalEnum.AppLanguageType.Korean);
		string line;
		while ((line = Console.ReadLine()) != null) Console.Write(Levels.Command(line));
	}
}

public static class Levels
{
	/// <summary>
	/// The layer that the HUD objects and the UI camera share. The world and mini-map cameras clear
	/// this bit from their culling masks, so they do not draw the HUD.
	/// </summary>
	const int UI = 5;
	static GlobalEnum.AppLanguageType language;
	/// <summary>
	/// The held stick, kept between commands: x turns and y moves. Every frame of a wait passes it
	/// to the player until another stick command changes it.
	/// </summary>
	static Vector2 stick;

	/// <summary>Registers the levels and prefabs, then loads Logo.</summary>
	public static void Start(GlobalEnum.AppLanguageType appLanguage)
	{
		// Clearing first lets Start be called again without any objects, levels or prefabs left
		// over from an earlier run.
		Engine.Reset();
		language = appLanguage;
		stick = Vector2.zero;
		Engine.Level("Logo", Logo);
		Engine.Level("Camp", Camp);
		Engine.Level("InGame", InGame);
		// The mission row is built in the scene and then taken out of it by Engine.Prefab, so only
		// the copies made from it take part in frames.
		GameObject item = Obj("MissionItem");
		item.AddComponent<MissionItem>()._label = Label("MissionLabel", item);
		Engine.Prefab("Prefab/Lobby/MissionItem", item);
		// One car prefab per id from BIKE up to and including MAX_CAR_ID, each stored under
		// Prefab/Car/Car_ followed by its number.
		for (int id = (int)GlobalEnum.CAR_TYPE.BIKE; id <= GlobalEnum.MAX_CAR_ID; id++) Engine.Prefab("Prefab/Car/Car_" + id, Car(id));
		// Load runs the Logo builder at once; no frame passes until the first wait command.
		Engine.Load("Logo");
	}

	/// <summary>Carries out one typed command and returns what it shows.</summary>
	public static string Command(string line)
	{
		// Empty entries are dropped, so extra spaces do no harm and a blank line gets an empty
		// reply.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0])
		{
		case "wait":
			// Seconds become whole frames of Time.deltaTime, rounded half to even: wait 1 runs 50
			// frames, and wait 0.01, exactly half a frame, rounds to 0 and runs none.
			for (int frames = (int)Math.Round(Number(w[1]) / Time.deltaTime); frames > 0; frames--)
			{
				// The player is looked up again on every frame because a level load at the end of
				// a frame replaces the objects. In the levels built here only InGame has a Player
				// tag, so elsewhere the stick is not sent.
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				if (player != null)
				{
					// Movement takes only the stick's y and rotation only its x, and each goes as
					// its own message to every component of the player.
					player.SendMessage("OnMove", new Vector2(0, stick.y));
					player.SendMessage("OnRotate", new Vector2(stick.x, 0));
				}
				Engine.Frame();
			}
			return "";
		case "stick":
			// The first number goes to y and the second to x. For example, stick 1 -0.5 makes each
			// later frame send OnMove (0, 1) and OnRotate (-0.5, 0), and stick 0 0 lets go.
			stick = new Vector2(Number(w[2]), Number(w[1]));
			return "";
		case "look":
			if (w.Length == 1) return Look();
			// Searches every scene object, active or not, and takes the first one with that name
			// in creation order.
			GameObject go = Engine.objects.FirstOrDefault(g => g.name == w[1]);
			if (go == null) return "no " + w[1] + "\n";
			// The position printed is the world position, but the angles are local.
			return go.name + ": position " + go.transform.position + ", angles " + go.transform.localEulerAngles + (go.activeInHierarchy ? ", active\n" : ", inactive\n");
		case "click":
		case "press":
		case "release":
			// Only click takes an optional 1-based count among the active objects of that name, so
			// click BtnStart 2 uses the second one; press and release always use the first.
			GameObject button = Find(w[1], w[0] == "click" && w.Length > 2 ? int.Parse(w[2]) : 1);
			if (button == null) return "no active " + w[1] + "\n";
			// A click sends press down, then press up, then OnClick, as a tap does. Press sends
			// only the down half and release only the up half, so a button can be held across
			// several waits.
			if (w[0] != "release") button.SendMessage("OnPress", true);
			if (w[0] != "press") button.SendMessage("OnPress", false);
			if (w[0] == "click") button.SendMessage("OnClick");
			return "";
		case "touch":
		case "leave":
			// Both objects must be active. Each then gets the message with the other's Collider,
			// which is null if the other has none.
			GameObject a = Find(w[1], 1), b = Find(w[2], 1);
			if (a == null || b == null) return "no active " + (a == null ? w[1] : w[2]) + "\n";
			string message = w[0] == "touch" ? "OnTriggerEnter" : "OnTriggerExit";
			a.SendMessage(message, b.GetComponent<Collider>());
			b.SendMessage(message, a.GetComponent<Collider>());
			return "";
		}
		return "unknown command: " + w[0] + "\n";
	}

	/// <summary>
	/// Invariant culture, so a decimal point parses the same way whatever the machine's locale.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	static GameObject Find(string name, int nth)
	{
		// Counts only objects active in the hierarchy, in scene order; a count past the last match
		// gives null.
		return Engine.objects.Where(g => g.activeInHierarchy && g.name == name).ElementAtOrDefault(nth - 1);
	}

	/// <summary>The level, then each active label's text and progress bar's value, by object name.</summary>
	static string Look()
	{
		// Objects come in scene order, which is creation order, so the same commands give the same
		// listing.
		StringBuilder screen = new StringBuilder("level: " + Engine.level + "\n");
		foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy))
		{
			UILabel label = go.GetComponent<UILabel>();
			UIProgressBar bar = go.GetComponent<UIProgressBar>();
			if (label != null) screen.Append(go.name + ": " + label.text + "\n");
			// Bars print with two decimals in invariant culture, so 1 shows as 1.00.
			if (bar != null) screen.Append(go.name + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
		}
		return screen.ToString();
	}

	/// <summary>
	/// The object takes its parent's layer, which is how everything under UIRoot ends up on the UI
	/// layer. The coordinates are local to the parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Any event fires at the clip's very end. The clip added last becomes the default for a plain
	/// Play(), so on the Map that is Start, not Ready.
	/// </summary>
	static void Clip(Animation anim, string name, float length, string function = null)
	{
		AnimationClip clip = new AnimationClip { length = length };
		if (function != null) clip.AddEvent(new AnimationEvent { time = length, functionName = function });
		anim.AddClip(clip, name);
		anim.clip = clip;
	}

	/// <summary>
	/// The first level. The one-second Logo clip sends LoadData to the Logo object's components
	/// when it ends, after about one second of wait.
	/// </summary>
	static void Logo()
	{
		Obj("GameManager").AddComponent<GameManager>()._appLanguageType = language;
		GameObject sound = Obj("SoundManager");
		sound.AddComponent<AudioSource>();
		// One clip per SOUND_TYPE, in declaration order and named after it, so the sound lines
		// that AudioSource prints show those names.
		sound.AddComponent<SoundManager>()._audio = Enum.GetNames(typeof(GlobalEnum.SOUND_TYPE)).Select(n => new AudioClip { name = n }).ToArray();
		GameObject popup = Obj("PopupPanel");
		Clip(popup.AddComponent<Animation>(), "ShowMsg", 2f, "EndMsg");
		PopupPanel popupPanel = popup.AddComponent<PopupPanel>();
		popupPanel._label = Label("PopupLabel", popup);
		popupPanel._label.gameObject.SetActive(false);
		GameObject status = Obj("StatusPanel");
		status.AddComponent<StatusPanel>()._goldLabel = Label("GoldLabel", status);
		Obj("AdMobManager").AddComponent<AdMobManager>();
		GameObject logo = Obj("Logo");
		Animation anim = logo.AddComponent<Animation>();
		Clip(anim, "Logo", 1f, "LoadData");
		logo.AddComponent<LogoManager>();
		anim.Play();
	}

	/// <summary>
	/// The camera's PlayBtn_In and PlayBtn_Out clips have no events. They only set how long
	/// LobbyManager waits before it switches panels: one second, about 50 frames.
	/// </summary>
	static void Camp()
	{
		GameObject cam = Obj("MainCamera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Animation anim = cam.AddComponent<Animation>();
		Clip(anim, "PlayBtn_In", 1f);
		Clip(anim, "PlayBtn_Out", 1f);
		LobbyManager lobby = Obj("Lobby").AddComponent<LobbyManager>();
		lobby._mainPanel = Obj("MainPanel", lobby.gameObject);
		lobby._btnPlay = Obj("BtnPlay", lobby._mainPanel);
		Label("PlayLabel", lobby._btnPlay, "PLAY").gameObject.AddComponent<Localize>();
		lobby._playPanel = Obj("PlayPanel", lobby.gameObject);
		PlayPanel play = lobby._playPanel.AddComponent<PlayPanel>();
		play._lobbyManager = lobby;
		play._grid = Obj("Grid", play.gameObject).AddComponent<UIGrid>();
		play._titleLabel = Label("TitleLabel", play.gameObject);
		play._contentLabel = Label("ContentLabel", play.gameObject);
		play._btnStart = Obj("BtnStart", play.gameObject);
		play._btnRefresh = Obj("BtnRefresh", play.gameObject);
		play._btnBack = Obj("BtnBack", play.gameObject);
		// The play panel starts inactive, so it gets no Start or Update until the lobby activates
		// it.
		lobby._playPanel.SetActive(false);
	}

	static void InGame()
	{
		// The UI camera sees only layer 5. Setting orthographicSize to half the screen height
		// makes one world unit one pixel: 720 / (2 × 360) = 1.
		Camera ui = Obj("UICamera").AddComponent<Camera>();
		ui.cullingMask = 1 << UI;
		ui.orthographicSize = Screen.height / 2f;
		GameObject hud = Obj("UIRoot");
		hud.layer = UI;

		GameObject playerObj = Obj("Player");
		playerObj.tag = "Player";
		playerObj.AddComponent<CharacterController>();
		PlayManager player = playerObj.AddComponent<PlayManager>();
		player._character = Obj("Character", playerObj);
		player._character.AddComponent<Animator>();
		// The world camera rides on the player, 5.7 up and 4.6 behind, tilted 27 degrees down, and
		// sees every layer except the UI one.
		GameObject cam = Obj("MainCamera", playerObj, 0, 5.7f, -4.6f);
		cam.tag = "MainCamera";
		cam.transform.localEulerAngles = new Vector3(27, 0, 0);
		cam.AddComponent<Camera>().cullingMask = ~(1 << UI);
		// The arrow sits 3 units above the player and moves with it.
		GameObject arrow = Obj("Arrow", playerObj, 0, 3, 0);
		player._btnRun = Obj("BtnRun", hud);
		player._btnGetIn = Obj("BtnGetIn", hud);
		player._hpProgressBar = Obj("HpBar", hud).AddComponent<UIProgressBar>();
		player._hpLabel = Label("HpLabel", player._hpProgressBar.gameObject);
		player._fuelGageObject = Obj("FuelGage", hud);
		player._fuelGageBar = Obj("FuelNeedle", player._fuelGageObject);

		GameObject mapObj = Obj("Map");
		Animation anim = mapObj.AddComponent<Animation>();
		Clip(anim, "Ready", 1f, "NextStep");
		Clip(anim, "Start", 1f, "NextStep");
		MapManager map = mapObj.AddComponent<MapManager>();
		// There is one group per TARGET_TYPE, the i-th at x = i × 30 − 90 and z = 80 (the first at
		// −90, the next at −60), and one per FINISH_TYPE at x = i × 60 − 30 and z = 380. Each
		// group's second point lies 40 further along z.
		map._targetPoint = Enum.GetNames(typeof(GlobalEnum.TARGET_TYPE)).Select((n, i) => Points(n, i * 30 - 90, 80)).ToArray();
		map._finishPoint = Enum.GetNames(typeof(GlobalEnum.FINISH_TYPE)).Select((n, i) => Points(n, i * 60 - 30, 380)).ToArray();
		map._progressBar = Obj("TargetBar", hud).AddComponent<UIProgressBar>();
		map._arrowTransform = arrow.transform;
		map._arrow = arrow;
		GameObject target = Obj("Target");
		target.tag = "Target";
		target.AddComponent<Collider>();
		target.AddComponent<FinishTweener>()._childObject = Obj("TargetMark", target);
		map._targetObject = target.transform;
		HudText hudText = Label("TargetHud", hud, "TARGET").gameObject.AddComponent<HudText>();
		hudText._target = target;
		hudText._isMove = true;
		map._player = player;
		map._camera = new[] { cam.GetComponent<Camera>() };
		player._mapManager = map;

		GameObject endObj = Obj("EndPanel", hud);
		EndPanel end = endObj.AddComponent<EndPanel>();
		end._btnClose = Obj("BtnClose", endObj);
		end._winPanel = Obj("WinPanel", endObj);
		Label("WinLabel", end._winPanel, "WIN").gameObject.AddComponent<Localize>();
		end._timeLabel = Label("TimeLabel", end._winPanel);
		end._caughtLabel = Label("CaughtLabel", end._winPanel);
		end._distanceLabel = Label("DistanceLabel", end._winPanel);
		end._coinLabel = Label("CoinLabel", end._winPanel);
		end._defeatPanel = Obj("DefeatPanel", endObj);
		Label("DefeatLabel", end._defeatPanel, "DEFEAT").gameObject.AddComponent<Localize>();
		// The end panel and both of its result panels start inactive.
		end._winPanel.SetActive(false);
		end._defeatPanel.SetActive(false);
		map._endPanel = end;
		endObj.SetActive(false);

		// The patrol guard starts at (15, 0, 15), with its points at x 15, z 15 and z 55. The post
		// guard gets no points object.
		Guard("PatrolGuard", 15, 15, Points("Patrol", 15, 15));
		Guard("PostGuard", -10, 10, null);
		// Water lies 40 units back along z and has its own tag and collider.
		GameObject water = Obj("Water", null, 0, 0, -40);
		water.tag = "Water";
		water.AddComponent<Collider>();

		// The mini-map camera follows the player at distance 50. Its corners are HUD points which,
		// projected through the UI camera at the origin, fall at screen pixels (980, 700) and
		// (1260, 420).
		GameObject miniMap = Obj("MiniMapCamera");
		miniMap.AddComponent<Camera>().cullingMask = ~(1 << UI);
		MoveCamera follow = miniMap.AddComponent<MoveCamera>();
		follow._target = playerObj.transform;
		follow._distance = 50;
		UIViewport viewport = miniMap.AddComponent<UIViewport>();
		viewport.sourceCamera = ui;
		viewport.topLeft = Obj("MapTopLeft", hud, 340, 340).transform;
		viewport.bottomRight = Obj("MapBottomRight", hud, 620, 60).transform;
	}

	/// <summary>A group with two points, the second 40 units beyond the first.</summary>
	static GameObject Points(string name, float x, float z)
	{
		GameObject group = Obj(name);
		Obj("Point", group, x, 0, z);
		Obj("Point", group, x, 0, z + 40);
		return group;
	}

	static void Guard(string name, float x, float z, GameObject points)
	{
		GameObject guard = Obj(name, null, x, 0, z);
		guard.AddComponent<Collider>();
		guard.AddComponent<NavMeshAgent>();
		guard.AddComponent<Animator>();
		guard.AddComponent<NPCMove>()._pointObject = points;
	}

	/// <summary>
	/// The wheels sit one unit to the left and right and 1.5 units ahead of and behind the car's
	/// centre, and the centre-of-mass marker sits half a unit below it.
	/// </summary>
	static GameObject Car(int id)
	{
		GameObject car = Obj("Car_" + id);
		car.tag = "Car";
		car.AddComponent<Collider>();
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>().clip = new AudioClip { name = "Engine" };
		CarManager manager = car.AddComponent<CarManager>();
		manager._flWheel = Obj("WheelFL", car, -1, 0, 1.5f).AddComponent<WheelCollider>();
		manager._frWheel = Obj("WheelFR", car, 1, 0, 1.5f).AddComponent<WheelCollider>();
		manager._rlWheel = Obj("WheelRL", car, -1, 0, -1.5f).AddComponent<WheelCollider>();
		manager._rrWheel = Obj("WheelRR", car, 1, 0, -1.5f).AddComponent<WheelCollider>();
		manager._centerOfMass = Obj("CenterOfMass", car, 0, -0.5f).transform;
		return car;
	}
}
