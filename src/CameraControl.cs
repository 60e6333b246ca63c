/*
 * Moves the chase camera and the aim point for the player's helicopter each physics step. While
 * alive, cameraTarget sits on the helicopter when FakePhysics says it should land, or 45 units
 * ahead along its horizontal facing at height 1. The camera eases toward a point behind that
 * target along its own forward axis. FindGunningTarget turns the mouse ray into an aim point,
 * wears down the lenience of unauthorized entities near it and chooses gunningTargetEntity, which
 * CannonControl reads. After death the camera drifts slowly toward a closer point behind the
 * wreck.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

  public Transform myCamera;

  public Transform cameraTarget;

  public Transform gunningTarget;
  public Damagable gunningTargetEntity;

  private Damagable damagable;

  private FakePhysics fakePhysics;

  float cameraDistance = 150f;

  private float targetDistance = 45f;

  private float targetHeight = 1f;

  private float gunningRadius = 15f;
  private float zoomRadius = 1f;

  private int layerMask = (int)Layers.BadEntityMask;
  private int aimLayerMask = (int)Layers.BadEntityMask | (int)Layers.SceneryMask;

  void Awake() {
    damagable = GetComponent<Damagable>();
    fakePhysics = GetComponent<FakePhysics>();
  }

  void FixedUpdate() {

    if (damagable.alive) {

      bool shouldLand = fakePhysics.ShouldLand();

      Vector3 pos;
      Vector3 heloPos = transform.position;

      if (shouldLand) {

        pos = heloPos;

      } else {

        Vector3 facing = transform.forward;
        Vector3 facing2D = new Vector3(facing.x, 0, facing.z).normalized;

        pos = new Vector3(heloPos.x, targetHeight, heloPos.z) + facing2D * targetDistance;

      }

      cameraTarget.position = pos;

      FindGunningTarget();

      // Backs off 150 units in flight and 45 (0.3 × 150) while landing.
      Vector3 camPos = pos - myCamera.forward * (shouldLand ? 0.3f : 1f) * cameraDistance;

      // A fixed Lerp factor closes 2% of the remaining gap per step with a helipad set and 5%
      // without, an exponential approach.
      myCamera.position = Vector3.Lerp(myCamera.position, camPos, (fakePhysics.GetHelipad() != null) ? 0.02f : 0.05f);

    } else {

      Vector3 camPos = transform.position - myCamera.forward * cameraDistance * 0.3f;

      myCamera.position = Vector3.Lerp(myCamera.position, camPos, 0.01f);

    }

  }

  void FindGunningTarget() {

    Vector3 reference = cameraTarget.position;

    RaycastHit hit;

    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

    // If the ray hits nothing within 1000 units, the aim point stays at cameraTarget and
    // gunningTargetEntity keeps its old value unless a sphere pass below replaces it.
    if (Physics.Raycast(ray, out hit, 1000, aimLayerMask)) {

      reference = hit.point;
      // Scenery hits carry no Damagable, so this sets the entity to null.
      gunningTargetEntity = hit.transform.GetComponent<Damagable>();

    }

    Collider[] targets = Physics.OverlapSphere(reference, gunningRadius, layerMask);

    float maxPriority = 0;

    foreach (Collider target in targets) {

      Damagable entity = target.gameObject.GetComponent<Damagable>();

      if (entity && entity.alive) {

        if (!entity.authorized) {

          Attacker enemy = target.gameObject.GetComponent<Attacker>();

          if (enemy && enemy.haveWeapon) {
            // From the default lenience of 100, an armed attacker near the aim point is authorized
            // after 100 steps and an unarmed one after 1000 (2 s and 20 s at 50 steps per second).
            entity.lenience -= 1f;
          } else {
            entity.lenience -= 0.1f;
          }

        }

        if (entity.targetPriority > maxPriority) {

          maxPriority = entity.targetPriority;
          gunningTargetEntity = entity;

        }

      }

    }

    // The second, 1-unit pass resets maxPriority, so a live entity right under the aim point
    // overrides the wider choice; entities inside both spheres lose lenience twice per step.
    targets = Physics.OverlapSphere(reference, zoomRadius, layerMask);

    maxPriority = 0;

    foreach (Collider target in targets) {

      Damagable entity = target.gameObject.GetComponent<Damagable>();

      if (entity && entity.alive) {

        if (!entity.authorized) {

          Attacker enemy = target.gameObject.GetComponent<Attacker>();

          if (enemy && enemy.haveWeapon) {
            entity.lenience -= 1f;
          } else {
            entity.lenience -= 0.1f;
          }

        }

        if (entity.targetPriority > maxPriority) {

          maxPriority = entity.targetPriority;
          gunningTargetEntity = entity;

        }

      }

    }

    gunningTarget.position = reference;

  }

}
