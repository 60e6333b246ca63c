/*
 * Burns fuel each physics step while alive and shows it on fuelText. Crossing the low level of 20
 * starts a warning coroutine, and at zero fuel the Damagable expires without its destruction
 * effect.
 */
using UnityEngine;
using System.Collections;

public class FuelControl : MonoBehaviour {

  public float fuelAmount = 100f;
  public float fuelSeconds = 120f;

  public ColoredIntegerText fuelText;

  public MessageController messageController;

  private float lowFuelLevel = 20f;

  public AudioClip alarm;

  private Damagable damagable;

  void Awake() {
    damagable = GetComponent<Damagable>();
  }

  IEnumerator LowFuelAlarm() {

    // Repeats the warning every 10 s while fuel stays low and the helicopter is alive, then ends.
    while (true) {

      if (fuelAmount < lowFuelLevel && damagable.alive) {

        messageController.AddMessage("<color=#ff0000>Low fuel</color>", alarm).RemoveAfterSeconds(5f);

        yield return new WaitForSeconds(10f);

      } else {

        yield break;

      }

    }
    
  }

  void FixedUpdate() {

    if (damagable.alive) {

      if (fuelAmount > 0) {

        float previousFuelAmount = fuelAmount;

        // 100 / 120 / 50 ≈ 0.0167 per step, so a full tank lasts 120 s at 50 steps per second.
        fuelAmount -= (100 / fuelSeconds / 50);

        // Comparing with the previous amount starts the alarm only on the step that crosses the
        // level.
        if ((fuelAmount <= lowFuelLevel) && (previousFuelAmount > lowFuelLevel)) {
          StartCoroutine("LowFuelAlarm");
        }

      } else {

        fuelAmount = 0f;

        // Clearing the effect also skips activateOnDestruction in Expire.
        damagable.destructionEffectType = null;
        damagable.Expire(0f, transform.position);

      }

      fuelText.SetValue(fuelAmount);

    }

  }

}
