/*
 * Builds the main menu screen, with navigation buttons, an optional voting panel and, in the free
 * version, a premium button. On the first Start of an app session it sends start analytics and
 * fires tourStartEvent, which shows the welcome tour, the message of the day and any pending
 * feedback response. The message of the day is requested at once, but it is only shown after both
 * the web response has arrived and the tour event has fired. Two flags, set from either side, make
 * the display independent of which finishes first. The back button is overridden so that two
 * presses within a short delay quit the app.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using AppSQL;

// Class | MainMenu
// ----------------------
// Main menu Screen
// Title, Buttons: Profiles, Content, Settings, Quit
// ----------------------
// Handles Message of the Day, Feedback Responses and Voting Panel
public class MainMenu : Controller
{
    /// <summary>
    /// Set when the message-of-the-day request returns; paired with motdready so MessageOfTheDay
    /// runs from whichever side finishes second.
    /// </summary>
    private bool motdLoaded;
    /// <summary>
    /// Set by the second tour listener; stays false on Start calls where GetEngine().start is
    /// false, so the message is never shown then.
    /// </summary>
    private bool motdready;
    /// <summary>
    /// Raw JSON from the message-of-the-day request, held until MessageOfTheDay can parse it.
    /// </summary>
    private string motdResponse = string.Empty;
    /// <summary>
    /// Collects the tour, message-of-the-day and feedback listeners added during Start, and runs
    /// them in that order. It is only invoked when GetEngine().start is true, so on later visits to
    /// the menu none of them run.
    /// </summary>
    private UnityEvent tourStartEvent = new UnityEvent();

    void Start()
    {
        if (GetEngine().start)
        {
            // AppStarts is incremented inside the message, so it rises once per app start, and the
            // check further down sees the new value; on the third start the tag reads "3.".
            GetEngine().SendAnalytics("AppStart", "[Version: " + Application.version + "-" + (GetConfig().proVersion ? "pro" : "free") + "][" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + "][" + Application.systemLanguage.ToString() + "][" + Application.platform.ToString() + "][" + (InternalSettings.AppStarts += 1) + ".]");
        }
        GetEngine().SendAnalytics("MainMenu", String.Empty);

        // Load Motd
        string premium = GetConfig().proVersion ? "true" : "false";
        int bundle = GetConfig().bundleVersionCode;
        // The query carries the last dismissed message id, premium flag and bundle code, e.g.
        // "?id=5&premium=false&version=12".
        AddView<WebView>().SetParent(this).LoadAPI(ApiType.Internal, Endpoint.Motd, "?id=" + InternalSettings.LastMotdID + "&premium=" + premium + "&version=" + bundle).OnLoaded((string value) =>
        {
            motdResponse = value;
            motdLoaded = true;
            // If the tour event already fired, show it now; otherwise the second tour listener
            // will.
            if (motdready)
            {
                MessageOfTheDay();
            }
        });

        // Welcome tour
        tourStartEvent.AddListener(() =>
        {
            // Add tour for new users
            if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Main"))
            {
                Tour(_.TOUR_WELCOME);
                // Storing "Tour_Main" makes the welcome tour run only once while that key stays in
                // settings.
                GetEngine().settings.Add("Tour_Main", true);
            }
        });
        tourStartEvent.AddListener(() =>
        {
            motdready = true;
            if (motdLoaded)
            {
                MessageOfTheDay();
            }
        });

        // Persist feedback response select
        if (GetEngine().settings.ContainsKey("FeedbackID"))
        {
            // A feedback id found in settings is moved into InternalSettings and the key is
            // removed, so it is taken over only once; -1 means no response is pending.
            InternalSettings.FeedbackID = GetEngine().settings.GetInt("FeedbackID");
            GetEngine().settings.Remove("FeedbackID");
        }

        // Feedback received
        if (InternalSettings.FeedbackID != -1)
        {
            tourStartEvent.AddListener(() =>
            {
                // The response is only requested inside the tour event, so it shares the same
                // timing as the tour and the message of the day.
                AddView<WebView>().LoadAPI(ApiType.Internal, Endpoint.Response, "?id=" + InternalSettings.FeedbackID).OnLoaded((string value) =>
                {
                    // Malformed JSON or a missing status is swallowed, and nothing is shown; a
                    // status code other than 0 also shows nothing.
                    try
                    {
                        DBFeedbackResponse response = JsonUtility.FromJson<DBFeedbackResponse>(value);
                        if (response.status.code == 0)
                        {
                            GetEngine().SendAnalytics("ShowFeedbackResponse", "ID: " + InternalSettings.FeedbackID);

                            var modal = AddModal<ModalView>();
                            modal.AddView<IconTextView>().SetIcon(AppIcon.NOTE).SetText(_.FEEDBACK_RESPONSE);
                            modal.AddView<DynamicTextView>().SetText(_.FEEDBACK_RESPONSE_RECEIVED);
                            modal.AddView<SplitButtonView>().SetLeftText(_.NOT_NOW).SetRightText(_.SHOW_ME).OnClickLeftButton(() =>
                                {
                                    // "Not now" only closes the prompt and leaves FeedbackID set.
                                    modal.Close();
                                }).OnClickRightButton(() =>
                                {
                                    GetEngine().SendAnalytics("ViewFeedbackResponse", "ID: " + InternalSettings.FeedbackID);

                                    var responseModal = AddModal<ModalView>();
                                    responseModal.AddView<IconTextView>().SetIcon(AppIcon.NOTE).SetText(_.FEEDBACK_RESPONSE);
                                    responseModal.AddView<DynamicTextView>().SetText(response.status.message);
                                    responseModal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(() =>
                                    {
                                        responseModal.Close();
                                    });
                                    // Closing the response view clears FeedbackID to -1, so it is
                                    // not requested again, and also closes the first prompt behind
                                    // it.
                                    responseModal.OnClose(() =>
                                    {
                                        InternalSettings.FeedbackID = -1;
                                        modal.Close();
                                    });
                                });
                        }
                    }
                    catch (Exception) { }
                });
            });
        }

        // The first press shows a notice and installs a quit handler. After doubleTabDelaySeconds,
        // RestoreButton puts back the previous handler, so only a second press within that window
        // quits.
        GetEngine().OverrideBackButton(() =>
        {
            GetEngine().GetNotification().Notify(_.BACK_BUTTON_QUIT, GetConfig().doubleTabDelaySeconds);
            GetEngine().OnBackButton(() =>
            {
                Application.Quit();
            });
            Invoke("RestoreButton", GetConfig().doubleTabDelaySeconds);
        });

        // Set main title
        GetEngine().SetTitle(_.APP_TITLE);

        // Display voting panel
        if (GetEngine().settings.ContainsKey("SeenAftercare") && !GetEngine().settings.ContainsKey("Voted"))
        {
            // The panel appears once "SeenAftercare" exists and stays until any button stores
            // "Voted".
            GetEngine().SendAnalytics("VotingPanel", String.Empty);

            PanelView panel = AddView<PanelView>();
            VerticalLayoutView vertical = panel.AddView<VerticalLayoutView>();
            TextView text = vertical.AddView<TextView>().SetText(_.LIKE_THE_APP);
            HorizontalLayoutView horizontal = vertical.AddView<HorizontalLayoutView>();
            horizontal.AddView<IconButtonView>().SetIcon(FontAwesome.FA.THUMBS_DOWN).SetText(_.NO).OnClick(() =>
                {
                    GetEngine().SendAnalytics("VotingPanel", "Dislike");

                    // The old button row is closed and replaced in the same vertical layout.
                    // Reassigning horizontal lets the new row's handlers refer to the row now
                    // shown.
                    text.SetText(_.LEAVE_FEEDBACK);
                    horizontal.Close();
                    horizontal = vertical.AddView<HorizontalLayoutView>();
                    horizontal.AddView<IconButtonView>().SetIcon(AppIcon.DISMISS).SetText(_.DISMISS).OnClick(() =>
                        {
                            // Any stored "Voted" value, even false, makes the panel condition fail
                            // when the menu is rebuilt by ResetToController.
                            GetEngine().settings.Add("Voted", false);
                            ResetToController<MainMenu>();
                        });
                    horizontal.AddView<IconButtonView>().SetIcon(FontAwesome.FA.STICKY_NOTE).SetText(_.FEEDBACK).OnClick(() =>
                        {
                            GetEngine().SendAnalytics("ShowFeedbackModal", String.Empty);

                            AddModal<FeedbackModal>().OnFinish((bool sent) =>
                            {
                                // "Voted" records whether the feedback was actually sent; either
                                // way the key now exists, so the panel does not return.
                                GetEngine().settings.Add("Voted", sent);
                                ResetToController<MainMenu>();
                            });
                        });
                });
            horizontal.AddView<IconButtonView>().SetIcon(AppIcon.THUMBS_UP).SetText(_.YES).OnClick(() =>
                {
                    GetEngine().SendAnalytics("VotingPanel", "Like");

                    text.SetText(_.RATE_THE_APP);
                    horizontal.Close();
                    horizontal = vertical.AddView<HorizontalLayoutView>();
                    horizontal.AddView<IconButtonView>().SetIcon(AppIcon.DISMISS).SetText(_.DISMISS).OnClick(() =>
                        {
                            GetEngine().settings.Add("Voted", false);
                            ResetToController<MainMenu>();
                        });
                    horizontal.AddView<IconButtonView>().SetIcon(AppIcon.RATE).SetText(_.RATE).OnClick(() =>
                        {
                            GetEngine().SendAnalytics("SentToStore", String.Empty);

                            GetEngine().settings.Add("Voted", true);
                            // Opens the store listing for this app's bundle identifier before the
                            // menu is rebuilt.
                            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
                            ResetToController<MainMenu>();
                        });
                });
            // Empty text as a spacer below the panel.
            this.AddView<TextView>().SetText(String.Empty);
        }

        // Navigation buttons
        this.AddView<IconButtonView>().SetIcon(AppIcon.PROFILES).SetText(_.PROFILE.S).OnClick(() =>
            {
                ChangeController<ProfilesController>();
            });
        this.AddView<IconButtonView>().SetIcon(AppIcon.CONTENT).SetText(_.CONTENT.S).OnClick(() => {
            ChangeController<ContentOverview>();
        });
        this.AddView<IconButtonView>().SetIcon(AppIcon.SETTINGS).SetText(_.SETTING.S).OnClick(() => {
            ChangeController<SettingsManager>();
        });
        this.AddView<IconButtonView>().SetIcon(AppIcon.QUIT).SetText(_.QUIT).OnClick(() =>
            {
                Application.Quit();
            });

        // Premium things
        if (!GetConfig().proVersion)
        {
            // Spacer above the premium button.
            this.AddView<TextView>().SetText(String.Empty);
            this.AddView<IconButtonView>().SetIcon(AppIcon.GET_PREMIUM).SetText(_.GET_PREMIUM).OnClick(() =>
                {
                    GetEngine().GetAppLimits().BuyPremium();
                });
        }

        // Start request
        if (GetEngine().start)
        {
            if (!GetConfig().proVersion)
            {
                // Free version: the premium notice appears on every third start (3, 6, 9 and so
                // on), and the tour event waits until the notice is closed; on other starts it
                // fires at once.
                if (InternalSettings.AppStarts % 3 == 0)
                {
                    // The close handler is registered before the notice is shown, so closing it
                    // fires the tour event.
                    GetEngine().GetAppLimits().OnNotificationClose(() =>
                    {
                        tourStartEvent.Invoke();
                    });
                    GetEngine().GetAppLimits().NotifyNotPremium();
                }
                else
                {
                    tourStartEvent.Invoke();
                }
            }
            else
            {
                tourStartEvent.Invoke();
            }
        }
        // Cleared after the first run, so later Start calls, such as after ResetToController, skip
        // start analytics and the tour event.
        GetEngine().start = false;
    }

    /// <summary>
    /// Called only by name through Invoke in the back-button handler, so renaming it breaks that
    /// string call.
    /// </summary>
    private void RestoreButton()
    {
        GetEngine().RestorePreviousBackButtonHandler();
    }

    /// <summary>
    /// Parses the stored response and shows a modal only for status code 0 with a non-empty
    /// message. Parse errors or missing fields are swallowed.
    /// </summary>
    private void MessageOfTheDay()
    {
        try
        {
            DBMotdResponse response = JsonUtility.FromJson<DBMotdResponse>(motdResponse);
            if (response.status.code == 0 && response.motd.message.Length > 0)
            {
                GetEngine().SendAnalytics("ShowMOTD", response.motd.id.ToString());

                var motdModal = AddModal<ModalView>();
                motdModal.AddView<DynamicIconTextView>().SetIcon(AppIcon.MOTD).SetText(response.motd.title).SetAlign(TextAnchor.MiddleCenter);
                motdModal.AddView<DynamicTextView>().SetText(response.motd.message);
                motdModal.AddView<TextView>();
                motdModal.AddView<IconButtonView>().SetIcon(AppIcon.CLOSE).SetText(_.CLOSE).OnClick(() =>
                    {
                        // The id is stored only when Close is pressed; it is then sent as the id
                        // parameter of the next request.
                        InternalSettings.LastMotdID = response.motd.id;
                        motdModal.Close();
                    });
            }
        }
        catch(Exception) {}
    }
}
