/*
 * Drives the gameplay HUD. Its buttons forward presses to GameSceneController, and
 * GameSceneController calls back to show or hide buttons, the joystick, the filler bar and the
 * end-of-level panels. On enable it shows the intro panel and hides the ad banner; StartLevel
 * later hides the intro and turns the joystick on. Pause, resume, replay and home handle
 * Time.timeScale, ad hooks and scene loads, while the sound state lives in the Sound PlayerPrefs
 * key. Completion and failure both run on timers: a fade and then the complete panel, or a
 * two-second Invoke and then the fail panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class HudController : MonoBehaviour
{
    public GameObject actionBtn, jumpBtn, throwBtn, pickUpBtn;

	public GameSceneController gameSceneController;



	public GameObject weaponStore;
	public Button combatButton;

	public GameObject camInputHandler;

	public GameObject screenFader;
	public GameObject takeDownHint;
	public Image soundsImg;
	public Sprite soundsOn;
	public Sprite soundsOff;

	public GameObject takeDownHint2;

	public Image fillerImage;
	public Button takeDownButton;
	public Text taskText;

	public GameObject joyStick;
	public GameObject introPanel;
	public GameObject levelCompleteObj;
	public GameObject gameFailPanel;
	public Text gameFailText;

	/// <summary>
	/// Static, so it outlives a scene load; set true after a failed or completed odd-numbered
	/// level.
	/// </summary>
	public static bool CheckRemoveAds = false;

	public GameObject pausePanel;
	public Image playerHealthBar;
	/// <summary>
	/// Holds the message between GameFail and the delayed ShowGameFail.
	/// </summary>
	string levelFailTextToShow = string.Empty;
	public void ActionButtonControl(bool isEnable)
	{
		actionBtn.SetActive (isEnable);
	}

	void OnEnable()
	{
		OpenIntroPanel ();

        if (AdsManager.Instance) {
            AdsManager.Instance.CanvasObj = gameObject;
            AdsManager.Instance.HideBanner();
        }
	}

	void Update()
	{
		// The F key mirrors the action button: pressed on key down, released on key up.
		if (Input.GetKeyDown (KeyCode.F))
			ActionClick (true);
		else if (Input.GetKeyUp (KeyCode.F))
			ActionClick (false);
	}


	public void soundsBtnOnClick()
	{
        // Sound counts as on (1) when the key is unset; each click flips it and reapplies it.
        if (PlayerPrefs.GetInt("Sound", 1) == 1) {
            PlayerPrefs.SetInt("Sound", 0);
		}else{
            PlayerPrefs.SetInt("Sound", 1);
		}
		setUpSound ();
	}

	void setUpSound()
	{
        if (PlayerPrefs.GetInt("Sound", 1) == 1) {
			soundsImg.sprite = soundsOn;
			soundsImg.SetNativeSize ();
			// Mutes through the global AudioListener volume, not per audio source.
			AudioListener.volume = 1;
		} else {
			soundsImg.sprite = soundsOff;
			soundsImg.SetNativeSize ();
			AudioListener.volume = 0;
		}

	}



	public void StartLevel()
	{
		EnableJoyStick (true);
		introPanel.SetActive (false);
	}

	public void ActionClick(bool isPress)
	{
		gameSceneController.ActionPress (isPress);
	}

	public void EnableStoreButton(bool isEnable)
	{
		throwBtn.SetActive(isEnable);
	}

	public void JumpClick()
	{
		gameSceneController.Jump ();
	}

	public void ThrowClick()
	{
	}

	public void Sneek()
	{
		gameSceneController.DoSneek();
	}

	public void ChangeWeapon()
	{
		gameSceneController.ChangeWeapon ();
	}

	public void CombatMode()
	{
		if (GameSceneController.instance && GameSceneController.instance.isPlayerDied)
			return;
		
		// The combat button and the action button are disabled before the weapon store opens.
		combatButton.interactable = false;
		ActionButtonControl (false);

		// Started by name; OpenWeaponPanel waits one frame, then puts the hero into idle and opens
		// weaponStore.
		StartCoroutine ("OpenWeaponPanel");
	}

	public IEnumerator ShowTakeDownHint()
	{
		// Shows the first hint for 4.5 s, waits 0.8 s, then shows the second for 6.1 s, about 11.4
		// s in all.
		takeDownHint.SetActive (true);
		yield return new WaitForSeconds (4.5f);
		takeDownHint.SetActive (false);
		yield return new WaitForSeconds (0.8f);
		takeDownHint2.SetActive (true);
		yield return new WaitForSeconds (6.1f);
		takeDownHint2.SetActive (false);
		StopCoroutine (ShowTakeDownHint ());
	}

	IEnumerator OpenWeaponPanel()
	{
		yield return null;
		if (GameSceneController.instance) {
			GameSceneController.instance.playerController.heroController.SetIdleState ();
		}
		weaponStore.SetActive (true);
	}

	public void PickUpWeapon(bool isEnableBtn)
	{
		pickUpBtn.SetActive (isEnableBtn);
	}

	public void PickUpBtnClick()
	{
		pickUpBtn.SetActive (false);
		// Hides the button at once; the pickup itself goes through ChangeWeaponEnum.
		StartCoroutine ("ChangeWeaponEnum",0.1f);
	}

	IEnumerator ChangeWeaponEnum()
	{
		// In combat, the player first switches to weapon 0 and waits 1.5 s before the pickup;
		// otherwise the pickup runs in the same frame.
		if (gameSceneController.playerController.heroController.baseState == HeroCtrl.BaseState.Combat) {
			gameSceneController.ChangePlayerWeapon (0);
			yield return new WaitForSeconds (1.5f);
		}

		gameSceneController.PickUpBtnClick ();
		gameSceneController.taskManager.PlayAchievementSound ();
	}

	public void EnableFiller(bool isEnable)
	{
		fillerImage.transform.parent.gameObject.SetActive (isEnable);
	}

	public void UpdateFiller(float amount)
	{
		fillerImage.fillAmount = amount;
	}

	public void EnableJoystickMovement(bool isEnable)
	{
		//this will dictate weather the joystick is enable or not
		if(camInputHandler && camInputHandler.GetComponent<UI_Aim>()){
			// Mouse look and the stored pointer delta are cleared on both enable and disable, and
			// then the aim script itself is switched.
			camInputHandler.GetComponent<UI_Aim>().canMouseLook = false;
			camInputHandler.GetComponent<UI_Aim> ().deltaOfPointer = new Vector2 (0, 0);
			camInputHandler.GetComponent<UI_Aim>().enabled = isEnable;
		}
		joyStick.SetActive(isEnable);
	}

	public void TakeDown()
	{
		gameSceneController.TakeDown ();
	}

	public void EnableTakeDownIntractable(bool isEnable)
	{
		takeDownButton.interactable = isEnable;
	}

	public void UpdateTaskText(string taskString)
	{
		if (taskText) {
			taskText.text = string.Empty + taskString;
		}
	}

	public void EnableJoyStick(bool isEnable)
	{
		joyStick.SetActive (isEnable);
	}

	void OpenIntroPanel()
	{
		introPanel.SetActive (true);
	}

	#region gameOverPannel

	IEnumerator DelayInLevelCompleteScreen()
	{
		screenFader.SetActive (true);
		if (screenFader.GetComponent<FadeInController1> ()) {
			screenFader.GetComponent<FadeInController1> ().enabled = true;
		}
		// The fader comes first, and the level-complete object appears after 5 s of scaled time.
		yield return new WaitForSeconds (5);
		levelCompleteObj.SetActive (true);
	}

	public void ShowLevelComplete(int levelCash,int remainingHealth,int healthBonus)
	{
		StartCoroutine (DelayInLevelCompleteScreen ());
		if (levelCompleteObj.GetComponent<LevelCompleteHandler> ()) {
			// Started on this HUD, so the handler's sequence runs here even while levelCompleteObj
			// is still inactive.
			StartCoroutine(levelCompleteObj.GetComponent<LevelCompleteHandler> ().showMissionCompletePanel (levelCash, remainingHealth, healthBonus));
		}
	}

	public void GameFail(string textToShow)
	{
		// Invoke uses scaled time, so a pause stops the 2 s countdown; the text is stored before
		// it fires.
		Invoke("ShowGameFail", 2f);
		levelFailTextToShow = textToShow;
	}

	void ShowGameFail()
	{
		gameFailText.text = string.Empty + levelFailTextToShow;
		gameFailPanel.SetActive (true);

        if (AdsManager.Instance) {
            AdsManager.Instance.OnGameFail();
            AdsManager.Instance.SetEvent("Game Failed at Level No." + Globals.currentLevelNumber.ToString());
        }

		// Odd levels only: level 3 gives 3 % 2 = 1 and sets the flag, level 4 does not.
		if (Globals.currentLevelNumber % 2 != 0)
			CheckRemoveAds = true;
	}

	#endregion

	public void PausePress()
	{
		EnableJoyStick (false);
        if (AdsManager.Instance) {
            AdsManager.Instance.OnGamePause();
            AdsManager.Instance.SetEvent("Game Paused at Level No." + Globals.currentLevelNumber.ToString());
        }
		setUpSound ();
		// Freezes scaled time, which also halts WaitForSeconds coroutines and pending Invokes;
		// ResumeClick sets it back to 1.
		Time.timeScale = 0;
		pausePanel.SetActive (true);
	}

	public void ResumeClick()
	{
		Time.timeScale = 1;
		pausePanel.SetActive (false);
		EnableJoyStick (true);
	}

	public void ReplayClick()
	{
		if (AdsManager.Instance) {
			AdsManager.Instance.OnReplayButton ();
		}
		SceneManager.LoadScene ("GamePlay");
	}

	public void HomeClick()
	{
		if (AdsManager.Instance) {
			AdsManager.Instance.OnHomeButton ();
		}
		SceneManager.LoadScene ("MainMenu");
	}

	public void UpdatePlayerHealthBar(float currentHealth,float totalHealth)
	{

		// Fraction of full health: 30 of 120 gives 0.25.
		playerHealthBar.fillAmount = currentHealth/totalHealth;
	}
}
