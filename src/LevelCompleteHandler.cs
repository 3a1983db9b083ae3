/*
 * Runs the level-complete panel. A timed sequence reveals its rows with LeanTween scale
 * animations, fills in the cash and health numbers, saves the reward to Dollars and raises
 * LevelsCleared. It also offers a rewarded video: its callback is subscribed while the panel is
 * enabled, and a finished DoubleReward video calls doubleReward. The rate-us popup, the remove-ads
 * flag and the analytics events are chosen by the level number at the end of the sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelCompleteHandler : MonoBehaviour
{
	public Button doubleRewardBtn;
	[Tooltip("Text element to show killed Enimies count.")]
	public Text enemiesKilledVal;
	public Text enemiesKilledBonus;
	public Text healthRemainingVal;
	public Text healthRemainingBonus;
	public Text totalRewardText;
	[Tooltip("Text element to Show total reward.")]
	public Text rewardingCashText;
	public int totalRewardEarned;
	public Text headShotsVal;
	public Text headShotsBonus;

	[Tooltip("This is Heading text element.")]
	public GameObject levelClearHeading;
	[Tooltip("This is parent for total cash to be awarded.")]
	public GameObject totalRewardParent;
	[Tooltip("This is Center line of board")]
	public GameObject centerLine;
	[Tooltip("This is enimies killed panel row.")]
	public GameObject enemiesKilledRow;
	[Tooltip("This is Head Shots panel row")]
	public GameObject headShotsRow;
	[Tooltip("This is health Bonus panel row")]
	public GameObject healtBonusRow;
	public GameObject buttonParent;
	[Tooltip("Counter sound")]public AudioSource counterSound;

	public void SetLevelUI()
	{
	}



	void OnEnable()
	{
        if (AdsManager.Instance) {
            // Paired with the removal in OnDisable, so each enable cycle adds the handler once; no
            // subscription is made if AdsManager is absent at that moment.
            AdsManager.Instance.OnRewardedVideoCallBack += GiveReward;
        }
	}

	void OnDisable()
	{
		if (AdsManager.Instance) {
			AdsManager.Instance.OnRewardedVideoCallBack -= GiveReward;
		}
	}

	/// <summary>
	/// Doubles the shown total, adds the extra to the saved Dollars and disables the button, so
	/// one video doubles it once.
	/// </summary>
	public void doubleReward()
	{
		PlayerPrefs.SetInt ("Dollars", PlayerPrefs.GetInt ("Dollars", 0) + totalRewardEarned);
		totalRewardEarned *= 2;
		totalRewardText.text = totalRewardEarned.ToString ();
		doubleRewardBtn.interactable = false;
	}

	void GiveReward(RewardVideoResults result, RewardType type, int value)
	{
		// Skipped or failed videos, and other reward types, give nothing.
		if (result == RewardVideoResults.Finished && type == RewardType.DoubleReward) {
			doubleReward ();
		}
	}

	public void WatchVideoForReward()
	{
        // Does nothing if no rewarded video is ready.
        if (AdsManager.Instance && AdsManager.Instance.hasUnityAds_RewardedVideo()) {
            AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.DoubleReward, 0);
        }
	}

	public IEnumerator showMissionCompletePanel(int rewardingCash,int healthRemaining,int healthBonusReward)
	{
        print("This Is Us");
		int totalRewardVal=0;

		// Steps are spaced by WaitForSeconds, about 3.9 s in all, so pausing time also stalls the
		// sequence.
		yield return new WaitForSeconds(0.5f);
		rewardingCashText.text = rewardingCash.ToString ();

		healthRemainingVal.text = healthRemaining.ToString () + "%";
		healthRemainingBonus.text = healthBonusReward.ToString ();
		yield return new WaitForSeconds(0.5f);
		// The heading starts 2.5 times larger and shrinks to normal in 0.05 s; the other rows grow
		// from zero with easeOutBack.
		levelClearHeading.transform.localScale = Vector3.one * 2.5f;
		levelClearHeading.SetActive (true);
		LeanTween.scale(levelClearHeading, Vector3.one, 0.05f).setEase(LeanTweenType.linear);
		yield return new WaitForSeconds(0.5f);
		totalRewardParent.transform.localScale = Vector3.zero;
		totalRewardParent.SetActive (true);
		LeanTween.scale(totalRewardParent, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.5f);
		centerLine.transform.localScale = Vector3.zero;
		centerLine.SetActive (true);
		LeanTween.scale(centerLine, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.4f);
		enemiesKilledRow.transform.localScale = Vector3.zero;
		enemiesKilledRow.SetActive (true);
		LeanTween.scale(enemiesKilledRow, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
		counterSound.Play ();
		yield return new WaitForSeconds(0.3f);
        LeanTween.scale(headShotsRow, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
        // The total is cash plus health bonus: 100 and 40 give 140.
        totalRewardVal = rewardingCash+healthBonusReward;
		totalRewardText.text = totalRewardVal.ToString();
		counterSound.Stop ();
		yield return new WaitForSeconds(0.3f);
		healtBonusRow.transform.localScale = Vector3.zero;
		healtBonusRow.SetActive (true);
		LeanTween.scale(healtBonusRow, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);

		yield return new WaitForSeconds(0.3f);
		buttonParent.transform.localScale = Vector3.zero;
		buttonParent.SetActive (true);
		LeanTween.scale(buttonParent, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);

        // Even levels get the rate-us popup; odd ones set the HUD's remove-ads flag.
        if (Globals.currentLevelNumber % 2 == 0) {
			print ("game complete");
            if (AdsManager.Instance) {
                AdsManager.Instance.ShowRateUsPopUp();
				print ("hello rate us");
            }
		} else {
			HudController.CheckRemoveAds = true;
			print ("idr ajao  "+ HudController.CheckRemoveAds);
		}


        // Checked once at the end; a video that becomes ready later does not re-enable the button.
        if (AdsManager.Instance && AdsManager.Instance.hasUnityAds_RewardedVideo()) {
				doubleRewardBtn.interactable = true;
			} else {
				doubleRewardBtn.interactable = false;
			}
        int dollars = PlayerPrefs.GetInt("Dollars", 0);
		dollars += totalRewardVal; 
		// Kept so doubleReward knows what to add: with 140 earned, doubling adds another 140 to
		// Dollars and shows 280.
		totalRewardEarned = totalRewardVal;
		PlayerPrefs.SetInt("Dollars", dollars);

		// LevelsCleared only grows: replaying level 2 after clearing 5 leaves it at 5.
		if (PlayerPrefs.GetInt ("LevelsCleared", 0) < Globals.currentLevelNumber) 
		{
			PlayerPrefs.SetInt ("LevelsCleared", Globals.currentLevelNumber);
		}

        if (AdsManager.Instance) {
			// Reads LevelsCleared after the update above, so the event reports the new value.
			AdsManager.Instance.SetEvent ("Level Status_Completed_Levels Cleared_"+PlayerPrefs.GetInt ("LevelsCleared", 0).ToString());
            AdsManager.Instance.OnGameComplete();
        }
        yield return null;
	}

}
