/*
 * Base modal whose views are placed under a ModalHolder child and whose Close does the engine-side
 * teardown. Close raises the OnClose listeners first, then clears the pinch, restores the
 * back-button handler, unregisters the modal and calls base.Close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalView : View
{
	public ModalView() { prefabPath = "Layouts/Modal"; }
	
	UnityEvent closeEvent = new UnityEvent();

	void OnDestroy() {
	}

	/// <summary>
	/// Listeners run before any engine cleanup or base.Close, so they see the modal in its open
	/// state.
	/// </summary>
	public override void Close() {
		closeEvent.Invoke();
		GetEngine().GetSwipeManager().ClearPinch();
		GetEngine().RestorePreviousBackButtonHandler ();
		GetEngine().RemoveModalFromEngine(gameObject);
		base.Close();
	}

	public ModalView OnClose(UnityAction action) {
		closeEvent.AddListener(action);
		return this;
	}


	public Transform GetViewHolder() {
		// Uses the first ModalHolder in this object or its children, so the prefab must contain
		// one.
		return GetComponentInChildren<ModalHolder>().GetComponent<Transform>();
	}

	public T AddView<T>() where T : View, new () {
		return GetEngine().AddView <T>(GetViewHolder());
	}
}
