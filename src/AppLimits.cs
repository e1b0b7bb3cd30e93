/*
 * Shows an upsell modal when the configuration says the app is not the pro version, and lets
 * callers react when the user dismisses it. NotifyNotPremium builds the modal and returns this, so
 * OnNotificationClose can be chained. The left button and the overridden back button both fire the
 * shared notificationCloseEvent and close the modal. The right button only opens the pro URL and
 * leaves the modal open.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// {Class} to handle limitations
/// </summary>
public class AppLimits : AppUtils {

    /// <summary>
    /// Listeners build up across calls to OnNotificationClose, and nothing here removes them.
    /// </summary>
    private UnityEvent notificationCloseEvent = new UnityEvent();

    /// <summary>
    /// {Constructor} /// Use AppUtils functions ///
    /// </summary>
    public AppLimits() {
    }

    public void BuyPremium() {
        Application.OpenURL(GetConfig().proVersionURL);
    }

    public AppLimits NotifyNotPremium() {
        // When proVersion is true, no modal appears and the close event is never invoked.
        if (!GetConfig().proVersion) {
            ModalView limitModal = Engine.GetInstance().GetModalHolder().AddModal<ModalView>();
            limitModal.AddView<IconTextView>().SetIcon(AppIcon.GET_PREMIUM).SetText(Engine.GetInstance().Translate().GET_PREMIUM);
            limitModal.AddView<DynamicTextView>().SetText(Engine.GetInstance().Translate().USING_FREE_VERSION);
            limitModal.AddView<SplitButtonView>().SetLeftText(Engine.GetInstance().Translate().CONTINUE_FREE).SetRightText(Engine.GetInstance().Translate().GET_PREMIUM).OnClickLeftButton(delegate () {
                notificationCloseEvent.Invoke();
                limitModal.Close();
            }).OnClickRightButton(delegate () {
                BuyPremium();
            });
            Engine.GetInstance().OverrideBackButton(delegate () {
                notificationCloseEvent.Invoke();
                limitModal.Close();
            });
        }

        return this;
    }



    public AppLimits OnNotificationClose(UnityAction action) {
        notificationCloseEvent.AddListener(action);
        return this;
    }
}
