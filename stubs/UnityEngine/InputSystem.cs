// Stand-in for Unity's Input System: actions bound to keyboard keys (a key path such as
// "<Keyboard>/r", or a 1D axis of a negative and a positive key), and InputSystem.SetKey through
// which the example presses and releases keys. Not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        /// <summary>Presses or releases a key, by its name in a binding path ("w", "space", "escape").</summary>
        public static void SetKey(string key, bool down)
        {
            if (down ? !keysDown.Add(key) : !keysDown.Remove(key)) return;
            foreach (InputAction action in enabledActions.ToArray())
                if (action.IsBoundTo(key)) action.Changed();
        }

        internal static void Reset()
        {
            keysDown.Clear();
            enabledActions.Clear();
        }
    }

    public class InputAction
    {
        readonly List<string> keys = new List<string>();
        string negative, positive;

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name = null, string binding = null)
        {
            if (binding != null) keys.Add(KeyOf(binding));
        }

        static string KeyOf(string path) => path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public void Enable()
        {
            if (!InputSystem.enabledActions.Contains(this)) InputSystem.enabledActions.Add(this);
        }

        public void Disable() => InputSystem.enabledActions.Remove(this);

        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)Value();

        float Value()
        {
            if (!InputSystem.enabledActions.Contains(this)) return 0f;
            if (keys.Count > 0) return keys.Any(InputSystem.keysDown.Contains) ? 1f : 0f;
            return (InputSystem.keysDown.Contains(positive) ? 1f : 0f) - (InputSystem.keysDown.Contains(negative) ? 1f : 0f);
        }

        internal bool IsBoundTo(string key) => keys.Contains(key) || key == negative || key == positive;

        internal void Changed()
        {
            float value = Value();
            if (value != 0f) performed?.Invoke(new CallbackContext(InputActionPhase.Performed, value));
            else canceled?.Invoke(new CallbackContext(InputActionPhase.Canceled, 0f));
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) { this.action = action; }

            public CompositeSyntax With(string part, string binding)
            {
                if (part == "Negative") action.negative = KeyOf(binding);
                else action.positive = KeyOf(binding);
                return this;
            }
        }

        public struct CallbackContext
        {
            readonly InputActionPhase phase;
            readonly float value;

            internal CallbackContext(InputActionPhase phase, float value)
            {
                this.phase = phase;
                this.value = value;
            }

            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)value;
        }
    }

    public enum InputActionPhase { Performed, Canceled }
}
