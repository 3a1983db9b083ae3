/*
 * Marks a pickable weapon for the scene controller: while enabled, its transform carries an
 * indicator of kind 0, removed on disable.
 */
using UnityEngine;

public class PickWeapon : MonoBehaviour
{
	public string weaponName;
	public bool canUse;
	public int  amoAmount;
	// Use this for initialization
	void OnEnable ()
	{
		if (GameSceneController.instance) {
			GameSceneController.instance.AddIndicator (transform, 0);
		}
	}

	void OnDisable ()
	{
		if (GameSceneController.instance) {
			GameSceneController.instance.RemoveIndicator (transform);
		}
	}

}
