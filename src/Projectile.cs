/*
 * On collision, spawns the impact effect at the first contact, facing the surface normal, then
 * destroys the projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public GameObject impactEffectType;


	void OnCollisionEnter(Collision collision) {
		ContactPoint contact = collision.contacts[0];
		Instantiate(
			impactEffectType,
			contact.point,
			Quaternion.LookRotation(contact.normal)
		);
		Destroy(gameObject);
	}
}
