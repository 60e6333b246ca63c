/*
 * Each fact starts a run with Game.Play, sets component fields or kills objects directly, then
 * moves the run on with Game.Then. It checks the returned text, the state of objects found by
 * name, or Game.Count of named objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests {

  /// <summary>
  /// Kills the named object by dealing 1000 damage through its Damagable, passing Vector3.zero as
  /// the second argument.
  /// </summary>
  static void Kill(string name) {
    Game.Find(name).GetComponent<Damagable>().Damage(1000f, Vector3.zero);
  }

  [Fact]
  public void ReadoutsRoundUpAndColourByWhatIsLeftOfTheFirstValue() {
    Game.Play("0.1 0 0 400 300 -");
    Text text = Game.Find("Armor").GetComponent<Text>();
    ColoredIntegerText readout = text.GetComponent<ColoredIntegerText>();
    // Traced: 50.2 shows "51" in the good colour, 50 shows "50" in the normal colour, 20 shows in
    // the bad colour, and -3 shows "0".
    readout.SetValue(50.2f);
    Assert.Equal(("51", Colors.GOOD), (text.text, text.color));
    readout.SetValue(50f);
    Assert.Equal(("50", Colors.NORMAL), (text.text, text.color));
    readout.SetValue(20f);
    Assert.Equal(("20", Colors.BAD), (text.text, text.color));
    readout.SetValue(-3f);
    Assert.Equal("0", text.text);
  }

  [Fact]
  public void RankFollowsArmedKillsAndAnyUnauthorizedKillCapsItAtB() {
    Game.Play("0.1 0 0 400 300 -");
    GameState state = Game.Find("GameState").GetComponent<GameState>();
    Text rank = Game.Find("Rank").GetComponent<Text>();
    // Each tuple is killed insurgents, unauthorized kills and expected rank: one kill gives "-",
    // two give "A", eleven give "A+", and one unauthorized kill with eleven caps it at "B".
    foreach ((int killed, int unauthorized, string expected) in new[] { (1, 0, "-"), (2, 0, "A"), (11, 0, "A+"), (11, 1, "B") }) {
      state.killedInsurgents = killed;
      state.unauthorizedKills = unauthorized;
      state.Success();
      Assert.Equal(expected, rank.text);
    }
  }

  [Fact]
  public void KillsCountAsKilledCollateralOrUnauthorized() {
    Game.Play("0.1 0 0 400 300 -");
    // The unarmed insurgent counts as one unauthorized casualty, and the House brings the total to
    // four.
    Kill("Insurgent");
    Assert.Contains("Unauthorized kills: 1 casualty\n", Game.Then("0.1 0 0 400 300 Fire3"));
    Kill("House");
    Assert.Contains("Unauthorized kills: 4 casualties\n", Game.Then("0.1 0 0 400 300 Fire3"));
    // Destroying the House turns on Ruins and turns off Lamp.
    Assert.True(Game.Find("Ruins").activeSelf);
    Assert.False(Game.Find("Lamp").activeSelf);
    Game.Play("0.1 0 0 400 300 -");
    // With lenience 0 on the armed insurgent, the same kills count as one insurgent killed and
    // four collateral casualties, with no unauthorized incident.
    Game.Find("Armed insurgent").GetComponent<Damagable>().lenience = 0;
    Game.Then("0.1 0 0 400 300 -");
    Kill("Armed insurgent");
    Kill("Insurgent");
    Kill("House");
    string results = Game.Then("0.1 0 0 400 300 Fire3");
    Assert.Contains("Killed insurgents: 1\n", results);
    Assert.Contains("Collateral damage: 4 casualties\n", results);
    Assert.Contains("Unauthorized kills: No incident\n", results);
  }

  [Fact]
  public void FlyingBackOverAPadDisarms() {
    Game.Play(Game.TakeOff);
    // After take-off, flying back over a pad reports weapons disarmed and sets the cursor to no
    // fire.
    string back = Game.Then("2 0 -1 400 400 -");
    Assert.Contains("Weapons disarmed", back);
    Assert.Contains("cursor: no fire", back);
  }

  [Fact]
  public void AnEmptyCannonOnlyClicks() {
    Game.Play(Game.TakeOff);
    // With no ammunition, firing spawns no cannon round but at least one click.
    Game.Find("Helicopter").GetComponent<CannonControl>().ammunitionAmount = 0;
    Game.Then("0.5 0 0 400 400 Fire1");
    Assert.Equal(0, Game.Count("Cannon round"));
    Assert.True(Game.Count("Cannon click") > 0);
  }

  [Fact]
  public void LowFuelAlarmsEveryTenSecondsAndAnEmptyTankEndsTheFlight() {
    Game.Play("0.1 0 0 400 300 -");
    FuelControl fuel = Game.Find("Helicopter").GetComponent<FuelControl>();
    // At 20.01 fuel, the next step shows "Low fuel". The message is gone after 5 seconds and back
    // after 5 more.
    fuel.fuelAmount = 20.01f;
    Assert.Contains("Low fuel", Game.Then("0.1 0 0 400 300 -"));
    Assert.Equal("alarm", Game.Find("Message").GetComponent<AudioSource>().clip.name);
    Assert.DoesNotContain("Low fuel", Game.Then("5 0 0 400 300 -"));
    Assert.Contains("Low fuel", Game.Then("5 0 0 400 300 -"));
    // Draining to 0.01 kills the helicopter's Damagable without spawning any Explosion.
    fuel.fuelAmount = 0.01f;
    Game.Then("0.1 0 0 400 300 -");
    Assert.False(fuel.GetComponent<Damagable>().alive);
    Assert.Equal(0, Game.Count("Explosion"));
  }

  [Fact]
  public void NoCountdownOnTheStartingPad() {
    Assert.DoesNotContain("Exiting mission", Game.Play("7 0 0 400 300 -"));
  }

}
