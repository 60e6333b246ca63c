/*
 * Each frame resets the world rotation to 270 degrees about x, with no y or z rotation.
 */
using UnityEngine;

public class PointUpwards : MonoBehaviour {

	void Update() {
		transform.eulerAngles = Vector3.right * 270f;
	}
}
