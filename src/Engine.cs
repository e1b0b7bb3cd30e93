using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// {CLASS} The app's core: one instance on the scene's root object (beside Configuration,
/// Database and AdManagerFree). It builds the screen's holders, switches controllers, runs the
/// back button, translations, settings, notifications and the picture loaders.
/// </summary>
/// <remarks>
/// Objects below the Engine, in screen order: Title (Text), Scroll (ScrollRect) holding Content
/// (View), Actions (View), Modals (View), WebViews (View), Notification and ErrorNotification
/// (NotificationView), and Controller, the object the current controller component lives on.
/// </remarks>
public class Engine : MonoBehaviour {
    private static Engine instance;

    /// <summary>
    /// The settings table of the database; null until OnDatabaseOnline.
    /// </summary>
    public AppSQL.Settings settings;

    /// <summary>
    /// True until the first main menu after launch has been built (MainMenu clears it).
    /// </summary>
    public bool start = true;

    // Screen holders, made in Awake. Private on purpose: the engine stand-in fills public
    // component fields with objects of its own.
    private Text title;
    private ScrollRect scrollRect;
    private View contentHolder;
    private View actionHolder;
    private View modalHolder;
    private View webViewHolder;
    private NotificationView notification;
    private NotificationView errorNotification;
    private GameObject controllerObject;

    // Controllers: the current one, and the types of the screens below it (back returns to the
    // last one, which is built anew).
    private Controller controller;
    private readonly List<System.Type> controllerHistory = new List<System.Type>();

    // Open modals in opening order, and the back button handlers (last one is on top).
    private readonly List<GameObject> modals = new List<GameObject>();
    private readonly List<BackHandler> backHandlers = new List<BackHandler>();

    private Configuration config;
    private Language language;
    private string languageCode;
    private SwipeManager swipeManager;
    private ColorManager colorManager;
    private AppLimits appLimits;
    private AdManagerFree adManager;
    private readonly IAdManager noAdManager = new NoAdManager();

    /// <summary>
    /// One entry of the back button stack. Entries pushed for a modal carry it, so they go away
    /// with the modal.
    /// </summary>
    private class BackHandler {
        public UnityAction action;
        public GameObject modal;
        public bool isModal;
        public bool fromOnBackButton;
    }

    /// <summary>
    /// Ad manager of the pro version: no ads.
    /// </summary>
    private class NoAdManager : IAdManager {
        public void TryInterstitial() {
        }

        public void OnScreenRotate(bool landscape) {
        }
    }

    /// <summary>
    /// {GET} The Engine instance (set in Awake).
    /// </summary>
    public static Engine GetInstance() {
        return instance;
    }

    void Awake() {
        instance = this;

        title = CreateChild("Title", transform).AddComponent<Text>();
        title.alignment = TextAnchor.MiddleCenter;

        GameObject scroll = CreateChild("Scroll", transform);
        scrollRect = scroll.AddComponent<ScrollRect>();
        scrollRect.vertical = true;
        scrollRect.horizontal = false;

        // Content first and modals after it, so a modal shows below the screen it covers.
        contentHolder = CreateChild("Content", scroll.transform).AddComponent<View>();
        actionHolder = CreateChild("Actions", transform).AddComponent<View>();
        modalHolder = CreateChild("Modals", transform).AddComponent<View>();
        webViewHolder = CreateChild("WebViews", transform).AddComponent<View>();

        notification = CreateNotification("Notification");
        errorNotification = CreateNotification("ErrorNotification");
        errorNotification.textObject.GetComponent<Text>().color = new Color(0.9f, 0.2f, 0.2f);

        controllerObject = CreateChild("Controller", transform);

        swipeManager = GetComponent<SwipeManager>();
        if (swipeManager == null) {
            swipeManager = gameObject.AddComponent<SwipeManager>();
        }
        colorManager = GetComponent<ColorManager>();
        if (colorManager == null) {
            colorManager = gameObject.AddComponent<ColorManager>();
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnBackPressed();
        }
    }

