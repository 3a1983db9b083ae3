/*
 * Per-point settings read by PointsManager; isAvailable is cleared when a point is handed out and
 * set back when freed.
 */
using UnityEngine;

public class PointBehaviour : MonoBehaviour
{
	public enum PointsType{
		none = 0,
		sitting = 1,
		OnShop = 2,
		idlePoint = 3,

	}
	public PointsType pointsType;
	public bool isChangeRotation;
	public int shopNumber;

	public float stopTime = 10;
	public bool isAvailable = true;
	// Use this for initialization
	void Start ()
	{
		
	}

}
