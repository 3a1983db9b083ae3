/*
 * Moves a projectile each physics step and destroys it after a fixed lifetime, with behaviour
 * chosen by bulletType. A zero destinationPosition means no target was set.
 */
using UnityEngine;

public class MoveBullet : MonoBehaviour {

    public BulletType bulletType;
    public Vector3 destinationPosition;
    public enum BulletType
    {
        none,
        bullet,
        arrow
    }
    public float arrowSpeed=10f;
    public float bulletSpeed = 10f;
    // Use this for initialization
    void Start () {
	    // Arrows destroy their parent object after 3 seconds, so an arrow needs a parent; bullets
	    // destroy only themselves after 1 second.
	    if(bulletType==BulletType.arrow)
        {
            Destroy(transform.parent.gameObject, 3f);
        }
        else if(bulletType == BulletType.bullet)
        {
            Destroy(transform.gameObject, 1f);
        }
    }
	
	void FixedUpdate () {
        
        if (bulletType==BulletType.arrow)
        {
            if (destinationPosition == Vector3.zero)
            {
                // Moves the local position toward the fixed point (0,0,1) in parent space and
                // stops there; at arrowSpeed 10 and a 0.02 step it moves 0.2 units.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, Vector3.forward,Time.deltaTime * arrowSpeed);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, destinationPosition, Time.deltaTime * arrowSpeed);
            }
           
        }
        else if (bulletType == BulletType.bullet)
        {
            if (destinationPosition==Vector3.zero)
            {
                print("bullet" + destinationPosition);
                
                // Flies straight along the bullet's current facing in world space, with no end
                // point.
                transform.Translate(transform.forward * Time.deltaTime * bulletSpeed, Space.World);
            }
            else
            {
                // Stops on reaching destinationPosition but stays alive until its timed destroy.
                transform.position = Vector3.MoveTowards(transform.position, destinationPosition, Time.deltaTime * bulletSpeed);
            }
           
        }
        
	}
}
