/*
 * Turns touch drags into camera yaw and pitch, applied either all to this transform or split
 * between this transform (yaw) and root (pitch). Update follows one touch by its index, adds its
 * smoothed drag to last frame's angles, clamps them and applies them on top of a base rotation.
 * That base is captured in Start and again two seconds later. A stun pitch offset eases back to
 * zero each frame, and nothing runs unless GameSceneController.instance exists and allows touch.
 */
using UnityEngine;

public class MouseLooking : MonoBehaviour
{
	public float sensitivityX = 1F;
	public float sensitivityY = 1F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	float rotationX = 0F;
	float rotationY = 0F;
	float rotationXtemp = 0F;
	float rotationYtemp = 0F;
	/// <summary>
	/// Base rotation that the computed angles are multiplied onto; SetOriginalRot captures it again
	/// after two seconds.
	/// </summary>
	Quaternion originalRotation;
    /// <summary>
    /// Extra pitch set by Stun and decayed in Update.
    /// </summary>
    float stunY = 0;

    public Transform root;

    public float delayMouse=1;

    Vector2 controllerPositionTemp;
    Vector2 controllerPositionNext;
    public Texture2D tex;
    public int dir = 1;
    Rect bounds;
    int width;

    void Awake ()
	{
	}


    void Start()
    {
        // Make the rigid body not change rotation
        if (transform.GetComponent<Rigidbody>())
            transform.GetComponent<Rigidbody>().freezeRotation = true;
        originalRotation = transform.localRotation;
        Invoke("SetOriginalRot", 2);
    }

    void SetOriginalRot()
    {
        originalRotation = transform.localRotation;
    }
    /// <summary>
    /// Index of the tracked touch, or -1 when none is tracked.
    /// </summary>
    int index = -1;

    void Update()
	{
        if (GameSceneController.instance == null)
            return;
        if (!GameSceneController.instance.canTouch)
        {
            index = -1;
            return;
        }
        if (Input.touchCount <= 0)
            index = -1;
        // The inspector value of sensitivityY is overwritten every frame, so both axes use
        // sensitivityX.
        sensitivityY = sensitivityX;
        // Moves a twentieth of the way to zero per frame, so 10 becomes 9.5, then 9.025.
        stunY += (0 - stunY) / 20;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.touches[i];
            // Discard touches on the UI
            if (t.position.x < Screen.width / 2 - Screen.width / 2.4f)
            {
                continue;
            }
            else if (t.phase == TouchPhase.Began)
            {
                // Y is flipped to top-down coordinates, and both positions match so the first
                // delta is zero.
                controllerPositionNext = new Vector2(t.position.x, Screen.height - t.position.y);
                controllerPositionTemp = controllerPositionNext;
                index = i;
            }
            else if (index == i)
            {
                controllerPositionNext = new Vector2(t.position.x, Screen.height - t.position.y);
                Vector2 dragDelta = controllerPositionNext - controllerPositionTemp;

                // Angles grow from last frame's value, and dir flips the vertical direction.
                rotationX = rotationXtemp + (dragDelta.x) * sensitivityX * Time.deltaTime;
                rotationY = rotationYtemp - dir * (dragDelta.y) * sensitivityY * Time.deltaTime;

                // The anchor closes 30% of the gap per frame, so a held 100 px drag yields deltas
                // 100, 70, 49 and the turn slows to a stop.
                controllerPositionTemp = Vector2.Lerp(controllerPositionTemp, controllerPositionNext, 0.3f);

                // When the tracked finger lifts, the anchor jumps to the remaining finger so the
                // view does not snap.
                if (t.phase == TouchPhase.Ended)
                {
                    if (Input.touchCount == 2 && index == 0)
                    {
                        controllerPositionNext = new Vector2(Input.touches[1].position.x, Screen.height - Input.touches[1].position.y);
                        controllerPositionTemp = controllerPositionNext;
                        index = 0;
                        return;
                    }
                    else if (Input.touchCount == 1)
                    {
                        controllerPositionNext = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
                        controllerPositionTemp = controllerPositionNext;
                        index = 0;
                        return;
                    }

                }
                // Only the tracked touch is processed each frame.
                break;
            }

        }

        // A lone touch that is not yet tracked is adopted with a zero delta.
        if (Input.touchCount == 1 && index != 0)
        {
            controllerPositionNext = new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y);
            controllerPositionTemp = controllerPositionNext;
            index = 0;
        }


        // Reaching a full turn resets both the angle and its stored copy to zero.
        if (rotationX >= 360)
        {
            rotationX = 0;
            rotationXtemp = 0;
        }
        if (rotationX <= -360)
        {
            rotationX = 0;
            rotationXtemp = 0;
        }


        // Clamp the rotation
        rotationX = ClampAngle(rotationX, minimumX, maximumX);
        rotationY = ClampAngle(rotationY, minimumY, maximumY);


        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY + stunY, Vector3.left);

        // Rotate

        if (root != null)
        {
                transform.localRotation = originalRotation * xQuaternion;
                // Only the yaw axis is kept here and only pitch on root, so neither picks up roll.
                transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
                root.localRotation = originalRotation * yQuaternion;
                root.localEulerAngles = new Vector3(root.localEulerAngles.x, 0f, 0f);
                
        }
        else
        {
                transform.localRotation = originalRotation * xQuaternion * yQuaternion;
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
        }
		// Stored so the next frame adds its drag to these values.
		rotationXtemp = rotationX;
			rotationYtemp = rotationY;
    }

    void Stun(float val)
    {
        stunY = val;
    }

    /// <summary>
    /// Wraps once by 360 then clamps, so -400 becomes -40 and stays within -60 to 60.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp(angle, min, max);
	}


}
