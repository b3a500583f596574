using UnityEngine;

public class ItweenPutonPath : MonoBehaviour
{
	public Transform[] waypointArray;
	private float currentPathPercent;
	public Quaternion rotation;
	RaycastHit hit;
	private float percentsPerSecond = 0.02f;
	
	void Update () {

		// At 0.02 per second one lap takes 50 seconds. The percent wraps to 0 once it reaches 1.
		currentPathPercent += percentsPerSecond * Time.deltaTime;
		
		iTween.PutOnPath(gameObject, waypointArray, currentPathPercent);
		
		//Get gameobject to face direction of path
		transform.LookAt (iTween.PointOnPath (waypointArray, currentPathPercent + 0.1f));
		
		//Reset when we get to end
		if (currentPathPercent >= 1) currentPathPercent = 0;
	}
	void OnDrawGizmos ()
	{
	}
}