    /// <summary>
    /// Back: the top handler (which is the top modal's close when nothing was pushed after it),
    /// else the top modal, else the previous screen, else quit.
    /// </summary>
    private void OnBackPressed() {
        backHandlers.RemoveAll(entry => entry.isModal && entry.modal == null);
        modals.RemoveAll(modal => modal == null);

        if (backHandlers.Count > 0) {
            backHandlers[backHandlers.Count - 1].action.Invoke();
        } else if (modals.Count > 0) {
            CloseModal(modals[modals.Count - 1]);
        } else if (controllerHistory.Count > 0) {
            CloseController();
        } else {
            Application.Quit();
        }
    }

    #region Holders and views

    /// <summary>
    /// {GET} Holder of the current screen's views.
    /// </summary>
    public View GetContentHolder() {
        return contentHolder;
    }

    /// <summary>
    /// {GET} Holder of the floating action bar.
    /// </summary>
    public View GetActionHolder() {
        return actionHolder;
    }

    /// <summary>
    /// {GET} Holder of the modals.
    /// </summary>
    public View GetModalHolder() {
        return modalHolder;
    }

    /// <summary>
    /// {IS} The view at t in front: no modal is open, or t lies in the topmost one (a modal closed
    /// in this frame stays on top until it is gone).
    /// </summary>
    public bool IsInFront(Transform t) {
        Transform holder = modalHolder.transform;
        return holder.childCount == 0 || t.IsChildOf(holder.GetChild(holder.childCount - 1));
    }

    /// <summary>
    /// {GET} Holder of the web requests that outlive screen changes.
    /// </summary>
    public View GetWebViewHolder() {
        return webViewHolder;
    }

    /// <summary>
    /// {GET} The scrolling content area (the ad banner shrinks it from below).
    /// </summary>
    public RectTransform GetMainContent() {
        return scrollRect.GetComponent<RectTransform>();
    }

    /// <summary>
    /// {ADD} A view of type T: an instance of its prefab below parent, carrying a T. A ModalView is
    /// registered: it joins the modal list and gets a back handler that closes it.
    /// </summary>
    public T AddView<T>(Transform parent) where T : View, new() {
        GameObject prefab = Resources.Load<GameObject>(new T().prefabPath);
        GameObject instanceObject;
        if (prefab != null) {
            instanceObject = Instantiate(prefab, parent);
        } else {
            instanceObject = CreateChild(typeof(T).Name, parent);
        }
        instanceObject.name = typeof(T).Name;

        // Several views share a prefab, so the component is added when the prefab lacks it.
        T view = instanceObject.GetComponent<T>();
        if (view == null) {
            view = instanceObject.AddComponent<T>();
        }

        ModalView modal = view as ModalView;
        if (modal != null) {
            RegisterModal(modal);
        }
        return view;
    }

    private void RegisterModal(ModalView modal) {
        modals.Add(modal.gameObject);
        BackHandler handler = new BackHandler();
        handler.action = modal.Close;
        handler.modal = modal.gameObject;
        handler.isModal = true;
        backHandlers.Add(handler);
    }

    /// <summary>
    /// {REMOVE} A closing modal from the modal list, together with its back handler if that is
    /// still on the stack (ModalView.Close pops the top handler first).
    /// </summary>
    public void RemoveModalFromEngine(GameObject modal) {
        modals.Remove(modal);
        backHandlers.RemoveAll(entry => entry.isModal && (entry.modal == modal || entry.modal == null));
    }

    private void CloseModal(GameObject modalObject) {
        ModalView modal = modalObject.GetComponent<ModalView>();
        if (modal != null) {
            modal.Close();
        } else {
            RemoveModalFromEngine(modalObject);
            Destroy(modalObject);
        }
    }

    #endregion

    #region Controllers

    /// <summary>
    /// {CHANGE} To a new screen of type T; back returns to the current one.
    /// </summary>
    public T ChangeController<T>() where T : Controller {
        if (controller != null) {
            controllerHistory.Add(controller.GetType());
        }
        return (T)OpenController(typeof(T));
    }

