/*
 * Turns UI input into flags and calls on heroController, fires bow, rifle and pistol shots by
 * raycasting from crossHairRaycaster, and keeps the player's health. Button handlers such as
 * JumpPlayer set a one-shot flag on the hero and start OffBools, which clears the flags 0.1 s
 * later, so each press acts as a short pulse. Each frame, Update casts a ray from rayCastObj to
 * switch GameSceneController's pick-up button on or off. Shots and damage report to the scene
 * controller, its HUD and ShakeCamera when those singletons exist.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Receives every movement, attack and weapon command; its animator a is also read and
	/// triggered directly from here.
	/// </summary>
	public HeroCtrl heroController;
	/// <summary>
	/// Random roll reused by ActionPress to pick an attack variant; it has no meaning between
	/// presses.
	/// </summary>
	private int attackValue;
	public LayerMask weaponToPickLayer;
	public GameObject rayCastObj;
	/// <summary>
	/// Shared by the pick-up ray in Update and by GetDestination; each call overwrites it.
	/// </summary>
	private RaycastHit hit;
	/// <summary>
	/// While true, Update applies 100 damage every frame, so with the default health of 100 the
	/// player dies on the first frame it is set.
	/// </summary>
	public bool isDamagePlayer;
	public Transform bowSpawnPoint, rifleBulletSpawnPoint, pistolSpawnPoint;
	public GameObject arrow, bulletRifle, bulletPistol;
	public GameObject pistolMuzzleEffect, rifleMuzzleEffect;
	// Damage impacts for tools    
	public float bowDamageImpact = 50f;
	/// <summary>
	/// Maximum length of the bow, rifle and pistol rays; anything farther is not hit.
	/// </summary>
	public float damageRange = 100f;
	public float pistolDamageImpact = 10f;
	public float rifleDamageImpact = 20f;
	/// <summary>
	/// Position the crosshair raycaster moves to after a bow shot when the last enemy is within 2
	/// units.
	/// </summary>
	public GameObject bowRaycast;
	private RaycastHit bowHit;

	[Header ("Shooting")]
	[Space (5)]
	public GameObject crossHairRaycaster;
	private RaycastHit pistolBulletHit;
	private RaycastHit rifleBulletHit;
	public GameObject bloodEffect;
	public GameObject impactEffect;
	/// <summary>
	/// Saved in Start; ResetCrossHairPos restores it after a close-range shot has moved the
	/// raycaster.
	/// </summary>
	private Vector3 crossHairRaycasterLocalPosition;
	/// <summary>
	/// Last ShipEnemy root hit by any shot; it stays set across later shots until that object is
	/// destroyed.
	/// </summary>
	public GameObject enemy;
	/// <summary>
	/// Player-to-enemy distance from the latest shot that had an enemy, compared with 2 units to
	/// choose where the raycaster sits.
	/// </summary>
	private float distance;

	/// <summary>
	/// Set once health reaches zero; after that PlayerDamage ignores every call.
	/// </summary>
	public bool isPlayerDied;
	// Health For Player
	public float health = 100f;
	public AudioClip dieSound;
	public AudioSource audioSource;
	public AudioClip swordDrawSound;
	public AudioClip swordCombatSound;
	public AudioClip rifleShootSound;
	public AudioClip pistolShootSound;
	public AudioClip kickSound;
	public AudioClip bowCombatSound;

	public GameObject crosshairObj;

	public CapsuleCollider playerCollider;
	/// <summary>
	/// Capsule center Y and height for standing (original) and sneaking (sneek);
	/// ChangePlayerColliderValues picks one pair.
	/// </summary>
	public float originalYValue;
	public float sneekYValue;
	public float originalHeightValue;
	public float sneekHeightValue;
	private bool isSneek;

	/// <summary>
	/// Must run before any shot, because ResetCrossHairPos restores the local position saved here.
	/// </summary>
	void Start ()
	{
		crossHairRaycasterLocalPosition = crossHairRaycaster.transform.localPosition;
	}
	// Update is called once per frame
	void Update ()
	{
		// The ray has no length limit and hits only objects on weaponToPickLayer.
		if (Physics.Raycast (rayCastObj.transform.position, rayCastObj.transform.forward, out hit, Mathf.Infinity, weaponToPickLayer)) {
			Debug.DrawRay (rayCastObj.transform.position, rayCastObj.transform.forward, Color.blue);
			// Only colliders tagged PickWeapon show the pick-up button, passing that object along;
			// any other hit on the layer, or no hit, hides it, so the button follows the ray every
			// frame.
			if (hit.collider.tag.Equals ("PickWeapon")) {
				print ("key found");
				if (GameSceneController.instance) {
					GameSceneController.instance.EnablePickUpBtn (true, hit.collider.gameObject);
				}
			} else {
				if (GameSceneController.instance) {
					GameSceneController.instance.EnablePickUpBtn (false, null);
				}
			}
		} else if (GameSceneController.instance) {
			GameSceneController.instance.EnablePickUpBtn (false, null);
		}
		// Repeats every frame while the flag stays on; after death PlayerDamage returns at once.
		if (isDamagePlayer) {
			PlayerDamage (100f);
		}
	}

	/// <summary>
	/// Called with true on press and false on release, and zeroes move speed first. Unarmed, the
	/// flag follows the press, and a roll of 0..5 triggers the second punch only on 5 (1 in 6). In
	/// combat with a sword, a roll of 0..4 picks the second attack only on 3 (1 in 5), otherwise
	/// the first; other weapons set both doAtk1Down and doAtk1.
	/// </summary>
	public void ActionPress (bool isPress)
	{
		heroController.moveSpeed = 0;
		if (heroController.baseState == HeroCtrl.BaseState.WeaponLess) {
			heroController.doAtk1Down = isPress;
			attackValue = Random.Range (0, 6);
			if (attackValue == 5) {
				heroController.a.SetTrigger ("secondPunch");
			}
		}
		if (heroController.baseState == HeroCtrl.BaseState.Combat) {
			if (heroController.weaponState == HeroCtrl.WeaponState.Sword) {
				attackValue = Random.Range (0, 5);
				if (attackValue == 3) {
					heroController.doAtk2Down = isPress;
				} else {
					heroController.doAtk1Down = isPress;
				}
			} else {
				heroController.doAtk1Down = isPress;
				heroController.doAtk1 = isPress;
			}

			// On release both down flags are cleared whichever one the roll chose, so no attack
			// stays held.
			if (!isPress) {
				heroController.doAtk2Down = isPress;
				heroController.doAtk1Down = isPress;
			}
		} else { 
			// Any state other than WeaponLess or Combat simply mirrors the press into doAtk1Down.
			heroController.doAtk1Down = isPress;
		}
	}

	/// <summary>
	/// Clears all the one-shot hero flags after the delay, whichever one its caller set.
	/// </summary>
	IEnumerator OffBools (float time)
	{
		yield return new WaitForSeconds (time);
		heroController.doAtk1Down = false;
		heroController.doAtk2 = false;
		heroController.doAtk1Down = false;
		heroController.doAtk2Down = false;
		heroController.doJumpDown = false;
		heroController.doCombat = false;
		heroController.doNextWeapon = false;
		heroController.doPullLever = false;
		heroController.doSneak = false;
	}

	public void MovePlayer (float xValue, float yValue)
	{
		heroController.MovePlayer (xValue, yValue);
	}

	public void JumpPlayer ()
	{
		heroController.doJumpDown = true;
		StartCoroutine (OffBools (0.1f));
	}

	public void ChangeWeapon ()
	{
		heroController.doNextWeapon = true;
		StartCoroutine (OffBools (0.1f));
	}

	public void CombatMode ()
	{
		heroController.doCombat = true;
		StartCoroutine (OffBools (0.1f));
	}

	/// <summary>
	/// Entry point for a pick-up; the work runs in PickUpObject so it can wait between steps.
	/// </summary>
	public void PickUpAnim (string nameOfWeapon)
	{
		StartCoroutine (PickUpObject (nameOfWeapon));
	}

	/// <summary>
	/// After 0.1 s the hero's states are disabled and the pull-lever animation is pulsed; 0.3 s
	/// later the weapon is granted. Matching is case-sensitive, and names other than Sword, Bow,
	/// Rifle and Pistol play the animation but grant nothing.
	/// </summary>
	IEnumerator PickUpObject (string weaponName)
	{
		yield return new WaitForSeconds (0.1f);
		heroController.DisableAll ();
		heroController.doPullLever = true;
		StartCoroutine (OffBools (0.1f));
		yield return new WaitForSeconds (0.3f);
		if (weaponName.Equals ("Sword")) {
			heroController.PickUpObject (HeroCtrl.WeaponState.Sword);
		} else if (weaponName.Equals ("Bow")) {
			heroController.PickUpObject (HeroCtrl.WeaponState.Bow);
		} else if (weaponName.Equals ("Rifle")) {
			heroController.PickUpObject (HeroCtrl.WeaponState.Rifle);
		} else if (weaponName.Equals ("Pistol")) {
			heroController.PickUpObject (HeroCtrl.WeaponState.Pistol);
		}
	}

	/// <summary>
	/// Sneaking is cleared first so the new weapon does not start crouched. Indexes 0 and 1 hide
	/// the crosshair; any other index shows it.
	/// </summary>
	public void SetPlayerWeapon (int index)
	{
		if (heroController.a.GetBool ("Sneaking")) {
			heroController.a.SetBool ("Sneaking", false);
		}
		heroController.SetPlayerWeapon (index);
		if (index == 0 || index == 1) {
			EnableCrossHair (false);
		} else {
			EnableCrossHair (true);
		}
	}

	/// <summary>
	/// The collider is resized 0.2 s later, after the 0.1 s sneak pulse has ended, by reading the
	/// animator's Sneaking bool.
	/// </summary>
	public void DoSneek ()
	{
		heroController.doSneak = true;
		Invoke ("ChangePlayerColliderValues", 0.2f);
		StartCoroutine (OffBools (0.1f));
	}
		
	IEnumerator PlayWeaponAnim (float time)
	{
		yield return new WaitForSeconds (time);

	}

	/// <summary>
	/// When the ray hits nothing within damageRange, nothing happens: no arrow and no sound. On a
	/// hit the arrow spawns at bowSpawnPoint and its MoveBullet is sent to the hit point; no damage
	/// is applied here, unlike the guns.
	/// </summary>
	public void InstantiateBow ()
	{
		if (Physics.Raycast (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward, out bowHit, damageRange)) {
			Debug.DrawRay (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward * damageRange, Color.green);
			if (bowHit.collider.gameObject.GetComponent<HitDetector> ()) {
				// enemy is the last ShipEnemy hit, so the distance checks measure to it.
				if (bowHit.collider.gameObject.GetComponentInParent<ShipEnemy> ()) {
					enemy = bowHit.collider.gameObject.GetComponentInParent<ShipEnemy> ().gameObject;
				}
				print ("enemy found");
			}
			// The raycaster is moved after this shot's ray, so the move affects the next shot.
			// Example: an enemy 1.5 units away puts it at bowRaycast; at 3 units it goes back to
			// its saved place.
			if (enemy) {
				distance = Vector3.Distance (this.gameObject.transform.position, enemy.transform.position);
			}
			// With no enemy, or one since destroyed, the raycaster goes back to its saved place.
			if (enemy && distance <= 2) {
				crossHairRaycaster.gameObject.transform.position = bowRaycast.transform.position;
			} else {
				ResetCrossHairPos ();
			}
			// Rotation comes from this object's local rotation, not from the ray; MoveBullet
			// steers the arrow toward bowHit.point.
			GameObject arrowObject = Instantiate (arrow, bowSpawnPoint.transform.position, transform.localRotation);
			if (arrowObject.GetComponentInChildren<MoveBullet> ()) {
				arrowObject.GetComponentInChildren<MoveBullet> ().destinationPosition = bowHit.point;
			}
			PlayBowCombatShootSound ();
		}
	}

	/// <summary>
	/// gunId 1 fires the rifle and 2 the pistol; any other value does nothing. A ray hit on a
	/// HitDetector applies the gun's impact and spawns blood; a hit on anything else spawns
	/// impactEffect, and both effects are destroyed after 1 s. Unlike the bow, the muzzle flash and
	/// sound play even on a miss.
	/// </summary>
	public void InstantiateRifleBullet (int gunId)
	{
		if (gunId == 1) {
			if (Physics.Raycast (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward, out rifleBulletHit, damageRange)) {
				Debug.DrawRay (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward * damageRange, Color.green);
				if (rifleBulletHit.collider.gameObject.GetComponent<HitDetector> ()) {
					if (rifleBulletHit.collider.gameObject.GetComponentInParent<ShipEnemy> ()) {
						enemy = rifleBulletHit.collider.gameObject.GetComponentInParent<ShipEnemy> ().gameObject;
					}
					print ("enemy found");
					Debug.Log (rifleBulletHit.collider.gameObject.name);	
					rifleBulletHit.collider.gameObject.GetComponent<HitDetector> ().ApplyDamage (rifleDamageImpact, DamageManager.DamageType.bulletRifle);
					if (bloodEffect) {
						GameObject blood = Instantiate (bloodEffect, rifleBulletHit.point, Quaternion.LookRotation (rifleBulletHit.normal));
						Destroy (blood, 1f);
					}
				} else { 
					GameObject impact = Instantiate (impactEffect, rifleBulletHit.point, Quaternion.LookRotation (rifleBulletHit.normal));
					Destroy (impact, 1f);
				}
			}
			if (enemy) {
				distance = Vector3.Distance (this.gameObject.transform.position, enemy.transform.position);
			}
			// With an enemy 2 units away or closer, the next rifle ray starts from the rifle spawn
			// point instead of the saved raycaster position.
			if (enemy && distance <= 2) {
				crossHairRaycaster.gameObject.transform.position = rifleBulletSpawnPoint.position;
			} else {
				ResetCrossHairPos ();
			}
			rifleMuzzleEffect.SetActive (true);
			PlayRifleShootSound ();
			// The Invoke turns off both muzzle effects after 1 s, so a shot fired within that
			// second loses its flash when the earlier Invoke runs.
			Invoke ("OffMuzzleEffect", 1f);
		} else if (gunId == 2) {
			if (Physics.Raycast (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward, out pistolBulletHit, damageRange)) {
				Debug.DrawRay (crossHairRaycaster.transform.position, crossHairRaycaster.transform.forward * damageRange, Color.green);
				if (pistolBulletHit.collider.gameObject.GetComponent<HitDetector> ()) {
					if (pistolBulletHit.collider.gameObject.GetComponentInParent<ShipEnemy> ()) {
						enemy = pistolBulletHit.collider.gameObject.GetComponentInParent<ShipEnemy> ().gameObject;
					}
					print ("enemy found");
					Debug.Log (pistolBulletHit.collider.gameObject.name);

					pistolBulletHit.collider.gameObject.GetComponent<HitDetector> ().ApplyDamage (pistolDamageImpact, DamageManager.DamageType.bulletPistol);
					if (bloodEffect) {
						GameObject blood = Instantiate (bloodEffect, pistolBulletHit.point, Quaternion.LookRotation (pistolBulletHit.normal));
						Destroy (blood, 1f);
					}
				} else { 
					GameObject impact = Instantiate (impactEffect, pistolBulletHit.point, Quaternion.LookRotation (pistolBulletHit.normal));
					Destroy (impact, 1f);
				}
			}
			if (enemy) {
				distance = Vector3.Distance (this.gameObject.transform.position, enemy.transform.position);
			}
			if (enemy && distance <= 2) {
				crossHairRaycaster.gameObject.transform.position = pistolSpawnPoint.position;
			} else {
				ResetCrossHairPos ();
			}
			pistolMuzzleEffect.SetActive (true);
			PlayPistolShootSound ();
			Invoke ("OffMuzzleEffect", 1f);
		}
	}

	public void ResetCrossHairPos ()
	{
		crossHairRaycaster.gameObject.transform.localPosition = crossHairRaycasterLocalPosition;
		print ("crossHairRaycaster Pos" + crossHairRaycaster.gameObject.transform.localPosition);
	}

	public void OffMuzzleEffect ()
	{
		pistolMuzzleEffect.SetActive (false);
		rifleMuzzleEffect.SetActive (false);
	}

	/// <summary>
	/// Subtracts damage from health. At zero or below, the player is marked dead once, the death
	/// trigger and sound play, the camera shakes, the HUD bar shows 0 of 100, and the game stops
	/// with the fail message. Otherwise the hit trigger plays and the bar shows the remaining
	/// health against a fixed maximum of 100. Example: health 30 and damage 10 shows 20/100, while
	/// damage 40 reaches -10 and ends the game.
	/// </summary>
	public void PlayerDamage (float damage)
	{
		if (isPlayerDied)
			return;
		health -= damage;
		if (health <= 0) {
			isPlayerDied = true;
			OffMuzzleEffect ();
			if (GameSceneController.instance) {
				GameSceneController.instance.isPlayerDied = true;
			}
			heroController.a.SetTrigger ("isDead");
			audioSource.PlayOneShot (dieSound);
			if (ShakeCamera.instance) {
				ShakeCamera.instance.ShakeCameraMine (0.5f, 0.5f);
			}
			if (GameSceneController.instance) {
				GameSceneController.instance.hudController.UpdatePlayerHealthBar (0, 100);
				GameSceneController.instance.StopGameIsEnded ();
				GameSceneController.instance.hudController.GameFail ("You Lost your health... !!!");
			}
		} else {
			heroController.a.SetTrigger ("isHit");
			if (ShakeCamera.instance) {
				ShakeCamera.instance.ShakeCameraMine (0.5f, 0.5f);
			}
			if (GameSceneController.instance) {
				GameSceneController.instance.hudController.UpdatePlayerHealthBar (health, 100);
			}
		}
		
	}

	/// <summary>
	/// Only an unarmed hero plays the takedown; in any other state the call does nothing.
	/// </summary>
	public void TakeDown ()
	{
		if (heroController.baseState == HeroCtrl.BaseState.WeaponLess) {
			heroController.a.SetTrigger ("isTakeDown");
		}
	}

	public void PlaySwordDrawSound ()
	{

		audioSource.PlayOneShot (swordDrawSound);
	}

	public void PlaySwordCombatSound ()
	{
		audioSource.PlayOneShot (swordCombatSound);
	}

	public void PlayRifleShootSound ()
	{
		audioSource.PlayOneShot (rifleShootSound);
	}

	public void PlayPistolShootSound ()
	{
		audioSource.PlayOneShot (pistolShootSound);
	}

	public void PlayKickSound ()
	{
		audioSource.PlayOneShot (kickSound);
	}

	public void PlayBowCombatShootSound ()
	{

		audioSource.PlayOneShot (bowCombatSound);
	}

	public void EnableCrossHair (bool isEnable)
	{
		crosshairObj.SetActive (isEnable);
	}

	/// <summary>
	/// Matches the capsule to the animator's Sneaking bool; center X and Z are always set to 0.
	/// </summary>
	public void ChangePlayerColliderValues ()
	{
		isSneek = heroController.a.GetBool ("Sneaking");
		if (isSneek) {
			playerCollider.center = new Vector3 (0, sneekYValue, 0);
			playerCollider.height = sneekHeightValue;
		} else {
			playerCollider.center = new Vector3 (0, originalYValue, 0);
			playerCollider.height = originalHeightValue;
		}
	}

	/// <summary>
	/// Separate from crossHairRaycaster and read only by GetDestination.
	/// </summary>
	public GameObject crosshair;

	/// <summary>
	/// Returns the first point hit by an unlimited ray on any layer, or Vector3.zero when nothing
	/// is hit, so a miss looks like a hit at the origin. It also overwrites the shared hit field.
	/// </summary>
	public Vector3 GetDestination ()
	{
		if (Physics.Raycast (crosshair.transform.position, crosshair.transform.forward, out hit)) {
			Debug.DrawRay (crosshair.transform.position, hit.point - crosshair.transform.position, Color.red);
			return hit.point;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Public coroutine that callers must run through StartCoroutine; it toggles the sword holster
	/// after waitTime.
	/// </summary>
	public IEnumerator SwordRendererHandler (bool isEnable, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		heroController.EnableSwordHolster (isEnable);
	}
}
