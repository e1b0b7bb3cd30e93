/*
 * List row with title, description, image and a karma label, plus three ways to react to input. A
 * tap on the row goes to buttonComponent. A tap on the image opens a fullscreen, pinch-zoomable
 * viewer unless OverrideStandardImageHandler was called before Start. A held press is detected by
 * the pointer handlers arming timer and FixedUpdate counting it down. SetImage decides what the
 * viewer shows: the stored image object, or the bare sprite when imageReference is null.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ListItemView : View, IImage<ListItemView>, ITitle<ListItemView>, IDescription<ListItemView>, IButton<ListItemView>, IKarma<ListItemView>, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
/// References & Resets ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public Button openViewButton;
	public Button buttonComponent;
	public Text titleComponent;		
	public Text descriptionComponent;	
	public Text karmaComponent;
	public Image spriteComponent;

	/// <summary>
	/// Raised after the fullscreen viewer built in Start is closed by a click on its image.
	/// </summary>
	UnityEvent onImageClose = new UnityEvent();
	/// <summary>
	/// Read only once, in Start; turning it off later leaves the viewer listener already added.
	/// </summary>
	bool standardImageEvent = true;
	UnityEvent onLongPress = new UnityEvent();
	/// <summary>
	/// Counts down in seconds from the configured delay; reset to -1 when the pointer lifts or
	/// leaves.
	/// </summary>
	double timer = -1; // <-- If timer is greater than 0, we are inside a press.

	/// <summary>
	/// Null when the last image came in as a Sprite; this picks the ImageView.SetImage overload the
	/// viewer uses.
	/// </summary>
	private AppSQL.Image imageReference;
	/// <summary>
	/// Only the single-value SetKarma stores this; the two-value overload leaves it as it was.
	/// </summary>
	private int karma;

	public ListItemView () { prefabPath = "Advanced/ListItem"; }

/// Get & Set Methods ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public string GetDescription () { return descriptionComponent.text; }

	public AppSQL.Image GetImage () {
		return imageReference;
	}

	public string GetTitle () { return titleComponent.text; }

	public ListItemView SetDescription (string value) {
		descriptionComponent.text = value;
		return this;
	}

	public ListItemView SetImage (AppSQL.Image value) {
		imageReference = value;
		spriteComponent.sprite = value.GetSmallImage();
		return this;		
	}

	/// <summary>
	/// Clearing the reference makes the viewer fall back to the sprite itself.
	/// </summary>
	public ListItemView SetImage (Sprite value) {
		imageReference = null;
		spriteComponent.sprite = value;
		return this;		
	}

	public ListItemView SetTitle (string value) {
		titleComponent.text = value;
		return this;
	}

	public ListItemView OnClick (UnityAction value) {
		buttonComponent.onClick.AddListener(value);
		return this;
	}
	/// <summary>
	/// Adds to the same button Start uses for the viewer, so both run unless the standard handler
	/// was overridden first.
	/// </summary>
	public ListItemView OnImageClick (UnityAction value) {
		openViewButton.onClick.AddListener(value);
		return this;
	}
	
	public ListItemView OnImageClose (UnityAction value) {
		onImageClose.AddListener(value);
		return this;
	}
	
	public ListItemView OverrideStandardImageHandler () {
		standardImageEvent = false;
		return this;
	}

/// Standard Image Handler using SwipeManager ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void Start() {
		if (standardImageEvent) {
			openViewButton.onClick.AddListener(delegate {

				ImageView imgView;
				FullscreenModalView modal = AddModal<FullscreenModalView> ();

				// The stored image object is shown when SetImage(Image) was the last image given,
				// else the bare sprite.
				if (imageReference != null) {
					imgView = modal.AddView<ImageView> ().SetImage (imageReference);
				} else {
					imgView = modal.AddView<ImageView> ().SetImage (spriteComponent.sprite);
				}

				GetEngine().GetSwipeManager()
				.OnPinch(delegate (float delta) {
					// Zoom grows in proportion to the current scale: at scale 1 a delta of 20
					// gives 1 + 20 * 1 / 200 = 1.1, and the next delta of 20 gives 1.1 + 0.11 =
					// 1.21.
					imgView.SetScale(imgView.GetScale() + (delta * imgView.GetScale() / 200f));
				}).OnPinchEnd(delegate() {});

				// The pinch handler is cleared before the modal closes, then onImageClose
				// listeners run.
				imgView.OnClick(delegate() {
					GetEngine().GetSwipeManager().ClearPinch();
					modal.Close();
					onImageClose.Invoke();
				});

			}) ;

		}
	}

/// Implement Long Press ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public void FixedUpdate () {

		// Inside FixedUpdate, Time.deltaTime is the fixed timestep; with a delay of 0.5 and a step
		// of 0.02 the press fires after 25 steps.
		if (timer > 0) {
			timer-= Time.deltaTime;

			// Fires once per press, because once timer is at or below zero the outer check fails
			// until the next pointer down.
			if (timer <= 0) {
				onLongPress.Invoke();
			}

		}

	}

	public void OnPointerDown (PointerEventData eventData) {
		// A new press restarts the countdown from the full configured delay.
		timer = GetConfig().longPressDelay;
	}
 
	public void OnPointerUp (PointerEventData eventData) {
		timer = -1; // <-- Reset Timer
	}

	public void OnPointerExit (PointerEventData eventData) {
		timer = -1; // <-- Reset Timer
	}

	public ListItemView OnLongPress (UnityAction value) {
		onLongPress.AddListener(value);
		return this;
	}

/// Karma Method ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
	public ListItemView SetKarma (int value) {
		karma = value;

		// Zero counts as non-negative and shows green; for example -3 becomes
		// "<color=red>-3</color>".
		if (value < 0) {
			karmaComponent.text = "<color=red>"+value+"</color>";
		} else {
			karmaComponent.text = "<color=green>"+value+"</color>";
		}

		// Pulls in the right edges of title and description to leave room for the karma label.
		titleComponent.GetComponent<RectTransform>().offsetMax = new Vector2(-30, -5);
		descriptionComponent.GetComponent<RectTransform>().offsetMax = new Vector2(-30, -20);
		return this;
	}

	public ListItemView SetKarma (int succValue, int failValue) {
		// Failures go on the first line in red, successes on the second in green, at font size 12.
		karmaComponent.text = "<color=red>"+failValue+"</color>\n<color=green>"+succValue+"</color>";
		karmaComponent.fontSize = 12;
		titleComponent.GetComponent<RectTransform>().offsetMax = new Vector2(-30, -5);
		descriptionComponent.GetComponent<RectTransform>().offsetMax = new Vector2(-30, -20);
		return this;
	}

	public int GetKarma () {
		// Returns the last single-value karma, or 0 if that overload was never called.
		return karma;
	}

}
