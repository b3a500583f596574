// The start: a console program that plays the engine's part. It builds each level's objects, runs frames, and
// delivers what is typed on standard input, one command a line (see the README), running a frame after each.
using System;
using System.Linq;
using UnityEngine;

// What the game's other scripts, not part of this code, do at launch: reach the Android ads class.
GameManager.Instance.loadADObj();
Levels.Load(0);
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	var held = new KeyCode[0];
	if (words.Length == 0) continue;
	bool race = Application.loadedLevel == 2;
	if (words[0] == "back") held = new[] { KeyCode.Escape };
	else if (words[0] == "wait")
	{
		Levels.Wait(float.Parse(words[1]));
		continue;
	}
	else if (words[0] == "show") Levels.Show();
	else if (race && words[0] == "dialog") Levels.ShowDialog(words[1], int.Parse(words[2]));
	else if (!(race && words[0] is "hit" or "clear"
		? Levels.Trigger(words[0] == "hit" ? "OnTriggerEnter" : "OnTriggerExit", words[1])
		: Levels.Press(words[0])))
	{
		Console.WriteLine("Refused: '" + line + "' is no command or button of this level.");
		continue;
	}
	Engine.Frame(Levels.Step, held);
}
Console.WriteLine(Engine.quit ? "The app quit (Application.Quit)." : "End of input.");

/// <summary>The levels as the game's scenes hold them, and what a player and the race's own scripts do to them.</summary>
public static class Levels
{
	public const float Step = 0.02f;

	/// <summary>The handlers that each level's buttons call.</summary>
	static readonly string[][] Buttons =
	{
		new[] { "RaceBtnUp", "HelpBtnUp", "HideHelpScreen", "YesButtonUp", "NoButtonUp", "SendEmail", "RateUsBtn", "RemoveAdsUp" },
		new[] { "CarButtonUp", "BKBtnUp", "FRBtnUp", "NextButtonUp", "BackBtnUp", "BuyBtnUp", "selectTrack1", "selectTrack2", "PlayButtonUp" },
		new[] { "onResumeUp", "onRestartUp", "onMainMenuUp" },
	};

	static Levels()
	{
		Engine.levels = new (string, Action)[] { ("MainMenu", MainMenu), ("Selection", Selection), ("Race", Race) };
	}

	/// <summary>Loads the level and runs its first frame.</summary>
	public static void Load(int level)
	{
		Engine.Load(level);
		Engine.Frame(Step);
	}

	/// <summary>Frames for that many seconds of play.</summary>
	public static void Wait(float seconds)
	{
		for (int frames = (int)Math.Round(seconds / Step); frames > 0; frames--) Engine.Frame(Step);
	}

	static void MainMenu()
	{
		new GameObject("BgSound").AddComponent<BgSoundController>();
		new GameObject("LockInApps").AddComponent<LockInApps>();
		new GameObject("MainMenu").AddComponent<MainMenuScript>();
		Make("HelpScreen", "ExitDialog", "RateUs");
	}

	static void Selection()
	{
		Make("Car_1", "Car_2", "Car_3", "BKCar", "FRCar", "VehicleSelection", "TrackSelection", "ProgressDialog",
			"Locked", "Next", "Play", "StoreBtn", "UnlockText", "Track1Overlap", "Track2Overlap");
		new GameObject("Selection").AddComponent<SelectionScript>();
	}

