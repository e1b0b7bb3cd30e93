/*
 * Shows queued text notifications one at a time. Notify enqueues and starts showing only when
 * nothing is on screen. NextNotification dequeues the next entry and schedules itself again after
 * that entry's timer. It hides the view once the queue is empty. currentlyActive links the two,
 * telling Notify whether a display cycle is already running.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A timer of zero or less keeps the text up until NextNotification is called again, for example by
/// CancelAllNotifications.
/// </summary>
public class Notification {

	public string text;
	public float timer;

	public Notification (string text, float timer) {
		this.text = text;
		this.timer = timer;
	}

}

public class NotificationView : View
{

    public GameObject textObject;

    Queue<Notification> notificationQueue = new Queue<Notification>();

    bool currentlyActive = false;

    private NotificationView SetText(string text) { textObject.GetComponent<UnityEngine.UI.Text>().text = text; return this; }
    private NotificationView ShowNotification() { gameObject.SetActive(true); currentlyActive = true; return this; }
    private NotificationView HideNotification() { gameObject.SetActive(false); currentlyActive = false; return this; }

	public void NextNotification () {
		// Drops any pending scheduled call, so a direct call cannot be followed by a second early
		// advance.
		CancelInvoke("NextNotification");

		if (notificationQueue.Count > 0) {
			var curNotification = notificationQueue.Dequeue();
			SetText(curNotification.text).ShowNotification();

			if (curNotification.timer > 0) {
				Invoke("NextNotification", curNotification.timer);
			}

		} else {
			// With an empty queue the text is cleared, the object deactivated and currentlyActive
			// reset.
			SetText(string.Empty).HideNotification();
		}

	}

	public NotificationView CancelAllNotifications () {
		// Clearing first makes the following NextNotification hide the view at once.
		notificationQueue.Clear();
		NextNotification();
		return this;
	}

    public NotificationView Notify(string text, float time) {
        notificationQueue.Enqueue(new Notification (text, time));

        // While a notification is showing, new ones just wait in the queue.
        if (!currentlyActive) {
            NextNotification();
        }

        return this;
    }

    public NotificationView Notify(string text) {
        return Notify(text, GetEngine().GetConfig().standardNotifyDuration);
    }
    
}
