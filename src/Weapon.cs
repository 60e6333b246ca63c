/*
 * While trigger is set, fires at most one shot per 60/roundsPerMinute seconds. Each shot spends a
 * round and spawns a discharge effect plus a projectile pushed along the muzzle; with no
 * ammunition it spawns a click effect instead.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour {

	public Transform muzzle;
	public GameObject projectileType;
	public GameObject dischargeEffectType;
	public GameObject clickEffectType;
	public bool trigger;
	public int ammunitionAmount = 30;
	float roundsPerMinute = 600f;
	float projectileForce = 6000f;

	/// <summary>
	/// Stays set during the cooldown so FixedUpdate does not start overlapping Fire coroutines.
	/// </summary>
	bool fireDelayed;

	void FixedUpdate() {
		if (trigger && !fireDelayed) {
			StartCoroutine("Fire");
		}
	}

	IEnumerator Fire() {
		fireDelayed = true;

		if (ammunitionAmount > 0) {
			ammunitionAmount--;
			GameObject effect = (GameObject)Instantiate(dischargeEffectType, muzzle.position, muzzle.rotation);
			effect.GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);
			GameObject projectile = (GameObject)Instantiate(projectileType, muzzle.position, muzzle.rotation);
			projectile.GetComponent<Rigidbody>().AddForce(muzzle.forward * projectileForce);
		} else {
			GameObject effect = (GameObject)Instantiate(clickEffectType, muzzle.position, muzzle.rotation);
			effect.GetComponent<AudioSource>().pitch = Random.Range(0.95f, 1.05f);
		}

		// At 600 rounds per minute this waits 0.1 seconds before the next shot is allowed.
		yield return new WaitForSeconds(60f / roundsPerMinute);

		fireDelayed = false;
	}
}
