/*
 * Shows a shareable entry's fields and uploads them to the external API. SetContext must supply
 * the entry before Start, which lays out its name, description, type-specific values and an
 * optional image preview. Next opens a confirmation whose Accept stays disabled until the sure
 * toggle is on; Accept schedules Share, which posts a form to the Import endpoint and, once the
 * response arrives, shows a notice, raises the success event and closes. GetAPIContext and
 * PrintContext supply the type string for the form and the type word for the notice.
 */
using UnityEngine;
using UnityEngine.Events;
using AppSQL;

public class ShareModal : ModalView
{
    IApiContent context;
    UnityEvent successEvent = new UnityEvent();
	/// <summary>
	/// Kept so that Share can disable the Next button once an upload starts.
	/// </summary>
	SplitButtonView splitButtons;
    /// <summary>
    /// Starts true and is cleared in Start when the entry has no image, or changed by the toggle;
    /// Share reads it at upload time.
    /// </summary>
    bool includeImage = true;
    // Use this for initialization
    void Start()
    {
        AddView<IconTextView>().SetIcon(AppIcon.SHARE).SetText(_.SHARE_TO(_.PRESET_API));

        VerticalLayoutView layout = AddView<VerticalLayoutView>();

        AddView<TextView>();

        // Each press of Next builds a fresh confirmation modal.
        splitButtons = AddView<SplitButtonView>().SetLeftText(_.CLOSE).OnClickLeftButton(Close).SetRightText(_.NEXT).OnClickRightButton(() => {
            ModalView confirmModal = this.AddModal<ModalView>();
            confirmModal.AddView<IconTextView>().SetIcon(AppIcon.SHARE).SetText(_.SHARE_TO());

            confirmModal.AddView<DynamicTextView>().SetText(_.UPLOAD_CONFIRMATION());

            // The toggle starts off and Accept starts disabled; the OnChange handler keeps Accept
            // interactable exactly while the toggle is on.
            ToggleView check = confirmModal.AddView<ToggleView>().SetText(_.YES_IM_SURE).SetValue(false);
            SplitButtonView confirmButtons = confirmModal.AddView<SplitButtonView>().SetLeftText(_.CANCEL).SetRightText(_.ACCEPT).OnClickLeftButton(() => {
                    confirmModal.Close();
            }).OnClickRightButton(() => {
                    confirmModal.Close();
                    // Invoke finds the method by its name after 0.1 seconds, so this string must
                    // match the Share method; the confirm modal is closed first.
                    Invoke("Share", 0.1f);
            }).SetRightInteractable(false);

            check.OnChange((bool value) => {
                    confirmButtons.SetRightInteractable(value);
            });
            });

        // Image confirmation
        if(!(context.Image.DBID is NULL)) {
            // The toggle and preview appear only when the image's DBID is not of type NULL;
            // otherwise includeImage is turned off so Share sends no image.
            ToggleView includeImageToggle = layout.AddView<ToggleView>().SetText(_.INCLUDE(_.IMAGE)).SetValue(true);
            VerticalLayoutView imageHolder = layout.AddView<VerticalLayoutView>();

            // Turning the toggle off hides the preview and switches the label to exclude; the
            // choice is only recorded here and used by Share.
            includeImageToggle.OnChange((bool value) => {
                                        includeImage = value;
                                        includeImageToggle.SetText(value ? _.INCLUDE(_.IMAGE) : _.EXCLUDE(_.IMAGE));
                                        
                                        if(value)
                                        imageHolder.Show();
                                        else
                                        imageHolder.Hide();
                                        });

            imageHolder.AddView<PreviewImageView>().SetImage(context.Image);
        } else
            includeImage = false;
        
        // context.Name and RawDescription are read here, so context must not be null when Start
        // runs.
        layout.AddView<TextView>().SetText(_.NAME).SetAlign(TextAnchor.MiddleLeft);
        layout.AddView<DynamicTextView>().SetText(context.Name);
        layout.AddView<TextView>().SetText(_.DESCRIPTION).SetAlign(TextAnchor.MiddleLeft);
        // An empty description shows a placeholder here; Share sends the raw description as it is.
        layout.AddView<DynamicTextView>().SetText(context.RawDescription.Length > 0 ? context.RawDescription : _.NO_(_.DESCRIPTION));

        // Action shows its count, type and karma; Rule shows count, type and its two karma values
        // in green and red; Regulation shows karma. These are the same fields Share adds to the
        // form.
        if(context is Action) {
            Action action = context as Action;
            layout.AddView<TextView>().SetText(_.COUNT).SetAlign(TextAnchor.MiddleLeft);
            HorizontalLayoutView h = layout.AddView<HorizontalLayoutView>();
            h.AddView<DynamicTextView>().SetText(action.Value.ToString());
            h.AddView<DynamicTextView>().SetText(_.ACTIONTYPE(action.Type));

            layout.AddView<TextView>().SetText(_.KARMA).SetAlign(TextAnchor.MiddleLeft);
            layout.AddView<DynamicTextView>().SetText(action.Karma.ToString());
        }

        if(context is Rule) {
            Rule rule = context as Rule;
            layout.AddView<TextView>().SetText(_.COUNT).SetAlign(TextAnchor.MiddleLeft);
            HorizontalLayoutView h = layout.AddView<HorizontalLayoutView>();
            h.AddView<DynamicTextView>().SetText(rule.Value.ToString());
            h.AddView<DynamicTextView>().SetText(_.ACTIONTYPE(rule.Type));

            h = layout.AddView<HorizontalLayoutView>();
            h.AddView<TextView>().SetText(_.SUCCEDED(_.KARMA)).SetAlign(TextAnchor.MiddleLeft);
            h.AddView<TextView>().SetText(_.FAILED(_.KARMA)).SetAlign(TextAnchor.MiddleLeft);

            h = layout.AddView<HorizontalLayoutView>();
            h.AddView<DynamicTextView>().SetText(_.Colorize(Color.green, rule.GoodKarma.ToString()));
            h.AddView<DynamicTextView>().SetText(_.Colorize(Color.red, rule.BadKarma.ToString()));
        }

        if(context is Regulation) {
            Regulation reg = context as Regulation;
            layout.AddView<TextView>().SetText(_.KARMA).SetAlign(TextAnchor.MiddleLeft);
            layout.AddView<DynamicTextView>().SetText(reg.Karma.ToString());
        }
    }

