using UnityEngine;
using System.Collections.Generic;

public class WeaponInventory : MonoBehaviour
{
	[System.Serializable]
	public class Weapon
	{
		public string weaponName;
		public bool canUse;
		public int amo;
	}

	// Indices match HeroCtrl.WeaponState: 0 None, 1 Sword, 2 Bow, 3 Rifle, 4 Pistol.
	public List<Weapon> weapons = new List<Weapon> () {
		new Weapon () { weaponName = "None", canUse = true, amo = 0 },
		new Weapon () { weaponName = "Sword", canUse = false, amo = 0 },
		new Weapon () { weaponName = "Bow", canUse = false, amo = 0 },
		new Weapon () { weaponName = "Rifle", canUse = false, amo = 0 },
		new Weapon () { weaponName = "Pistol", canUse = false, amo = 0 }
	};

	public bool GetWeaponStatus (int index)
	{
		if (index < 0 || index >= weapons.Count)
			return false;
		return weapons [index].canUse;
	}

	/// <summary>
	/// Updates the weapon with this name, adding the ammo to what it has, or appends a new one.
	/// </summary>
	public void AddWeapon (string weaponName, bool canUse, int amo)
	{
		for (int i = 0; i < weapons.Count; i++) {
			if (weapons [i].weaponName == weaponName) {
				weapons [i].canUse = canUse;
				weapons [i].amo += amo;
				return;
			}
		}
		weapons.Add (new Weapon () { weaponName = weaponName, canUse = canUse, amo = amo });
	}

	/// <summary>
	/// Makes the weapon usable and reports its pickup task. Names are case-sensitive, as in
	/// PlayerController.
	/// </summary>
	public void PickUpWeapon (string weaponName)
	{
		AddWeapon (weaponName, true, 0);
		if (!GameSceneController.instance)
			return;
		if (weaponName.Equals ("Sword")) {
			GameSceneController.instance.TaskAchieved (TaskManager.TasksToDo.GetSword);
		} else if (weaponName.Equals ("Bow")) {
			GameSceneController.instance.TaskAchieved (TaskManager.TasksToDo.GetABow);
		} else if (weaponName.Equals ("Rifle")) {
			GameSceneController.instance.TaskAchieved (TaskManager.TasksToDo.GetARifle);
		} else if (weaponName.Equals ("Pistol")) {
			GameSceneController.instance.TaskAchieved (TaskManager.TasksToDo.GetAPistol);
		}
	}
}
