/*
 * Destroys its object lifeTime seconds after Start, through a coroutine started by name.
 */
using UnityEngine;
using System.Collections;

public class TransientEffect : MonoBehaviour {

	public float lifeTime;

	IEnumerator Start() {
		yield return StartCoroutine("Expire");
	}

	IEnumerator Expire() {
		yield return new WaitForSeconds(lifeTime);
		Destroy(gameObject);
	}
}
