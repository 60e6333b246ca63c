/*
 * Serializable pair of a Transform and a delay, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class Destination {

  public Transform transform;
  public float delay;

}
