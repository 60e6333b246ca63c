/*
 * Plays the example's level end to end through the Game helper. Play calls Program.Start and then
 * applies input lines, and Then applies more lines to the same run. Each line gives a duration in
 * seconds, two more numbers, a cursor position on screen, and a button name or "-". Each test
 * checks the screen text those calls return, or objects found by name in the scene, so the timings
 * it asserts are sums of the durations fed in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test a job, through the example's level.
/// </summary>
public class JobTests {

  [Fact]
  public void FlyingHoldsCruiseHeightAndTilts() {
    Game.Play("1 0 0 400 300 -", "3 0.5 1 400 300 -");
    Transform helicopter = Game.Find("Helicopter").transform;
    Assert.InRange(helicopter.position.y, 14.5f, 15.5f);
    Assert.InRange(helicopter.position.z, 10f, 100f);
    Assert.InRange(helicopter.eulerAngles.x, 1f, 30f);
    Assert.InRange(helicopter.eulerAngles.y, 10f, 180f);
    Vector3 dust = Game.Find("Dust cloud").transform.position;
    // The dust cloud must sit within 5 units of the ground point straight below the helicopter,
    // whose y is taken as 0 here.
    Assert.InRange((dust - new Vector3(helicopter.position.x, 0, helicopter.position.z)).magnitude, 0f, 5f);
    // Compared to two decimal places, so any rotor wash height that rounds to 1.00 passes.
    Assert.Equal(1f, Game.Find("Rotor wash").transform.position.y, 2);
  }

  [Fact]
  public void LeavingThePadArmsTheCannon() {
    string leaving = Game.Play("1 0 0 400 400 -", "1.5 0 1 400 400 -");
    Assert.DoesNotContain("Weapons armed", leaving);
    // "cursor: no fire" does not contain "cursor: fire", so this check and the one after Then tell
    // the two states apart.
    Assert.Contains("cursor: no fire", leaving);
    string armed = Game.Then("2 0 0 400 400 -");
    Assert.Contains("Weapons armed", armed);
    Assert.Contains("cursor: fire", armed);
    Assert.Equal("beep", Game.Find("Message").GetComponent<AudioSource>().clip.name);
    Assert.InRange(Game.Find("Cannon").transform.localEulerAngles.x, 1f, 90f);
  }

  [Fact]
  public void FiringCountsDownTheAmmunition() {
    Game.Play(Game.TakeOff.Append("1 0 0 400 100 Fire1").ToArray());
    // 625 rounds a minute at most; the wait between them ends on a step.
    Assert.InRange(int.Parse(Game.Find("Ammunition").GetComponent<Text>().text), 1189, 1192);
    Assert.True(Game.Count("Brass") > 5);
    Game.Then("3 0 0 400 100 -");
    // Count looks only at active objects, so after 3 seconds without firing every ejected case
    // must be gone or switched off.
    Assert.Equal(0, Game.Count("Brass"));
  }

  [Fact]
  public void TheCursorAuthorizesTheArmedInsurgentAndItsFriends() {
    Game.Play(Game.TakeOff);
    Damagable armed = Game.Find("Armed insurgent").GetComponent<Damagable>();
    // Half a second of aim leaves lenience inside 1 to 99 with no authorization yet. The next 1.5
    // seconds, 2 in all, grant it.
    Game.Aim("Armed insurgent", 0.5f, "-");
    Assert.InRange(armed.lenience, 1f, 99f);
    Assert.False(armed.authorized);
    Game.Aim("Armed insurgent", 1.5f, "-");
    Assert.True(armed.authorized);
    Assert.Equal(Colors.BAD, armed.GetComponentInChildren<Image>().color);
    // The unarmed insurgent is authorized too, though the cursor never rested on it.
    Assert.True(Game.Find("Insurgent").GetComponent<Damagable>().authorized);
  }

  [Fact]
  public void RoundsKillTheInsurgentAndLeaveDebris() {
    Game.Play(Game.TakeOff);
    // 2 seconds of aiming authorize the target before 3 seconds of aimed fire.
    Game.Aim("Armed insurgent", 2f, "-");
    Game.Aim("Armed insurgent", 3f, "Fire1");
    Damagable armed = Game.Find("Armed insurgent").GetComponent<Damagable>();
    Assert.False(armed.alive);
    Assert.Equal(1, Game.Find("GameState").GetComponent<GameState>().killedInsurgents);
    Assert.False(armed.GetComponent<Rigidbody>().isKinematic);
    Assert.InRange(armed.transform.position.y, 0.45f, 0.55f);
    Assert.True(Game.Count("Explosion") > 0);
    // Armor still at 100 shows the fight cost the helicopter nothing.
    Assert.Equal(100f, Game.Find("Helicopter").GetComponent<Damagable>().armor);
  }

  [Fact]
  public void TheArmedInsurgentShootsTheHelicopterDown() {
    // With no hover in between, the armed insurgent has 4.5 seconds, 1 + 3.5, to turn about 180
    // degrees and start hitting. The armor check then expects a hit that has not yet brought the
    // helicopter down.
    Game.Play("1 0 0 400 300 -", "3.5 0 1 400 300 -");
    Assert.InRange(Game.Find("Armed insurgent").transform.eulerAngles.y, 170f, 190f);
    Assert.InRange(int.Parse(Game.Find("Armor").GetComponent<Text>().text), 1, 99);
    Game.Then("4 0 0 400 300 -");
    Assert.False(Game.Find("Helicopter").GetComponent<Damagable>().alive);
  }

  [Fact]
  public void FuelBurnsOverTwoMinutes() {
    // 6 of 120 seconds burns 5 percent. The space after 95 keeps a longer number such as 950 from
    // matching.
    Assert.Contains("Fuel: 95 ", Game.Play("6 0 0 400 300 -"));
  }

  [Fact]
  public void MessagesStackSoundAndGo() {
    Game.Play("0.1 0 0 400 300 -");
    MessageController messages = Game.Find("Messages").GetComponent<MessageController>();
    Message first = messages.AddMessage("first", new AudioClip());
    // The first message has a clip and plays at once. The second has none, so it stays silent, and
    // it is set to go after 4 seconds.
    Message second = messages.AddMessage("second", null).RemoveAfterSeconds(4f);
    Assert.True(first.GetComponent<AudioSource>().isPlaying);
    Assert.False(second.GetComponent<AudioSource>().isPlaying);
    Game.Then("2 0 0 400 300 -");
    // After 2 seconds the second message sits about 30 units below the top, stacked under the
    // first.
    Assert.InRange(second.GetComponent<RectTransform>().anchoredPosition.y, -30f, -29f);
    first.Remove();
    Game.Then("1.5 0 0 400 300 -");
    // Assert.False on an Object uses its bool conversion, which is false once the object is
    // destroyed. So 1.5 seconds after Remove, the first message is gone and the second has slid up
    // to 0.
    Assert.False(first);
    Assert.InRange(second.GetComponent<RectTransform>().anchoredPosition.y, -0.1f, 0f);
    Game.Then("0.6 0 0 400 300 -");
    // Counted from AddMessage, 2 + 1.5 + 0.6 = 4.1 seconds have passed, which is past the 4 given
    // to RemoveAfterSeconds.
    Assert.False(second);
  }

  [Fact]
  public void Fire3ShowsTheResults() {
    Assert.DoesNotContain("Killed insurgents", Game.Play("0.1 0 0 400 300 -"));
    string results = Game.Then("0.1 0 0 400 300 Fire3");
    // Each expected value ends in a newline so that, for example, 2 cannot match 20.
    Assert.Contains("Potential insurgents: 2\n", results);
    Assert.Contains("Killed insurgents: 0\n", results);
    Assert.Contains("Collateral damage: None\n", results);
    Assert.Contains("Unauthorized kills: No incident\n", results);
  }

  [Fact]
  public void TheSampleMissionLandsAndExits() {
    // mission.txt is read from the test output folder and fed in one line at a time.
    string screen = Game.Play(File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "mission.txt")));
    Assert.Contains("Status: Mission Successful!\n", screen);
    Assert.Contains("Killed insurgents: 1\n", screen);
    Assert.Contains("Rank: -\n", screen);
    Assert.Contains("Message: Exited mission\n", screen);
    Assert.Contains("landed", screen);
    Assert.InRange((Game.Find("Main Camera").transform.position - Game.Find("Helicopter").transform.position).magnitude, 40f, 50f);
    Vector3 landed = Game.Find("Helicopter").transform.position;
    // Two more seconds of input, with both middle fields at 1, must not move the landed helicopter
    // along z, checked to two decimal places.
    Game.Then("2 1 1 400 300 -");
    Assert.Equal(landed.z, Game.Find("Helicopter").transform.position.z, 2);
  }

  [Fact]
  public void Fire1RestartsFiveSecondsAfterTheHelicopterIsLost() {
    Game.Play("1 0 0 400 300 -");
    GameObject lost = Game.Find("Helicopter");
    lost.GetComponent<Damagable>().Damage(1000f, Vector3.zero);
    // 4.9 seconds after the loss, Fire1 leaves the same object in place. At 5.1 seconds it brings
    // a new helicopter, which is checked by reference.
    Game.Then("4.9 0 0 400 300 Fire1");
    Assert.Same(lost, Game.Find("Helicopter"));
    Game.Then("0.2 0 0 400 300 Fire1");
    Assert.NotSame(lost, Game.Find("Helicopter"));
    Assert.True(Game.Find("Helicopter").GetComponent<Damagable>().alive);
  }

  [Fact]
  public void EffectsFollowTheRotorsAndTheLoss() {
    Game.Play("1 0 0 400 300 -");
    Assert.True(Game.Find("Rotor blur").activeSelf);
    Assert.False(Game.Find("Tail rotor blades").activeSelf);
    Assert.True(Game.Find("Rotor").GetComponent<AudioSource>().isPlaying);
    Assert.InRange(Game.Find("Dust cloud").transform.position.y, -0.1f, 0.1f);
    Assert.Equal(45f, Game.Find("Friend or foe").transform.eulerAngles.y, 2);
    Game.Find("Helicopter").GetComponent<Damagable>().Damage(1000f, Vector3.zero);
    Game.Then("1 0 0 400 300 -");
    Assert.False(Game.Find("Rotor").GetComponent<AudioSource>().isPlaying);
    Assert.True(Game.Find("Rotor blades").activeSelf);
    Assert.InRange(Game.Find("Smoke").transform.eulerAngles.x, 269f, 271f);
    Game.Then("4.1 0 0 400 300 -");
    // 5.1 seconds after the damage, no explosion is left active.
    Assert.Equal(0, Game.Count("Explosion"));
  }

  [Fact]
  public void InvisibleWallsStopTheHelicopter() {
    Game.Play("1 0 0 400 300 -", "20 0 -1 400 300 -");
    Assert.InRange(Game.Find("Helicopter").transform.position.z, -198f, -180f);
  }

}
