/*
 * Drives the player's controls in level 1 by sending text commands through Play, then checks
 * position, facing, animator parameters, collider height, weapon state and HUD objects. Every test
 * begins with Play.Level(1), which clears saved prefs, so no test depends on progress left by
 * another. "wait n" lets n seconds of play pass, and each assert reads the state after that span.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void JoystickMovesAndTurnsThePlayerOnlyOnceStarted()
    {
        GamePlayScene scene = Play.Level(1);
        Transform player = scene.player.transform;
        // Moving before "start" must leave the player exactly at the origin, so the joystick does
        // nothing until the intro is dismissed.
        Play.Do("move 0 1", "wait 0.5");
        Assert.Equal(Vector3.zero, player.position);
        Play.Do("start", "wait 0.95");
        // A range, not an exact value, leaves room for the frame steps inside the wait.
        Assert.InRange(player.position.z, 3.9f, 4.1f);
        Assert.Equal(4f, scene.hero.a.GetFloat("Speed"));
        Play.Do("move 1 0", "wait 0.95");
        Assert.InRange(player.position.x, 3.9f, 4.1f);
        // A forward x above 0.8 shows the player turned to face the new direction rather than only
        // sliding sideways.
        Assert.True(player.forward.x > 0.8f);
        Play.Do("move 0 0", "wait 0.1");
        Assert.Equal(0f, scene.hero.a.GetFloat("Speed"));
    }

    [Fact]
    public void DragOnTheRightTurnsTheCameraOnlyOnceStarted()
    {
        GamePlayScene scene = Play.Level(1);
        Quaternion rest = scene.cameraTransform.localRotation;
        // Before "start", a drag must leave the camera rotation exactly unchanged.
        Play.Do("look 20 0");
        Assert.Equal(rest, scene.cameraTransform.localRotation);
        Play.Do("start", "look 20 0");
        Assert.InRange(scene.cameraTransform.localEulerAngles.y, 30f, 60f);
        Play.Do("look 0 20");
        // Euler angles wrap a negative pitch into 300–359, so an upward drag tilts the camera by
        // between 1 and 60 degrees below zero.
        Assert.InRange(scene.cameraTransform.localEulerAngles.x, 300f, 359f);
    }

    [Fact]
    public void JumpSneakCombatStoreAndNextWeaponDriveTheHero()
    {
        GamePlayScene scene = Play.Level(1);
        HudController hud = scene.hud;
        Play.Do("start", "jump");
        Assert.True(scene.hero.a.GetBool("Jump"));
        Play.Do("sneak", "wait 0.3");
        // Each "sneak" toggles the collider between 1.2 (sneaking) and 2 (standing).
        Assert.Equal(1.2f, scene.player.playerCollider.height);
        Play.Do("sneak", "wait 0.3");
        Assert.Equal(2f, scene.player.playerCollider.height);
        // While the weapon store is open, the combat button is disabled and the action button is
        // hidden.
        Play.Do("pick", "wait 1", "combat");
        Assert.True(hud.weaponStore.activeSelf);
        Assert.False(hud.combatButton.interactable || hud.actionBtn.activeSelf);
        // Choosing weapon 3 equips the rifle, closes the store, restores both buttons and shows
        // the crosshair for a ranged weapon.
        Play.Do("weapon 3");
        Assert.False(hud.weaponStore.activeSelf);
        Assert.True(hud.combatButton.interactable && hud.actionBtn.activeSelf);
        Assert.Equal(HeroCtrl.WeaponState.Rifle, scene.hero.weaponState);
        Assert.True(scene.player.crosshairObj.activeSelf);
        // Here "next" cycles Rifle, then None (crosshair hidden), then Sword, which is
        // weaponObjects[1].
        Play.Do("next");
        Assert.Equal(HeroCtrl.WeaponState.None, scene.hero.weaponState);
        Assert.False(scene.player.crosshairObj.activeSelf);
        Play.Do("wait 0.2", "next");
        Assert.Equal(HeroCtrl.WeaponState.Sword, scene.hero.weaponState);
        Assert.True(scene.hero.weaponObjects[1].activeSelf);
    }

    [Fact]
    public void PickingTheSwordStoresAndEquipsItThenHidesThePickup()
    {
        GamePlayScene scene = Play.Level(1);
        // The pick-up ray sees only pickups, so a civilian in between hides nothing.
        scene.civilians[0].transform.position = new Vector3(0, 0, 2);
        Play.Do("wait 0.05");
        Assert.True(scene.hud.pickUpBtn.activeSelf);
        Play.Do("start", "pick");
        // Weapon 1 is stored, the task moves to GoToBagger and the achievement clip plays once,
        // all before any time passes.
        Assert.True(scene.controller.weaponDetails.GetWeaponStatus(1));
        Assert.Equal("GoToBagger", scene.hud.taskText.text);
        Assert.Equal("achievement", scene.controller.taskManager.audioSource.lastClipPlayed.name);
        Assert.Equal(1, scene.controller.taskManager.audioSource.timesPlayed);
        Play.Do("wait 0.25");
        // At 0.25 s the pickup is still shown while the hero pulls the lever unarmed; by 0.45 s
        // the pickup and its button are gone and the sword is equipped.
        Assert.True(scene.swordPickup.gameObject.activeSelf);
        Assert.True(scene.hero.a.GetBool("PullLever"));
        Assert.Equal(HeroCtrl.WeaponState.None, scene.hero.weaponState);
        Play.Do("wait 0.2");
        Assert.False(scene.swordPickup.gameObject.activeSelf || scene.hud.pickUpBtn.activeSelf);
        Assert.Equal(HeroCtrl.WeaponState.Sword, scene.hero.weaponState);
        Assert.True(scene.hero.weaponObjects[1].activeSelf);
        // A picked-up ranged weapon shows the crosshair, as choosing it in the store does.
        scene.swordPickup.weaponName = "Bow";
        scene.swordPickup.gameObject.SetActive(true);
        Play.Do("wait 0.1", "pick", "wait 2");
        Assert.Equal(HeroCtrl.WeaponState.Bow, scene.hero.weaponState);
        Assert.True(scene.player.crosshairObj.activeSelf);
        // Turning away from a pickup hides the button.
        scene.swordPickup.gameObject.SetActive(true);
        Play.Do("wait 0.05");
        Assert.True(scene.hud.pickUpBtn.activeSelf);
        Play.Do("move 1 0", "wait 0.5", "move 0 0");
        Assert.False(scene.hud.pickUpBtn.activeSelf);
    }
}
