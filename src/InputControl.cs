/*
 * Turns player axes into yaw torque and sideways and forward forces on the helicopter rigidbody
 * each physics step, and passes Fire1 to the cannon trigger. After death the trigger is released,
 * and five seconds later Fire1 reloads the level. SteeringInput tells FakePhysics whether the
 * stick is in use.
 */
using UnityEngine;
using System.Collections;

public class InputControl : MonoBehaviour {

  public Rigidbody self;

  public CannonControl cannon;

  private float yawForce = 150000f;
  private float strafeForce = 25000f;
  private float pitchForce = 150000f;

  private bool deathWait;
  private bool deathControls;

  private Damagable damagable;

  public GameState gameState;

  void Awake() {
    damagable = GetComponent<Damagable>();
  }

  void FixedUpdate() {

    if (deathControls) {

      if (Input.GetButton("Fire1")) {
        Application.LoadLevel("OperationIlaaj");
      }

    } else if (!deathWait && damagable.alive) {

      float yawInput = Input.GetAxis("Horizontal");
      float forwardInput = Input.GetAxis("Vertical");

      // Flying forward halves the yaw torque.
      bool forward = forwardInput > 0.1f;

      float limitation = forward ? 0.5f : 1f;

      self.AddTorque(Vector3.up * yawInput * yawForce * limitation);
      // Yaw input also strafes, so turning slides the helicopter sideways.
      self.AddRelativeForce(Vector3.right * yawInput * strafeForce);
      self.AddRelativeForce(Vector3.forward * forwardInput * pitchForce);

      cannon.trigger = Input.GetButton("Fire1");

    } else {

      // deathWait is set as soon as the coroutine starts, so it starts once.
      if (!deathWait) {
        DisableControls();
      }

      cannon.trigger = false;

    }

  }

  public void DisableControls() {
    StartCoroutine("EnableGameEndControls");
  }

  IEnumerator EnableGameEndControls() {
    deathWait = true;
    yield return new WaitForSeconds(5f);
    deathControls = true;
  }

  public bool SteeringInput() {
    // Axes within 0.1 of center count as idle, and once the game-end controls are on no steering
    // is reported.
    return !deathControls && ((Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f) || (Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f));
  }

}
