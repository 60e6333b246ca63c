/*
 * Each physics step keeps the dust cloud directly under this object at height 1.
 */
using UnityEngine;

public class DustCloudMover : MonoBehaviour {

  public Transform dustCloud;

  private float targetHeight = 1f;

  void FixedUpdate() {

    Vector3 pos = transform.position;

    dustCloud.position = new Vector3(pos.x, targetHeight, pos.z);

  }

}
