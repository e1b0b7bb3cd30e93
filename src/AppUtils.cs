using UnityEngine;

/// <summary>
/// {CLASS} that holds handy functions.
/// </summary>
public class AppUtils : MonoBehaviour {
    /// <summary>
    /// {GET} Engine instance.
    /// </summary>
    public System.Func<Engine> GetEngine = Engine.GetInstance;


    /// <summary>
    /// {GET} SubmissionUp's config.
    /// </summary>
    public System.Func<Configuration> GetConfig = delegate () {
        // Resolved on each call, so it uses the current Engine instance.
        return Engine.GetInstance().GetConfig();
    };


    /// <summary>
    /// {CLOSE} Instance of SubmissionUp app.
    /// </summary>
    public System.Action CloseController = delegate () {
        Engine.GetInstance().CloseController();
    };


    /// <summary>
    /// {REFRESH} Last opened Controller of SubmissionUp app.
    /// </summary>
    public System.Action RefreshController = delegate () {
        Engine.GetInstance().RefreshController();
    };


    /// <summary>
    /// {TRANSLATE} Translatable Object
    /// </summary>
    public System.Func<Language> Translate = delegate () {
        return Engine.GetInstance().Translate();
    };

    /// <summary>
    /// {NOTIFY} Regular notification
    /// </summary>
    public System.Action<string> NotifyRegular = delegate (string s) {
        Engine.GetInstance().GetNotification().Notify(s);
    };

    /// <summary>
    /// {NOTIFY} Error notification
    /// </summary>
    public System.Action<string> NotifyError = delegate (string s) {
        Engine.GetInstance().GetErrorNotification().Notify(s);
    };


    /// <summary>
    /// Language translations
    /// </summary>
    public Language _ {
        // Short alias for Translate() in UI code.
        get {
            return Translate();
        }
    }


    /// <summary>
    /// {NOTIFY} Regular notification, for when user points at button.
    /// </summary>
    public NotificationView Tour(string text) {
        // A duration of 0f is passed, unlike NotifyRegular, which passes none.
        return Engine.GetInstance().GetNotification().Notify(text, 0f);
    }


    /// <summary>
    /// {NOTIFY} Regular notification, for when user points at button.
    /// </summary>
    public NotificationView Tour(WORD[] wordarray) {
        // Each word is sent as its own notification, in array order.
        foreach (WORD word in wordarray) {
            Engine.GetInstance().GetNotification().Notify((string)word, 0f);
        }
        return Engine.GetInstance().GetNotification();
    }


    /// <summary>
    /// {ADD} {MODAL} to screen.
    /// </summary>
    public T AddModal<T>() where T : View, new() {
        return GetEngine().GetModalHolder().AddView<T>();
    }


    /// <summary>
    /// {ADD} {VIEW} to the web view holder.
    /// </summary>
    public T AddWebView<T>() where T : View, new() {
        return GetEngine().GetWebViewHolder().AddView<T>();
    }

    /// <summary>
    /// {CHANGE} {Controller} to parameter T
    /// </summary>
    public T ChangeController<T>() where T : Controller {
        return GetEngine().ChangeController<T>();
    }

    /// <summary>
    /// {RESET} {Controller} to parameter T
    /// </summary>
    public T ResetToController<T>() where T : Controller {
        return GetEngine().ResetToController<T>();
    }

    /// <summary>
    /// {PARSE} Integer, 0 when the input is not a number
    /// </summary>
    public int Parse(string input) {
        // Any parse failure, including null or overflow, gives 0, so 0 cannot be told apart from
        // bad input.
        try {
            int i = int.Parse(input);
            return i;
        } catch (System.Exception) {
            return 0;
        }
    }
}
