/*
 * Drives an AI car around a loop of trigger waypoints: Update steers toward the current target and
 * sets the rigidbody velocity forward at speed, while OnTriggerEnter advances to the next
 * waypoint, wrapping to 0, and switches which marker is active. Entering a trigger whose name
 * contains Car or Body stops the car until every such overlap has exited, counted by carsInFront.
 */
using UnityEngine;

public class waypoints : MonoBehaviour {

	private bool stop = true;
	[HideInInspector]
	public int waypoint;
	public Transform[] target;
	public Transform[] Wheelmesh;
	public float brake;
	public float speed = 2f;
	public Quaternion rotation;
	public Transform temp;
	RaycastHit hit;
	public Vector3 fwd;
	public Transform[] wheelCollders;
	bool isMov;
	int carsInFront;

	void Start () {
		isMov = true;
	}

	void OnDrawGizmos ()
	{
		iTween.DrawPath (target);
	}

	void Update () {
		temp = target[waypoint];

		if (isMov)
		{
			move(true);
		}else
		{
			move(false);
		}
	}

	void OnTriggerEnter (Collider c) {

		if (c.collider.gameObject == target[waypoint].gameObject) {
			temp.gameObject.SetActive(false);
			waypoint++;
			if (waypoint == target.Length){
				waypoint = 0;
			}
			target[waypoint].gameObject.SetActive(true);
		}else if ((c.collider.gameObject.name.Contains("Car")) || (c.collider.gameObject.name.Contains("Body"))) {
			Debug.Log ("Car_2 collides");
			carsInFront++;
			isMov = false;
		}
	}

	void OnTriggerExit(Collider c){
		if ((c.collider.gameObject.name.Contains("Car")) || (c.collider.gameObject.name.Contains("Body"))) {			
			// Decrements before comparing: with two cars inside, the first exit leaves 1 and the
			// car stays stopped, the second leaves 0 and it moves again.
			isMov = --carsInFront <= 0;
		}
	}

	void move(bool move){
		if(move){
			rotation = Quaternion.LookRotation(temp.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime*2f);
			transform.rigidbody.velocity = transform.TransformDirection(Vector3.forward * speed);
			
			for (int j= 0; j < Wheelmesh.Length; j++){
				wheelRotate(Wheelmesh[j]);
			}
		}else{
			Debug.Log ("Traffic detected..!");
			transform.rigidbody.velocity = transform.TransformDirection(Vector3.forward * 0);
		}

	}
	public void wheelRotate(Transform wheel){
		wheel.transform.Rotate(0,-10,0);
	}

}