	static void Race()
	{
		var traffic = new GameObject("Traffic");
		traffic.AddComponent<Rigidbody>();
		traffic.AddComponent<Collider>();
		var car = traffic.AddComponent<waypoints>();
		car.Wheelmesh = Make("Wheel_1", "Wheel_2", "Wheel_3", "Wheel_4");
		car.target = Make("Waypoint_1", "Waypoint_2", "Waypoint_3", "Waypoint_4");
		for (int i = 0; i < car.target.Length; i++)
		{
			car.target[i].position = new Vector3(i % 3 == 0 ? 0f : 20f, 0f, i < 2 ? 20f : -5f);
			car.target[i].gameObject.AddComponent<Collider>();
			car.target[i].gameObject.SetActive(i == 0);
		}
		new GameObject("PlayerCar").AddComponent<Collider>();
		var path = Make("PathPoint_1", "PathPoint_2", "PathPoint_3");
		for (int i = 0; i < path.Length; i++) path[i].position = new Vector3(10f * i, 0f, i == 1 ? 10f : 0f);
		new GameObject("PathFollower").AddComponent<ItweenPutonPath>().waypointArray = path;
		var dialog = new GameObject("DialogBox");
		dialog.transform.position = new Vector3(0f, 10f, 3f);
		dialog.AddComponent<DialogEvent>();
		new GameObject("LapsText").AddComponent<tk2dTextMesh>();
		new GameObject("GameOver").AddComponent<tk2dSprite>();
	}

	static Transform[] Make(params string[] names) => names.Select(name => new GameObject(name).transform).ToArray();

	/// <summary>A press of the button that calls the handler: false where no button of this level calls it.</summary>
	public static bool Press(string handler)
	{
		if (!Buttons[Application.loadedLevel].Contains(handler)) return false;
		foreach (var o in Engine.objects.ToArray()) if (o.activeSelf) o.SendMessage(handler);
		return true;
	}

	/// <summary>What the race's own scripts do when the race pauses or ends.</summary>
	public static void ShowDialog(string status, int score)
	{
		JavaScriptMediator.gamestatus = status;
		JavaScriptMediator.gameScore = score;
		JavaScriptMediator.pauseStatus = JavaScriptMediator.isPauseEnabled = status == "Paused";
		GameObject.Find("DialogBox").AddComponent<DialogAnim>();
	}

	/// <summary>The physics' part: a frame of driving, so that a contact comes while the race runs, then the message,
	/// with the named object's Collider, to the other objects.</summary>
	public static bool Trigger(string message, string name)
	{
		var hit = GameObject.Find(name)?.GetComponent<Collider>();
		if (hit == null) return false;
		Engine.Frame(Step);
		foreach (var o in Engine.objects.ToArray()) if (o.activeSelf && o != hit.gameObject) o.SendMessage(message, hit);
		return true;
	}

	public static void Show()
	{
		Console.WriteLine($"level {Application.loadedLevel} {Application.loadedLevelName}; timeScale {Time.timeScale}; audio paused {AudioListener.pause}");
		foreach (var o in Engine.objects)
		{
			var text = o.GetComponent<tk2dTextMesh>();
			var sprite = o.GetComponent<tk2dSprite>();
			var car = o.GetComponent<waypoints>();
			Console.WriteLine($"  {o.name}{(o.activeSelf ? "" : " (hidden)")} at {o.transform.position}"
				+ (text != null ? $" text '{text.text}'" : "") + (sprite != null ? $" alpha {sprite.color.a}" : "")
				+ (car != null ? $" velocity {car.rigidbody.velocity} waypoint {car.waypoint}" : ""));
		}
		var keys = new[] { AppConstants.IS_FIRST_TIME, AppConstants.STORE_UNLOCK_CAR_1, AppConstants.STORE_UNLOCK_CAR_2, AppConstants.REMOVE_ADS, AppConstants.RATING_DIALOG };
		Console.WriteLine("PlayerPrefs:" + string.Concat(keys.Where(PlayerPrefs.HasKey).Select(key => $" {key}={PlayerPrefs.GetInt(key)}"))
			+ (PlayerPrefs.HasKey("RatingDate") ? " RatingDate=" + PlayerPrefs.GetString("RatingDate") : ""));
		Console.WriteLine($"GameManager: car {GameManager.Instance.selectedCar}, track {GameManager.Instance.selectedTrack}, ads object {GameManager.Instance._adTestObj}");
	}
}
