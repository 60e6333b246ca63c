/*
 * Each physics step shows the blurred rotor model instead of the regular one when the rotor
 * rigidbody spins faster than angularVelocityLimit (radians per second), so exactly one of the two
 * is active.
 */
using UnityEngine;

public class BlurringRotor : MonoBehaviour {

  public Rigidbody rotorRigidbody;

  public GameObject regularRotor;
  public GameObject blurredRotor;

  public float angularVelocityLimit = 10f;

  void FixedUpdate() {

    float angularVelocity = rotorRigidbody.angularVelocity.magnitude;
    
    bool useBlurredView = (angularVelocity > angularVelocityLimit);

    regularRotor.SetActive(!useBlurredView);
    blurredRotor.SetActive(useBlurredView);

  }

}
