using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// {CLASS} Turns two-finger touches into pinch events. Lives on the Engine's object; while it is
/// disabled (AppProtector turns it off while locked) Update does not run and nothing is reported.
/// </summary>
public class SwipeManager : MonoBehaviour {
    private readonly List<UnityAction<float>> pinchHandlers = new List<UnityAction<float>>();
    private readonly List<UnityAction> pinchEndHandlers = new List<UnityAction>();

    /// <summary>
    /// True while two touches are down and a pinch is in progress.
    /// </summary>
    private bool pinching = false;

    /// <summary>
    /// {EVENT} Called every frame of a pinch with the change of the distance between the two
    /// fingers in pixels (positive when they move apart).
    /// </summary>
    public SwipeManager OnPinch(UnityAction<float> handler) {
        if (handler != null) {
            pinchHandlers.Add(handler);
        }
        return this;
    }

    /// <summary>
    /// {EVENT} Called once when the fingers of a pinch are lifted.
    /// </summary>
    public SwipeManager OnPinchEnd(UnityAction action) {
        if (action != null) {
            pinchEndHandlers.Add(action);
        }
        return this;
    }

    /// <summary>
    /// {CLEAR} every pinch handler, e.g. when the zoomed image closes.
    /// </summary>
    public void ClearPinch() {
        pinchHandlers.Clear();
        pinchEndHandlers.Clear();
    }

    void Update() {
        if (Input.touchCount >= 2) {
            Touch first = Input.GetTouch(0);
            Touch second = Input.GetTouch(1);

            // The distance this frame against the distance one frame earlier, which is where
            // each finger was before its deltaPosition.
            float current = Vector2.Distance(first.position, second.position);
            float previous = Vector2.Distance(first.position - first.deltaPosition, second.position - second.deltaPosition);
            float delta = current - previous;

            pinching = true;
            if (delta != 0f) {
                foreach (UnityAction<float> handler in pinchHandlers.ToArray()) {
                    handler.Invoke(delta);
                }
            }

            if (IsLifted(first) || IsLifted(second)) {
                EndPinch();
            }
        } else if (pinching) {
            EndPinch();
        }
    }

    private static bool IsLifted(Touch touch) {
        return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
    }

    private void EndPinch() {
        if (!pinching) {
            return;
        }
        pinching = false;
        foreach (UnityAction handler in pinchEndHandlers.ToArray()) {
            handler.Invoke();
        }
    }
}
