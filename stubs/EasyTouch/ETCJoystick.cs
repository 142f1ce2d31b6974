// Stand-in for the EasyTouch Controls joystick: the host holds it toward a direction (Hold) and
// lets it go (Release); while held it raises onMove with that direction every Update.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    public class OnMoveStartHandler : UnityEvent { }
    public class OnMoveHandler : UnityEvent<Vector2> { }
    public class OnMoveEndHandler : UnityEvent { }

    public bool visible = true;
    public OnMoveStartHandler onTouchStart = new OnMoveStartHandler();
    public OnMoveHandler onMove = new OnMoveHandler();
    public OnMoveEndHandler onMoveEnd = new OnMoveEndHandler();
    bool held;
    Vector2 axis;

    public void Hold(Vector2 direction)
    {
        axis = direction.magnitude > 1 ? direction.normalized : direction;
        if (!held) { held = true; onTouchStart.Invoke(); }
    }

    public void Release()
    {
        if (!held) return;
        held = false;
        axis = Vector2.zero;
        onMoveEnd.Invoke();
    }

    void Update()
    {
        if (held) onMove.Invoke(axis);
    }
}
