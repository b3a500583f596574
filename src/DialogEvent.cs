/*
 * Handles the dialog's buttons. Resume tweens the box up to local y 10, clears the mediator's
 * pause flags and restores time and audio; ResetSettings runs when that tween completes and makes
 * GameOver opaque again. Restart and main menu also unfreeze first, since timeScale is global and
 * outlives a level load.
 */
using UnityEngine;

public class DialogEvent : MonoBehaviour
{
	
	private void Start ()
	{
	}
	public void onResumeUp ()
	{
		iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (0f, 10f, 3f), "islocal", true, "onComplete", "ResetSettings", "easeType",  iTween.EaseType.easeOutBack, "time", 0.5f, "oncompletetarget", transform.gameObject));
		// Destroying DialogAnim stops its coroutine, so a pending freeze cannot fire after
		// resuming.
		Destroy (GameObject.Find ("DialogBox").GetComponent<DialogAnim> ());
		JavaScriptMediator.pauseStatus = false;
		JavaScriptMediator.isPauseEnabled = false;
		Time.timeScale = 1f;
		AudioListener.pause = false;
		gameObject.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
	}
	
	public void onRestartUp ()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		Application.LoadLevel (Application.loadedLevelName);
		AdsHandler.Instance.LogEventGoogleAnalytic("RestartBtnUp");
	}
	public void onMainMenuUp ()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		AdsHandler.Instance.LogEventGoogleAnalytic("MainMenuBtnUp");
		Application.LoadLevel (0);
	}
	
	public void ResetSettings ()
	{
		GameObject.Find ("GameOver").GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);
	}
}
