using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the level and runs it from lines of "seconds horizontal vertical mouseX mouseY
/// buttons" (buttons "-", "Fire1", "Fire3" or "Fire1+Fire3"; "#" starts a comment), holding each for
/// that many seconds of steps, then printing the screen as text.
/// </summary>
public static class Program {

  public static void Main(string[] args) {
    Start();
    TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
    for (string line = input.ReadLine(); line != null; line = input.ReadLine()) {
      string screen = Apply(line);
      if (screen.Length > 0) {
        Console.WriteLine(screen);
      }
    }
  }

  /// <summary>
  /// Registers the level builder and loads the first level, as the engine does on start.
  /// </summary>
  public static void Start() {
    Engine.levelBuilder = Level.Build;
    Engine.Load(null);
  }

  /// <summary>
  /// Runs one input line and returns the screen, a report of a line it cannot read, or nothing for
  /// a blank line.
  /// </summary>
  public static string Apply(string line) {
    string[] parts = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float[] values = new float[5];
    if (parts.Length == 0) {
      return "";
    }
    for (int i = 0; i < 5; i++) {
      if (parts.Length != 6 || !float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) {
        return "cannot read: " + line;
      }
    }
    string[] buttons = parts[5] == "-" ? new string[0] : parts[5].Split('+');
    if (buttons.Except(new[] { "Fire1", "Fire3" }).Any()) {
      return "cannot read: " + line;
    }
    Input.axes["Horizontal"] = values[1];
    Input.axes["Vertical"] = values[2];
    Input.mousePosition = new Vector3(values[3], values[4], 0);
    Input.buttons.Clear();
    Input.buttons.UnionWith(buttons);
    for (int step = 0; step < Math.Round(values[0] / Time.fixedDeltaTime); step++) {
      Engine.Step();
    }
    return Show();
  }

  public static string Show() {
    StringBuilder screen = new StringBuilder();
    screen.AppendFormat(CultureInfo.InvariantCulture, "time {0:F2}\n", Time.time);
    GameObject[] shown = Engine.objects.Where(o => o.activeInHierarchy).ToArray();
    foreach (FakePhysics helicopter in shown.Select(o => o.GetComponent<FakePhysics>()).Where(f => f)) {
      Vector3 p = helicopter.transform.position;
      screen.AppendFormat(CultureInfo.InvariantCulture, "helicopter at ({0:F1}, {1:F1}, {2:F1}) heading {3:F0} {4}, rotors {5}\n", p.x, p.y, p.z,
        helicopter.transform.eulerAngles.y, helicopter.GetLanded() ? "landed" : "in the air",
        helicopter.GetComponentsInChildren<BlurringRotor>().All(r => r.blurredRotor.activeSelf) ? "blurred" : "still");
    }
    foreach (GameObject dust in shown.Where(o => o.name == "Dust cloud")) {
      Vector3 p = dust.transform.position;
      screen.AppendFormat(CultureInfo.InvariantCulture, "dust cloud at ({0:F1}, {1:F1}, {2:F1})\n", p.x, p.y, p.z);
    }
    foreach (Text text in shown.Select(o => o.GetComponent<Text>()).Where(t => t)) {
      screen.AppendFormat("{0}: {1}{2}\n", text.gameObject.name, text.text, text.GetComponent<ColoredIntegerText>() ? " " + text.color : "");
    }
    screen.AppendFormat("cursor: {0}\n", Cursor.texture ? Cursor.texture.name : "none");
    foreach (Damagable entity in shown.Select(o => o.GetComponent<Damagable>()).Where(d => d && d.alive && !d.GetComponent<FakePhysics>())) {
      Vector3 p = Camera.main.WorldToScreenPoint(entity.transform.position);
      screen.AppendFormat(CultureInfo.InvariantCulture, "{0} on screen at ({1:F0}, {2:F0}) armor {3:F0} lenience {4:F0} {5}\n", entity.gameObject.name,
        p.x, p.y, entity.armor, entity.lenience, entity.authorized ? "authorized" : "not authorized");
    }
    return screen.ToString();
  }

}
