/*
 * Copies the world rotation of the assigned parentTransform onto this object every frame.
 */
using UnityEngine;

public class DecorativeWheelBehaviour : MonoBehaviour {
	
	private Transform thisTransform;
	
	public Transform parentTransform;
	
	void Awake () {
		thisTransform=transform;
	}
	
	void Update () {
		thisTransform.rotation=parentTransform.rotation;
	}
}
