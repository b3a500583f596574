/*
 * Plays the dialog's entrance: after one second it resets the box's rotation and scale, tweens it
 * to local (0,1,3), writes JavaScriptMediator.gameScore into LapsText and applies the status. A
 * second later it freezes time and audio, which DialogEvent's buttons undo.
 */
using System.Collections;
using UnityEngine;

public class DialogAnim : MonoBehaviour
{
	
	
	private IEnumerator Start ()
	{
		Debug.Log ("game score" + JavaScriptMediator.gameScore);
		Debug.Log ("game status" + JavaScriptMediator.gamestatus);
		yield return new WaitForSeconds (1f);
		gameObject.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
		iTween.MoveTo (gameObject, iTween.Hash ("position", new Vector3 (0f, 1f, 3f), "islocal", true, "easeType", iTween.EaseType.easeOutBack, "time", 0.5f, "oncompletetarget", transform.gameObject));
		GameObject.Find ("LapsText").GetComponent<tk2dTextMesh>().text = "" + JavaScriptMediator.gameScore;
		showGameStatus(JavaScriptMediator.gamestatus);
		yield return new WaitForSeconds (1f);
		// WaitForSeconds counts scaled time, so the freeze must come after the last wait.
		Time.timeScale = 0f;
		AudioListener.pause = true;
	}

	private void showGameStatus(string gameStatus){

		// "Paused" makes GameOver fully transparent; other statuses leave it as is.
		if (gameStatus.Equals ("Paused")) {
			GameObject.Find ("GameOver").GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0f);
		}
	
	}

	private void setGameObjStatus(string gameObjName,bool gameStatus){
	
		GameObject.Find (gameObjName).SetActive(gameStatus);
	}
	
}
