/*
 * Places four wall transforms at (±size, 0, ±size), turned 45 or 135 degrees about y and scaled to
 * size*3 by height by thickness. It also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetupInvisibleWalls : MonoBehaviour {

	public Transform nw;
	public Transform sw;
	public Transform se;
	public Transform ne;
	public float size = 100f;
	public float height = 25f;
	public float thickness = 5f;


	void Start ()
	{
		// With size 100 each wall is 300 long, a bit more than the 283-unit side of the diamond
		// the walls enclose, so their ends overlap.
		float length = size * 3f;

		nw.position = new Vector3(size, 0f, size);
		nw.eulerAngles = new Vector3(0f, 45f, 0f);
		nw.localScale = new Vector3(length, height, thickness);

		sw.position = new Vector3(-size, 0f, size);
		sw.eulerAngles = new Vector3(0f, 135f, 0f);
		sw.localScale = new Vector3(length, height, thickness);

		se.position = new Vector3(-size, 0f, -size);
		se.eulerAngles = new Vector3(0f, 45f, 0f);
		se.localScale = new Vector3(length, height, thickness);

		ne.position = new Vector3(size, 0f, -size);
		ne.eulerAngles = new Vector3(0f, 135f, 0f);
		ne.localScale = new Vector3(length, height, thickness);															
	}
}
