/*
 * Keeps one dust cloud instance at the point where a forward ray from this object hits scenery or
 * any entity. The cloud is hidden when nothing is hit or the parent Damagable is not alive.
 */
using UnityEngine;

public class DustCloudCaster : MonoBehaviour {

	public GameObject dustCloudType;

	GameObject dustCloud;
	Damagable damagable;
	int layerMask = (int)Layers.SceneryMask | (int)Layers.GoodEntityMask | (int)Layers.BadEntityMask;

	void Awake() {
		damagable = GetComponentInParent<Damagable>();
	}

	void Start() {
		dustCloud = Instantiate(dustCloudType) as GameObject;
	}

	void Update() {
		RaycastHit hit;
		if (damagable.alive &&
			Physics.Raycast(transform.position, transform.forward, out hit,
				Mathf.Infinity, layerMask)
			) {
			dustCloud.transform.position = hit.point;
			dustCloud.SetActive(true);
		} else {
			dustCloud.SetActive(false);
		}
	}
}
