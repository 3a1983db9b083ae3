// Stand-in for the Easy Touch joystick package's ETCInput: the on-screen joystick is a device, so
// the host feeds its axes through SetAxes and the game reads them back through GetAxis.
public static class ETCInput
{
    static float horizontal;
    static float vertical;

    // Stand-in only: the host sets the joystick position here.
    public static void SetAxes(float horizontal, float vertical)
    {
        ETCInput.horizontal = horizontal;
        ETCInput.vertical = vertical;
    }

    public static float GetAxis(string axisName)
    {
        if (axisName == "Horizontal")
        {
            return horizontal;
        }
        if (axisName == "Vertical")
        {
            return vertical;
        }
        return 0;
    }
}
