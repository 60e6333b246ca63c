/*
 * Aims the helicopter's cannon, gun camera and pilot head each physics step and fires while
 * trigger is held. With no helipad set it aims them at gunningTarget and counts toward arming;
 * with a helipad set it points them forward and disarms at once. Yaw of the pointer, cannon and
 * head is limited by ClampAngle, and a clamped cannon or a disarmed gun shows the no-fire cursor.
 * Firing runs as the Fire coroutine, which spends a round and spawns effects, projectile and
 * brass, then holds fireDelayed for one cycle of the rate of fire so shots cannot overlap.
 */
using UnityEngine;
using System.Collections;

public class CannonControl : MonoBehaviour {

  public Transform cannon;
  public Transform cannonNeutralDirection;

  public Transform muzzle;
  public Transform ejector;

  public Camera gunCamera;
  public Transform cameras;

  public Transform pilotHead;

  public Transform gunCameraPointer;
  public Transform cameraTarget;
  public Transform gunningTarget;

  public GameObject projectileType;
  public GameObject brassType;

  public GameObject dischargeEffectType;
  public GameObject clickEffectType;

  public ColoredIntegerText ammunitionText;

  private bool armed;

  private int remainingArmingDelay;

  public AudioClip armingBeep;

  public bool trigger;
  private bool fireDelayed;

  public MessageController messageController;

  public int ammunitionAmount = 1200;
  private int armingDelay = 80;

  private float roundsPerMinute = 625f;
  private float muzzleVelocity = 805f;

  private float minCannonPitch;

  public Texture2D fireCursor;
  public Texture2D noFireCursor;

  private Vector2 hotspot = new Vector2(16f, 16f);

  private CameraControl cameraControl;

  private FakePhysics fakePhysics;

  void Awake() {
    cameraControl = GetComponent<CameraControl>();
    fakePhysics = GetComponent<FakePhysics>();
  }

  void Start() {
    ammunitionText.SetValue(ammunitionAmount);
  }

  /// <summary>
  /// Unity reports Euler angles in [0, 360), so 0–179 clamps to 0–90 and 180–359 to 270–360, a ±90°
  /// cone around forward; for example 120 gives 90 and 200 gives 270.
  /// </summary>
  float ClampAngle(float angle) {
    if (angle < 0) {
      return Mathf.Clamp(angle, -90, 0);
    } else if (angle < 180) {
      return Mathf.Clamp(angle, 0, 90);
    } else {
      return Mathf.Clamp(angle, 270, 360);
    }
  }

  /// <summary>
  /// Called every step; the counter goes 0 to 80 and arms on the 81st consecutive call, about 1.6 s
  /// at 50 steps per second, while any disarming call restarts it.
  /// </summary>
  void SetArmed(bool shouldArm) {

    if (shouldArm) {

      if (!armed) {

        if (remainingArmingDelay < armingDelay) {
          remainingArmingDelay += 1;
        } else {

          armed = true;

          messageController.AddMessage("<color=#ffcc00>Weapons armed</color>", armingBeep).RemoveAfterSeconds(5f);

          remainingArmingDelay = 0;
        
        }

      }

    } else {

      remainingArmingDelay = 0;

      if (armed) {
        armed = false;
        messageController.AddMessage("<color=#ffcc00>Weapons disarmed</color>", null).RemoveAfterSeconds(5f);
      }

    }

  }

