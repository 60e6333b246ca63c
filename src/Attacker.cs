/*
 * Gives an enemy a weapon on Start with probability weaponChance, then aims and fires it each
 * physics step. It spawns the weapon prefab at the hand, parents it there and keeps its Weapon
 * component. While the owning Damagable is alive and the weapon has ammunition, it picks the best
 * live target within 30 units, turns the body (yaw only) and arm toward it, and holds the trigger
 * while a target exists. On death the weapon is unparented, keeping its world pose, and its
 * trigger is released.
 */
using UnityEngine;

public class Attacker : MonoBehaviour {

  public Transform arm;
  public Transform hand;
  public GameObject weaponType;
  public float weaponChance;
  public bool haveWeapon;

  private GameObject weapon;

  private Weapon weaponScript;

  private Transform target;

  private Damagable damagable;

  private float attackRadius = 30f;

  private int layerMask = (int)Layers.GoodEntityMask;

  void Start() {

    if (Random.value <= weaponChance) {

      weapon = (GameObject) Instantiate(weaponType, hand.position, hand.rotation);
      weapon.transform.SetParent(hand);

      weaponScript = weapon.GetComponent<Weapon>();

      haveWeapon = true;

    }

    damagable = GetComponent<Damagable>();

  }

  void FixedUpdate() {

    if (damagable.alive) {

      if (weapon && (weaponScript.ammunitionAmount > 0)) {

        FindGunningTarget();

        if (target) {

          // Zero lenience makes Damagable.FixedUpdate mark this entity authorized on its next
          // step, so aiming at a target exposes the attacker.
          damagable.lenience = 0f;

          transform.LookAt(target);

          // Only the yaw of LookAt is kept, so the body stays upright while the arm takes the full
          // aim.
          Vector3 euler = transform.eulerAngles;
          transform.eulerAngles = new Vector3(0, euler.y, 0);

          arm.LookAt(target);

        } else {

          arm.localEulerAngles = Vector3.zero;

        }

        weaponScript.trigger = (target != null);

      } else if (weaponScript) {

        weaponScript.trigger = false;

      }

    } else {

      if (weapon) {
        weapon.transform.SetParent(null, true);
      }

      if (weaponScript) {
        weaponScript.trigger = false;
      }

    }

  }

  void FindGunningTarget() {

    Collider[] targets = Physics.OverlapSphere(transform.position, attackRadius, layerMask);

    // Starting at 0 means entities with targetPriority 0 or less are never chosen, and on equal
    // priority the first collider found wins.
    float maxPriority = 0;
    Collider bestTarget = null;

    for (int i = 0; i < targets.Length; i++) {

      Damagable entity = targets[i].gameObject.GetComponentInParent<Damagable>();

      if (entity && entity.alive && (entity.targetPriority > maxPriority)) {

        bestTarget = targets[i];
        maxPriority = entity.targetPriority;

      }

    }

    if (bestTarget) {
      target = bestTarget.transform;
    } else {
      target = null;
    }

  }

}
