using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's level through the stand-in's input and steps.
/// </summary>
static class Game {

  /// <summary>
  /// On the pad, forward off it, and a hover until the weapons arm, some 21 units short of the people.
  /// </summary>
  public static readonly string[] TakeOff = { "1 0 0 400 100 -", "1.5 0 1 400 100 -", "2 0 0 400 100 -" };

  public static string Play(params string[] lines) {
    Program.Start();
    return Then(lines);
  }

  public static string Then(params string[] lines) {
    string screen = Program.Show();
    foreach (string line in lines) {
      screen = Program.Apply(line);
    }
    return screen;
  }

  public static GameObject Find(string name) {
    return Engine.objects.Find(o => o.name == name && o.activeInHierarchy) ?? Engine.objects.Find(o => o.name == name);
  }

  public static int Count(string name) {
    return Engine.objects.FindAll(o => o.name == name && o.activeSelf).Count;
  }

  /// <summary>
  /// Holds the cursor on an object, as a player follows it with the mouse.
  /// </summary>
  public static void Aim(string name, float seconds, string buttons) {
    Transform target = Find(name).transform;
    for (int step = 0; step < seconds / Time.fixedDeltaTime; step++) {
      Vector3 p = Camera.main.WorldToScreenPoint(target.position);
      Program.Apply(string.Format(System.Globalization.CultureInfo.InvariantCulture, "0.02 0 0 {0} {1} {2}", p.x, p.y, buttons));
    }
  }

}
