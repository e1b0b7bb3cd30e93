/*
 * Builds the settings screen in Start as a vertical list of views, where the order of AddView
 * calls is the on-screen order. Each button changes a value in GetEngine().settings directly or
 * opens a modal built by one of the private helpers. Labels read settings only once, at build
 * time, so helpers that commit a change call RefreshController to rebuild the screen with the new
 * values. The index and code fields form a tap-sequence recognizer: AppInfo resets index, each
 * info row tap calls NextCode, and matching the whole sequence turns on developer mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class SettingsManager : Controller
{
    private void log(string msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    /// <summary>
    /// Position reached in the code sequence. AppInfo resets it to 0, and a wrong tap sets it to
    /// 10, which is past code.Length, so no later tap can match until the info modal is opened
    /// again.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Expected order of info-row taps. Each entry is the argument one AppInfo row passes to
    /// NextCode: 0 title, 1 purchase status, 2 app version, 3 bundle version, 4 database version.
    /// </summary>
    private int[] code = new int[]{ 0, 3, 2, 3, 1, 4 };

    /// <summary>
    /// Runs once when the component starts: it sends analytics, may show an interstitial, then
    /// appends every section of the settings list top to bottom.
    /// </summary>
    void Start()
    {
        GetEngine().SendAnalytics("Settings");
        GetEngine().GetAdManager().TryInterstitial();

        GetEngine().SetTitle(_.SETTING.S);

        AddView<TextView>().SetText(_.DATABASE);
        AddView<IconButtonView>()
            .SetIcon(AppIcon.CLEAR_DATABASE)
            .SetText(_.CLEAR(_.DATABASE))
            .OnClick(delegate { ClearDatabaseModal(); });

        AddView<TextView>().SetText(_.VIEW);
        // The label embeds the resolution read at this moment; ImageSizeModal refreshes the
        // controller after saving, so the number shown stays current.
        AddView<IconButtonView>()
            .SetIcon(AppIcon.IMAGE_RESOLUTION)
            .SetText(_.MAX_IMAGE_RESOLUTION + " (" + GetEngine().settings.MaxImageResolution + "px)")
            .OnClick(delegate { ImageSizeModal(); });
        // Each orientation choice stores the enum as an int in settings and applies it to Screen
        // at once, then closes the modal. No refresh is needed because no label shows the
        // orientation.
        AddView<IconButtonView>()
            .SetIcon(AppIcon.SCREEN_ORIENTATION)
            .SetText(_.ORIENTATION)
            .OnClick(delegate
        {
            ModalView modal = AddModal<ModalView>();
            modal.AddView<ButtonView>().SetText(_.AUTO_ROTATE).OnClick(delegate
                {
                    GetEngine().settings.ScreenOrientation = (int) ScreenOrientation.AutoRotation;
                    Screen.orientation = ScreenOrientation.AutoRotation;
                    modal.Close();
                });
            modal.AddView<ButtonView>().SetText(_.LANDSCAPE).OnClick(delegate
                {
                    GetEngine().settings.ScreenOrientation = (int) ScreenOrientation.Landscape;
                    Screen.orientation = ScreenOrientation.Landscape;
                    modal.Close();
                });
            modal.AddView<ButtonView>().SetText(_.PORTRAIT).OnClick(delegate
                {
                    GetEngine().settings.ScreenOrientation = (int) ScreenOrientation.Portrait;
                    Screen.orientation = ScreenOrientation.Portrait;
                    modal.Close();
                });
        });
        PanelView panel = AddView<PanelView>().SetPadding(new RectOffset(0, 0, 5, 5));
        panel.AddView<IconTextView>().SetIcon(AppIcon.UI_SCALE).SetText(_.UI_SCALE).SetAlign(TextAnchor.MiddleLeft);
        HorizontalLayoutView layout = panel.AddView<HorizontalLayoutView>();
        // The slider runs inverted against ScreenScale, with value = 500 - ScreenScale, so the
        // 50..300 range covers ScreenScale 450..200. For example, ScreenScale 350 starts the
        // slider at 150.
        SliderView slider = layout.AddView<SliderView>()
            .SetMin(50).SetMax(300).SetValue(500 - GetEngine().settings.ScreenScale);
        slider.GetComponent<LayoutElement>().preferredWidth = GetConfig().defaultPreferedWidth;
        // The percentage is floor((value - 50) / 2.5 + 20), so the slider ends read 20 % and 120
        // %, and value 150 reads 60 %. The same formula is repeated in OnChange, so both must be
        // edited together.
        TextView sliderText = layout.AddView<TextView>().SetAlign(TextAnchor.MiddleCenter).SetText(Mathf.Floor(((500 - GetEngine().settings.ScreenScale) - 50) / 2.5f + 20) + " %");
        sliderText.GetComponent<LayoutElement>().minWidth = 45;
        // On every change the inverse mapping is written back and the label is recomputed. The
        // canvas reference resolution is set to the square ScreenScale x ScreenScale, so a higher
        // slider value gives a smaller reference resolution.
        slider.OnChange(delegate (float value)
        {
            // The cast truncates any fractional slider value before storing it; for example, 150.7
            // becomes 150, so 350 is stored.
            GetEngine().settings.ScreenScale = (500 - (int)value);
            sliderText.SetText(Mathf.Floor((value - 50) / 2.5f + 20) + " %");        
            GetEngine().GetComponent<CanvasScaler>().referenceResolution = new Vector2(1, 1) * GetEngine().settings.ScreenScale;
            GetEngine().CheckScreenAfterSecond();
        });

        AddView<TextView>().SetText("Preset API");
        AddView<IconButtonView>()
            .SetIcon(AppIcon.API)
            .SetText(_.CONFIGURE(_.PRESET_API))
            .OnClick(delegate { APIConfigModal(); });

        AddView<IconButtonView>()
            .SetIcon(AppIcon.FAQ)
            .SetText(_.FAQ)
            .OnClick(delegate {
                GetEngine().SendAnalytics("Open FAQ");
                Application.OpenURL(GetEngine().GetConfig().faqURL);
            });



        AddView<TextView>().SetText(_.SECURITY);
        bool pinProtectionStatus = GetEngine().settings.ProtectionEnabled;
        // The icon and the Enabled/Disabled text reflect the flag read at build time;
        // PINProtection refreshes the controller after a change so they update.
        AddView<IconButtonView>()
            .SetIcon(pinProtectionStatus ? AppIcon.PROTECTED : AppIcon.UNPROTECTED)
            .SetText(_.PIN_PROTECTION + " (" + (pinProtectionStatus ? _.ENABLED : _.DISABLED)+")")
            .OnClick(delegate { PINProtection(); });

        AddView<TextView>().SetText(_.LANGUAGE.S);
        AddView<IconButtonView>()
            .SetIcon(AppIcon.LANGUAGES)
            .SetText(_.CHANGE(_.LANGUAGE) + " (" + InternalSettings.LanguageCode + ")")
            .OnClick(delegate { AddModal<LanguageChooserModal>(); });

        AddView<TextView>().SetText(_.HELP);
        // Only one of the two tour buttons is built, chosen by ShowTour. Each handler flips the
        // flag, shows a message and refreshes the screen, so the other button appears in its
        // place.
        if (GetEngine().settings.ShowTour)
        {
            AddView<IconButtonView>()
                .SetIcon(FontAwesome.FA.EYE_SLASH)
                .SetText(_.DISABLE_TOUR)
                .OnClick(delegate
                {
                    GetEngine().settings.ShowTour = false;
                    Tour(_.NOW_DISABLED_TOUR);
                    RefreshController();
                });
        }
        else
        {
            AddView<IconButtonView>()
                .SetIcon(FontAwesome.FA.EYE)
                .SetText(_.ENABLE_TOUR)
                .OnClick(delegate
                {
                    GetEngine().settings.ShowTour = true;
                    Tour(_.NOW_ENABLED_TOUR);
                    RefreshController();
                });
        }
        AddView<IconButtonView>()
            .SetIcon(FontAwesome.FA.REFRESH)
            .SetText(_.RESTART_TOUR)
            .OnClick(delegate
            {
                // Matching keys are first copied into an array, so removal does not run while the
                // query over settings is still being enumerated. Any key containing "Tour_" is
                // dropped, including the "Tour_API" marker, so APIConfigModal shows its tour again
                // while tours are on.
                KeyValuePair<string, string>[] query = GetEngine().settings.Where((KeyValuePair<string,string> f) => f.Key.Contains("Tour_")).ToArray();
                foreach (KeyValuePair<string, string> pair in query)
                {
                    GetEngine().settings.Remove(pair.Key);
                }
                Tour(_.NOW_RESTART);
                RefreshController();
            });
        AddView<IconButtonView>()
            .SetIcon(AppIcon.HELP)
            .SetText(_.WEB_HELP)
            .OnClick(delegate
            {
                GetEngine().SendAnalytics("OpenHelp");
                Application.OpenURL(GetEngine().GetConfig().helpURL);
            });

        // The premium section is built only when the config is not the pro version.
        if (!GetConfig.Invoke().proVersion)
        {
            AddView<TextView>().SetText(_.PREMIUM_FEATURES);
            AddView<IconButtonView>()
                .SetIcon(AppIcon.GET_PREMIUM)
                .SetText(_.GET_PREMIUM)
                .OnClick(delegate
                {
                    GetEngine.Invoke().GetAppLimits().BuyPremium();
                });
        }


        AddView<TextView>().SetText(_.VARIOUS);
        AddView<IconButtonView>()
            .SetIcon(AppIcon.PRIVACY)
            .SetText(_.PRIVACY)
            .OnClick(delegate
            {
                GetEngine().SendAnalytics("OpenPrivacy");
                Application.OpenURL(GetEngine().GetConfig().privacyURL);
            });
        AddView<IconButtonView>()
            .SetIcon(AppIcon.NOTE)
            .SetText(_.FEEDBACK)
            .OnClick(delegate
            {
                GetEngine().SendAnalytics("ShowFeedbackModal");
                AddModal<FeedbackModal>();
            });
        AddView<IconButtonView>()
            .SetIcon(AppIcon.APP_INFO)
            .SetText(_.APP_INFO)
            .OnClick(delegate { AppInfo(); });
        // The developer entry appears only when developerMode is set, which NextCode can turn on
        // and then refresh.
        if(GetConfig().developerMode)
        {
            AddView<SpacerView>();
            AddView<IconButtonView>()
                .SetIcon(AppIcon.DEBUG)
                .SetText(_.DEVELOPER_SETTINGS)
                .OnClick(delegate { ChangeController<DeveloperController>(); });
        }
    }

    /// <summary>
    /// Shows a confirmation modal whose Accept button starts disabled and follows the toggle,
    /// turning on and off with it. Accept runs ClearDatabase and then refreshes the controller; it
    /// does not close the modal itself.
    /// </summary>
    private void ClearDatabaseModal()
    {
        GetEngine().SendAnalytics("ClearDatabase");
        ModalView infoModal = AddModal<ModalView>();
        infoModal.AddView<DynamicTextView>().SetText(_.DATABASE_DELETION_MSG);
        ToggleView switcher = infoModal.AddView<ToggleView>().SetText(_.YES_IM_SURE).SetValue(false);
        SplitButtonView splitbutton = infoModal.AddView<SplitButtonView>().SetLeftText(_.CANCEL)
            .OnClickLeftButton(delegate { infoModal.Close(); })
            .SetRightText(_.ACCEPT)
            .OnClickRightButton(delegate { ClearDatabase(); GetEngine().RefreshController(); })
            .SetRightInteractable(false);
        switcher.OnChange(delegate (bool value) {  splitbutton.SetRightInteractable(value);  });
    }

    /// <summary>
    /// Deletes every file in the persistent db folder except data.s3db and settings.json. It then
    /// empties each AppSQL table collection and clears all settings, and finally reports the
    /// deletion.
    /// </summary>
    private void ClearDatabase()
    {
        //Delete data and settings
        try
        {
            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/db");
            foreach (FileInfo file in dir.GetFiles())
            {
                if (!file.Name.Equals("data.s3db") && !file.Name.Equals("settings.json"))
                {
                    file.Delete();
                }
            }
        }
        catch(Exception) { }
            
        AppSQL.Actions actions = new AppSQL.Actions(AppSQL.ActionSource.Actions);
        AppSQL.Categories categories = new AppSQL.Categories(AppSQL.CategorySource.Categories);
        AppSQL.Images images = new AppSQL.Images(AppSQL.ImageSource.Images);
        AppSQL.Locations locations = new AppSQL.Locations(AppSQL.LocationSource.Locations);
        AppSQL.Positions positions = new AppSQL.Positions(AppSQL.PositionSource.Positions);
        AppSQL.Profiles profiles = new AppSQL.Profiles(AppSQL.ProfileSource.Profiles);
        AppSQL.Regulations regulations = new AppSQL.Regulations(AppSQL.RegulationSource.Regulations);
        AppSQL.Rules rules = new AppSQL.Rules(AppSQL.RuleSource.Rules);
        AppSQL.Tools tools = new AppSQL.Tools(AppSQL.ToolSource.Tools);

        // Each loop removes the first element until Count reaches 0, so it ends only once Remove
        // has shrunk the collection. Images are cleared after the other tables.
        while (actions.Count != 0) { actions.Remove(actions[0]); }
        while (categories.Count != 0) { categories.Remove(categories[0]); }
        while (locations.Count != 0) { locations.Remove(locations[0]); }
        while (positions.Count != 0) { positions.Remove(positions[0]); }
        while (profiles.Count != 0) { profiles.Remove(profiles[0]); }
        while (regulations.Count != 0) { regulations.Remove(regulations[0]); }
        while (rules.Count != 0) { rules.Remove(rules[0]); }
        while (tools.Count != 0) { tools.Remove(tools[0]); }
        while (images.Count != 0) { images.Remove(images[0]); }
        // Clearing settings drops every stored key, including the Tour_ markers, after the tables
        // are emptied.
        GetEngine().settings.Clear();
        GetEngine().SendAnalytics("DatabaseDeleted");
        NotifyRegular((string)_.DATABASE_DELETED);
    }


    /// <summary>
    /// The input accepts integers of at most 4 characters, so the largest value that can be saved
    /// is 9999. Empty or non-numeric text makes Int32.Parse throw, and the catch turns that into
    /// the numbers-only error.
    /// </summary>
    private void ImageSizeModal()
    {
        GetEngine().SendAnalytics("ChangeImageSize");
        ModalView resolutionModal = AddModal<ModalView>();
        resolutionModal.AddView<IconTextView>().SetIcon(AppIcon.IMAGES).SetText(_.MAX_IMAGE_RESOLUTION);
        HorizontalLayoutView view = resolutionModal.AddView<HorizontalLayoutView>();
        InputView input = view.AddView<InputView>().SetDescription(_.MAX_IMAGE_RESOLUTION)
        .SetContentType(InputField.ContentType.IntegerNumber)
        .SetValue(GetEngine().settings.MaxImageResolution.ToString());

        input.inputComponent.characterLimit = 4;
        view.AddView<ButtonView>().SetText(_.ACCEPT).OnClick(delegate
        {
            try
            {
                int value = Int32.Parse(input.GetValue());
                // Values below 64 keep the modal open with an error; for example, 32 is refused
                // while 1024 is saved and the screen is refreshed.
                if (value >= 64)
                {
                    GetEngine().SendAnalytics("ChangeImageSize",value.ToString());
                    GetEngine().settings.MaxImageResolution = value;
                    resolutionModal.Close();
                    RefreshController();
                }
                else NotifyError((string)_.MIN_RES_64);
            }
            catch (Exception)
            {
                NotifyError((string)_.ONLY_NUMBERS_ALLOWED);
            }
        });
    }


    /// <summary>
    /// Edits the API URL and token and commits them only after checking them. An empty URL clears
    /// and disables the API without contacting the server. Otherwise a WebView requests the Check
    /// endpoint, and only a parsed status of code 0 with message "OK" saves the values and enables
    /// the API.
    /// </summary>
    private void APIConfigModal()
    {
        // The API tour is shown once: only while tours are on and no "Tour_API" key exists. The
        // key is added right after, so later openings skip the tour until Restart tour removes it.
        if(GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_API"))
        {
            Tour(_.TOUR_API);
            GetEngine().settings.Add("Tour_API", true);
        }
        GetEngine().SendAnalytics("ConfigureAPI");
        bool apiEnabled = GetEngine().settings.ApiEnabled;
        string apiURL = GetEngine().settings.ApiURL;
        string token = GetEngine().settings.ApiToken;

        ModalView apiConfigureModal = AddModal<ModalView>();
        apiConfigureModal.AddView<IconTextView>().SetIcon(AppIcon.API).SetText(_.CONFIGURE(_.PRESET_API));
        InputView inputAPIURL = apiConfigureModal.AddView<InputView>().SetDescription(_.API_URL).SetValue(apiURL);
        InputView inputToken = apiConfigureModal.AddView<InputView>().SetDescription(_.API_TOKEN).SetValue(token);
        SplitButtonView controlButton = apiConfigureModal.AddView<SplitButtonView>()
            .SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(delegate { apiConfigureModal.Close(); });
        controlButton.OnClickRightButton(delegate {

            // Accept is disabled at once so a second tap cannot start another check. Every failure
            // path below turns it back on, while success and the empty-URL path close the modal
            // instead.
            controlButton.SetRightInteractable(false);
            // An empty URL field means turning the API off: the URL, token and enabled flag are
            // cleared without any request.
            if (inputAPIURL.GetValue().Length < 1)
            {
                GetEngine().SendAnalytics("ConfigureAPI","Clear");
                GetEngine().settings.ApiURL = string.Empty;
                GetEngine().settings.ApiToken = string.Empty;
                GetEngine().settings.ApiEnabled = false;
                GetEngine().settings = new AppSQL.Settings();
                NotifyRegular((string)_.API_DISABLED);
                apiConfigureModal.Close();
            }
            else
            {
                // Exactly one trailing slash is stripped and written back into the field; for
                // example, "api/" becomes "api". That trimmed text is what the check request uses
                // and what gets saved on success.
                if (inputAPIURL.GetValue().EndsWith("/")) inputAPIURL.SetValue(inputAPIURL.GetValue().Remove(inputAPIURL.GetValue().Length - 1));
                WebView webview = AddView<WebView>().SetParent(apiConfigureModal);
                // A token is set on the request only when the token field is non-empty.
                if (inputToken.GetValue().Length > 0) webview.SetToken(inputToken.GetValue());
                webview.LoadURL(new APIURL(inputAPIURL.GetValue(), Endpoint.Check))
                    .OnLoaded(delegate (string response)
                    {
                        // Any response text containing "error" takes this branch and is parsed as
                        // DBErrorResponse. Codes 20, 100 and 948 get localized messages, while
                        // other codes keep the server's own message.
                        if (response.Contains("error"))
                        {
                            try
                            {
                                // If the text does not parse into a DBErrorResponse with an error
                                // object, the exception falls into the catch below and is reported
                                // as an invalid API URL.
                                DBErrorResponse error = JsonUtility.FromJson<DBErrorResponse>(response);
                                string errorMessage = error.error.message;
                                switch (error.error.code)
                                {
                                    case 20:
                                        errorMessage = _.ERROR_20;
                                        break;
                                    case 100:
                                        errorMessage = _.ERROR_100;
                                        break;
                                    case 948:
                                        errorMessage = _.ERROR_948;
                                        break;
                                }
                                GetEngine().SendAnalytics("ConfigureAPI", "Error [" + inputAPIURL.GetValue() + "] - " + errorMessage);
                                NotifyError((string)_.SERVER_RESPONDED(new WORD(error.error.code + ": " + errorMessage)));
                                controlButton.SetRightInteractable(true);
                            }
                            catch (Exception)
                            {
                                GetEngine().SendAnalytics("ConfigureAPI", "Invalid API URL [" + inputAPIURL.GetValue() + "]");
                                NotifyError(_.INVALID_API_URL);
                                controlButton.SetRightInteractable(true);
                            }
                        }
                        else
                        { 
                            try
                            {
                                DBCheckResponse checkResponse = JsonUtility.FromJson<DBCheckResponse>(response);
                                // Success requires status code 0 and a message equal to "OK".
                                // Anything else throws on purpose, so it ends in the same catch as
                                // a parse failure.
                                if(checkResponse.status.code == 0 && checkResponse.status.message.Equals("OK"))
                                {
                                    GetEngine().SendAnalytics("ConfigureAPI", "API configured! [" + inputAPIURL.GetValue() + "]");
                                    GetEngine().settings.ApiURL = inputAPIURL.GetValue();
                                    GetEngine().settings.ApiToken = inputToken.GetValue();
                                    GetEngine().settings.ApiEnabled = true;
                                    GetEngine().settings = new AppSQL.Settings();
                                    NotifyRegular((string)_.API_CONFIGURED);
                                    apiConfigureModal.Close();
                                }
                                else throw new Exception();
                            }
                            catch (Exception)
                            {
                                GetEngine().SendAnalytics("ConfigureAPI", "Invalid API URL [" + inputAPIURL.GetValue() + "]");
                                NotifyError(_.INVALID_API_URL);
                                controlButton.SetRightInteractable(true);
                            }
                        }
                        // The WebView is removed once either branch has handled the response.
                        webview.Remove();
                    })
                    .OnTimeout(delegate {
                        GetEngine().SendAnalytics("ConfigureAPI", "Timeout [" + inputAPIURL.GetValue() + "]");
                        NotifyError(_.INVALID_API_URL);
                        controlButton.SetRightInteractable(true);
                    });
            }
        });
    }


    /// <summary>
    /// The toggle drives the PIN input's interactivity and the header icon live, but nothing is
    /// saved until Accept. Cancel closes the modal and leaves protection as it was.
    /// </summary>
    private void PINProtection()
    {
        ModalView pinSetter = AddModal<ModalView>();
        IconTextView modalHeader = pinSetter.AddView<IconTextView>()
            .SetIcon(GetEngine().settings.ProtectionEnabled ? AppIcon.PROTECTED : AppIcon.UNPROTECTED)
            .SetText(_.PIN_PROTECTION);
        ToggleView pinActivator = pinSetter.AddView<ToggleView>().SetText(_.PIN_ACTIVE).SetValue(GetEngine().settings.ProtectionEnabled);
        InputView pinInput = pinSetter.AddView<InputView>().SetDescription(_.NEW(_.PIN))
            .SetContentType(InputField.ContentType.Pin)
            .SetValue("")
            .SetInteractable(GetEngine().settings.ProtectionEnabled)
            .SetValidation(InputField.CharacterValidation.Integer);
        // A limit of 8 digits keeps Int32.Parse within range, since 99999999 is far below
        // int.MaxValue.
        pinInput.inputComponent.characterLimit = 8;
        pinActivator.OnChange(delegate (bool value) {
            pinInput.SetInteractable(value);
            modalHeader.SetIcon(value ? AppIcon.PROTECTED : AppIcon.UNPROTECTED);  });
        pinSetter.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT)
            .OnClickLeftButton(delegate { pinSetter.Close(); })
            .OnClickRightButton(delegate {
                // With the toggle off, protection is disabled and the modal closes; the stored PIN
                // value is left as it was.
                if (!pinActivator.GetValue())
                {
                    GetEngine().settings.ProtectionEnabled = false;
                    pinSetter.Close();
                    RefreshController();
                }
                else
                {
                    int value = 0;
                    try
                    {
                        // The parsed number serves only as a check that the text is an integer;
                        // empty or non-numeric text throws and shows the PIN constraint error. The
                        // raw text is what gets hashed, so leading zeros such as "0042" are kept.
                        value = Int32.Parse(pinInput.GetValue());
                        // Text longer than 8 characters is refused with the same constraint error.
                        if (pinInput.GetValue().Length > 8) NotifyError((string)_.PIN_CONSTRAINT);
                        else
                        {
                            GetEngine().settings.ProtectionEnabled = true;
                            // Only the result of EncryptionUtility.ToSHA1 over the PIN text is
                            // stored, never the text itself.
                            GetEngine().settings.ApplicationPIN = EncryptionUtility.ToSHA1(pinInput.GetValue());
                            pinSetter.Close();
                            RefreshController();
                        }
                    }
                    catch (Exception)
                    {
                        NotifyError((string)_.PIN_CONSTRAINT);
                    }
                }
            }
        );
    }

    /// <summary>
    /// Resets index so every opening of the info modal starts the tap sequence fresh. Each labelled
    /// row passes its own number to NextCode.
    /// </summary>
    private void AppInfo()
    {
        index = 0;
        ModalView modal = AddModal<ModalView>();
        modal.AddView<IconTextView>()
            .SetIcon(AppIcon.APP_INFO)
            .SetText(_.APP_INFO);

        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.TITLE)
            .SetText(_.APP_TITLE_TEXT)
            .OnClick(delegate () { NextCode(0); });         
        // Each value is shown as a right-aligned grey button with a transparent image and 20 px of
        // right padding, so it reads as plain text under its label.
        modal.AddView<HorizontalLayoutView>()
            .SetPadding(new RectOffset(0,20,0,0))
            .AddView<ButtonView>()
            .SetText(_.Colorize(new Color(0.75f, 0.75f, 0.75f, 0.75f), (string)_.RAW_APP_TITLE))
            .SetAlign(TextAnchor.MiddleRight)
            .GetComponent<Image>().color = Color.clear;
        modal.AddView<VerticalLayoutView>();

        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.PURCHASE_STATUS)
            .SetText(_.PURCHASE_STATUS)
            .OnClick(delegate () { NextCode(1); });
        // Shows the purchase status as green Premium in pro builds and red Free otherwise, inside
        // a grey outer colour.
        modal.AddView<HorizontalLayoutView>()
            .SetPadding(new RectOffset(0,20,0,0))
            .AddView<ButtonView>()
            .SetText(_.Colorize(new Color(0.75f, 0.75f, 0.75f, 0.75f), GetConfig.Invoke().proVersion ? _.Colorize(new Color(0f, 0.75f, 0f, 0.75f), (string)_.PREMIUM) : _.Colorize(new Color(1f, 0f, 0f), (string)_.FREE)))
            .SetAlign(TextAnchor.MiddleRight)
            .GetComponent<Image>().color = Color.clear;
        modal.AddView<VerticalLayoutView>();


        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.APP_VERSION)
            .SetText(_.APP_VERSION)
            .OnClick(delegate () { NextCode(2); });
        modal.AddView<HorizontalLayoutView>()
            .SetPadding(new RectOffset(0,20,0,0))
            .AddView<ButtonView>()
            .SetText(_.Colorize(new Color(0.75f, 0.75f, 0.75f, 0.75f), GetConfig().bundleVersion))
            .SetAlign(TextAnchor.MiddleRight)
            .GetComponent<Image>().color = Color.clear;
        modal.AddView<VerticalLayoutView>();



        modal.AddView<IconButtonView>()
           .SetIcon(AppIcon.APP_VERSION)
           .SetText(_.BUNDLE_VERSION)
           .OnClick(delegate () { NextCode(3); });
        modal.AddView<HorizontalLayoutView>()
            .SetPadding(new RectOffset(0,20,0,0))
            .AddView<ButtonView>()
            .SetText(_.Colorize(new Color(0.75f, 0.75f, 0.75f, 0.75f), GetConfig().bundleVersionCode.ToString()))
            .SetAlign(TextAnchor.MiddleRight)
            .GetComponent<Image>().color = Color.clear;
        modal.AddView<VerticalLayoutView>();



        modal.AddView<IconButtonView>()
            .SetIcon(AppIcon.DATABASE)
            .SetText(_.DATABASE_VERSION)
            .OnClick(delegate () { NextCode(4); });
        modal.AddView<HorizontalLayoutView>()
            .SetPadding(new RectOffset(0,20,0,0))
            .AddView<ButtonView>()
            .SetText(_.Colorize(new Color(0.75f, 0.75f, 0.75f, 0.75f), InternalSettings.DatabaseVersion.ToString()))
            .SetAlign(TextAnchor.MiddleRight)
            .GetComponent<Image>().color = Color.clear;
        modal.AddView<VerticalLayoutView>();

        modal.AddView<ButtonView>()
            .SetText(_.CLOSE)
            .OnClick(delegate { modal.Close(); });
    }

    /// <summary>
    /// Advances the sequence when tap x equals the next expected code. Following code, the order is
    /// title, bundle version, app version, bundle version, purchase status, database version. The
    /// sixth match brings index to 6, which records DeveloperMode in InternalSettings, sets the
    /// config flag and refreshes, so Start shows the developer entry.
    /// </summary>
    private void NextCode(int x)
    {
        if (index < code.Length && code[index] == x)
        {
            index++;
            if (code.Length == index)
            {
                InternalSettings.Add("DeveloperMode", true);
                GetConfig().developerMode = true;
                GetEngine().SendAnalytics("DeveloperMode","Enabled");
                NotifyRegular(_.DEVELOPER_MODE(_.ENABLED));
                RefreshController();
            }
        }
        else index = 10;
    }
}