    /// <summary>
    /// {RESET} To a new screen of type T with nothing to go back to.
    /// </summary>
    public T ResetToController<T>() where T : Controller {
        controllerHistory.Clear();
        return (T)OpenController(typeof(T));
    }

    /// <summary>
    /// {CLOSE} The current screen and rebuild the previous one; quits when there is none.
    /// </summary>
    public void CloseController() {
        if (controllerHistory.Count == 0) {
            Application.Quit();
            return;
        }

        System.Type previous = controllerHistory[controllerHistory.Count - 1];
        controllerHistory.RemoveAt(controllerHistory.Count - 1);
        OpenController(previous);
    }

    /// <summary>
    /// {REFRESH} Rebuilds the current screen: a new controller of the same type takes over the
    /// old one's fields (Controller.Restore) and builds its views again in Start.
    /// </summary>
    public void RefreshController() {
        if (controller == null) {
            return;
        }

        Controller old = controller;
        OpenController(old.GetType()).Restore(old);
    }

    /// <summary>
    /// Clears the screen, retires the current controller and makes a new one of the given type
    /// the current one.
    /// </summary>
    private Controller OpenController(System.Type type) {
        ClearScreen();
        if (controller != null) {
            RetireController(controller);
        }
        controller = (Controller)controllerObject.AddComponent(type);
        return controller;
    }

    /// <summary>
    /// Switches a controller off at once (so one passed over in a chain like
    /// ResetToController&lt;A&gt;().ChangeController&lt;B&gt;() never starts) and destroys it.
    /// </summary>
    private static void RetireController(Controller old) {
        old.enabled = false;
        Destroy(old);
    }

    /// <summary>
    /// Empties the content and action holders, closes every modal and forgets the back handlers
    /// and pinch handlers of the screen that is left.
    /// </summary>
    private void ClearScreen() {
        DestroyChildren(contentHolder.transform);
        DestroyChildren(actionHolder.transform);
        DestroyChildren(modalHolder.transform);
        modals.Clear();
        backHandlers.Clear();
        swipeManager.ClearPinch();
        scrollRect.verticalNormalizedPosition = 1f;
    }

    private static void DestroyChildren(Transform holder) {
        for (int i = holder.childCount - 1; i >= 0; i--) {
            Destroy(holder.GetChild(i).gameObject);
        }
    }

    #endregion

    #region Back button

    /// <summary>
    /// {PUSH} A back button handler on top of the current ones (until
    /// RestorePreviousBackButtonHandler).
    /// </summary>
    public void OverrideBackButton(UnityAction action) {
        BackHandler handler = new BackHandler();
        handler.action = action;
        backHandlers.Add(handler);
    }

    /// <summary>
    /// {SET} The back button handler: replaces the top handler when that one was also set here,
    /// otherwise pushes it (so a handler set from inside an override can be undone with
    /// RestorePreviousBackButtonHandler, bringing the override back).
    /// </summary>
    public void OnBackButton(UnityAction action) {
        BackHandler top = backHandlers.Count > 0 ? backHandlers[backHandlers.Count - 1] : null;
        if (top != null && top.fromOnBackButton) {
            top.action = action;
            return;
        }
        BackHandler handler = new BackHandler();
        handler.action = action;
        handler.fromOnBackButton = true;
        backHandlers.Add(handler);
    }

    /// <summary>
    /// {POP} The top back button handler.
    /// </summary>
    public void RestorePreviousBackButtonHandler() {
        if (backHandlers.Count > 0) {
            backHandlers.RemoveAt(backHandlers.Count - 1);
        }
    }

    #endregion

    #region Title, translation, notifications

    /// <summary>
    /// {SET} The title above the screen.
    /// </summary>
    public void SetTitle(string value) {
        title.text = value;
    }

    /// <summary>
    /// {GET} The translation for InternalSettings.LanguageCode (EN or DE), made once per code.
    /// Before the database is online the code is not read (InternalSettings needs settings).
    /// </summary>
    public Language Translate() {
        string code = languageCode;
        if (settings != null) {
            code = InternalSettings.LanguageCode;
        }
        if (code == null) {
            code = "EN";
        }

        if (language == null || code != languageCode) {
            System.Type type = System.Type.GetType(code);
            if (type == null || !typeof(Language).IsAssignableFrom(type)) {
                type = typeof(EN);
            }
            language = System.Activator.CreateInstance(type) as Language;
            languageCode = code;
        }
        return language;
    }

