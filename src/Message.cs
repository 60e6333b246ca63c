/*
 * A UI message line whose setters return itself so calls can chain. Removal goes through its
 * MessageController, either at once or after a coroutine delay, and LerpY eases its anchored y
 * toward a target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Message : MonoBehaviour {

	public MessageController messageController;
	Text text;
	RectTransform rectTransform;
	AudioSource audioSource;


	void Awake() {
		text = GetComponent<Text>();
		rectTransform = GetComponent<RectTransform>();
		audioSource = GetComponent<AudioSource>();
	}


	public Message SetText(string newText) {
		text.text = newText;
		return this;
	}

	public Message PlayAudioClip(AudioClip clip) {
		audioSource.clip = clip;
		audioSource.Play();
		return this;
	}

	public void Remove() {
		messageController.RemoveMessage(this);
	}

	public Message RemoveAfterSeconds(float seconds) {
		// The coroutine is started by name, so this string must match the RemoveCoroutine method.
		StartCoroutine("RemoveCoroutine", seconds);
		return this;
	}

	public IEnumerator RemoveCoroutine(float seconds) {
		yield return new WaitForSeconds(seconds);
		Remove();
	}
	
	public void LerpY(float y) {
		Vector2 position = rectTransform.anchoredPosition;
		rectTransform.anchoredPosition =
			Vector2.Lerp(position, new Vector2(position.x, y), 0.1f);
	}
}