  void FixedUpdate() {

    bool cannotFire = false;

    if (fakePhysics.GetHelipad() != null) {

      gunCameraPointer.rotation = Quaternion.LookRotation(transform.forward, transform.up);

      SetArmed(false);

    } else {

      gunCameraPointer.LookAt(gunningTarget);

      SetArmed(true);

    }

    Vector3 euler = gunCameraPointer.localEulerAngles;
    // Only yaw is clamped; pitch and roll of the pointer pass through.
    gunCameraPointer.localEulerAngles = new Vector3(euler.x, ClampAngle(euler.y), euler.z);

    // The gun camera closes 10% of the gap to the pointer each step.
    gunCamera.transform.rotation = Quaternion.Lerp(gunCamera.transform.rotation, gunCameraPointer.rotation, 0.1f);

    cameras.rotation = gunCamera.transform.rotation;
    // The camera rig copies only the gun camera's yaw.
    cameras.localEulerAngles = Vector3.up * cameras.localEulerAngles.y;

    if (cameraControl.gunningTargetEntity) {
      // Narrows the view to 20° while an entity is targeted and widens to 30° otherwise, 2% per
      // step.
      gunCamera.fieldOfView = Mathf.Lerp(gunCamera.fieldOfView, 20f, 0.02f);
    } else {
      gunCamera.fieldOfView = Mathf.Lerp(gunCamera.fieldOfView, 30f, 0.02f);
    }

    // Kept so the new aim can be blended from the old one below.
    Quaternion rotation = cannon.rotation;

    if (fakePhysics.GetHelipad() != null) {
      cannon.rotation = Quaternion.LookRotation(cannonNeutralDirection.forward);
    } else {
      cannon.LookAt(gunningTarget);
    }

    Vector3 angles = cannon.localEulerAngles;
    float limitedY = ClampAngle(angles.y);
    cannon.localEulerAngles = new Vector3(angles.x, limitedY, angles.z);

    // Any yaw outside the cone means the cannon cannot reach the target, which blocks the fire
    // cursor.
    if (angles.y != limitedY) {
      cannotFire = true;
    }

    // The barrel moves 20% of the way to its clamped aim per step.
    cannon.rotation = Quaternion.Slerp(rotation, cannon.rotation, 0.2f);

    Vector3 deg = cannon.eulerAngles;

    if (fakePhysics.GetHelipad() == null) {
      // A world pitch above 90 is an upward aim, which is replaced by minCannonPitch, 0 since
      // nothing assigns it, so the barrel stops at level; its roll follows the helicopter.
      float pitch = (deg.x > 90) ? minCannonPitch : deg.x;
      cannon.eulerAngles = new Vector3(pitch, deg.y, transform.eulerAngles.z);
    }

    Quaternion headRotation = pilotHead.rotation;

    pilotHead.LookAt(gunningTarget);

    Vector3 facing = pilotHead.localEulerAngles;
    // Pitch is mapped to a signed angle (350 becomes -10) and halved, so the head tilts half as
    // far as the target direction; yaw uses the same cone as the cannon.
    pilotHead.localEulerAngles = new Vector3(((facing.x > 180) ? facing.x - 360 : facing.x) * 0.5f, ClampAngle(facing.y), facing.z);

    pilotHead.rotation = Quaternion.Slerp(headRotation, pilotHead.rotation, 0.2f);

    cannotFire = cannotFire || !armed;

    Cursor.SetCursor(cannotFire ? noFireCursor : fireCursor, hotspot, CursorMode.Auto);

    // fireDelayed keeps a new Fire coroutine from starting until the previous cycle ends.
    if (trigger) {

      if (armed) {

        if (!fireDelayed) {
          StartCoroutine("Fire");
        }

      }

    }

  }

  /// <summary>
  /// With an empty magazine this plays a click but still waits a full cycle.
  /// </summary>
  IEnumerator Fire() {

    fireDelayed = true;

    if (ammunitionAmount > 0) {

      ammunitionAmount--;

      ammunitionText.SetValue(ammunitionAmount);

      GameObject effect = (GameObject) Instantiate(dischargeEffectType, muzzle.position, muzzle.rotation);
      // Random pitch within ±5% varies each shot's sound.
      effect.GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);

      GameObject projectile = (GameObject) Instantiate(projectileType, muzzle.position, muzzle.rotation);
      projectile.GetComponent<Rigidbody>().velocity = projectile.transform.forward * muzzleVelocity;

      GameObject brass = (GameObject) Instantiate(brassType, ejector.position, ejector.rotation);
      // Brass is thrown sideways from the ejector at 1 unit per second.
      brass.GetComponent<Rigidbody>().velocity = brass.transform.right * 1f;

    } else {

      GameObject effect = (GameObject) Instantiate(clickEffectType, muzzle.position, muzzle.rotation);
      effect.GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);

    }

    // 60 / 625 gives 0.096 s between rounds.
    yield return new WaitForSeconds(60 / roundsPerMinute);

    fireDelayed = false;

  }

}
