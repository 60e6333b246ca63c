/*
 * Handles a projectile hit. It spawns an impact effect facing the surface normal and damages the
 * struck object only if the two layers are opposing sides. Good projectiles then add splash
 * damage, and the projectile is optionally destroyed.
 */
using UnityEngine;

public class Damager : MonoBehaviour {

	public GameObject impactEffectType;
	public float damage = 10f;
	public bool destroyOnImpact = true;
	public float splashRadius = 0f;

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so this guards against a second collision
	/// being handled before then.
	/// </summary>
	bool destroyed;


	void OnCollisionEnter(Collision collision) {
		if (!destroyed) {
			ContactPoint contact = collision.contacts[0];
			if (impactEffectType) {
				Instantiate(
					impactEffectType,
					contact.point,
					Quaternion.LookRotation(contact.normal)
				);
			}
			MaybeDamage(collision.gameObject);

			// Splash reaches only bad entities inside the radius, so a bad target struck directly
			// and within range can take damage both above and here.
			if (splashRadius > 0f && gameObject.layer == (int)Layers.GoodProjectile) {
				int layerMask =  (int)Layers.BadEntityMask;
				Collider[] victims = Physics.OverlapSphere(transform.position, splashRadius, layerMask);
				foreach (Collider victim in victims) {
					Damagable damagable = victim.gameObject.GetComponent<Damagable>();
					if (damagable && damagable.alive) {
						damagable.Damage(damage, transform.position);
					}
				}
			}

			if (destroyOnImpact) {
				Destroy(gameObject);
				destroyed = true;
			}
		}
	}

	void MaybeDamage(GameObject other) {
		Damagable damagable = other.GetComponent<Damagable>();
		if (damagable) {
			if (gameObject.layer == (int)Layers.GoodProjectile && other.layer == (int)Layers.BadEntity) {
				damagable.Damage(damage, transform.position);
			}
			if (gameObject.layer == (int)Layers.BadProjectile && other.layer == (int)Layers.GoodEntity) {
				damagable.Damage(damage, transform.position);
			}
		}
	}
}
