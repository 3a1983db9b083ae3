/*
 * Follows a level from the typed intro through the bagger, the task order, the level-complete
 * panel, rewards, the pause menu and indicators, on levels 1 and 2 loaded through Play. The tests
 * drive the game with Play.Do commands and preset routes such as Play.Win2. They read HUD objects,
 * UI texts and images, Time.timeScale, AudioListener.volume and the PlayerPrefs keys Dollars,
 * LevelsCleared and Sound. Rewards and progress are checked as saved numbers, so the order of wins
 * within a test matters.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests
{
    [Fact]
    public void IntroTypesTheStoryLetterByLetterThenFadesOut()
    {
        GamePlayScene scene = Play.Level(1);
        // The story starts with one letter and has seven by 0.9 s. By 7.2 s all 45 characters are
        // typed, the text is hidden, and the parent's fade is partway through.
        Assert.Equal("T", scene.storyText.text);
        Play.Do("wait 0.9");
        Assert.Equal("Take th", scene.storyText.text);
        Play.Do("wait 6.3");
        GameObject story = scene.storyText.transform.parent.gameObject;
        Assert.Equal("Take the sword, open the box, beat the guard.", scene.storyText.text);
        Assert.False(scene.storyText.gameObject.activeSelf);
        Assert.True(story.GetComponent<FadeOutController1>().enabled);
        Assert.InRange(story.GetComponent<Image>().color.a, 0.1f, 0.9f);
        Play.Do("wait 1");
        Assert.False(story.activeSelf);
    }

    [Fact]
    public void StandingInTheBaggerLocksThePlayerThenOpensTheBoxAndReportsOnce()
    {
        GamePlayScene scene = Play.Level(1);
        BaggerBehaviour bagger = scene.baggers[0];
        GameObject filler = scene.hud.fillerImage.transform.parent.gameObject;
        Play.Do("start", "pick", "wait 1", "move 0 1", "wait 2");
        // Standing in the bagger shows the fill bar and turns off both the joystick and the hero
        // component.
        Assert.True(filler.activeSelf);
        Assert.InRange(scene.hud.fillerImage.fillAmount, 0.05f, 0.3f);
        Assert.False(scene.hud.joyStick.activeSelf || scene.hero.enabled);
        float z = scene.player.transform.position.z;
        Play.Do("wait 2.5");
        // While locked, the player has not moved in 2.5 s, and the bar is nearly full.
        Assert.Equal(z, scene.player.transform.position.z);
        Assert.InRange(scene.hud.fillerImage.fillAmount, 0.8f, 1f);
        Play.Do("wait 0.5");
        Assert.True(bagger.giftObj.activeSelf && bagger.boxAnimator.GetBool("openBox"));
        Assert.True(scene.hud.joyStick.activeSelf && scene.hero.enabled);
        // When the bar fills, the box opens with its gift, control returns, the filler hides and
        // the bagger's own collider is off. Half a second later the filler is still hidden.
        Assert.False(filler.activeSelf || bagger.GetComponent<Collider>().enabled);
        Assert.Equal("KillEnemyWithSowrd", scene.hud.taskText.text);
        Play.Do("wait 0.5");
        Assert.False(filler.activeSelf);
    }

    [Fact]
    public void LeavingTheBaggerEarlyUnlocksAndRestartsTheCount()
    {
        GamePlayScene scene = Play.Level(2);
        GameObject filler = scene.hud.fillerImage.transform.parent.gameObject;
        Play.Do("start", "move 0 1", "wait 2", "move 0 0", "wait 1");
        // Moving the player out of the bagger while locked hides the bar and gives control back
        // within one 0.05 s wait.
        scene.player.transform.position = new Vector3(0, 0, 3);
        Play.Do("wait 0.05");
        Assert.False(filler.activeSelf);
        Assert.True(scene.hud.joyStick.activeSelf && scene.hero.enabled);
        Play.Do("move 0 1");
        Play.Until(() => filler.activeSelf);
        Play.Do("move 0 0", "wait 2");
        // The count starts over on re-entry. At 2 s in, the bar is at 0.6 to 0.75, roughly a third
        // per second, and the gift appears between 2 and 3.1 s.
        Assert.InRange(scene.hud.fillerImage.fillAmount, 0.6f, 0.75f);
        Assert.False(scene.baggers[1].giftObj.activeSelf);
        Play.Do("wait 1.1");
        Assert.True(scene.baggers[1].giftObj.activeSelf);
    }

    [Fact]
    public void LastTaskFadesInThenShowsRowsInTurnWithCashPlusHealthAndSaves()
    {
        GamePlayScene scene = Play.Level(2);
        LevelCompleteHandler panel = scene.levelComplete;
        Play.Do("start", "move 0 1");
        Play.Until(() => scene.hud.screenFader.activeSelf);
        Play.Do("wait 0.5");
        // Reaching the last task starts the screen fade, which is partway through after 0.5 s. The
        // heading appears between 0.5 and 1.2 s, and the reward rows and buttons are all shown by
        // 4.7 s.
        Assert.InRange(scene.hud.screenFader.GetComponent<Image>().color.a, 0.3f, 0.7f);
        Assert.False(panel.levelClearHeading.activeSelf);
        Play.Do("wait 0.7");
        Assert.True(panel.levelClearHeading.activeSelf);
        Assert.False(panel.totalRewardParent.activeSelf);
        Play.Do("wait 3.5");
        Assert.True(panel.totalRewardParent.activeSelf && panel.healtBonusRow.activeSelf && panel.buttonParent.activeSelf);
        Assert.Equal("200", panel.rewardingCashText.text);
        Assert.Equal("100%", panel.healthRemainingVal.text);
        // The total is the level's 200 cash plus a 100 bonus for full health, giving 300, and that
        // is the number saved under Dollars.
        Assert.Equal("300", panel.totalRewardText.text);
        Assert.Equal(300, PlayerPrefs.GetInt("Dollars"));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsCleared"));
        // The HUD's level-complete object comes on only 0.5 s after the panel's rows.
        Assert.False(scene.hud.levelCompleteObj.activeSelf);
        Play.Do("wait 0.5");
        Assert.True(scene.hud.levelCompleteObj.activeSelf);
    }

    [Fact]
    public void FinishedVideoDoublesTheShownAndSavedTotalOnce()
    {
        GamePlayScene scene = Play.Level(2);
        Play.Do(Play.Win2);
        Assert.True(scene.levelComplete.doubleRewardBtn.interactable);
        Play.Do("double");
        // Doubling turns 300 into 600 in both the text and the save and disables the button, so a
        // second press leaves both at 600.
        Assert.Equal("600", scene.levelComplete.totalRewardText.text);
        Assert.False(scene.levelComplete.doubleRewardBtn.interactable);
        Play.Do("double");
        Assert.Equal("600", scene.levelComplete.totalRewardText.text);
        Assert.Equal(600, PlayerPrefs.GetInt("Dollars"));
    }

    [Fact]
    public void PauseStopsTimeAppliesSoundAndReplayOrHomeReload()
    {
        GamePlayScene scene = Play.Level(1);
        PlayerPrefs.SetInt("Sound", 0);
        // Sound is set to 0 before the level starts, so the pause panel opens showing the
        // sound-off sprite with volume 0.
        Play.Do("start", "move 0 1", "pick", "pause");
        Vector3 at = scene.player.transform.position;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(scene.hud.pausePanel.activeSelf);
        Assert.False(scene.hud.joyStick.activeSelf);
        Assert.Same(scene.hud.soundsOff, scene.hud.soundsImg.sprite);
        Assert.Equal(0f, AudioListener.volume);
        Play.Do("wait 1");
        // With timeScale at 0, a second of waiting neither moves the player nor removes the sword
        // pickup.
        Assert.Equal(at, scene.player.transform.position);
        Assert.True(scene.swordPickup.gameObject.activeSelf);
        Play.Do("sound");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Same(scene.hud.soundsOn, scene.hud.soundsImg.sprite);
        Assert.Equal(1f, AudioListener.volume);
        Play.Do("resume", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(scene.hud.pausePanel.activeSelf);
        Assert.True(scene.player.transform.position.z > at.z + 1);
        Assert.False(scene.swordPickup.gameObject.activeSelf);
        Play.Do("pause", "replay");
        // Replay loads a new scene with time running again and its intro panel up. Home then
        // leaves no current scene.
        Assert.NotSame(scene, GamePlayScene.Current);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GamePlayScene.Current.hud.introPanel.activeSelf);
        Play.Do("start", "pause", "home");
        Assert.Null(GamePlayScene.Current);
    }

    [Fact]
    public void IndicatorsFollowThePickupTheBaggerAndTheEnemy()
    {
        GamePlayScene scene = Play.Level(1);
        var targets = scene.indicators.targets;
        // The indicator list holds one target at a time: the pickup, then the bagger once the
        // sword is taken, then the enemy after the walk, and none once the enemy is dead.
        Assert.Same(scene.swordPickup.transform, Assert.Single(targets));
        Play.Do("start", "pick", "wait 1");
        Assert.Same(scene.baggers[0].transform, Assert.Single(targets));
        Play.Do("move 0 1", "wait 6.8", "move 0 0");
        Assert.Same(scene.enemy.transform, Assert.Single(targets));
        Play.Do("action", "action");
        Assert.Empty(targets);
    }

    [Fact]
    public void PickupSpinsTwoDegreesAFrame()
    {
        GamePlayScene scene = Play.Level(1);
        float before = scene.swordPickup.transform.localEulerAngles.y;
        Play.Do("wait 0.5");
        // At two degrees a frame, 20 degrees in 0.5 s means ten frames.
        Assert.Equal(before + 20, scene.swordPickup.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void TasksCountOnlyInOrderAndNotAfterTheLast()
    {
        GamePlayScene scene = Play.Level(1);
        // An out-of-order task is ignored: GoToBagger before GetSword leaves the text and the
        // hidden bagger unchanged.
        scene.controller.TaskAchieved(TaskManager.TasksToDo.GoToBagger);
        Assert.Equal("GetSword", scene.hud.taskText.text);
        Assert.False(scene.baggers[0].gameObject.activeSelf);
        scene.controller.TaskAchieved(TaskManager.TasksToDo.GetSword);
        Assert.Equal("GoToBagger", scene.hud.taskText.text);
        Assert.True(scene.baggers[0].gameObject.activeSelf);
        scene = Play.Level(2);
        Play.Do(Play.Win2);
        // Repeating a task after the last one does not add to the saved 300 dollars, even after 10
        // s.
        scene.controller.TaskAchieved(TaskManager.TasksToDo.GoToBagger);
        Play.Do("wait 10");
        Assert.Equal(300, PlayerPrefs.GetInt("Dollars"));
    }

    [Fact]
    public void EvenLevelAsksForRatingOddSetsRemoveAdsAndProgressOnlyGrows()
    {
        Play.Level(2);
        Play.Do(Play.Win2);
        // Winning level 2 shows the rating popup as the only dialog and leaves remove-ads off.
        Assert.Equal("RateUsPopUp", Assert.Single(Object.FindObjectsOfType<DialogBox>()).name);
        Assert.False(HudController.CheckRemoveAds);
        Play.Do("level 1");
        GamePlayScene scene = GamePlayScene.Current;
        Play.Do(Play.Win1);
        Assert.True(HudController.CheckRemoveAds);
        Assert.Empty(Object.FindObjectsOfType<DialogBox>());
        // Winning level 1 afterwards shows no dialog and keeps LevelsCleared at 2. It adds 100
        // plus the remaining health to the 300 already saved.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsCleared"));
        Assert.Equal(300 + 100 + (int)scene.player.health, PlayerPrefs.GetInt("Dollars"));
    }
}
