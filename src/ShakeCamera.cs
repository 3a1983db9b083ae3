using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes this transform around its resting local position. A shake asked for while one is running
/// extends it rather than starting a second one, so the resting position is never lost.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
	public static ShakeCamera instance;

	Vector3 originalPosition;
	bool isShaking;
	float timeLeft;
	float shakeAmount;

	void Awake ()
	{
		instance = this;
	}

	public void ShakeCameraMine (float duration, float amount)
	{
		if (isShaking) {
			timeLeft = Mathf.Max (timeLeft, duration);
			shakeAmount = Mathf.Max (shakeAmount, amount);
			return;
		}
		originalPosition = transform.localPosition;
		timeLeft = duration;
		shakeAmount = amount;
		isShaking = true;
		StartCoroutine (Shake ());
	}

	IEnumerator Shake ()
	{
		while (timeLeft > 0) {
			transform.localPosition = originalPosition + Random.insideUnitSphere * shakeAmount;
			timeLeft -= Time.deltaTime;
			yield return null;
		}
		transform.localPosition = originalPosition;
		isShaking = false;
	}
}
