using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on this object in, from transparent to opaque over fadeTime, each time the
/// component is enabled, then disables itself.
/// </summary>
public class FadeInController1 : MonoBehaviour
{
    public float fadeTime = 1f;
    protected float fromAlpha = 0, toAlpha = 1;
    private Image image;
    private float elapsed;

    private void OnEnable()
    {
        image = GetComponent<Image>();
        elapsed = 0;
        SetAlpha(fromAlpha);
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = 1;
        if (fadeTime > 0)
        {
            t = Mathf.Clamp01(elapsed / fadeTime);
        }
        SetAlpha(fromAlpha + (toAlpha - fromAlpha) * t);
        if (t >= 1)
        {
            FadeDone();
        }
    }

    protected virtual void FadeDone()
    {
        enabled = false;
    }

    private void SetAlpha(float alpha)
    {
        if (image)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
