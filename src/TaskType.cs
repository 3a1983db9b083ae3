using UnityEngine;

/// <summary>
/// The task an object stands for; its owner calls TaskCompleted when the player has done it.
/// </summary>
public class TaskType : MonoBehaviour
{
	public TaskManager.TasksToDo taskType;

	public void TaskCompleted ()
	{
		if (GameSceneController.instance) {
			GameSceneController.instance.TaskAchieved (taskType);
		}
	}
}
