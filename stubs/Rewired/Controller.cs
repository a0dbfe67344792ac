// Stand-in for Rewired's controller types (not the real package): input devices identified by kind; the host says which one was used last.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public abstract class Controller
    {
        protected Controller(ControllerType type)
        {
            this.type = type;
        }

        public ControllerType type { get; private set; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard)
        {
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse)
        {
        }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick() : base(ControllerType.Joystick)
        {
        }
    }
}
