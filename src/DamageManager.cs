/*
 * On trigger contact, applies damageAmount to a HitDetector or, for an enemy sword, to a
 * PlayerController. It then schedules arrows and bullets for destruction 0.15 seconds later,
 * whatever they touched.
 */
using UnityEngine;

public class DamageManager : MonoBehaviour
{
	public enum DamageType
	{
		none,
		arrow,
		sword,
		bulletRifle,
		bulletPistol,
        arms,
        legs,
        enemySword,
        playerTakeDownKnife
	}
	public DamageType damageType;
	public float damageAmount = 10f;
	// Use this for initialization
	void Start ()
	{
	
	}
	void  OnTriggerEnter ( Collider hit  ){
        int layer = hit.gameObject.layer;
        // Layer 0 is Unity's Default layer. Enemy sword hits skip this branch and damage only a
        // PlayerController below.
        if (layer == 0 && hit.GetComponent<HitDetector>() && damageType != DamageType.enemySword)
        {
            hit.GetComponent<HitDetector>().ApplyDamage(damageAmount, damageType);
		}
        if (damageType == DamageType.enemySword && hit.GetComponent<PlayerController>())
        {
            hit.GetComponent<PlayerController>().PlayerDamage(damageAmount);
        }

        if (damageType == DamageType.arrow)
        {
            // Arrows destroy their parent, so this collider sits on a child of the arrow's root
            // object.
            Destroy(transform.parent.gameObject, 0.15f);
        }
        else if (damageType == DamageType.bulletPistol || damageType == DamageType.bulletRifle)
        {
            print("Jordan");
            Destroy(transform.gameObject, 0.15f);
        }
        
	}
}