    void Share()
    {
		// Next is disabled before the request so another press cannot start a second upload;
		// nothing here enables it again.
		splitButtons.SetRightInteractable(false);

        WWWForm form = new WWWForm();
		
		// GetAPIContext throws for any type outside its five cases, so an unsupported entry fails
		// here before a request is made.
		form.AddField("type", GetAPIContext());
        form.AddField("name", context.Name);
        form.AddField("description", context.RawDescription);

        // The type blocks are independent ifs; Type is sent as its ToString text, and the other
        // values go to AddField as they are.
        if(context is Action) {
            form.AddField("actioncount", (context as Action).Value);
            form.AddField("actiontype", (context as Action).Type.ToString());
            form.AddField("karma", (context as Action).Karma);
        }

        if(context is Rule) {
            form.AddField("actioncount", (context as Rule).Value);
            form.AddField("actiontype", (context as Rule).Type.ToString());
            form.AddField("goodkarma", (context as Rule).GoodKarma);
            form.AddField("badkarma", (context as Rule).BadKarma);
        }

        if(context is Regulation) {
            form.AddField("karma", (context as Regulation).Karma);
        }

        // DBID is checked again here; only an image with a DBID is encoded, as JPEG from the large
        // image's texture, under the file name img.jpg.
        if(includeImage) {
            Image image = context.Image;
            if(!(image.DBID is NULL))
            form.AddBinaryData("image", image.GetLargeImage().texture.EncodeToJPG(), "img.jpg");
        }

        // The WebView is added to this modal; when the response text arrives it is logged, a
        // notice naming the type word is shown, success listeners run and the modal closes.
        AddView<WebView>().SetParent(this).LoadAPI(ApiType.External, Endpoint.Import, form, string.Empty).OnLoaded((string value) => {
		Debug.Log(value);
		NotifyRegular(_.HAS_BEEN_SHARED(PrintContext()));
			successEvent.Invoke();
			Close();
        });
    }

    /// <summary>
    /// The first matching check decides the result; these strings must stay in step with the words
    /// PrintContext returns.
    /// </summary>
    string GetAPIContext()
    {
        if(context is Tool)
            return "Toy";

        if(context is Position)
            return "Position";

        if(context is Action)
            return "Action";

        if(context is Rule)
            return "Rule";

        if(context is Regulation)
            return "Regulation";

        throw new System.Exception("Context is not supported in DownloadListModal");
    }

    WORD PrintContext()
    {
        if(context is Tool)
            return _.TOY;

        if(context is Position)
            return _.POSITION;

        if(context is Action)
            return _.ACTION;

        if(context is Rule)
            return _.RULE;

        if(context is Regulation)
            return _.REGULATION;

        throw new System.Exception("Context is not supported in DownloadListModal");
    }

    public ShareModal SetContext(IApiContent cont)
    {
        context = cont;
        return this;
    }

    /// <summary>
    /// Listeners accumulate and run after the upload response, just before the modal closes.
    /// </summary>
    public ShareModal OnSuccess(UnityAction action)
    {
        successEvent.AddListener(action);
        return this;
    }
}
