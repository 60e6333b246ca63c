using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows messages on the message panel, each a copy of messageType, stacked one line height below
/// the one before it.
/// </summary>
public class MessageController : MonoBehaviour {

  public GameObject messageType;

  private float lineHeight = 30f;

  private List<Message> messages = new List<Message>();

  public Message AddMessage(string text, AudioClip clip) {

    GameObject messageObject = (GameObject) Instantiate(messageType);
    messageObject.transform.SetParent(transform, false);

    Message message = messageObject.GetComponent<Message>();
    message.messageController = this;
    message.SetText(text);

    if (clip) {
      message.PlayAudioClip(clip);
    }

    messages.Add(message);

    return message;

  }

  public void RemoveMessage(Message message) {

    messages.Remove(message);

    Destroy(message.gameObject);

  }

  void Update() {

    // Eased every frame, so a message slides up when one above it goes.
    for (int i = 0; i < messages.Count; i++) {
      messages[i].LerpY(-i * lineHeight);
    }

  }

}
