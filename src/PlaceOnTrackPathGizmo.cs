/*
 * Lets a player slide a marker along a Bezier path and sideways within its width, preview the
 * selected effect module at the marker, and drop copies of it. Initialize must run first: it gives
 * the PathCreator its path and the module list, then activates the object. Each frame, Update
 * turns the held input values into a distance along the path and a side offset, both clamped.
 * positionWithoutOffset follows the path point and rotation, while positionWithOffset gets only a
 * local x offset. Selection changes go through static actions, so outside code can cycle modules
 * as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using PathCreation;

public class PlaceOnTrackPathGizmo : MonoBehaviour
{
    #region Inspector

    public GameObject positionWithoutOffset;
    PathCreator path;
    public GameObject positionWithOffset;
    #endregion

    public float sideOffsetSpeed = 0.3f;

    /// <summary>
    /// NextObstracle and PreviousObstracle are raised from input but also handled here, so invoking
    /// them from anywhere changes the selection.
    /// </summary>
    public static System.Action ObstraclePlaced;
    public static System.Action NextObstracle;
    public static System.Action PreviousObstracle;
    public static System.Action<EffectModule> EffectModuleSelected;


    private float distanceTravelled;
    private float movePathInput;

    private float pathOffset;
    private float moveOffsetInput;

    private List<EffectModule> effectModules;
    private int effectModuleIndex;

    private GameObject currentEffectModule;

    private ControlBindings controls;
    #region Getset
    #endregion

    #region Methods
    /// <summary>
    /// Resets the selection to the first module, builds its preview and announces it through
    /// EffectModuleSelected; indexing element 0 requires a non-empty list.
    /// </summary>
    public void Initialize(BezierPath path, List<EffectModule> effectModules) {
        this.effectModules = effectModules;
        this.path = GetComponent<PathCreator>();
        this.path.bezierPath = path;
        gameObject.SetActive(true);

        effectModuleIndex = 0;
        UpdateEffectModulePreview();

        if(EffectModuleSelected != null)
            EffectModuleSelected(effectModules[effectModuleIndex]);
    }
    #endregion
    #region MonoBehaviour

    /// <summary>
    /// Creates a fresh ControlBindings on each enable and wires performed and canceled, so held
    /// axis values are stored and cleared on release.
    /// </summary>
    void OnEnable()
    {
        path.pathUpdated += OnPathChanged;
        controls = new ControlBindings();
        controls.ObstraclePlacement.Enable();

        controls.ObstraclePlacement.MoveAlongPath.performed += OnMoveAlongPath;
        controls.ObstraclePlacement.MoveAlongPath.canceled += OnMoveAlongPath;
        controls.ObstraclePlacement.MoveSides.performed += OnMovePathOffset;
        controls.ObstraclePlacement.MoveSides.canceled += OnMovePathOffset;
        controls.ObstraclePlacement.PlaceObstracle.performed += OnPlaceObstracle;
        controls.ObstraclePlacement.NextObstracle.performed += OnNextObstracle;
        controls.ObstraclePlacement.PreviousObstracle.performed += OnPreviousObstracle;

        NextObstracle += OnNextObstracleInvoked;
        PreviousObstracle += OnPreviousObstracleInvoked;
    }

    private void OnDisable()
    {
        path.pathUpdated -= OnPathChanged;
        controls.ObstraclePlacement.MoveAlongPath.performed -= OnMoveAlongPath;
        controls.ObstraclePlacement.MoveAlongPath.canceled -= OnMoveAlongPath;
        controls.ObstraclePlacement.MoveSides.performed -= OnMovePathOffset;
        controls.ObstraclePlacement.MoveSides.canceled -= OnMovePathOffset;
        controls.ObstraclePlacement.PlaceObstracle.performed -= OnPlaceObstracle;
        controls.ObstraclePlacement.NextObstracle.performed -= OnNextObstracle;
        controls.ObstraclePlacement.PreviousObstracle.performed -= OnPreviousObstracle;
        controls.ObstraclePlacement.Disable();

        NextObstracle -= OnNextObstracleInvoked;
        PreviousObstracle -= OnPreviousObstracleInvoked;

    }
    void Update()
    {
        // The raw axis value is added once per frame and then clamped to the range from 0 to the
        // path length.
        distanceTravelled += movePathInput;

        if (distanceTravelled > path.path.length)
        {
            distanceTravelled = path.path.length;            
        }
        if (distanceTravelled < 0)
        {
            distanceTravelled = 0;            
        }
        pathOffset += moveOffsetInput*sideOffsetSpeed;
        // The half-width is narrowed by half the module's width so the module stays inside the
        // path. For example, a width of 4 with effectWidth 2 allows offsets from -3 to 3. If the
        // module is wider than the path, the limit becomes 0 and the module stays centred.
        float width = path.path.GetWidthAtDistance(distanceTravelled, EndOfPathInstruction.Stop);
        width -= effectModules[effectModuleIndex].effectWidth / 2;
        width = Mathf.Max(0, width);

        pathOffset = Mathf.Max(Mathf.Min(pathOffset, width),  -width);
        positionWithOffset.transform.localPosition = new Vector3(pathOffset, 0, 0);
        positionWithoutOffset.transform.position = path.path.GetPointAtDistance(distanceTravelled, EndOfPathInstruction.Stop);
        positionWithoutOffset.transform.rotation = path.path.GetRotationAtDistance(distanceTravelled, EndOfPathInstruction.Stop);


    }
    #endregion
    #region Methods

    #endregion
    #region Events

    /// <summary>
    /// Stores the axis value while the action is held and zeroes it on release, so Update keeps
    /// moving until the input is cancelled.
    /// </summary>
    void OnMoveAlongPath(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            movePathInput = context.ReadValue<float>(); 
        }
        else if (context.canceled)
        {
            movePathInput = 0;
        }
    }
    void OnMovePathOffset(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            moveOffsetInput = context.ReadValue<float>();
        }
        else if (context.canceled)
        {
            moveOffsetInput = 0;
        }
    }
    /// <summary>
    /// Places a copy at the marker's current world pose. ObstraclePlaced fires even when no module
    /// exists.
    /// </summary>
    void OnPlaceObstracle(InputAction.CallbackContext context)
    {
        if (effectModules.Count > 0)
        {
            Instantiate(effectModules[effectModuleIndex].gameObject, positionWithOffset.transform.position,
            positionWithOffset.transform.rotation);
        }

        if (ObstraclePlaced!=null)
            ObstraclePlaced();

    }
    void OnNextObstracle(InputAction.CallbackContext context)
    {
        if (NextObstracle != null)
            NextObstracle();
    }
    void OnNextObstracleInvoked()
    {
        // Wraps forward: with 3 modules, index 2 becomes 0.
        effectModuleIndex = effectModuleIndex + 1 >= effectModules.Count ? 0 : effectModuleIndex + 1;
        UpdateEffectModulePreview();
        if(EffectModuleSelected!=null)
            EffectModuleSelected(effectModules[effectModuleIndex]);
    }
    void OnPreviousObstracle(InputAction.CallbackContext context)
    {
        if (PreviousObstracle != null)
            PreviousObstracle();
    }
    void OnPreviousObstracleInvoked()
    {
        // Wraps backward: with 3 modules, index 0 becomes 2.
        effectModuleIndex = effectModuleIndex - 1 < 0 ? effectModules.Count-1 : effectModuleIndex - 1;
        UpdateEffectModulePreview();
        if (EffectModuleSelected != null)
            EffectModuleSelected(effectModules[effectModuleIndex]);
    }
    /// <summary>
    /// Replaces the preview and parents it to positionWithOffset so it moves with the marker each
    /// frame.
    /// </summary>
    void UpdateEffectModulePreview()
    {
        if (effectModules.Count >= 1)
        {
            Destroy(currentEffectModule);
            currentEffectModule = Instantiate(effectModules[effectModuleIndex].gameObject, positionWithOffset.transform.position,
            positionWithOffset.transform.rotation);
            currentEffectModule.transform.SetParent(positionWithOffset.transform);
        }
    }
    /// <summary>
    /// After a path edit, restarts the distance at the point on the path closest to this object's
    /// own position, not the marker's.
    /// </summary>
    void OnPathChanged() {
        distanceTravelled = path.path.GetClosestDistanceAlongPath(transform.position);
    }
    #endregion
}
