/*
 * Checks the player's weapons and the enemy's fight loop on levels loaded through Play: sword,
 * unarmed punch, knife takedown, bow, rifle and pistol damage, the enemy's patrol, alert and fire,
 * the player's death, and which damage type hurts whom. Most tests walk the player with Play.Do
 * commands or a preset route such as Play.ToEnemy. They then read HealthManager values, collider
 * flags, the last played clip and how many objects of a given name Play.Count finds. Each timed
 * check depends on the sum of the waits before it.
 */
using UnityEngine;
using Xunit;

public class CombatTests
{
    [Fact]
    public void SwordStrikeAndFKeyEachTakeHalfTheEnemysHealth()
    {
        GamePlayScene scene = Play.Level(1);
        // An enemy may have no audio source of its own.
        Object.Destroy(scene.enemy.GetComponent<AudioSource>());
        Play.Do(Play.ToEnemy);
        HealthManager health = scene.enemy.GetComponent<HealthManager>();
        Play.Do("action");
        // The sword hit takes 50 of the enemy's 100, and the f key below takes the other 50, which
        // kills it.
        Assert.Equal(50f, health.health);
        Assert.Equal(50f, scene.enemy.TotalHelath);
        // By the time the strike has landed, the sword's collider is already off again.
        Assert.False(scene.events.swordCollider.enabled);
        Assert.Equal("swordCombat", scene.player.audioSource.lastClipPlayed.name);
        Play.Do("f");
        Assert.True(scene.enemy.Dead);
        Assert.Equal(DamageManager.DamageType.sword, scene.enemy.killedWithWeapon);
        // Death replaces the enemy with exactly one object counted as EnemyRagdoll.
        Assert.Equal(1, Play.Count("EnemyRagdoll"));
    }

