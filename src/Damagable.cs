/*
 * Holds an entity's armor, targetPriority and lenience, plus whether it is authorized, which turns
 * true once other scripts have worn lenience down to zero. On authorization it reports to
 * GameState, turns its friend-or-foe marker to the bad color and zeroes the lenience of
 * unauthorized neighbours on its layer. Damage subtracts armor, updates the text and effect and
 * calls Expire at zero or below. Expire marks it dead, reports kills of non-friend entities to
 * GameState split by authorization, toggles linked objects, and then destroys it or frees it as
 * physics bodies blown away from the damage source.
 */
using UnityEngine;
using UnityEngine.UI;

public class Damagable : MonoBehaviour {

	public float armor = 10;
	public float targetPriority = 1;
	public float lenience = 100;

	public bool autoDestroy = true;
	public bool alive = true;

	public ColoredIntegerText armorText;

	public GameObject fofIndicatorType;
	private GameObject fofIndicator;
	private Image fofImage;

	private bool friend;

	public bool authorized;

	public GameObject damageEffectType;
	public GameObject destructionEffectType;
	public Vector3 effectOffset;

	public GameObject[] activateOnDestruction;
	public GameObject[] deactivateOnDestruction;

	public bool insurgent;
  public int innocentInhabitants;

	public GameState gameState;
	
	public void Awake() {
		// An object named "GameState" carrying a GameState component must exist; otherwise Find
		// returns null and this line throws.
		gameState = GameObject.Find("GameState").GetComponent<GameState>();
	}

	public void Start() {

		if (armorText) {
			armorText.SetValue(armor);
		}

		// Friend status is fixed once here from the layer and decides marker color and whether
		// kills are reported.
		if (gameObject.layer == (int)Layers.GoodEntity) {
			friend = true;
		}

		if (fofIndicatorType) {

			fofIndicator = (GameObject) Instantiate(fofIndicatorType);
			fofIndicator.transform.SetParent(transform, false);
			fofIndicator.transform.Translate(effectOffset);

			fofImage = fofIndicator.GetComponentInChildren<Image>();

			if (friend) {
				fofImage.color = Colors.GOOD;
			} else {
				fofImage.color = Colors.NORMAL;
			}

		}

		if (insurgent) {
			gameState.AddPotentialInsurgent(gameObject);
		}
    
	}

	void FixedUpdate() {

		// authorized is never set back to false, so this block runs once per entity.
		if (!authorized && (lenience <= 0)) {

			authorized = true;

			gameState.AddInsurgent(gameObject);

			if (fofImage) {
				fofImage.color = Colors.BAD;
			}

			MakeFriendsComplicit();

		}

	}

	public void Damage(float damage, Vector3 source) {

		// Hits on a dead entity are ignored.
		if (alive) {

			armor -= damage;

			if (armorText) {
				armorText.SetValue(armor);
			}

			if (damageEffectType) {
				Instantiate(damageEffectType, transform.position + effectOffset, transform.rotation);
			}

			// Armor may go negative: 10 armor hit for 15 leaves -5 and expires.
			if (armor <= 0) {

				if (fofIndicator) {
					Destroy(fofIndicator);
				}

				Expire(damage, source);

			}

		}

	}

	public void Expire(float damage, Vector3 source) {

		alive = false;

		if (!friend) {

			if (insurgent) {

				if (authorized) {
					gameState.KillInsurgent(gameObject);
				} else {
					// Killing an insurgent before authorization counts as one unauthorized kill,
					// and its inhabitants are counted separately below.
					gameState.UnauthorizedKills(1);
				}

			}

			if (innocentInhabitants > 0) {

				if (authorized) {
					gameState.CollateralKills(innocentInhabitants);
				} else {
					gameState.UnauthorizedKills(innocentInhabitants);
				}

			}

		}

		if (destructionEffectType) {

			Instantiate(destructionEffectType, transform.position + effectOffset, transform.rotation);

			// activateOnDestruction is only toggled when a destruction effect is set, so
			// FuelControl, which clears that effect, skips it too.
			foreach (GameObject obj in activateOnDestruction) {
				obj.SetActive(true);
      }

		}

		foreach (GameObject obj in deactivateOnDestruction) {
			obj.SetActive(false);
		}

		if (autoDestroy) {

			Destroy(gameObject);

		} else {

			NavMeshAgent navMeshAgent = GetComponent<NavMeshAgent>();
			if (navMeshAgent) {
				navMeshAgent.enabled = false;
			}

			Rigidbody body = GetComponent<Rigidbody>();
			if (body) {

				body.isKinematic = false;
				body.drag = 0f;

				foreach (Rigidbody part in GetComponentsInChildren<Rigidbody>()) {
					part.isKinematic = false;
					// Child parts get 10 times the damage as force and the root 100 times, both
					// from source with radius 30 and upward modifier 2.
					part.AddExplosionForce(damage * 10f, source, 30f, 2f);
				}

				body.AddExplosionForce(damage*100f, source, 30f, 2f);

			}

		}

	}

  void MakeFriendsComplicit() {

    // The mask holds only this entity's own layer; this entity is already authorized, so it skips
    // itself.
    Collider[] targets = Physics.OverlapSphere(transform.position, 20f, (1 << gameObject.layer));

    foreach (Collider target in targets) {

      Damagable entity = target.gameObject.GetComponentInParent<Damagable>();

      if (entity && !entity.authorized) {
        entity.lenience = 0;
      }

    }

  }

}
