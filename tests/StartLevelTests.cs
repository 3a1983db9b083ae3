/*
 * Checks level 1's opening state, its first task and intro panel, then that "start" swaps the
 * intro for the joystick and enables touch.
 */
using Xunit;

public class StartLevelTests
{
    [Fact]
    public void LevelOneStartsAtItsFirstTaskAndStartHidesTheIntro()
    {
        GamePlayScene scene = Play.Level(1);
        Assert.Equal("GetSword", scene.hud.taskText.text);
        Assert.True(scene.hud.introPanel.activeSelf);
        Assert.False(scene.hud.joyStick.activeSelf);
        Play.Do("start");
        Assert.False(scene.hud.introPanel.activeSelf);
        Assert.True(scene.hud.joyStick.activeSelf);
        Assert.True(scene.controller.canTouch);
    }
}