    /// <summary>
    /// {GET} The regular notification (tours, messages).
    /// </summary>
    public NotificationView GetNotification() {
        return notification;
    }

    /// <summary>
    /// {GET} The error notification.
    /// </summary>
    public NotificationView GetErrorNotification() {
        return errorNotification;
    }

    /// <summary>
    /// A hidden NotificationView below the Engine. Its text is a button: pressing it shows the next
    /// queued message.
    /// </summary>
    private NotificationView CreateNotification(string name) {
        NotificationView view = AddView<NotificationView>(transform);
        view.gameObject.name = name;
        if (view.textObject == null) {
            view.textObject = CreateChild("textObject", view.transform);
        }
        if (view.textObject.GetComponent<Text>() == null) {
            view.textObject.AddComponent<Text>();
        }
        Button button = view.textObject.GetComponent<Button>();
        if (button == null) {
            button = view.textObject.AddComponent<Button>();
        }
        button.onClick.AddListener(view.NextNotification);
        view.gameObject.SetActive(false);
        return view;
    }

    #endregion

    #region Configuration, managers, analytics

    /// <summary>
    /// {GET} The Configuration on the scene's root object.
    /// </summary>
    public Configuration GetConfig() {
        if (config == null) {
            config = Configuration.GetInstance();
        }
        if (config == null) {
            config = GetComponent<Configuration>();
        }
        return config;
    }

    /// <summary>
    /// {SEND} An analytics event. Here it is written to the log, unless analytics is off in the
    /// configuration or by the user (InternalSettings "DisableAnalytics").
    /// </summary>
    public void SendAnalytics(string eventName, string value = "") {
        if (!GetConfig().analyticsEnabled) {
            return;
        }
        try {
            if (InternalSettings.ContainsKey("DisableAnalytics")) {
                return;
            }
        } catch (System.Exception) {
            // The settings file is not readable yet; the configuration flag decides.
        }
        Debug.Log("Analytics: " + eventName + (string.IsNullOrEmpty(value) ? string.Empty : " = " + value));
    }

    /// <summary>
    /// {GET} The free version's limits and premium notice.
    /// </summary>
    public AppLimits GetAppLimits() {
        if (appLimits == null) {
            appLimits = GetComponent<AppLimits>();
            if (appLimits == null) {
                appLimits = gameObject.AddComponent<AppLimits>();
            }
        }
        return appLimits;
    }

    /// <summary>
    /// {GET} The ad manager: AdManagerFree in the free version, one that shows nothing in the pro
    /// version. Never null.
    /// </summary>
    public IAdManager GetAdManager() {
        if (GetConfig().proVersion) {
            return noAdManager;
        }
        if (adManager == null) {
            adManager = GetComponent<AdManagerFree>();
            if (adManager == null) {
                adManager = gameObject.AddComponent<AdManagerFree>();
            }
        }
        return adManager;
    }

    /// <summary>
    /// {GET} The pinch (touch) manager.
    /// </summary>
    public SwipeManager GetSwipeManager() {
        return swipeManager;
    }

    /// <summary>
    /// {GET} The category colour palette.
    /// </summary>
    public ColorManager GetColorManager() {
        return colorManager;
    }

    /// <summary>
    /// {CHECK} The screen size a second from now (after a scale or orientation change has taken
    /// effect) and tell the ad manager whether it is landscape.
    /// </summary>
    public void CheckScreenAfterSecond() {
        CancelInvoke("CheckScreen");
        Invoke("CheckScreen", 1f);
    }

    private void CheckScreen() {
        int width = Screen.width;
        int height = Screen.height;
        GetAdManager().OnScreenRotate(width > height);
    }

    #endregion

    #region Database

