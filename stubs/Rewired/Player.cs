// Stand-in for Rewired's Player (not the real package): reads the action values the host sets; button edges come from the values at the end of the previous host frame.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        /// <summary>A button released within this many seconds of real time after it was pressed counts as a short press.</summary>
        public const float ShortPressTime = 0.25f;

        private sealed class ActionState
        {
            public float Current;
            public float Previous;
            public float PressedAt;
        }

        private readonly Dictionary<string, ActionState> states = new Dictionary<string, ActionState>();

        internal Player()
        {
            controllers = new ControllerHelper();
        }

        public ControllerHelper controllers { get; private set; }

        // ---- Host side (not part of Rewired's API): what the devices would report ----

        /// <summary>
        /// Host-only: the action's value from now on. Axes read it as it is; as a button the action is pressed while it is
        /// above 0 and its negative side is pressed while it is below 0.
        /// </summary>
        public void SetValue(string action, float value)
        {
            ReInput.DefineAction(action);
            State(action).Current = value;
        }

        /// <summary>Host-only: the controller the player used last (one of this player's controllers, or null).</summary>
        public void SetLastActiveController(Controller controller)
        {
            controllers.lastActive = controller;
        }

        /// <summary>Host-only: plugs a new joystick in for this player.</summary>
        public Joystick AddJoystick()
        {
            Joystick joystick = new Joystick();
            controllers.joysticks.Add(joystick);
            return joystick;
        }

        /// <summary>Host-only: binds the action to the named element (e.g. "Space") of one of this player's controllers.</summary>
        public void Bind(Controller controller, string action, string elementName)
        {
            controllers.maps.elementMaps.Add(new ActionElementMap(controller, ReInput.DefineAction(action).id, elementName));
        }

        // ---- Rewired's API ----

        public float GetAxis(string actionName)
        {
            return State(actionName).Current;
        }

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName)
        {
            return new Vector2(GetAxis(xAxisActionName), GetAxis(yAxisActionName));
        }

        public bool GetButton(string actionName)
        {
            return State(actionName).Current > 0f;
        }

        /// <summary>True during the first frame the button is pressed.</summary>
        public bool GetButtonDown(string actionName)
        {
            ActionState state = State(actionName);
            return state.Current > 0f && state.Previous <= 0f;
        }

        /// <summary>True during the first frame the button is released.</summary>
        public bool GetButtonUp(string actionName)
        {
            ActionState state = State(actionName);
            return state.Current <= 0f && state.Previous > 0f;
        }

        public bool GetNegativeButtonDown(string actionName)
        {
            ActionState state = State(actionName);
            return state.Current < 0f && state.Previous >= 0f;
        }

        /// <summary>True during the frame the button is released, when it was held for no longer than ShortPressTime.</summary>
        public bool GetButtonShortPress(string actionName)
        {
            return GetButtonUp(actionName) && Time.unscaledTime - State(actionName).PressedAt <= ShortPressTime;
        }

        /// <summary>Called by ReInput at the end of each host frame: this frame's values become the previous ones.</summary>
        internal void EndFrame()
        {
            foreach (ActionState state in states.Values)
            {
                if (state.Current > 0f && state.Previous <= 0f)
                {
                    state.PressedAt = Time.unscaledTime;
                }
                state.Previous = state.Current;
            }
        }

        private ActionState State(string action)
        {
            ActionState state;
            if (!states.TryGetValue(action, out state))
            {
                state = new ActionState();
                states.Add(action, state);
            }
            return state;
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal Controller lastActive;

            internal ControllerHelper()
            {
                Keyboard = new Keyboard();
                Mouse = new Mouse();
                maps = new MapHelper();
            }

            public Keyboard Keyboard { get; private set; }

            public Mouse Mouse { get; private set; }

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public int joystickCount
            {
                get { return joysticks.Count; }
            }

            public MapHelper maps { get; private set; }

            /// <summary>The controller the host last said was used, or null when none has been.</summary>
            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            public sealed class MapHelper
            {
                internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

                internal MapHelper()
                {
                }

                /// <summary>The first element of that controller bound to the action, or null.</summary>
                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    foreach (ActionElementMap map in elementMaps)
                    {
                        if (map.controller == controller && map.actionId == actionId)
                        {
                            return map;
                        }
                    }
                    return null;
                }
            }
        }
    }
}
