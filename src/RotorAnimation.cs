/*
 * Spins both rotor rigidbodies every frame while the Damagable is alive, with speed caps set in
 * Awake, and stops their audio sources once after death.
 */
using UnityEngine;

public class RotorAnimation : MonoBehaviour {

  public float rpm = 120f;

  public Transform rotor;
  public Transform tailRotor;

  private Damagable damagable;

  bool wasAlive = true;

  void Awake() {
    damagable = GetComponent<Damagable>();
    // Caps of 15 and 30 rad/s bound the speed that the per-frame pushes can build up.
    rotor.GetComponent<Rigidbody>().maxAngularVelocity = 15;
    tailRotor.GetComponent<Rigidbody>().maxAngularVelocity = 30;
  }

  void Update() {

    // 120 rpm gives 4π ≈ 12.57 rad/s, added every frame as a velocity change.
    float radiansPerSecond = (rpm * 2 * Mathf.PI) / 60;

    if (damagable.alive) {

      rotor.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.up * radiansPerSecond, ForceMode.VelocityChange);
      tailRotor.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.up * radiansPerSecond * 1f, ForceMode.VelocityChange);

    } else if (wasAlive) {

      wasAlive = false;

      rotor.GetComponent<AudioSource>().Stop();
      tailRotor.GetComponent<AudioSource>().Stop();

    }

  }

}
