/*
 * Shows a PIN lock screen before the main menu when protection is enabled in settings, and
 * otherwise goes straight to MainMenu. Start builds an icon, a read-only password field and a
 * keypad grid. At small screen scales these are laid out full width; at larger scales they sit
 * inside a centred panel. Each digit press appends to the field and calls ValidatePIN, which
 * accepts the application PIN or, when active, the master PIN. On a match it restores swiping and
 * scrolling and resets to MainMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AppProtector : Controller
{
    void Start()
    {
        if (!GetEngine().settings.ProtectionEnabled)
        {
            // If the protection is disabled can't show this, then jump fast to the main menu
            ResetToController<MainMenu>();
        }
        else
        {
            // Analytics and init view
            GetEngine().SendAnalytics("AppProtector", string.Empty);
            // While locked, back quits the application instead of navigating, so the screen cannot
            // be left without a PIN.
            GetEngine().OnBackButton(() => Application.Quit());
            // Swiping stays off while locked; ValidatePIN turns it back on after a correct PIN.
            GetEngine().GetSwipeManager().enabled = false;
            GetEngine().SetTitle(_.APP_TITLE);

            // GrideLayoutView forward decalaration
            GridLayoutView gridLayoutView = null;

            // Input field forward declaration
            InputView inputValueComponent = null;

            // Below a scale of 300 the views are added directly to the controller; otherwise they
            // go into a panel centred by two float views.
            if (GetEngine().settings.ScreenScale < 300)
            {
                AddView<IconTextView>().SetIcon(AppIcon.PROTECTED).SetText(_.PLEASE_ENTER_PIN);
                // Set non-interactable so its text only comes from the keypad buttons below.
                inputValueComponent = AddView<InputView>()
                    .SetDescription(_.PIN)
                    .SetContentType(InputField.ContentType.Password)
                    .SetInteractable(false);
                inputValueComponent.inputComponent.textComponent.alignment = TextAnchor.MiddleCenter;
                inputValueComponent.descriptionComponent.alignment = TextAnchor.MiddleCenter;

                // GridViev to place the buttons
                int width = (GetEngine().settings.ScreenScale - 30) / 3; // 30 = Spaces between columns
                // Three columns share the scale minus 30, and cells are two thirds as tall as
                // wide; for example, scale 240 gives width 70 and cells of 70 by 46, since 140/3
                // truncates.
                gridLayoutView = AddView<GridLayoutView>().SetCellSize(new Vector2(width, width * 2 / 3));
            }
            else
            {
                // HorizontalLayout to place things on center
                var container = AddView<HorizontalLayoutView>();
#pragma warning disable 642
                // This float view and the one after the panel flank it on both sides, which keeps
                // the panel horizontally centred.
                container.AddView<FloatView>(); // Empty View 50% width

                // Panel implementation
                var panel = container.AddView<PanelView>();

                panel.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f); // Transparent Panel
                container.AddView<FloatView>(); // Empty View 50% width

                var layoutElement = panel.gameObject.AddComponent<LayoutElement>();
                // Gives the panel a minimum width of 230 while the float views share the remaining
                // space.
                layoutElement.minWidth = 230;
#pragma warning restore 642

                panel.AddView<IconTextView>().SetIcon(AppIcon.PROTECTED).SetText(_.PLEASE_ENTER_PIN);
                inputValueComponent = panel.AddView<InputView>()
                    .SetDescription(_.PIN)
                    .SetContentType(InputField.ContentType.Password)
                    .SetInteractable(false);
                inputValueComponent.inputComponent.textComponent.alignment = TextAnchor.MiddleCenter;
                inputValueComponent.descriptionComponent.alignment = TextAnchor.MiddleCenter;

                // GridView to place the Buttons
                gridLayoutView = panel.AddView<GridLayoutView>();
            }
            
            // ButtonView forward declaration
            var buttons = new System.Collections.Generic.List<ButtonView>();

            // Add 1-0 Buttons
            int buttonIndex;
            // Indices 0 to 10 of NUMBER_FIELD become keypad buttons; after the loop buttonIndex is
            // 11, which labels the clear button.
            for (buttonIndex = 0; buttonIndex < 11; buttonIndex++)
            {
                // Copied to a local so each click handler keeps its own label.
                var btnValue = _.NUMBER_FIELD[buttonIndex];
                buttons.Add(gridLayoutView.AddView<ButtonView>().SetText(btnValue).SetAlign(TextAnchor.MiddleCenter).OnClick(
                    () =>
                    {
                        inputValueComponent.SetValue(inputValueComponent.GetValue() + btnValue);
                        // Validating after every press unlocks as soon as the text matches, with
                        // no confirm step; a wrong entry keeps growing until CLEAR empties it.
                        ValidatePIN(inputValueComponent.GetValue());
                    }
                ));
            }
            
            // Add CLEAR Button
            buttons.Add(gridLayoutView.AddView<ButtonView>().SetText(_.NUMBER_FIELD[buttonIndex]).SetAlign(TextAnchor.MiddleCenter).OnClick(
                () => inputValueComponent.SetValue(string.Empty)
            ));

            // Forgot Pin Button
            AddView<ButtonView>().SetText(_.Colorize(new Color(.75f, .75f, .75f), _.FORGOT_PIN)).OnClick(() =>
            {
                // Shows the forgot-PIN message in a modal whose OK button only closes it.
                var forgotPin = AddModal<ModalView>();
                forgotPin.AddView<IconTextView>().SetIcon(AppIcon.FORGOT_PIN).SetText(_.FORGOT_PIN);
                forgotPin.AddView<DynamicTextView>().SetText(_.FORGOT_PIN_MESSAGE);
                forgotPin.AddView<ButtonView>().SetText(_.OK).OnClick(forgotPin.Close);
            }).GetComponent<Image>().color = Color.clear;
        }
    }

    /// <summary>
    /// Compares against the stored application PIN first, and against the config master PIN only
    /// when masterPinActive is set; with no match nothing changes.
    /// </summary>
    void ValidatePIN(string value)
    {
        if (EncryptionUtility.ValidatePin(value, GetEngine().settings.ApplicationPIN) ||
            (GetEngine().GetConfig().masterPinActive && 
            EncryptionUtility.ValidatePin(value, GetEngine().GetConfig().masterPIN)))
        {
            // Re-enables vertical scrolling on the engine's ScrollRect and the swipe manager
            // before leaving the lock screen.
            GetEngine().GetComponentInChildren<ScrollRect>().vertical = true;
            GetEngine().GetSwipeManager().enabled = true;
            ResetToController<MainMenu>();
        }
    }
}
