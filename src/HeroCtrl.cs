using UnityEngine;

/// <summary>
/// The player's character controller. PlayerController sets the input flags and the joystick
/// values; Update turns them into animator parameters and ground movement, so a disabled
/// controller locks the player.
/// </summary>
public class HeroCtrl : MonoBehaviour
{
	public Animator a;
	public float moveSpeed;
	public float walkSpeed = 4;
	// Each moving frame turns the player by turnSpeed * deltaTime / 180 of the turn left toward
	// the move direction.
	public float turnSpeed = 360;

	public enum BaseState
	{
		WeaponLess,
		Combat
	}
	public BaseState baseState;

	// Same indices as WeaponInventory.weapons.
	public enum WeaponState
	{
		None,
		Sword,
		Bow,
		Rifle,
		Pistol
	}
	public WeaponState weaponState;
	// Indexed by WeaponState; entry 0 may be null.
	public GameObject[] weaponObjects;
	public GameObject holsterSword;

	public bool doAtk1Down, doAtk1, doAtk2, doAtk2Down, doJumpDown, doCombat, doNextWeapon, doPullLever, doSneak;
	// The flag values seen last frame, so a flag held for several frames fires only once.
	bool wasAtk1Down, wasAtk2Down, wasJumpDown, wasCombat, wasNextWeapon, wasPullLever, wasSneak;
	float inputX, inputY;

	const int weaponCount = 5;

	void Awake ()
	{
		if (!a) {
			a = GetComponent<Animator> ();
		}
	}

	void Update ()
	{
		if (Pressed (doAtk1Down, ref wasAtk1Down)) {
			a.SetTrigger ("Attack1");
		}
		if (Pressed (doAtk2Down, ref wasAtk2Down)) {
			a.SetTrigger ("Attack2");
		}
		if (Pressed (doJumpDown, ref wasJumpDown)) {
			a.SetTrigger ("Jump");
		}
		if (Pressed (doPullLever, ref wasPullLever)) {
			a.SetTrigger ("PullLever");
		}
		if (Pressed (doCombat, ref wasCombat)) {
			if (baseState == BaseState.Combat) {
				baseState = BaseState.WeaponLess;
			} else {
				baseState = BaseState.Combat;
			}
			a.SetBool ("Combat", baseState == BaseState.Combat);
		}
		if (Pressed (doNextWeapon, ref wasNextWeapon)) {
			NextWeapon ();
		}
		if (Pressed (doSneak, ref wasSneak)) {
			a.SetBool ("Sneaking", !a.GetBool ("Sneaking"));
		}
		Move ();
	}

	/// <summary>
	/// True in the frame a flag turns on; it remembers the flag for the next frame.
	/// </summary>
	static bool Pressed (bool isDown, ref bool wasDown)
	{
		bool pressed = isDown && !wasDown;
		wasDown = isDown;
		return pressed;
	}

	/// <summary>
	/// Only stores the joystick values; Update moves the player with them.
	/// </summary>
	public void MovePlayer (float x, float y)
	{
		inputX = x;
		inputY = y;
	}

	void Move ()
	{
		Vector3 direction = new Vector3 (inputX, 0, inputY);
		moveSpeed = walkSpeed * Mathf.Clamp01 (direction.magnitude);
		if (moveSpeed > 0) {
			transform.position += direction.normalized * moveSpeed * Time.deltaTime;
			// Slerp by a fraction of the remaining turn each frame: fast for large turns, easing
			// in at the end.
			Quaternion targetRotation = Quaternion.LookRotation (direction);
			transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, Mathf.Clamp01 (turnSpeed * Time.deltaTime / 180f));
		}
		a.SetFloat ("Speed", moveSpeed);
	}

	public void SetIdleState ()
	{
		inputX = 0;
		inputY = 0;
		moveSpeed = 0;
		if (a) {
			a.SetFloat ("Speed", 0);
		}
	}

	/// <summary>
	/// Goes to the next usable weapon after the current one, wrapping round to None.
	/// </summary>
	void NextWeapon ()
	{
		if (!GameSceneController.instance || !GameSceneController.instance.weaponDetails)
			return;
		for (int i = 1; i < weaponCount; i++) {
			int index = ((int)weaponState + i) % weaponCount;
			if (GameSceneController.instance.weaponDetails.GetWeaponStatus (index)) {
				// PlayerController's SetPlayerWeapon also sets the crosshair for the new weapon.
				GameSceneController.instance.playerController.SetPlayerWeapon (index);
				return;
			}
		}
	}

	public void SetPlayerWeapon (int index)
	{
		weaponState = (WeaponState)index;
		if (index == 0) {
			baseState = BaseState.WeaponLess;
		} else {
			baseState = BaseState.Combat;
		}
		a.SetBool ("Combat", baseState == BaseState.Combat);
		a.SetFloat ("WeaponState", index);
		DisableAll ();
		if (index >= 0 && index < weaponObjects.Length && weaponObjects [index]) {
			weaponObjects [index].SetActive (true);
		}
	}

	public void PickUpObject (WeaponState weapon)
	{
		GameSceneController.instance.playerController.SetPlayerWeapon ((int)weapon);
	}

	public void DisableAll ()
	{
		for (int i = 0; i < weaponObjects.Length; i++) {
			if (weaponObjects [i]) {
				weaponObjects [i].SetActive (false);
			}
		}
	}

	public void EnableSwordHolster (bool isEnable)
	{
		if (holsterSword) {
			holsterSword.SetActive (isEnable);
		}
	}
}
