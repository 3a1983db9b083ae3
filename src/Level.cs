/*
 * Holds one level's setup: spawn point, ordered task list, task count, reward cash and groups of
 * objects tied to task indices. Awake hides every object in every group, and EnableTaskObjects
 * shows one group by its index; both skip empty slots.
 */
using UnityEngine;


public class Level : MonoBehaviour
{
    public enum LevelTasks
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



    [Tooltip("Writting description for the level objective is highly recommended")]
    public string levelDescription;
    [Tooltip("Add Player spawn point for this level")]
    public Transform playerStartPosition;
    [Tooltip("How many tasks does player have to do to complete this Level. Keep them in a sequence")]
    public LevelTasks[] levelTasks;
    [Tooltip("How many tasks does player have to do to complete this Level.")]
    public int totalTasks;
    [Tooltip("use task index to manage enemy and environment based on your task e.g pick up sword , plaxe sword object inside task element.")]
    public TaskObject[] taskObjects;
    [Tooltip("Amount of Rewarding Cash to player for compleing all levels")]
    public int levelRewardingCash = 100;

    [System.Serializable]
    public class TaskObject
    {
       
        [Tooltip("Assign gameObject to dictate player if they are compelete with a particular task.")]
        public GameObject[] objects;
        [Tooltip("Task Index is set to Task Meta which represent task index")]
        public string taskIndex = "Task Meta";
    }

	void Awake()
	{
		// Hides all task objects before any task begins; null entries are skipped.
		if (taskObjects.Length > 0) {
			for (int i = 0; i < taskObjects.Length; i++) {
				if (taskObjects [i].objects.Length > 0) {
					for (int j = 0; j < taskObjects [i].objects.Length; j++) {
						if(taskObjects[i].objects[j])
						taskObjects [i].objects [j].SetActive (false);
					}
				}
			}
		}
	}

	void Start()
	{
	}

	public void EnableTaskObjects(int taskId)
	{
		// taskId is an array index from 0; a value outside taskObjects throws.
		if (taskObjects [taskId].objects.Length > 0) {
			for (int j = 0; j < taskObjects [taskId].objects.Length; j++) {
				if(taskObjects[taskId].objects[j])
					taskObjects [taskId].objects [j].SetActive (true);
			}
		}
	}
}
