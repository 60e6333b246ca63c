using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a value on its Text as a whole number, rounded up and never below 0, coloured by how much
/// is left of the first value that it was given.
/// </summary>
public class ColoredIntegerText : MonoBehaviour {

  private float initialValue;
  private bool initialized;

  public void SetValue(float value) {

    if (!initialized) {
      initialValue = value;
      initialized = true;
    }

    Text text = GetComponent<Text>();

    text.text = string.Format("{0}", Mathf.Max(0, Mathf.CeilToInt(value)));

    // Above a fifth, FuelControl's low fuel level, the value is still normal.
    float left = value / initialValue;

    if (left > 0.5f) {
      text.color = Colors.GOOD;
    } else if (left > 0.2f) {
      text.color = Colors.NORMAL;
    } else {
      text.color = Colors.BAD;
    }

  }

}
