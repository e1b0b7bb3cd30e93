/*
 * Row of two buttons whose text, click handlers and interactable states may be set before the
 * buttons exist. Start builds both buttons from the stored fields. Afterwards only the
 * interactable setters reach the live buttons; text and handler setters just update fields. Update
 * reads rightAction on every frame, so Return follows the latest right handler even after Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SplitButtonView : View
{
	/// <summary>
	/// These fields hold settings given before Start builds the buttons.
	/// </summary>
	UnityAction leftAction;
	UnityAction rightAction;

	string leftText;
	string rightText;

	/// <summary>
	/// Null until Start runs.
	/// </summary>
	ButtonView left;
	ButtonView right;

	bool leftInteractable = true;
	bool rightInteractable = true;

	void Start() {
		var layout = AddView<HorizontalLayoutView>();
		left = layout.AddView<ButtonView>().SetText(leftText).OnClick(leftAction).SetInteractable(leftInteractable);
		right = layout.AddView<ButtonView>().SetText(rightText).OnClick(rightAction).SetInteractable(rightInteractable);
	}


	void Update() {
		// Return without left Shift runs the right action while the right button may be pressed,
		// and only in the topmost modal (or on the screen when no modal is open).
		if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Return) && rightAction != null && rightInteractable
			&& GetEngine().IsInFront(transform)) {
			rightAction();
		}
	}

	public SplitButtonView SetLeftText(string text) { leftText = text; return this; }
	public SplitButtonView SetRightText(string text) { rightText = text; return this; }

	public SplitButtonView OnClickLeftButton(UnityAction handler) { leftAction = handler; return this; }
	public SplitButtonView OnClickRightButton(UnityAction handler) { rightAction = handler; return this; }

	public SplitButtonView SetLeftInteractable(bool value) {
		leftInteractable = value;

		// Before Start there is no button yet, so only the field is stored and Start applies it.
		if (left != null) {
			left.SetInteractable(value);
		}
		
		return this;
	}
	public SplitButtonView SetRightInteractable(bool value) {
		rightInteractable = value;
		
		if (right != null) {
			right.SetInteractable(value);
		}
		
		return this;
	}

	public bool GetLeftInteractable () {
		// Reads the live button, so it requires Start to have run.
		return left.GetInteractable();
	}

	public bool GetRightInteractable () {
		return right.GetInteractable();
	}

}
