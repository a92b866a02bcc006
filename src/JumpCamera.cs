/*
 * Keeps the camera at a fixed offset from jumpSoldier, captured at Start and reapplied every
 * frame.
 */
using UnityEngine;

public class JumpCamera : MonoBehaviour {

	public Transform jumpSoldier;

	public Vector3 posDiff;

	// Use this for initialization
	void Start(){
		this.posDiff = this.transform.position - jumpSoldier.position;
	}
	
	// Update is called once per frame
	void Update() {
		this.transform.position = jumpSoldier.position + this.posDiff;
	}
}
