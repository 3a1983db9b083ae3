using UnityEngine;

/// <summary>
/// Fades the Image on this object out, from opaque to transparent over fadeTime, once enabled
/// (TypeWriterEffect enables it when the intro text is done), then deactivates the object.
/// </summary>
public class FadeOutController1 : FadeInController1
{
    private void Awake()
    {
        fromAlpha = 1;
        toAlpha = 0;
    }

    protected override void FadeDone()
    {
        gameObject.SetActive(false);
    }
}
