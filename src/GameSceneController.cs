/*
 * Routes player input to the PlayerController and sets up the active level. Awake enables the
 * player root and caches its PlayerController. OnEnable, which Unity runs after Awake, picks the
 * Level from Globals.currentLevelNumber, activates it and moves the player to its spawn point.
 * Start then hands that Level to the TaskManager. Each frame Update feeds joystick axes to the
 * player, while HUD buttons call the public actions, most of which return early once isPlayerDied
 * is set; StopGameIsEnded silences ambience, disables HUD input and raises the static stopGame
 * event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameSceneController : MonoBehaviour
{
    /*
     * this script is responsible for all controls of the game, actions of the player are
     * done through calling the appropriate function wich call other functions
     * */
    public GameObject totalPlayers;
	public int currentPlayer;

	public PlayerController playerController;
	public float vValue, hValue;


	public bool useKeyBoardControlls;

	public delegate void StopGame();
	/// <summary>
	/// Static, so listeners subscribe without a reference to this object; it is raised only from
	/// StopGameIsEnded and skipped when nothing is subscribed.
	/// </summary>
	public static event StopGame stopGame;

	/// <summary>
	/// Set by the first controller to be enabled; a later one leaves it pointing at the first.
	/// </summary>
	public static GameSceneController instance;
	public WeaponInventory weaponDetails;
	public bool canTouch;
	public HudController hudController;
	public Level[] totalLevels;
	public Level currentLevelObj;
	[HideInInspector]public bool isPlayerDied = false;

	int currentLevel;
	public int levelTasks;
	public bool isLoadthisLevel;
	public int levelNumberToLoad;
	public TaskManager taskManager;
	[HideInInspector]public int levelCash;
	[HideInInspector]public int playerHealth;


	void OnEnable()
	{
		// Time.timeScale survives scene loads, and the HUD's PausePress sets it to 0, so a reload
		// from the pause panel would otherwise start frozen.
		Time.timeScale = 1;
		if (instance == null)
			instance = this;
		currentLevel = Globals.currentLevelNumber;


		// Level numbers start at 1, so level 3 uses totalLevels[2]; a number of 0 or past the
		// array length throws here.
		currentLevelObj = totalLevels [currentLevel - 1];
		SetLevelData ();
		if(currentLevel==1)
			StartCoroutine(playerController.SwordRendererHandler (false,0));
		// Also hides the sword when GetWeaponStatus(1) is false.
		if (weaponDetails && !weaponDetails.GetWeaponStatus (1))
			StartCoroutine(playerController.SwordRendererHandler (false,0));
	}

	void SetLevelData()
	{
		currentLevelObj.transform.gameObject.SetActive (true);
		levelTasks = currentLevelObj.totalTasks;
		totalPlayers.transform.position = currentLevelObj.playerStartPosition.position;
		levelCash = currentLevelObj.levelRewardingCash;
		// Reads health, so playerController must already be cached by Awake.
		playerHealth = (int)playerController.health;
	}

    public void CanTouch(bool isStart)
    {
        canTouch = isStart;
    }

	public void AddWeaponToPlayer(string weaponName,bool canUse,int amo)
	{
		if(weaponDetails)
			weaponDetails.AddWeapon(weaponName,canUse,amo);
	}

	void Start()
	{
		if (taskManager) {
			
			// Runs after OnEnable, so currentLevelObj is already chosen.
			taskManager.AddTask (currentLevelObj);
		}
	}

	void Awake()
	{
		totalPlayers.SetActive(true);
		playerController = totalPlayers.GetComponent<PlayerController>();
	}

	#region public methodes

	public void ActionPress(bool pressState)
	{
		playerController.ActionPress(pressState);
	}

	public void Jump()
	{
		if (isPlayerDied)
			return;
		playerController.JumpPlayer();
	}

	public void ChangeWeapon()
	{
		if (isPlayerDied)
			return;
		playerController.ChangeWeapon();
	}

	public void ChangeToCombatMode()
	{
		if (isPlayerDied)
			return;
		playerController.CombatMode();
	}

	public void EnablePickUpBtn(bool isEnable,GameObject hitObj)
	{
		if (isPlayerDied)
			return;
		hudController.PickUpWeapon (isEnable);
		// Remembered for PickUpBtnClick; the pickup button itself is shown or hidden by the HUD.
		pickUpObject = hitObj;
	}

	GameObject pickUpObject;
	PickWeapon weaponObj;

	public void PickUpBtnClick()
	{
		if (isPlayerDied)
			return;
		if (pickUpObject && pickUpObject.GetComponent<PickWeapon> ()) {
			weaponObj = pickUpObject.GetComponent<PickWeapon> ();
			if (weaponObj) {
				print ("Name is: " + weaponObj.weaponName);
				weaponDetails.PickUpWeapon (weaponObj.weaponName);
				playerController.PickUpAnim (weaponObj.weaponName);
				// After 0.35 s, WaitToOffObject hides and clears whatever pickUpObject holds at
				// that moment.
				StartCoroutine (WaitToOffObject (0.35f));
			}
		}
	}

	IEnumerator WaitToOffObject(float time)
	{
		yield return new WaitForSeconds (time);
		pickUpObject.SetActive (false);
		pickUpObject = null;
	}

	void Update()
	{
		vValue = ETCInput.GetAxis ("Vertical");
		hValue = ETCInput.GetAxis ("Horizontal");

		// Axes are read every frame even with no player; MovePlayer takes the horizontal value
		// first.
		if (playerController) {
			playerController.MovePlayer (hValue, vValue);
		}
	}

	public void ChangePlayerWeapon(int index)
	{
		if (isPlayerDied)
			return;
		playerController.SetPlayerWeapon (index);
	}
	#endregion

	public void TaskAchieved(TaskManager.TasksToDo achievedTask)
	{
		if (taskManager) {
			taskManager.TaskCompleted (achievedTask);
		}
	}
	public void GameCompleted(int cash,int health,int healthBonus)
	{
		hudController.ShowLevelComplete (cash, health,healthBonus);
		// Runs after the level-complete screen has been started, so its timers are already running
		// when input is cut.
		StopGameIsEnded ();
	}

	public void AddIndicator(Transform transform, int id = 0)
	{
		if(Greyman.OffScreenIndicator.instance)
			Greyman.OffScreenIndicator.instance.AddIndicator(transform, id);
	}

	public void RemoveIndicator(Transform transform)
	{
		if(Greyman.OffScreenIndicator.instance)
		 Greyman.OffScreenIndicator.instance.RemoveIndicator(transform);
	}

	#region stop Game

	public void StopGameIsEnded()
	{
		ambientSourcesParent.SetActive (false);
		hudController.EnableJoyStick (false);
		hudController.ActionClick (false);
		if (stopGame != null) {
			stopGame ();
		}
	}

	public GameObject ambientSourcesParent;

	#endregion



	public void DoSneek()
	{
		playerController.DoSneek ();
	}

	public void TakeDown()
	{
		playerController.TakeDown ();
	}


}
