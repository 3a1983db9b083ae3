/*
 * Turns hit colliders on and off for the sword, both arms and the knife, and plays a matching
 * sound through playerController each time one is enabled. Enabling the knife also shows the knife
 * object and shakes the camera when a ShakeCamera instance exists. StartReverseKnifeAnim hides the
 * knife again and disables its collider.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour
{

    public BoxCollider swordCollider;
    public BoxCollider knifeCollider;
    public CapsuleCollider rightArmCollider;
    public CapsuleCollider leftArmCollider;
    public GameObject knife;
    public PlayerController playerController;
    // Use this for initialization
    void Start()
    {

    }

    public void EnableSwordCollider()
    {
        swordCollider.enabled = true;
        playerController.PlaySwordCombatSound();

    }


    public void DisableSwordCollider()
    {
        swordCollider.enabled = false;
    }


    public void EnableRightArmCollider()
    {
        rightArmCollider.enabled = true;
        // Both arm enables play the kick sound; no separate arm sound is used.
        playerController.PlayKickSound();
    }

    public void DisableRightArmCollider()
    {
        rightArmCollider.enabled = false;
    }


    public void EnableLeftArmCollider()
    {
        leftArmCollider.enabled = true;
        playerController.PlayKickSound();

    }

    public void DisableLeftArmCollider()
    {
        leftArmCollider.enabled = false;
    }

    


    public void EnableKnife()
    {
        knife.SetActive(true);
        knifeCollider.enabled = true;     
        // The shake is skipped when no ShakeCamera instance exists, and the knife and sound still
        // work.
        if (ShakeCamera.instance)
        {
            ShakeCamera.instance.ShakeCameraMine(0.15f, 0.15f);
        }
        playerController.PlayKickSound();

    }

    public void StartReverseKnifeAnim()
    {
        // Reverses EnableKnife by hiding the knife and turning its collider off, so it stops
        // registering hits.
        knife.SetActive(false);
        knifeCollider.enabled = false;
    }

   
}
