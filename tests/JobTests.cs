/*
 * Drives the game's scripts through the example's Levels and the stub Engine. Each test loads a
 * level, presses buttons or runs frames, then checks visibility, positions, PlayerPrefs,
 * GameManager and the captured console. Engine, PlayerPrefs, GoogleIAB and Time are static, so the
 * constructor resets them for every test. Each Levels.Load removes the previous test's objects
 * except those kept across loads. Press refuses a handler that the loaded level has no button for,
 * then runs one frame, in which a LoadLevel asked for by the handler takes effect. After a store
 * request, a test runs one more frame so that GoogleIABManager's Update can deliver the queued
 * answer.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of shared/JOBS.md, each through the example's levels and frames. One class: the engine is static.</summary>
public class JobTests
{
	/// <summary>
	/// Catches everything written to the console, including the stubs' Debug.Log and OpenURL lines,
	/// so that tests can assert on ad, analytics and store messages.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public JobTests()
	{
		// xUnit makes a new instance for each test, so this runs before every test; the captured
		// log therefore starts empty each time.
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		GoogleIAB.paidForTest.Clear();
		Time.timeScale = 1f;
		AudioListener.pause = false;
	}

	/// <summary>
	/// Finds hidden objects too, unlike GameObject.Find, which returns only active ones; for a name
	/// that is not there, Shown and At throw NullReferenceException.
	/// </summary>
	static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
	static bool Shown(string name) => Find(name).activeSelf;
	static Vector3 At(string name) => Find(name).transform.position;

	static void Press(string button)
	{
		Assert.True(Levels.Press(button));
		Engine.Frame(Levels.Step);
	}

	static void SeventhVisit()
	{
		// Marks the app as launched before and stores a count of 6, so this menu load is counted
		// as the seventh, the visit on which RateUs appears.
		PlayerPrefsX.SetBool("isFirstTime", true);
		PlayerPrefs.SetInt("rating_dialog", 6);
		Levels.Load(0);
	}

	[Fact]
	public void FirstLaunchStoresDefaultsAndLaterLaunchesKeepThem()
	{
		// A count stored before the first launch does not survive it: the first launch writes 1
		// whatever was there.
		PlayerPrefs.SetInt("rating_dialog", 6);
		Levels.Load(0);
		Assert.True(PlayerPrefsX.GetBool("isFirstTime"));
		// A default of -1 tells an absent key from a stored 0.
		Assert.All(new[] { "tr_marshcar", "tr_hummercar", "unlock_remove_ads" }, key => Assert.Equal(0, PlayerPrefs.GetInt(key, -1)));
		Assert.Equal(1, PlayerPrefs.GetInt("rating_dialog"));
		PlayerPrefsX.SetBool("tr_marshcar", true);
		// A later launch keeps the bought car and adds one to the count, from 1 to 2.
		Levels.Load(0);
		Assert.True(PlayerPrefsX.GetBool("tr_marshcar"));
		Assert.Equal(2, PlayerPrefs.GetInt("rating_dialog"));
	}

	[Fact]
	public void MenuOpensWithDialogsHiddenAndAChartboostAd()
	{
		Levels.Load(0);
		Assert.False(Shown("HelpScreen") || Shown("ExitDialog") || Shown("RateUs"));
		Assert.Contains("ShowChartboost", log.ToString());
	}

	[Fact]
	public void SeventhVisitShowsRateUsAndBlocksRaceAndHelp_SendEmailClosesIt()
	{
		SeventhVisit();
		Assert.True(Shown("RateUs"));
		// While RateUs is shown, Help and Race change nothing: the help screen stays hidden and
		// the level stays 0, though the race press is still logged.
		Press("HelpBtnUp");
		Press("RaceBtnUp");
		Assert.False(Shown("HelpScreen"));
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("analytics event RaceButtonUp", log.ToString());
		Press("SendEmail");
		Assert.False(Shown("RateUs"));
		Assert.Contains("OpenURL: mailto:feedback@studio.example?subject=Feeback&body=", log.ToString());
		// Once SendEmail has closed RateUs, the same press loads Selection during Press's frame.
		Press("RaceBtnUp");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void RateUsStoresTheDateAndOpensTheStorePage()
	{
		SeventhVisit();
		Press("RateUsBtn");
		Assert.True(PlayerPrefs.HasKey("RatingDate"));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details", log.ToString());
		Press("HelpBtnUp");
		Assert.True(Shown("HelpScreen"));
		Press("HideHelpScreen");
		Assert.False(Shown("HelpScreen"));
	}

	[Fact]
	public void BackKeyOpensTheExitDialog_NoClosesIt_YesQuits()
	{
		Levels.Load(0);
		// Holding Escape for one frame acts as the back key.
		Engine.Frame(Levels.Step, KeyCode.Escape);
		Assert.True(Shown("ExitDialog"));
		Press("RaceBtnUp");
		Assert.Equal(0, Application.loadedLevel);
		Press("NoButtonUp");
		Assert.False(Shown("ExitDialog"));
		Press("YesButtonUp");
		Assert.True(Engine.quit);
		// Engine.quit is static and nothing else clears it, so it is reset here before the next
		// press.
		Engine.quit = false;
		Press("RaceBtnUp");
		Assert.Equal("Selection", Application.loadedLevelName);
	}

	[Fact]
	public void RemoveAdsFailsUnpaid_APurchaseOrAnOwnedItemStopsChartboost()
	{
		Levels.Load(0);
		Press("RemoveAdsUp");
		// The unpaid answer is only queued by the press; this frame lets it arrive.
		Engine.Frame(Levels.Step);
		Assert.Contains("purchaseFailedEvent: not paid: unlock_remove_ads", log.ToString());
		Assert.False(PlayerPrefsX.GetBool("unlock_remove_ads"));
		// From here the stub store reports the product as paid, so the same press succeeds.
		GoogleIAB.paidForTest.Add("unlock_remove_ads");
		Press("RemoveAdsUp");
		Engine.Frame(Levels.Step);
		Assert.True(PlayerPrefsX.GetBool("unlock_remove_ads"));
		Assert.Contains("hideAdMob", log.ToString());
		// The log is cleared first, so only this launch is checked for a Chartboost request.
		log.GetStringBuilder().Clear();
		Levels.Load(0);
		Assert.DoesNotContain("ShowChartboost", log.ToString());

		// With the prefs wiped but the product still owned, the flag comes back from the launch's
		// inventory query one frame later.
		PlayerPrefs.DeleteAll();
		Levels.Load(0);
		Engine.Frame(Levels.Step);
		Assert.True(PlayerPrefsX.GetBool("unlock_remove_ads"));
	}

	[Fact]
	public void BgSoundLivesOnAndASecondOneDestroysItself()
	{
		Levels.Load(0);
		var sound = Find("BgSound");
		Levels.Load(1);
		Levels.Load(0);
		// After two more loads, only the first BgSound exists; the one built by the second menu
		// load is gone.
		Assert.Equal(new[] { sound }, Engine.objects.Where(o => o.name == "BgSound"));
	}

	[Fact]
	public void SelectionOpensOnCar1WithAnInterstitialUnlessAdsAreRemoved()
	{
		Levels.Load(1);
		Assert.True(Shown("Car_1"));
		// None of these objects may be shown.
		Assert.DoesNotContain(new[] { "Car_2", "Car_3", "Locked", "StoreBtn", "Play", "ProgressDialog", "TrackSelection" }, Shown);
		Assert.Contains("InitializeAdmobInterstitial", log.ToString());
		Assert.Contains("ShowAdmobInterstitial", log.ToString());
		log.GetStringBuilder().Clear();
		PlayerPrefsX.SetBool("unlock_remove_ads", true);
		Levels.Load(1);
		Assert.DoesNotContain("Interstitial", log.ToString());
	}

	[Fact]
	public void CarouselStopsAtCars1And3AndLocksUnboughtCars()
	{
		Levels.Load(1);
		// Each press moves by one car. From car 1, FR shows car 2, which is locked, so Store shows
		// and Next hides. Two more FR presses stay on car 3, the last. Two BK presses return to
		// car 1, a third stays there, and one FR then reaches car 2 again.
		Assert.False(Shown("BKCar"));
		Press("FRBtnUp");
		Assert.True(Shown("Car_2") && Shown("Locked") && Shown("StoreBtn"));
		Assert.False(Shown("Next"));
		Press("FRBtnUp");
		Press("FRBtnUp");
		Assert.True(Shown("Car_3") && Shown("Locked"));
		Assert.False(Shown("FRCar") || Shown("Car_2"));
		Press("BKBtnUp");
		Press("BKBtnUp");
		Assert.True(Shown("Car_1") && Shown("Next"));
		Assert.False(Shown("BKCar") || Shown("Locked") || Shown("StoreBtn"));
		Press("BKBtnUp");
		Press("FRBtnUp");
		Assert.True(Shown("Car_2"));
	}

	[Fact]
	public void BuyingACarFailsUnpaid_APurchaseUnlocksItForLaterVisits()
	{
		Levels.Load(1);
		Press("FRBtnUp");
		Press("BuyBtnUp");
		Engine.Frame(Levels.Step);
		Assert.Contains("UnlockCar1BtnUp", log.ToString());
		Assert.Contains("purchaseFailedEvent: not paid: tr_marshcar", log.ToString());
		Assert.True(Shown("Locked"));
		GoogleIAB.paidForTest.Add("tr_marshcar");
		Press("BuyBtnUp");
		Engine.Frame(Levels.Step);
		Assert.False(Shown("Locked"));
		// A new load of Selection remembers the bought car, so car 2 now offers Next.
		Levels.Load(1);
		Press("FRBtnUp");
		Assert.True(Shown("Next"));
		Press("FRBtnUp");
		Press("BuyBtnUp");
		Engine.Frame(Levels.Step);
		Assert.Contains("UnlockCar2BtnUp", log.ToString());
		Assert.Contains("purchaseFailedEvent: not paid: tr_hummercar", log.ToString());
	}

	[Fact]
	public void AnOwnedCarInTheInventoryIsUnlocked()
	{
		// The owned product is found by the launch's inventory query, not by a press.
		GoogleIAB.paidForTest.Add("tr_hummercar");
		Levels.Load(1);
		Engine.Frame(Levels.Step);
		Assert.True(PlayerPrefsX.GetBool("tr_hummercar"));
		Assert.False(PlayerPrefsX.GetBool("tr_marshcar"));
	}

	[Fact]
	public void NextPicksTheShownCarAndTurnsToTrackSelection_PlayStartsTheRace()
	{
		PlayerPrefsX.SetBool("tr_marshcar", true);
		Levels.Load(1);
		Press("FRBtnUp");
		Press("NextButtonUp");
		Assert.Equal(2, GameManager.Instance.selectedCar);
		Assert.True(Shown("Play") && Shown("TrackSelection"));
		Assert.False(Shown("VehicleSelection") || Shown("Next"));
		Press("selectTrack1");
		Press("selectTrack2");
		Assert.True(Shown("Track2Overlap"));
		Assert.False(Shown("Track1Overlap"));
		// Levels.Press runs no frame, so the progress dialog can be checked before the next frame
		// loads the race.
		Assert.True(Levels.Press("PlayButtonUp"));
		Assert.True(Shown("ProgressDialog"));
		Engine.Frame(Levels.Step);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(2, GameManager.Instance.selectedTrack);
		Assert.Equal(2, GameManager.Instance.selectedCar);
		Assert.Contains("analytics event PlayButtonUp", log.ToString());
		// Without a track pressed, Play starts track 1; car 2 stays unlocked because the prefs
		// persist.
		Levels.Load(1);
		Press("FRBtnUp");
		Press("NextButtonUp");
		Press("PlayButtonUp");
		Assert.Equal(1, GameManager.Instance.selectedTrack);
	}

	[Fact]
	public void BackReloadsSelectionFromTracksElseGoesToTheMenu()
	{
		Levels.Load(1);
		// Back from the tracks reloads Selection on the vehicle page; back from there, or Escape,
		// goes to the menu.
		Press("NextButtonUp");
		Press("BackBtnUp");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Shown("VehicleSelection"));
		Press("BackBtnUp");
		Assert.Equal(0, Application.loadedLevel);
		Levels.Load(1);
		Engine.Frame(Levels.Step, KeyCode.Escape);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void DialogSlidesInShowsTheScoreThenStopsTime_GameOverKeepsItsSprite()
	{
		Levels.Load(2);
		Levels.ShowDialog("Paused", 3);
		// Wait(1.6f) runs Math.Round(1.6 / 0.02) = 80 frames; by then the box has slid down from y
		// 10, where Race places it, to y 1.
		Levels.Wait(1.6f);
		Assert.Equal(new Vector3(0f, 1f, 3f), At("DialogBox"));
		Assert.Equal("3", Find("LapsText").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(0f, Find("GameOver").GetComponent<tk2dSprite>().color.a);
		Assert.Equal(1f, Time.timeScale);
		// The next second stops time and pauses audio, 2.6 s after the dialog was asked for.
		Levels.Wait(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);

		// Reset by hand: at 0, Frame gives every later frame a deltaTime of 0, so nothing would
		// move.
		Time.timeScale = 1f;
		Levels.Load(2);
		Levels.ShowDialog("GameOver", 5);
		// A game-over dialog brings the sprite's alpha to 1 instead of hiding it.
		Levels.Wait(2.5f);
		Assert.Equal(1f, Find("GameOver").GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void ResumeSlidesOutRestartsTimeAndBringsGameOverBack()
	{
		Levels.Load(2);
		Levels.ShowDialog("Paused", 1);
		Levels.Wait(3f);
		Assert.Equal(0f, Time.timeScale);
		// The handler restores time during the press, so Press's frame and the later ones have a
		// full deltaTime; DialogAnim's removal takes effect at the end of that frame.
		Press("onResumeUp");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause || JavaScriptMediator.pauseStatus || JavaScriptMediator.isPauseEnabled);
		Assert.Null(Find("DialogBox").GetComponent<DialogAnim>());
		// 0.6 s is 30 frames, enough to slide the box back to y 10.
		Levels.Wait(0.6f);
		Assert.Equal(new Vector3(0f, 10f, 3f), At("DialogBox"));
		Assert.Equal(1f, Find("GameOver").GetComponent<tk2dSprite>().color.a);
	}

	[Fact]
	public void ResumeBeforeTheDialogStopsTimeKeepsTheGameRunning()
	{
		Levels.Load(2);
		Levels.ShowDialog("Paused", 1);
		Levels.Wait(1.6f);
		// Resume comes 1.6 s in, before time would stop at 2.6 s; two more seconds show that the
		// stop never comes.
		Press("onResumeUp");
		Levels.Wait(2f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RestartReloadsTheRaceWithTimeRunning()
	{
		Levels.Load(2);
		var dialog = Find("DialogBox");
		// Time and audio are stopped by hand as a pause leaves them; the reloaded race must start
		// both again.
		Time.timeScale = 0f;
		AudioListener.pause = true;
		Press("onRestartUp");
		Assert.Equal("Race", Application.loadedLevelName);
		// A new DialogBox shows that the level was built again, not kept.
		Assert.NotSame(dialog, Find("DialogBox"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Contains("analytics event RestartBtnUp", log.ToString());
	}

	[Fact]
	public void MainMenuFromTheDialogLoadsTheMenuWithTimeRunning()
	{
		Levels.Load(2);
		Time.timeScale = 0f;
		AudioListener.pause = true;
		Press("onMainMenuUp");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Contains("analytics event MainMenuBtnUp", log.ToString());
	}

	[Fact]
	public void TrafficCarDrivesToEachWaypointInTurnAndWraps()
	{
		// Race puts Waypoint_1 at (0, 0, 20), straight ahead in z, and Waypoint_2 at (20, 0, 20),
		// so after the first hit the car turns toward +x.
		Levels.Load(2);
		var car = Find("Traffic").GetComponent<waypoints>();
		Levels.Wait(1f);
		Assert.True(At("Traffic").z > 1f);
		Assert.NotEqual(Quaternion.identity, Find("Wheel_1").transform.rotation);
		// Trigger runs one frame of driving, then sends the waypoint's Collider to every other
		// active object.
		Levels.Trigger("OnTriggerEnter", "Waypoint_1");
		Assert.Equal(1, car.waypoint);
		Assert.False(Shown("Waypoint_1"));
		Assert.True(Shown("Waypoint_2"));
		Levels.Wait(1f);
		Assert.True(car.rigidbody.velocity.x > 0.5f);
		Levels.Trigger("OnTriggerEnter", "Waypoint_2");
		// Hits on waypoints 2, 3 and 4 bring the index back to 0 and show Waypoint_1 again.
		Levels.Trigger("OnTriggerEnter", "Waypoint_3");
		Levels.Trigger("OnTriggerEnter", "Waypoint_4");
		Assert.Equal(0, car.waypoint);
		Assert.True(Shown("Waypoint_1"));
	}

	[Fact]
	public void TrafficCarStopsBehindACarUntilItLeaves()
	{
		Levels.Load(2);
		// Contact with the player's car stops the traffic car: its position after 0.5 s no longer
		// changes in the next 0.5 s.
		Levels.Trigger("OnTriggerEnter", "PlayerCar");
		Levels.Wait(0.5f);
		var stopped = At("Traffic");
		Levels.Wait(0.5f);
		Assert.Equal(stopped, At("Traffic"));
		Levels.Trigger("OnTriggerExit", "PlayerCar");
		Levels.Wait(0.5f);
		Assert.NotEqual(stopped, At("Traffic"));
	}

	[Fact]
	public void PathFollowerMovesAlongItsPathFacingAheadAndStartsOver()
	{
		Levels.Load(2);
		var follower = Find("PathFollower").transform;
		// Race lays the path through (0, 0, 0), (10, 0, 10) and (20, 0, 0), so the first second
		// heads up in both x and z.
		var before = follower.position;
		Levels.Wait(1f);
		var step = follower.position - before;
		Assert.True(step.x > 0f && step.z > 0f);
		Assert.True((follower.rotation * Vector3.forward).x > 0f);
		// At 49.5 s the follower is near the last point (x 20); a second later it is back near the
		// first (x 0), so the run has started over between the two checks.
		Levels.Wait(48.5f);
		Assert.True(follower.position.x > 15f);
		Levels.Wait(1f);
		Assert.True(follower.position.x < 1f);
	}

	[Fact]
	public void GameManagerKeepsTheSelectionAcrossLevelsAndReachesTheAdsClass()
	{
		Levels.Load(1);
		// Next with no car changed picks car 1, and the choice is still there once the race is
		// loaded.
		Press("NextButtonUp");
		Levels.Load(2);
		Assert.Equal(1, GameManager.Instance.selectedCar);
		GameManager.Instance.loadADObj();
		// The stub stands for a Java object by its class name, so its string ends with the class
		// asked for.
		Assert.EndsWith(".AdsClass", GameManager.Instance._adTestObj.ToString());
	}

	[Fact]
	public void PlayerPrefsXStoresBoolsAsOneAndZero_DefaultOnlyForAKeyNeverStored()
	{
		PlayerPrefsX.SetBool("flag", true);
		Assert.Equal(1, PlayerPrefs.GetInt("flag"));
		PlayerPrefsX.SetBool("flag", false);
		Assert.Equal(0, PlayerPrefs.GetInt("flag"));
		// A stored false stays false despite the default true; only the never-stored key gets the
		// default.
		Assert.False(PlayerPrefsX.GetBool("flag", true));
		Assert.True(PlayerPrefsX.GetBool("never", true));
	}
}
