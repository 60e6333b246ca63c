/*
 * Replaces flight physics for the living helicopter by moving the transform directly with gravity
 * off. Each physics step pulls it toward cruiseHeight, or, when ShouldLand holds, flies it over
 * the helipad's landing reference, turns it to the pad's heading and sets it down. ShouldLand
 * needs a helipad held for more than 3 steps and more than 50 steps without steering from
 * InputControl, so any stick input aborts a landing. Update banks the body from its local velocity
 * and yaw rate and raises rotor pitch with forward speed. On death gravity is turned on and the
 * rotor sound stops.
 */
using UnityEngine;

public class FakePhysics : MonoBehaviour {

  private const int STEERING_IDLE_LIMIT = 80;

  private Rigidbody rb;

  private Damagable damagable;

  private InputControl inputControl;

  private Helipad helipad;
  private int helipadAge;

  public AudioSource rotorSound;

  private bool landed;

  private float rotationFactor = 0.2f;
  private float yawToRollFactor = -10f;

  private float cruiseHeight = 15f;

  /// <summary>
  /// Starting at the limit lets ShouldLand's idle test pass from the first step.
  /// </summary>
  private int steeringIdleFrames = STEERING_IDLE_LIMIT;

  void Awake() {
    rb = GetComponent<Rigidbody>();
    damagable = GetComponent<Damagable>();
    inputControl = GetComponent<InputControl>();
  }

  void Start() {

  }

  void Update() {

    if (damagable.alive) {

      // Forward speed becomes nose-down pitch: 20 units per second forward gives 4°.
      float pitch = transform.InverseTransformDirection(rb.velocity).z;
      float roll = transform.InverseTransformDirection(rb.velocity).x;
      float yaw = rb.angularVelocity.y;

      Vector3 euler = transform.eulerAngles;

      float newPitch;

      if (ShouldLand()) {
        newPitch = euler.x;
      } else {
        newPitch = pitch * rotationFactor;
      }

      // Sideways speed and yaw rate both add roll; a yaw rate of 0.5 rad/s contributes -5°.
      float newRoll = (roll * rotationFactor) + (yaw * yawToRollFactor);

      rotorSound.pitch = 1f + Mathf.Abs(pitch / 300f);

      // Blends 10% toward the target attitude per frame, keeping the current yaw.
      transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(newPitch, euler.y, newRoll), 0.1f);

    } else {

      rotorSound.Stop();

    }

  }

  /// <summary>
  /// Restarting the age makes ShouldLand wait a few steps after each new helipad.
  /// </summary>
  public void SetHelipad(Helipad newHelipad) {
    helipad = newHelipad;
    helipadAge = 0;
  }

  public Helipad GetHelipad() {
    return helipad;
  }

  public bool GetLanded() {
    return landed;
  }

  public bool ShouldLand() {
    return ((helipad != null) && (helipadAge > 3) && (steeringIdleFrames > 50));
  }

  bool SteeringInput() {
    return inputControl.SteeringInput();
  }

  void FixedUpdate() {

    if (SteeringInput()) {
      steeringIdleFrames = 0;
    } else {
      steeringIdleFrames += 1;
    }

    if (helipad != null) {
      helipadAge += 1;
    }

    rb.useGravity = !damagable.alive;

    landed = false;

    if (damagable.alive) {

      Vector3 heloPos = transform.position;

      if (ShouldLand()) {

        Vector3 landingMark = helipad.landingReference.position;

        Vector3 cruiseMark = new Vector3(landingMark.x, cruiseHeight, landingMark.z);

        // Horizontal distance only, to the point above the landing mark.
        float cruiseMagnitude = new Vector2(transform.position.x - cruiseMark.x, transform.position.z - cruiseMark.z).magnitude;

        Quaternion targetRotation = Quaternion.LookRotation(helipad.landingReference.forward);

        float rotationGap = Quaternion.Angle(transform.rotation, targetRotation);
        // Turns 5% of the remaining angle per step, capped at 2.5°: a 30° gap turns 1.5°.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Mathf.Clamp(rotationGap*0.05f, 0, 2.5f));


        Vector3 targetVector;

        float maxSpeed = 0.1f;

        // Beyond 3 units horizontally the helicopter heads for the point above the pad at cruise
        // height; within it, it descends toward the mark.
        if (cruiseMagnitude > 3) {

          targetVector = cruiseMark;

        } else {

          targetVector = landingMark;

        }

        Vector3 differenceVector = heloPos - targetVector;

        // Within 1.75 units above the mark, gravity drops it, horizontal velocity is removed and
        // it slides 10% per step onto the mark.
        if ((targetVector == landingMark) && (differenceVector.y < 1.75f)) {

          rb.useGravity = true;

          rb.velocity = Vector3.Project(rb.velocity, Vector3.up);

          Vector3 pos = transform.position;
          transform.position = Vector3.Lerp(pos, new Vector3(targetVector.x, pos.y, targetVector.z), 0.1f);

          landed = true;

        } else {

          float magnitude = differenceVector.magnitude;

          // The step is 20% of the distance capped at 0.1: 10 units gives 0.1, 0.3 units gives
          // 0.06.
          differenceVector = differenceVector.normalized * Mathf.Clamp((magnitude * 0.2f), 0, maxSpeed);

          // Vertical motion is scaled by 0.4 and capped at 0.2 per step, so descent stays gradual.
          differenceVector.y = Mathf.Clamp(differenceVector.y * 0.4f, -0.2f, 0.2f);

          rb.velocity = Vector3.ProjectOnPlane(rb.velocity, Vector3.up);

          // differenceVector points from target to helicopter, so subtracting moves toward the
          // target.
          transform.position -= differenceVector;

        }

      } else {

        rb.velocity = Vector3.ProjectOnPlane(rb.velocity, Vector3.up);

        Vector3 cruiseVector = new Vector3(heloPos.x, cruiseHeight, heloPos.z);

        Vector3 differenceVector = heloPos - cruiseVector;

        float maxSpeed = 0.2f;

        // x and z of the difference are zero here; at height 25 the gap of 10 gives 1.5, capped to
        // 0.2 down per step, and at 16 it gives 0.15.
        float verticalSpeed = Mathf.Clamp(differenceVector.y * 0.15f, -maxSpeed, maxSpeed);

        differenceVector.y = verticalSpeed;

        transform.position -= differenceVector;

      }

    }
    
  }

}
