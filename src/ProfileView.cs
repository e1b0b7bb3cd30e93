/*
 * Profile header showing an image, name, description, two colored counters and a total karma
 * value. Each setter writes straight into an assigned UI component and returns the view for
 * chaining. The counters and karma are wrapped by Colorize with a fixed color name before display.
 */
using UnityEngine;

public class ProfileView : View
{

/// References & Reset Logic ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
	public UnityEngine.UI.Image imageComponent;
	public UnityEngine.UI.Text nameComponent;
	public UnityEngine.UI.Text descriptionComponent;
	public UnityEngine.UI.Text yellowComponent;
	public UnityEngine.UI.Text redComponent;
	public UnityEngine.UI.Text totalkarmaComponent;

	public ProfileView () { prefabPath = "Advanced/Profile"; }

/// Get & Set Methods ///////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public ProfileView SetImage(AppSQL.Image value) {
		// Only the small version of the image is displayed.
		imageComponent.sprite = value.GetSmallImage();
		return this;	
	}

	public ProfileView SetName(string value) {
		nameComponent.text = value;
		return this;	
	}

	public ProfileView SetDesc(string value) {
		descriptionComponent.text = value;
		return this;	
	}

	public ProfileView SetYellow(string value) {
		// Takes ready-made text, so any number formatting happens in the caller.
		yellowComponent.text = _.Colorize("yellow", value);
		return this;	
	}

	public ProfileView SetRed(string value) {
		redComponent.text = _.Colorize("red", value);
		return this;	
	}

	public ProfileView SetKarma(int value) {
		// Negative totals use red, while zero and positive ones use green; for example -2 is
		// passed as Colorize("red", "-2").
		if (value < 0) {
			totalkarmaComponent.text = _.Colorize("red", value.ToString());
		} else {
			totalkarmaComponent.text = _.Colorize("green", value.ToString());
		}
		return this;	
	}

}
