using UnityEngine;

/// <summary>
/// Camera look input state on the camera input handler. HudController clears it and turns the
/// component on and off with joystick movement.
/// </summary>
public class UI_Aim : MonoBehaviour
{
    public bool canMouseLook;
    public Vector2 deltaOfPointer;
}
