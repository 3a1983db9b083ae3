using UnityEngine;

/// <summary>
/// Walks the current level's tasks in order: shows each task's objects and name, and completes
/// the level after the last one.
/// </summary>
public class TaskManager : MonoBehaviour
{
	// Same members in the same order as Level.LevelTasks, so the two convert by value.
	public enum TasksToDo
	{
		GetSword,
		GetABow,
		GetARifle,
		GetAPistol,
		GoToBagger,
		KillACivilian,
		GoToAShop,
		KillASolider,
		GetAKey,
		KillCivilianWithoutAnyArmour,
		KillCivilianWithSword,
		KillCivilianWithBow,
		KillCivilianWithRifle,
		KillCivilianWithPistol,
		KillEnemyWithoutAnyArmour,
		KillEnemyWithSowrd,
		KillEnemyWithBow,
		KillEnemyWithRifle,
		KillEnemyWithPistol,
		TakeDownEnemy,
		TakeDownCivilian
	}

	public AudioSource audioSource;
	public AudioClip achievementSound;

	Level level;
	int currentTask;

	public void AddTask (Level newLevel)
	{
		level = newLevel;
		currentTask = 0;
		ShowTask (currentTask);
	}

	/// <summary>
	/// Tasks are done in sequence, so only a report of the current task counts. Once the level is
	/// done, further reports do nothing.
	/// </summary>
	public void TaskCompleted (TasksToDo task)
	{
		if (!level || currentTask >= level.totalTasks || currentTask >= level.levelTasks.Length)
			return;
		if ((int)task != (int)level.levelTasks [currentTask])
			return;
		currentTask++;
		if (currentTask >= level.totalTasks) {
			if (GameSceneController.instance) {
				// The health bonus equals the health left at this moment.
				int health = (int)GameSceneController.instance.playerController.health;
				GameSceneController.instance.GameCompleted (level.levelRewardingCash, health, health);
			}
		} else {
			ShowTask (currentTask);
		}
	}

	public void PlayAchievementSound ()
	{
		if (audioSource && achievementSound) {
			audioSource.PlayOneShot (achievementSound);
		}
	}

	void ShowTask (int index)
	{
		if (index < level.taskObjects.Length) {
			level.EnableTaskObjects (index);
		}
		GameSceneController controller = GameSceneController.instance;
		if (index < level.levelTasks.Length && controller && controller.hudController) {
			controller.hudController.UpdateTaskText (level.levelTasks [index].ToString ());
		}
	}
}
