/*
 * List row with a toggle, a title, a description and a small image. Every getter and setter works
 * directly on the public component references, which must be assigned before any of them is
 * called. The image is the only value kept apart from its component, so GetImage can hand back the
 * original object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ListItemToggleView : View, IImage<ListItemToggleView>, ITitle<ListItemToggleView>, IDescription<ListItemToggleView>, IToggle<ListItemToggleView>, IValue<ListItemToggleView, bool>, IChange<ListItemToggleView, bool>
{
	/// References & Reset Logic ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////	
	
		public Toggle toggleComponent;
		public Text titleComponent;
		public Text descriptionComponent;
		public Image spriteComponent;
	
		/// <summary>
		/// Holds the object given to SetImage because the displayed sprite cannot give it back; it
		/// stays null until SetImage runs.
		/// </summary>
		private AppSQL.Image imageReference;

		public ListItemToggleView() { prefabPath = "Advanced/ListItemToggle"; }

/// Get & Set Methods ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

		public string GetDescription() { return descriptionComponent.text; }

		public AppSQL.Image GetImage() {
			return imageReference;
		}

		public string GetTitle() { return titleComponent.text; }

		public ListItemToggleView SetDescription(string value) {
			descriptionComponent.text = value;
			return this;
		}

		/// <summary>
		/// Only the small version of the image is shown in the row.
		/// </summary>
		public ListItemToggleView SetImage(AppSQL.Image value) {
			imageReference = value;
			spriteComponent.sprite = value.GetSmallImage();
			return this;		
		}

		public ListItemToggleView SetTitle(string value) {
			titleComponent.text = value;
			return this;
		}

		/// <summary>
		/// Setting isOn on a Unity Toggle raises onValueChanged when the value changes, so OnChange
		/// listeners also run for changes made from code.
		/// </summary>
		public ListItemToggleView SetValue(bool value) {
			toggleComponent.isOn = value;
			return this;
		}

		public bool GetValue() {
			return toggleComponent.isOn;
		}

		/// <summary>
		/// Each call adds one more listener and none are removed, so all registered handlers run
		/// with the new value.
		/// </summary>
		public ListItemToggleView OnChange (UnityAction<bool> value) {
			toggleComponent.onValueChanged.AddListener(value);
			return this;
		}
	}
