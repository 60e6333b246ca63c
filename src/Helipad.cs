using UnityEngine;

public class Helipad : MonoBehaviour {

	public Transform landingReference;

	void OnTriggerEnter(Collider other) {
		// Any collider entering must have a FakePhysics parent, since fp is used without a check.
		FakePhysics fp = other.GetComponentInParent<FakePhysics>();
		fp.SetHelipad(this);
	}

	void OnTriggerExit(Collider other) {
		FakePhysics fp = other.GetComponentInParent<FakePhysics>();
		fp.SetHelipad(null);
	}
}
