/*
 * Collects an optional email and a message and posts them as a form to the internal feedback
 * endpoint through a child WebView. The send button is disabled while a request is pending and
 * re-enabled on every failure path, so the user can retry. A successful reply stores the returned
 * feedback ID, raises the finish event with true and closes the modal. Cancel raises it with
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class FeedbackModal : ModalView
{
    class boolEvent : UnityEvent<bool>
    {
    }

    /// <summary>
    /// Reports the outcome to OnFinish listeners: true after a successful send, false on cancel.
    /// Failures do not invoke it.
    /// </summary>
    UnityEvent<bool> onClose = new boolEvent();

    public FeedbackModal() : base()
    {
    }

    private void Start()
    {
        this.AddView<IconTextView>().SetIcon(AppIcon.NOTE).SetText(Language.FEEDBACK.S);
        InputView mail = this.AddView<InputView>().SetDescription(Language.EMAIL).SetContentType(InputField.ContentType.EmailAddress);
        TextareaView note = this.AddView<TextareaView>().SetDescription(Language.FEEDBACK_MESSAGE);
        // Raises the textarea's layout minimum height so the message box is taller than a
        // single-line input.
        note.inputComponent.GetComponent<LayoutElement>().minHeight = 250;

        SplitButtonView splitButton = this.AddView<SplitButtonView>().SetLeftText(Language.CANCEL).SetRightText(Language.SEND());
        splitButton.OnClickLeftButton(delegate ()
        {
            onClose.Invoke(false);
            Close();
        }).OnClickRightButton(delegate ()
        {
            // Disabling the button keeps a second request from going out while this one is
            // pending.
            splitButton.SetRightInteractable(false);

            WWWForm form = new WWWForm();
            // The mail field is added only when something was typed, while the message is always
            // sent, even when empty.
            if (mail.GetValue().Length != 0)
            {
                form.AddField("mail", mail.GetValue());
            }
            form.AddField("msg", note.GetValue());

            WebView wv = this.AddView<WebView>().SetParent(this);
            wv.LoadAPI(ApiType.Internal, Endpoint.Feedback, form, string.Empty).OnLoaded(delegate (string r)
            {
                // Any reply whose text contains "error" takes the error path. Everything else is
                // parsed as a success body.
                if (r.Contains("error"))
                {
                    // An error reply that does not parse lands in the catch, and the user can
                    // retry.
                    try
                    {
                        DBErrorResponse response = JsonUtility.FromJson<DBErrorResponse>(r);
                        string msg = response.error.message;
                        // Known codes are replaced by localized text, and other codes keep the
                        // server's own message.
                        switch (response.error.code)
                        {
                            case 1337:
                                msg = Language.ERROR_1337;
                                break;
                            case 20:
                                msg = Language.ERROR_20;
                                break;
                            case 100:
                                msg = Language.ERROR_100;
                                break;
                            case 948:
                                msg = Language.ERROR_948;
                                break;
                        }
                        // The message is shown as the numeric code, a colon, then the text.
                        NotifyError(Language.SERVER_RESPONDED(new WORD("" + response.error.code + ": " + msg)));
                        splitButton.SetRightInteractable(true);
                    }
                    catch (Exception)
                    {
                        NotifyError(Language.BAD_SERVER_RESPONSE + " " + Language.TRY_AGAIN_LATER);
                        splitButton.SetRightInteractable(true);
                    }
                }
                else
                {
                    try
                    {
                        DBFeedback response = JsonUtility.FromJson<DBFeedback>(r);
                        int res = response.status.id;
                        // The returned status ID is stored in the internal settings before the
                        // success notice and close.
                        InternalSettings.FeedbackID = res;
                        NotifyRegular(Language.FEEDBACK_RECEIVED);
                        onClose.Invoke(true);
                        this.Close();
                    }
                    catch (Exception)
                    {
                        NotifyError(Language.BAD_SERVER_RESPONSE + " " + Language.TRY_AGAIN_LATER);
                        splitButton.SetRightInteractable(true);
                    }
                }
            }).OnTimeout(delegate ()
            {
                // On timeout, the button is re-enabled so the same form can be sent again.
                NotifyError(Language.REQUEST_TIMEOUT + " " + Language.TRY_AGAIN_LATER);
                splitButton.SetRightInteractable(true);
            });
        });
    }

    public FeedbackModal OnFinish(UnityAction<bool> action)
    {
        onClose.AddListener(action);
        return this;
    }
}