    [Fact]
    public void UnarmedPunchHurtsAndKnifeTakeDownKills()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do(Play.ToEnemy);
        // This first takedown, at full health and before combat mode, has not drawn the knife by
        // 0.3 s. The later one draws it within 0.25 s.
        Play.Do("takedown", "wait 0.3");
        Assert.False(scene.events.knife.activeSelf);
        // A short step forward brings the enemy within reach, and the unarmed hit takes 25 and
        // plays the kick clip.
        Play.Do("combat", "weapon 0", "move 0 1", "wait 0.1", "move 0 0", "action");
        Assert.Equal(75f, scene.enemy.GetComponent<HealthManager>().health);
        Assert.Equal("kick", scene.player.audioSource.lastClipPlayed.name);
        // A press that sets "secondPunch" strikes with the left arm.
        scene.hero.a.SetTrigger("secondPunch");
        scene.hud.ActionClick(true);
        Play.Do("wait 0.2");
        // At 0.2 s into the held press only the left arm's collider is on. After release and 0.3 s
        // more, the left punch has taken another 25.
        Assert.True(scene.events.leftArmCollider.enabled && !scene.events.rightArmCollider.enabled);
        scene.hud.ActionClick(false);
        Play.Do("wait 0.3");
        Assert.Equal(50f, scene.enemy.GetComponent<HealthManager>().health);
        // At half health the takedown kills outright with the knife, which shows with its collider
        // on and is put away again within 0.75 s of the command (0.25 + 0.5).
        Play.Do("takedown", "wait 0.25");
        Assert.True(scene.events.knife.activeSelf && scene.events.knifeCollider.enabled);
        Assert.True(scene.enemy.Dead);
        Assert.Equal(DamageManager.DamageType.playerTakeDownKnife, scene.enemy.killedWithWeapon);
        Play.Do("wait 0.5");
        Assert.False(scene.events.knife.activeSelf || scene.events.knifeCollider.enabled);
        // After the knife kill, the task text still reads KillEnemyWithSowrd.
        Assert.Equal("KillEnemyWithSowrd", scene.hud.taskText.text);
    }

    [Fact]
    public void ArrowFliesToTheEnemyAndRifleRayBleedsIt()
    {
        GamePlayScene scene = Play.Level(1);
        // This is the same route that enters the bagger in the bagger test, followed by a switch
        // to weapon 2, the bow. Play.Until then waits until the enemy is active.
        Play.Do("start", "pick", "wait 1", "move 0 1", "wait 2", "move 0 0", "combat", "weapon 2");
        Play.Until(() => scene.enemy.gameObject.activeSelf);
        HealthManager health = scene.enemy.GetComponent<HealthManager>();
        Play.Do("action");
        // The arrow is a flying object: right after the shot it exists and has done no damage, and
        // within 1 s it has hit for 50 and been removed.
        Assert.Equal(1, Play.Count("Arrow"));
        Assert.Equal(100f, health.health);
        Assert.Equal("bow", scene.player.audioSource.lastClipPlayed.name);
        Play.Do("wait 1");
        Assert.Equal(50f, health.health);
        Assert.Equal(0, Play.Count("Arrow"));
        Play.Do("combat", "weapon 3", "action");
        // The rifle acts at once, taking 20 (50 down to 30) and spawning one Blood effect. Both
        // the muzzle flash and the blood are gone a second later.
        Assert.Equal(30f, health.health);
        Assert.Equal(1, Play.Count("Blood"));
        Assert.True(scene.player.rifleMuzzleEffect.activeSelf);
        Assert.Equal("rifle", scene.player.audioSource.lastClipPlayed.name);
        Play.Do("wait 1");
        Assert.False(scene.player.rifleMuzzleEffect.activeSelf);
        Assert.Equal(0, Play.Count("Blood"));
    }

    [Fact]
    public void PistolRayOnAPlainColliderLeavesAnImpactAndBulletsExpire()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do("start", "combat", "weapon 4", "action");
        // With no enemy hit yet, the crosshair's ray stays in its place.
        Assert.Equal(new Vector3(0, -0.6f, 4.6f), scene.player.crossHairRaycaster.transform.localPosition);
        // The pistol's ray hits a collider that is not an enemy, so it leaves an Impact and no
        // Blood.
        Assert.Equal(1, Play.Count("Impact"));
        Assert.Equal(0, Play.Count("Blood"));
        Assert.True(scene.player.pistolMuzzleEffect.activeSelf);
        Assert.Equal("pistol", scene.player.audioSource.lastClipPlayed.name);
        // A spawned pistol bullet starting at z 0 is at z 4 to 6 after 0.5 s, which is about 8 to
        // 12 units a second along +z. It is destroyed within 1.1 s, and Unity's bool conversion
        // reads a destroyed object as false.
        GameObject bullet = Object.Instantiate(scene.player.bulletPistol, new Vector3(20, 1, 0), Quaternion.identity);
        Play.Do("wait 0.5");
        Assert.InRange(bullet.transform.position.z, 4f, 6f);
        Play.Do("wait 0.6");
        Assert.False(bullet);
    }

    [Fact]
    public void EnemyPatrolsAlertsItsNeighbourFiresAndDiesIntoARagdoll()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do(Play.PastBagger);
        ShipEnemy enemy = scene.enemy;
        // The other enemy only follows: it has no waypoints.
        enemy.Waypoints = new Transform[0];
        ShipEnemy other = Object.Instantiate(enemy, new Vector3(0, 0, 25), Quaternion.identity);
        other.BasicBehavior = ShipEnemy.Movement.IDLE;
        // After 3 s the patrolling enemy is between z 18.5 and about 22, the indicators already
        // list the copy, and neither enemy has noticed the player yet.
        Play.Do("wait 3");
        Assert.Contains(scene.indicators.targets, t => t == other.transform);
        Assert.InRange(enemy.transform.position.z, 18.5f, 22.01f);
        Assert.False(enemy.Alerted || other.Alerted);
        Play.Do("move 0 1");
        Play.Until(() => enemy.Alerted);
        // The copy turns alerted together with the first enemy while still more than 8 units from
        // the player, so the alert reached it through its neighbour.
        Assert.True(other.Alerted);
        Assert.True(Vector3.Distance(other.transform.position, scene.player.transform.position) > 8);
        // A drop in the player's health bar shows that the enemy has fired.
        Play.Until(() => scene.hud.playerHealthBar.fillAmount < 1);
        Play.Until(() => Vector3.Distance(enemy.transform.position, scene.player.transform.position) < 1.8f);
        // The gun is read before the kill because the enemy object is destroyed, as the check
        // below that it reads false shows.
        GameObject gun = enemy.GunObject;
        Play.Do("move 0 0", "action", "action");
        Assert.True(enemy.Dead);
        Assert.False(enemy);
        Assert.Equal(1, Play.Count("EnemyRagdoll"));
        // The dropped gun is unparented and falls under gravity on an enabled, solid box collider,
        // with its DamageManager turned off.
        Assert.Null(gun.transform.parent);
        Assert.True(gun.GetComponent<Rigidbody>().useGravity && gun.GetComponent<BoxCollider>().enabled);
        Assert.False(gun.GetComponent<DamageManager>().enabled || gun.GetComponent<BoxCollider>().isTrigger);
        Assert.True(scene.hud.screenFader.activeSelf);
    }

    [Fact]
    public void PlayerShotToZeroDiesStopsTheGameAndFailsTwoSecondsLater()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do(Play.ToEnemy);
        // The walk to the enemy already costs some health, leaving the bar between half and just
        // under full.
        Assert.InRange(scene.hud.playerHealthBar.fillAmount, 0.5f, 0.99f);
        Play.Until(() => scene.player.isPlayerDied);
        Assert.Equal(0f, scene.hud.playerHealthBar.fillAmount);
        Assert.True(scene.controller.isPlayerDied && scene.hero.a.GetBool("isDead"));
        Assert.Equal("die", scene.player.audioSource.lastClipPlayed.name);
        Assert.False(scene.hud.joyStick.activeSelf || scene.controller.ambientSourcesParent.activeSelf);
        // The fail panel appears between 1.9 and 2.1 s after death, and the enemy is no longer
        // alerted by then.
        Play.Do("wait 1.9");
        Assert.False(scene.enemy.Alerted);
        Assert.False(scene.hud.gameFailPanel.activeSelf);
        Play.Do("wait 0.2");
        Assert.True(scene.hud.gameFailPanel.activeSelf);
        Assert.Equal("You Lost your health... !!!", scene.hud.gameFailText.text);
    }

    [Fact]
    public void DeathIsHandledOnceAndItsFailPanelWaitsWhilePaused()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do(Play.ToEnemy);
        Play.Until(() => scene.player.isPlayerDied);
        // While the game is paused, 3 s of waiting does not bring the fail panel, so its delay
        // counts game time; 2 s after resuming, the panel shows.
        Play.Do("pause", "wait 3");
        Assert.False(scene.hud.gameFailPanel.activeSelf);
        Play.Do("resume", "wait 2");
        Assert.True(scene.hud.gameFailPanel.activeSelf);
        float health = scene.player.health;
        scene.hud.gameFailPanel.SetActive(false);
        scene.hero.a.ResetTrigger("isDead");
        // A hit after death changes nothing: health stays the same, isDead is not set again and no
        // panel returns.
        scene.player.PlayerDamage(10);
        Play.Do("wait 3");
        Assert.Equal(health, scene.player.health);
        Assert.False(scene.hero.a.GetBool("isDead") || scene.hud.gameFailPanel.activeSelf);
        Assert.False(scene.enemy.Alerted);
    }

    [Fact]
    public void EnemySwordHurtsOnlyThePlayerAndOtherTypesOnlyLayerZeroHitDetectors()
    {
        GamePlayScene scene = Play.Level(1);
        Play.Do("start");
        HealthManager first = scene.civilians[0].GetComponent<HealthManager>(), second = scene.civilians[1].GetComponent<HealthManager>();
        Vector3 up = Vector3.up, back = new Vector3(0, 1, -0.3f);
        // A copy of the enemy's gun with its collider on, placed on the player, takes 10 of the
        // player's health, drops the bar to 0.9 and moves the camera off its rest position.
        GameObject gun = Object.Instantiate(scene.enemy.GunObject, up, Quaternion.identity);
        gun.GetComponent<BoxCollider>().enabled = true;
        Play.Do("wait 0.05");
        Assert.Equal(90f, scene.player.health);
        Assert.Equal(0.9f, scene.hud.playerHealthBar.fillAmount, 3);
        Assert.NotEqual(new Vector3(0, 2, -4), scene.cameraTransform.localPosition);
        // With the gun moved onto the first civilian and the second civilian put on layer 8, the
        // first civilian loses 70. That matches the arrow's 50 plus the rifle's 20 seen against
        // the enemy, so the gun adds nothing. The layer-8 civilian takes nothing, and neither does
        // the player from the pistol bullet spawned beside it.
        gun.transform.position = first.transform.position + up;
        second.gameObject.layer = 8;
        Object.Instantiate(scene.player.bulletPistol, back, Quaternion.identity);
        Object.Instantiate(scene.player.bulletRifle, first.transform.position + back, Quaternion.identity);
        Object.Instantiate(scene.player.bulletRifle, second.transform.position + back, Quaternion.identity);
        GameObject arrow = Object.Instantiate(scene.player.arrow, first.transform.position + up, Quaternion.identity);
        Play.Do("wait 0.05");
        Assert.Equal(90f, scene.player.health);
        Assert.Equal(30f, first.health);
        Assert.Equal(100f, second.health);
        Assert.True(scene.civilians[0].GetComponent<Animator>().GetBool("Hit"));
        Play.Do("wait 0.2");
        Assert.False(arrow);
        Play.Do("wait 0.4");
        // The camera settles back at (0, 2, -4) within 0.7 s of the gun's hit.
        Assert.Equal(new Vector3(0, 2, -4), scene.cameraTransform.localPosition);
    }
}
