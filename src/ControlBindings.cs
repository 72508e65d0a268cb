using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, in the shape the Input System generates: one set of actions per map,
/// each map enabled and disabled as a whole.
/// </summary>
public class ControlBindings
{
    /// <summary>
    /// Every action is created disabled, so nothing responds until its map's Enable is called.
    /// </summary>
    public DriveActions Drive { get; } = new DriveActions();
    public ObstraclePlacementActions ObstraclePlacement { get; } = new ObstraclePlacementActions();
    public MusicControlsActions MusicControls { get; } = new MusicControlsActions();

    public class DriveActions
    {
        public InputAction Accelerate { get; } = new InputAction("Accelerate", binding: "<Keyboard>/w");
        public InputAction Brake { get; } = new InputAction("Brake", binding: "<Keyboard>/space");
        /// <summary>
        /// A 1D axis: the negative key gives -1, the positive key +1, and neither key 0.
        /// </summary>
        public InputAction Steer { get; } = Axis("Steer", "<Keyboard>/a", "<Keyboard>/d");
        public InputAction Reset { get; } = new InputAction("Reset", binding: "<Keyboard>/r");
        public InputAction Restart { get; } = new InputAction("Restart", binding: "<Keyboard>/t");
        public InputAction Menu { get; } = new InputAction("Menu", binding: "<Keyboard>/escape");

        /// <summary>
        /// The action list is written twice; an action added to the map must go in both lists, or
        /// it is never enabled or never disabled.
        /// </summary>
        public void Enable() => SetEnabled(true, Accelerate, Brake, Steer, Reset, Restart, Menu);
        public void Disable() => SetEnabled(false, Accelerate, Brake, Steer, Reset, Restart, Menu);
    }

    public class ObstraclePlacementActions
    {
        /// <summary>
        /// S gives -1 and W gives +1.
        /// </summary>
        public InputAction MoveAlongPath { get; } = Axis("MoveAlongPath", "<Keyboard>/s", "<Keyboard>/w");
        public InputAction MoveSides { get; } = Axis("MoveSides", "<Keyboard>/a", "<Keyboard>/d");
        public InputAction PlaceObstracle { get; } = new InputAction("PlaceObstracle", binding: "<Keyboard>/enter");
        public InputAction NextObstracle { get; } = new InputAction("NextObstracle", binding: "<Keyboard>/e");
        public InputAction PreviousObstracle { get; } = new InputAction("PreviousObstracle", binding: "<Keyboard>/q");

        public void Enable() => SetEnabled(true, MoveAlongPath, MoveSides, PlaceObstracle, NextObstracle, PreviousObstracle);
        public void Disable() => SetEnabled(false, MoveAlongPath, MoveSides, PlaceObstracle, NextObstracle, PreviousObstracle);
    }

    public class MusicControlsActions
    {
        public InputAction Next { get; } = new InputAction("Next", binding: "<Keyboard>/n");
        public InputAction Previous { get; } = new InputAction("Previous", binding: "<Keyboard>/b");
        /// <summary>
        /// "equals" and "minus" are the names Commands.Key turns "=" and "-" into.
        /// </summary>
        public InputAction VolumeUp { get; } = new InputAction("VolumeUp", binding: "<Keyboard>/equals");
        public InputAction VolumeDown { get; } = new InputAction("VolumeDown", binding: "<Keyboard>/minus");

        public void Enable() => SetEnabled(true, Next, Previous, VolumeUp, VolumeDown);
        public void Disable() => SetEnabled(false, Next, Previous, VolumeUp, VolumeDown);
    }

    static InputAction Axis(string name, string negative, string positive)
    {
        InputAction action = new InputAction(name);
        // Bindings are added before any Enable, since the Input System does not accept changes to
        // an enabled action's bindings.
        action.AddCompositeBinding("1DAxis").With("Negative", negative).With("Positive", positive);
        return action;
    }

    static void SetEnabled(bool enabled, params InputAction[] actions)
    {
        foreach (InputAction action in actions)
        {
            if (enabled)
                action.Enable();
            else
                action.Disable();
        }
    }
}
