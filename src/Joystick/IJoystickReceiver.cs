namespace Joystick
{
    /// <summary>
    /// Gets the stick's direction changes from JoystickHelper.
    /// </summary>
    public interface IJoystickReceiver
    {
        void OnLeft();
        void OnRight();
        void OnMiddle();
    }
}
