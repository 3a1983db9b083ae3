using UnityEngine;

public class RotateObject : MonoBehaviour
{
	float timer = 0;
	const float time = 1;
	public Vector3 rotateVector;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The rotation is applied every frame, so the speed depends on the frame rate.
		transform.Rotate (rotateVector);
		// The timer counts down from 0 and resets to 1 every second; nothing reads it.
		timer -= Time.deltaTime;
		if (timer < 0) {
			timer = time;
		}
	}
}
