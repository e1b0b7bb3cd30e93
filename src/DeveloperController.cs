/*
 * Builds the developer settings screen: a button that turns developer mode off, an analytics
 * toggle, editors for the engine settings and for InternalSettings, clear buttons for both, and
 * two buttons that configure the API. Both editors follow one pattern. A modal lists sorted keys
 * as buttons, and each button opens an edit modal; its Accept writes the value or, on empty input,
 * asks whether to store the empty string or remove the key. Adding a new entry closes the list and
 * re-clicks its opener to rebuild it. The three static lists hold Base64 text that
 * Configuration.ConvertFromBase64 decodes when the API buttons are pressed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DeveloperController : Controller
{
    ToggleView analyticsToggle;

    /// <summary>
    /// Base64 text that Activate_BDSM_API decodes into settings.ApiURL.
    /// </summary>
    private static readonly List<string> customUrl = new List<string>
        {
            "aHR0cHM6Ly9hcGkuc2VydmljZS5leGFtcGxlL3Yx"
        };

    /// <summary>
    /// Base64 token decoded and passed to Activate_BDSM_API by the "Add Api stylized" button.
    /// </summary>
    private static readonly List<string> stylizedKey = new List<string>
        {
            "U1RZTElaRURfQVBJX1RPS0VOX1BMQUNFSE9MREVS"
        };

    /// <summary>
    /// Base64 token decoded and passed to Activate_BDSM_API by the "Add Api original" button.
    /// </summary>
    private static readonly List<string> originalKey = new List<string>
        {
            "T1JJR0lOQUxfQVBJX1RPS0VOX1BMQUNFSE9MREVS"
        };

    void Start()
    {
        GetEngine().SetTitle(_.DEVELOPER_SETTINGS);
        // Reports the visit with a payload shaped as "[version-pro|free][platform]", built from
        // proVersion and the Application values.
        GetEngine().SendAnalytics("DeveloperController",
            string.Format("[{0}-{1}][{2}]", Application.version, (GetConfig().proVersion ? "pro" : "free"), Application.platform));
        // Developer mode button
        AddView<ButtonView>().SetText(_.DEVELOPER_MODE(_.ENABLED)).OnClick(() =>
        {
            // Disabling goes through a confirmation. On confirm it removes the persisted flag,
            // clears the config flag, notifies the user and closes this controller.
            AddModal<ConfirmationModal>().SetIcon(AppIcon.DEBUG).SetText(_.DISABLE(_.DEVELOPER_MODE(null)) + "?").OnConfirm(() =>
            {
                InternalSettings.Remove("DeveloperMode");
                GetConfig().developerMode = false;
                GetEngine().SendAnalytics("DeveloperMode", "Disabled");
                NotifyRegular(_.DEVELOPER_MODE(_.DISABLED));
                CloseController();
            });
        });

        // Analytics start toggle
        bool isToggleAnalytics = !InternalSettings.ContainsKey("DisableAnalytics");
        // Analytics counts as on when InternalSettings has no "DisableAnalytics" key, and the
        // toggle starts from that state.
        analyticsToggle = AddView<ToggleView>().SetText(_.SEND(_.ANALYTICS)).SetValue(isToggleAnalytics).OnChange((value =>
        {
            // Each branch acts only when the stored state differs from the new value, so repeating
            // the same value changes nothing.
            if (value && InternalSettings.ContainsKey("DisableAnalytics"))
            {
                InternalSettings.Remove("DisableAnalytics");
                GetConfig().analyticsEnabled = true;
                GetEngine().SendAnalytics("Analytics", "Enabled");
            }
            else if (!value && !InternalSettings.ContainsKey("DisableAnalytics"))
            {
                // The Disabled event is sent before the flag is stored and analyticsEnabled is
                // cleared, while the enable branch sends its event after re-enabling.
                GetEngine().SendAnalytics("Analytics", "Disabled");
                InternalSettings.Add("DisableAnalytics", true);
                GetConfig().analyticsEnabled = false;
            }
        }));
        // Empty text view used as a spacer between groups of buttons.
        AddView<TextView>();

        var settingsChanger = AddView<ButtonView>().SetText("Current Settings");
        settingsChanger.OnClick(() =>
        {
            ModalView modal = AddModal<ModalView>();
            modal.AddView<TextView>().SetText("All settings:").SetAlign(TextAnchor.MiddleCenter);
            // Keys are copied and sorted with CompareTo, so the list shows the same order each
            // time it is opened.
            var keys = GetEngine().settings.Keys.ToList();
            keys.Sort((x, y) => x.CompareTo(y));
            VerticalLayoutView vLayoutView = modal.AddView<VerticalLayoutView>();
            foreach (var tmpKey in keys)
            {
                // Copies the loop variable so each nested handler captures its own key.
                var key = tmpKey;
                var btn = vLayoutView.AddView<ButtonView>()
                    .SetText(key + ": " + GetEngine().settings[key])
                    .SetAlign(TextAnchor.MiddleLeft);
                btn.OnClick(() =>
                {
                    ModalView changeModal = AddView<ModalView>();
                    changeModal.AddView<DynamicTextView>().SetText(key);
                    var valueInput = changeModal.AddView<InputView>()
                        .SetDescription("Value")
                        .SetValue(GetEngine().settings[key]);
                    changeModal.AddView<SplitButtonView>()
                        .SetLeftText(_.CANCEL)
                        .OnClickLeftButton(() => changeModal.Close())
                        .SetRightText(_.ACCEPT)
                        .OnClickRightButton(() =>
                        {
                            // A non-empty value is stored with settings.Add, and the label is
                            // refreshed by reading the value back from settings.
                            if (valueInput.GetValue().Length > 0)
                            {
                                GetEngine().settings.Add(key, valueInput.GetValue());
                                btn.SetText(key + ": " + GetEngine().settings[key]);
                                changeModal.Close();
                            }
                            else
                            {
                                // Empty input opens a choice between storing the empty string and
                                // deleting the key, plus a cancel button that leaves the edit
                                // modal open.
                                ModalView confirmation = AddView<ModalView>();
                                confirmation.AddView<DynamicIconTextView>().SetIcon(AppIcon.DELETE)
                                    .SetText("Empty string detected!\nWhat now?")
                                    .SetAlign(TextAnchor.MiddleLeft);
                                confirmation.AddView<SplitButtonView>()
                                    .SetLeftText("Clear string")
                                    .SetRightText("Remove setting")
                                    .OnClickLeftButton(() =>
                                    {
                                        // Stores the empty string, so the key stays in settings
                                        // with no value.
                                        GetEngine().settings.Add(key, valueInput.GetValue());
                                        confirmation.Close();
                                        changeModal.Close();
                                        btn.SetText(key + ": " + GetEngine().settings[key]);
                                    })
                                    .OnClickRightButton(() =>
                                    {
                                        // Removes the key from settings and deletes its button
                                        // from the open list.
                                        GetEngine().settings.Remove(key);
                                        confirmation.Close();
                                        changeModal.Close();
                                        btn.Remove();
                                    });
                                confirmation.AddView<ButtonView>().SetText(_.CANCEL).OnClick(confirmation.Close);
                            }
                        });
                }
                    );
            }
            // New entries are typed as a free key and value pair.
            modal.AddView<ButtonView>().SetText("Add new setting").OnClick(() =>
            {
                ModalView newModal = AddView<ModalView>();
                newModal.AddView<DynamicIconTextView>().SetIcon(AppIcon.SETTINGS).SetText("New Setting");
                var newKey = newModal.AddView<InputView>().SetDescription("Key");
                var newValue = newModal.AddView<InputView>().SetDescription("Value");

                newModal.AddView<SplitButtonView>()
                    .SetLeftText(_.CANCEL)
                    .SetRightText(_.ACCEPT)
                    .OnClickLeftButton(newModal.Close)
                    .OnClickRightButton(() =>
                    {
                        string key = newKey.GetValue();
                        string value = newValue.GetValue();
                        // Stores the key and value exactly as typed.
                        GetEngine().settings.Add(key, value);
                        newModal.Close();
                        modal.Close();
                        // After closing the list, invoking the opener's click builds a fresh list
                        // that includes the new key.
                        settingsChanger.buttonComponent.onClick.Invoke();
                    });
            });
            modal.AddView<ButtonView>().SetText(_.CLOSE).OnClick(() => modal.Close());
        });
        
        AddView<ButtonView>().SetText("Clear settings").OnClick(() =>
        {
            AddModal<ConfirmationModal>().SetText("Clear settings?").OnConfirm(() =>
            {
                // Wipes every engine setting and also turns developerMode off in the config.
                GetEngine().settings.Clear();
                GetConfig().developerMode = false;
            });
        });

        AddView<TextView>();

        var internalChanger = AddView<ButtonView>().SetText("Current Internal Settings");
        internalChanger.OnClick(() =>
        {
            ModalView modal = AddModal<ModalView>();
            modal.AddView<TextView>().SetText("Internal settings:").SetAlign(TextAnchor.MiddleCenter);
            // Same editor as above, but backed by InternalSettings, with values read through
            // GetString.
            var keys = InternalSettings.Instance.Keys.ToList();
            keys.Sort((x, y) => x.CompareTo(y));
            VerticalLayoutView vLayoutView = modal.AddView<VerticalLayoutView>();
            foreach (var tmpKey in keys)
            {
                var key = tmpKey;
                var btn = vLayoutView.AddView<ButtonView>()
                    .SetText(key + ": " + InternalSettings.GetString(key))
                    .SetAlign(TextAnchor.MiddleLeft);
                btn.OnClick(() =>
                {
                    ModalView changeModal = AddView<ModalView>();
                    changeModal.AddView<DynamicTextView>().SetText(key);
                    var valueInput = changeModal.AddView<InputView>()
                        .SetDescription("Value")
                        .SetValue(InternalSettings.GetString(key));
                    changeModal.AddView<SplitButtonView>()
                        .SetLeftText(_.CANCEL)
                        .OnClickLeftButton(() => changeModal.Close())
                        .SetRightText(_.ACCEPT)
                        .OnClickRightButton(() =>
                        {
                            if (valueInput.GetValue().Length > 0)
                            {
                                // Non-empty values are written with InternalSettings.Add, and the
                                // label is re-read through GetString.
                                InternalSettings.Add(key, valueInput.GetValue());
                                btn.SetText(key + ": " + InternalSettings.GetString(key));
                                changeModal.Close();
                            }
                            else
                            {
                                ModalView confirmation = AddView<ModalView>();
                                confirmation.AddView<DynamicIconTextView>().SetIcon(AppIcon.DELETE)
                                    .SetText("Empty string detected!\nWhat now?")
                                    .SetAlign(TextAnchor.MiddleLeft);
                                confirmation.AddView<SplitButtonView>()
                                    .SetLeftText("Clear string")
                                    .SetRightText("Remove setting")
                                    .OnClickLeftButton(() =>
                                    {
                                        // Stores the empty string, so the key remains in
                                        // InternalSettings.
                                        InternalSettings.Add(key, valueInput.GetValue());
                                        confirmation.Close();
                                        changeModal.Close();
                                        btn.SetText(key + ": " + InternalSettings.GetString(key));
                                    })
                                    .OnClickRightButton(() =>
                                    {
                                        // Deletes the key from InternalSettings and removes its
                                        // button from the list.
                                        InternalSettings.Remove(key);
                                        confirmation.Close();
                                        changeModal.Close();
                                        btn.Remove();
                                    });
                                confirmation.AddView<ButtonView>().SetText(_.CANCEL).OnClick(confirmation.Close);
                            }
                        });
                }
                    );
            }
            modal.AddView<ButtonView>().SetText("Add new setting").OnClick(() =>
            {
                ModalView newModal = AddView<ModalView>();
                newModal.AddView<DynamicIconTextView>().SetIcon(AppIcon.SETTINGS)
                    .SetText("New internal Setting");
                var newKey = newModal.AddView<InputView>().SetDescription("Key");
                var newValue = newModal.AddView<InputView>().SetDescription("Value");

                newModal.AddView<SplitButtonView>()
                    .SetLeftText(_.CANCEL)
                    .SetRightText(_.ACCEPT)
                    .OnClickLeftButton(newModal.Close)
                    .OnClickRightButton(() =>
                    {
                        var key = newKey.GetValue();
                        var value = newValue.GetValue();
                        // Stores the new internal key and value exactly as typed.
                        InternalSettings.Add(key, value);
                        newModal.Close();
                        modal.Close();
                        // Reopens the internal list so the new key appears.
                        internalChanger.buttonComponent.onClick.Invoke();
                    });
            });
            modal.AddView<ButtonView>().SetText(_.CLOSE).OnClick(() => modal.Close());
        });
        
        AddView<ButtonView>().SetText("Clear internal settings").OnClick(() =>
        {
            AddModal<ConfirmationModal>().SetText("Clear internal settings?").OnConfirm(() =>
            {
                // Clears all internal settings and turns developerMode off in the config, matching
                // the engine-settings clear.
                InternalSettings.Clear();
                GetConfig().developerMode = false;
            });
        });

        // Spacer before the API buttons.
        AddView<TextView>();

        // Each button decodes its own token list, and both buttons use the same URL through
        // Activate_BDSM_API.
        AddView<ButtonView>().SetText("Add Api stylized").OnClick(() => Activate_BDSM_API(Configuration.ConvertFromBase64(stylizedKey)));
        AddView<ButtonView>().SetText("Add Api original").OnClick(() => Activate_BDSM_API(Configuration.ConvertFromBase64(originalKey)));
    }

    /// <summary>
    /// Writes the decoded URL and the given token into settings before setting ApiEnabled, then
    /// notifies the user.
    /// </summary>
    void Activate_BDSM_API(string token)
    {
        GetEngine().settings.ApiURL = Configuration.ConvertFromBase64(customUrl);
        GetEngine().settings.ApiToken = token;
        GetEngine().settings.ApiEnabled = true;
        NotifyRegular("API Enabled");
    }
}
