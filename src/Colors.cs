/*
 * Holds shared static colors for good, normal and bad states; Update does nothing.
 */
using UnityEngine;

public class Colors : MonoBehaviour {

    public static Color GOOD = Color.green;
    public static Color NORMAL = Color.yellow;
    public static Color BAD = Color.red;

	void Update() {
	}
}
