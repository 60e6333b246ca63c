using UnityEngine;

public class Helipad : MonoBehaviour {

	public Transform landingReference;

	void OnTriggerEnter(Collider other) {
		// Any collider entering must have a FakePhysics parent, as it is used without a check.
		FakePhysics fakePhysics = other.GetComponentInParent<FakePhysics>();
		fakePhysics.SetHelipad(this);
	}

	void OnTriggerExit(Collider other) {
		FakePhysics fakePhysics = other.GetComponentInParent<FakePhysics>();
		fakePhysics.SetHelipad(null);
	}
}