    /// <summary>
    /// {START} Called by Database once connected: loads the settings, updates the database,
    /// restores the persisted developer and analytics flags, applies orientation and scale, then
    /// opens the lock screen (which goes on to the main menu).
    /// </summary>
    public void OnDatabaseOnline(bool online) {
        if (!online) {
            GetErrorNotification().Notify(Translate().ERROR_NOTIFICATION, 0f);
            return;
        }

        settings = new AppSQL.Settings();

        if (InternalSettings.DatabaseVersion < DatabaseUpdate.latestVersion()) {
            new DatabaseUpdate(InternalSettings.DatabaseVersion, DatabaseUpdate.UpdateType.Update);
        }

        // Configuration.Awake resets these flags, so the user's choices are applied again here.
        if (InternalSettings.ContainsKey("DeveloperMode") && InternalSettings.GetBool("DeveloperMode")) {
            GetConfig().developerMode = true;
        }
        if (InternalSettings.ContainsKey("DisableAnalytics")) {
            GetConfig().analyticsEnabled = false;
        }

        // 0 means the orientation was never chosen, so the system's stays.
        if (settings.ScreenOrientation != 0) {
            Screen.orientation = (ScreenOrientation)settings.ScreenOrientation;
        }
        CanvasScaler scaler = GetComponent<CanvasScaler>();
        if (scaler != null) {
            scaler.referenceResolution = Vector2.one * settings.ScreenScale;
        }
        CheckScreenAfterSecond();

        ResetToController<AppProtector>();
    }

    #endregion

    #region Pictures

    /// <summary>
    /// {LOAD} A picture taken with the camera.
    /// </summary>
    public SpriteLoader LoadSpriteFromCamera() {
        SpriteLoader loader = new SpriteLoader();
        DevicePictures.FromCamera(delegate (Texture2D texture) {
            DeliverPicture(loader, texture);
        });
        return loader;
    }

    /// <summary>
    /// {LOAD} A picture from the gallery.
    /// </summary>
    public SpriteLoader LoadSpriteFromGallery() {
        SpriteLoader loader = new SpriteLoader();
        DevicePictures.FromGallery(delegate (Texture2D texture) {
            DeliverPicture(loader, texture);
        });
        return loader;
    }

    /// <summary>
    /// {LOAD} A picture from the web: a modal asks for the address, then a WebView downloads it.
    /// </summary>
    public SpriteLoader LoadSpriteFromURL() {
        SpriteLoader loader = new SpriteLoader();
        Language _ = Translate();

        ModalView modal = GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.IMAGES).SetText(_.URL);
        InputView address = modal.AddView<InputView>().SetDescription(_.URL + "...");
        modal.AddView<SplitButtonView>()
            .SetLeftText(_.CANCEL)
            .SetRightText(_.OK)
            .OnClickLeftButton(modal.Close)
            .OnClickRightButton(delegate {
                string url = address.GetValue().Trim();
                if (url.Length == 0) {
                    GetErrorNotification().Notify(_.FAILED_TO_LOAD_IMAGE);
                    return;
                }
                modal.Close();
                webViewHolder.AddView<WebView>()
                    .OnImageLoaded(delegate (Texture2D texture) {
                        DeliverPicture(loader, texture);
                    })
                    .OnTimeout(delegate {
                        DeliverPicture(loader, null);
                    })
                    .LoadURL(url);
            });
        return loader;
    }

    /// <summary>
    /// Shrinks the picture to the MaxImageResolution setting and hands it to the loader's
    /// listeners, or reports that no picture came (nothing, or an answer that was no picture).
    /// </summary>
    private void DeliverPicture(SpriteLoader loader, Texture2D texture) {
        if (loader.IsLoaded) {
            return;
        }
        // WebView decodes into a 1x1 texture, which stays 1x1 when the answer was no picture.
        if (texture == null || (texture.width <= 1 && texture.height <= 1)) {
            GetErrorNotification().Notify(Translate().FAILED_TO_LOAD_IMAGE);
            return;
        }
        int maxSide = settings != null ? settings.MaxImageResolution : 0;
        loader.Loaded(new TextureImage(texture).ResizeToMax(maxSide));
    }

    #endregion

    private static GameObject CreateChild(string name, Transform parent) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }
}
