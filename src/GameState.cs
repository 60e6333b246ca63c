/*
 * Tracks mission tallies and shows them on a canvas while Fire3 is held or after success.
 * FixedUpdate watches FakePhysics for landing changes. A landing after the first takeoff starts a
 * countdown message, and when it reaches zero, Success sets the rank and notes and controls are
 * disabled. Kill methods also raise createdInsurgents by a random amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameState : MonoBehaviour {

	public int potentialInsurgents;
	public int insurgents;
	public int killedInsurgents;
	public int innocentInsurgents;
	public int createdInsurgents;
	public int collateralKills;
	public int unauthorizedKills;

	bool alwaysShow;
	public MessageController messageController;
	public FakePhysics fakePhysics;
	public InputControl inputControl;
	public Canvas canvas;
	public Text statusIndicator;
	public Text potentialIndicator;
	public Text foundIndicator;
	public Text killedIndicator;
	public Text collateralIndicator;
	public Text unauthorizedIndicator;
	public Text notesIndicator;
	public Text rankIndicator;
	bool landed;
	float landingTime;
	Message landingMessage;
	/// <summary>
	/// Stays true until the landed state first changes to not landed, so no landing seen before
	/// that can start the countdown.
	/// </summary>
	bool firstLanding = true;
	float landingTimeToFinish = 5f;


	public void AddPotentialInsurgent(GameObject obj) {
		potentialInsurgents += 1;
	}

	public void AddInsurgent(GameObject obj) {
		insurgents += 1;
	}

	public void KillInsurgent(GameObject obj) {
		Attacker attacker = obj.GetComponent<Attacker>();
		if (attacker.haveWeapon) {
			killedInsurgents += 1;
			// Adds 0, 1 or 2, because Random.value lies in [0, 1]; for example, 0.5 gives
			// Floor(1.25) = 1.
			createdInsurgents += (int)Mathf.Floor(Random.value * 2.5f);
		} else {
			// A target without a weapon counts as a collateral kill rather than an insurgent kill.
			CollateralKills(1);
		}
	}

	public void CollateralKills(int count) {
		collateralKills += count;
		// Adds up to Floor(count * 3.5); for count 2 and Random.value 0.6, Floor(4.2) = 4.
		createdInsurgents += (int)Mathf.Floor(Random.value * count * 3.5f);
	}

	public void UnauthorizedKills(int count) {
		unauthorizedKills += count;
		createdInsurgents += (int)Mathf.Floor(Random.value * count * 3.5f);
	}


	void Update() {
		if (alwaysShow || Input.GetButton("Fire3")) {
			canvas.gameObject.SetActive(true);
			potentialIndicator.text = string.Format("{0}", potentialInsurgents);
			foundIndicator.text = string.Format("{0}", insurgents);
			killedIndicator.text = string.Format("{0}", killedInsurgents);
			if (collateralKills == 1) {
				collateralIndicator.text = "1 casualty";
			} else if (collateralKills > 0) {
				collateralIndicator.text = string.Format("{0} casualties", collateralKills);
			} else {
				collateralIndicator.text = "None";
			}
			if (unauthorizedKills == 1) {
				unauthorizedIndicator.text = "1 casualty";
			} else if (unauthorizedKills > 0) {
				unauthorizedIndicator.text = string.Format("{0} casualties", unauthorizedKills);
			} else {
				unauthorizedIndicator.text = "No incident";
			}
		} else {
			canvas.gameObject.SetActive(false);
		}
	}


	void FixedUpdate() {
		if (fakePhysics.GetLanded() != landed) {
			landed = fakePhysics.GetLanded();
			if (landed) {
				landingTime = Time.time;
			} else {
				firstLanding = false;
				if (landingMessage) {
					landingMessage.Remove();
					landingMessage = null;
				}
			}
		}

		if (landed && !firstLanding) {
			float t = Time.time - landingTime;
			// Counts down from landingTimeToFinish, clamped at zero; with t = 1.3 it is 3.7 and
			// displays as 4 seconds.
			float countDown = Mathf.Max(0f, landingTimeToFinish - t);
			float countDownCeiling = Mathf.Ceil(countDown);
			if (!landingMessage) {
				landingMessage =
					messageController.AddMessage(string.Empty, null);
			}
			if (countDown > 0f) {
				landingMessage.SetText(
					string.Format("Landed - Exiting mission in {0} seconds",
					countDownCeiling));
			} else if (!alwaysShow) {
				landingMessage
					.SetText("Exited mission")
					.RemoveAfterSeconds(5f);
				Success();
				inputControl.DisableControls();
			}
		}
	}

	public void Success() {
		alwaysShow = true;
		statusIndicator.text = "Mission Successful!";
		if (createdInsurgents == 1) {
			notesIndicator.text = "1 more person joined the insurgency today";
		} else if (createdInsurgents > 1) {
			notesIndicator.text = string.Format("{0} more people joined the insurgency today", createdInsurgents);
		}
		// Any unauthorized kill caps the rank at B regardless of kills; A+ needs more than 10
		// insurgent kills.
		if (unauthorizedKills > 0) {
			rankIndicator.text = "B";
		} else if (killedInsurgents > 10) {
			rankIndicator.text = "A+";
		} else if (killedInsurgents > 1) {
			rankIndicator.text = "A";
		} else {
			rankIndicator.text = "-";
		}
	}
}
