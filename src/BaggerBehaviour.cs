/*
 * Acts as a pickup zone: while a Player-tagged collider stays inside the trigger, a countdown of
 * baggerTime seconds runs and the HUD filler shows its progress. Joystick input and HeroCtrl are
 * disabled during the wait. Leaving early restores movement and hides the filler, and the next
 * entry restarts the countdown. When the countdown ends, GiveReward runs once. It plays the box
 * animation, restores movement, removes the indicator that OnEnable added, shows the gift,
 * completes any TaskType and disables this collider.
 */
using UnityEngine;

public class BaggerBehaviour : MonoBehaviour
{
    private bool isPlayerEnter;
    private float currentTime;
    public RewardGiftType rewardType;
    public GameObject giftObj;
    /// <summary>
    /// Latched true once the countdown finishes. From then on, Update and both trigger handlers
    /// return early, so the reward is given only once.
    /// </summary>
    private bool isTakenReward;
    public bool isOpenBox = true;
    public Animator boxAnimator;
    private Quaternion playerRot;
    public enum RewardGiftType
    {
        none,
        giveUniform,
        Sword,
        Rifle,
        Pistol,
        Bow,
        goToBaggerJust,
        goToShop
    }
    /// <summary>
    /// Seconds the player must stay inside; every entry resets the countdown to this value.
    /// </summary>
    public float baggerTime = 3f;
    // Use this for initialization

    void OnEnable()
    {
        if (GameSceneController.instance)
        {
            GameSceneController.instance.AddIndicator(transform, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isTakenReward)
        {
            return;
        }
        if (isPlayerEnter)
        {
            currentTime -= Time.deltaTime;
            if (GameSceneController.instance)
            {
                // Progress fraction: with baggerTime 3 and currentTime 1.5, the filler gets (3 -
                // 1.5) / 3 = 0.5, rising to about 1 as the countdown reaches zero.
                GameSceneController.instance.hudController.UpdateFiller((baggerTime - currentTime) / baggerTime);
            }
            if (currentTime <= 0)
            {
                // Set before GiveReward so later frames skip the countdown while the player is
                // still inside.
                isTakenReward=true;
                GiveReward();
                if (GameSceneController.instance)
                {
                    GameSceneController.instance.hudController.EnableFiller(false);
                }
            }
        }
    }
   
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag.Equals("Player"))
        {
            if (isTakenReward)
            {
                return;
            }
            // Restarting from the full time means leaving and re-entering starts over rather than
            // resuming.
            currentTime = baggerTime;
            isPlayerEnter = true;
            if (GameSceneController.instance)
            {
                GameSceneController.instance.hudController.EnableFiller(true);
                GameSceneController.instance.hudController.EnableJoystickMovement(false);
            }
            if (hit.gameObject.GetComponent<HeroCtrl>())
            {
                hit.gameObject.GetComponent<HeroCtrl>().enabled = false;
            }
        }
    }
   
    void OnTriggerExit(Collider hit)
    {
        if (hit.tag.Equals("Player"))
        {
            if (isTakenReward)
            {
                return;
            }
            isPlayerEnter = false;
            if (hit.gameObject.GetComponent<HeroCtrl>())
            {
                hit.gameObject.GetComponent<HeroCtrl>().enabled = true;
            }
            if (GameSceneController.instance)
            {
                GameSceneController.instance.hudController.EnableFiller(false);
                GameSceneController.instance.hudController.EnableJoystickMovement(true);
            }
        }
    }
    
    void GiveReward()
    {
        if (isOpenBox)
        {
            boxAnimator.SetTrigger("openBox");
        }
        // Everything below, including showing the gift and completing the task, happens only when
        // a GameSceneController instance exists.
        if (GameSceneController.instance)
        {
            GameSceneController.instance.hudController.EnableJoystickMovement(true);

            // OnTriggerEnter disabled HeroCtrl, and OnTriggerExit returns early once the reward is
            // taken, so it must be re-enabled here.
            if (GameSceneController.instance.playerController.gameObject.GetComponent<HeroCtrl>())
            {
                GameSceneController.instance.playerController.gameObject.GetComponent<HeroCtrl>().enabled=true;
            }

            GameSceneController.instance.RemoveIndicator(transform);
            
            giftObj.SetActive(true);


            if (GetComponent<TaskType>())
            {
                GetComponent<TaskType>().TaskCompleted();
            }
            // Disabling the collider stops any further trigger events on this object.
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = false;
            }
        }
    }

}
