/*
 * Each frame forces a fixed world rotation of 45 degrees about y, regardless of parent rotation.
 */
using UnityEngine;

public class RotateIndicator : MonoBehaviour {

	void Update() {
		transform.eulerAngles = new Vector3(0f, 45f, 0f);
	}
}
