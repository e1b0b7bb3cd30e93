/*
 * Shows a paged, filterable list of downloadable items from an external API for one record type,
 * which SetContext sets before Start runs. Start builds a collapsible filter panel (sort order,
 * search text, category) and requests the first page; each filter change clears the list and
 * requests again from offset zero. Each response appends item rows and, when the server reports
 * more, a load-more button, while every row is queued so FixedUpdate fetches thumbnails one at a
 * time. Selecting a row opens a download modal for that item. The fetchingResults and loading
 * flags guard against overlapping page and thumbnail requests.
 */
using FontAwesome;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class APIListController : Controller {
    private Type context;
    /// <summary>
    /// Maps each sort endpoint to its translated label; the dropdown options use the enum's int
    /// value, which the change handler casts back to Endpoint.
    /// </summary>
    private Dictionary<Endpoint, WORD> fetchEndpoints = new Dictionary<Endpoint, WORD> {
        {Endpoint.New, Engine.GetInstance().Translate().LATEST},     { Endpoint.Popular, Engine.GetInstance().Translate().MOST_POPULAR},
		{ Endpoint.Mostviews, Engine.GetInstance().Translate().MOST_VIEWED}, {Endpoint.Mostdownloads, Engine.GetInstance().Translate().MOST_DOWNLOADED},
		{ Endpoint.Featured, Engine.GetInstance().Translate().FEATURED}
    };
    private Endpoint currentOrder = Endpoint.New;
    private InputView search;
    private DropdownView category;
    private IconButtonView findButton;
    /// <summary>
    /// Rows currently shown; its Count is also the p offset that BuildURL sends, so clearing it
    /// restarts paging from zero.
    /// </summary>
    private List<ListItemView> DBContent = new List<ListItemView>();
    private bool fetchingResults = false;
    private LoaderView spinner;
    private View statusView;
    private IconButtonView loadMoreButton;
	/// <summary>
	/// Items whose thumbnail is still pending, in the order their rows were added; the front entry
	/// stays queued until its image is set.
	/// </summary>
	private Queue<KeyValuePair<DBItem, ListItemView>> loadImageQueue = new Queue<KeyValuePair<DBItem, ListItemView>>();
	/// <summary>
	/// True while a thumbnail request is pending; FixedUpdate starts a new one only when this is
	/// false.
	/// </summary>
	private bool loading = false;

	void Start () {
		// Analytics
		GetEngine().SendAnalytics("APIList", GetAPIContext());

		// GetAPIContext throws for any context outside the five supported types; the message is
		// then shown and the controller closed.
		try {
			GetAPIContext();
		} catch(Exception ex) {
			GetEngine().GetErrorNotification().Notify(ex.Message);
			CloseController();
		}
		GetEngine().SetTitle(PrintContext().S + " » " + (string)_.PRESET_API);
        AddFilterPanel();
        LoadResults();
	}

    private void AddFilterPanel() {
        IconButtonView filterButton = AddView<IconButtonView>().SetIcon(AppIcon.DROP_CLOSED).SetText(_.FILTER_OPTION.S);
        VerticalLayoutView filterLayout = AddView<VerticalLayoutView>();
        // Toggle returns the new visibility, which picks the open or closed arrow.
        filterButton.OnClick(delegate {
            filterButton.SetIcon(filterLayout.Toggle() ? AppIcon.DROP_OPENED : AppIcon.DROP_CLOSED);
        });
        PanelView modifierPanel = filterLayout.AddView<PanelView>();
        modifierPanel.GetComponent<VerticalLayoutGroup>().spacing = 5f;
        modifierPanel.GetComponent<Image>().color = Color.clear;
        modifierPanel.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(10, 10, 0, 20);

        DropdownView orderBy = modifierPanel.AddView<DropdownView>();
        foreach (Endpoint key in fetchEndpoints.Keys) {
            orderBy.AddOption((int)key, (string)fetchEndpoints[key]);
        }
        // The search text is cleared first because BuildURL switches to the Search endpoint
        // whenever it is non-empty, and that request does not carry the chosen order.
        orderBy.OnChange(delegate (int value) {
            search.SetValue(string.Empty);
            currentOrder = (Endpoint)value;
            Reload();
        }).SetValue((int)Endpoint.New);

        HorizontalLayoutView hLayout = modifierPanel.AddView<HorizontalLayoutView>();
        search = hLayout.AddView<InputView>();
        search.GetComponent<LayoutElement>().preferredWidth = GetConfig().defaultPreferedWidth;
        findButton = hLayout.AddView<IconButtonView>().SetIcon(AppIcon.SEARCH);
        findButton.GetComponent<LayoutElement>().minWidth = 30f;
        search.SetDescription((string)_.SEARCH).SetContentType(InputField.ContentType.Alphanumeric);
        findButton.SetText((string)_.FIND).OnClick(Reload);

        VerticalLayoutView categoryLayout = modifierPanel.AddView<VerticalLayoutView>();
        category = categoryLayout.AddView<DropdownView>();
        // Value 0 means no category; BuildURL adds the cat parameter only for non-zero values.
        category.AddOption(0, (string)_.NO_FILTER);
        category.SetValue(0);
        // Categories for the current record type load asynchronously and are appended after the
        // no-filter option.
        AddView<WebView>().SetParent(category).LoadAPI(ApiType.External, Endpoint.Categories, "?type=" + GetAPIContext()).OnLoaded(delegate (string response) {
            DBCategoryList categories = JsonUtility.FromJson<DBCategoryList>(response);
            foreach (DBCategory dbCategory in categories.data) {
                this.category.AddOption(dbCategory.id, dbCategory.name);
            }
        });
        category.OnChange(delegate {
            Reload();
        });

        // The panel starts collapsed, matching the closed icon given to the filter button.
        filterLayout.Hide();
        AddView<SpacerView>();
        AddView<DefaultView>();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Return) && GetEngine().IsInFront(transform)) {
            // Return acts as the Find button while no modal is open.
            findButton.buttonComponent.onClick.Invoke();
        }
    }

    private void Reload() {
        ClearContent();
        LoadResults();
    }

    /// <summary>
    /// The queue is emptied and loading reset so FixedUpdate stops setting images on rows being
    /// removed; a row whose removal throws is skipped so the rest are still removed.
    /// </summary>
    private void ClearContent() {
		loadImageQueue.Clear();
		loading = false;
		foreach(ListItemView itemView in DBContent){
			try{
				itemView.Remove();
			}catch(Exception){
				continue;
			}
		}
		DBContent.Clear();
    }

    /// <summary>
    /// Example: Tool context, empty search, 20 rows shown, category 3 gives the sort endpoint URL
    /// plus "?type=Toy&amp;p=20&amp;cat=3"; with search text "abc" the Search endpoint gets
    /// "?type=Toy&amp;p=20&amp;q=abc&amp;cat=3".
    /// </summary>
    private string BuildURL() {
        if (search.GetValue().Equals(string.Empty)) {
            string url = (string)new APIURL(ApiType.External, currentOrder);
            url += "?type=" + GetAPIContext();
            url += "&p=" + DBContent.Count;
            if (category.GetValue() != 0) url += "&cat=" + category.GetValue();
            return url;
        }
        string filteredURL = (string)new APIURL(ApiType.External, Endpoint.Search);
        filteredURL += "?type=" + GetAPIContext();
        filteredURL += "&p=" + DBContent.Count;
        filteredURL += "&q=" + search.GetValue();
        if (category.GetValue() != 0) filteredURL += "&cat=" + category.GetValue();
        return filteredURL;
    }

    private void LoadResults() {
        // Ignored while a page request is pending; the old status text, spinner and load-more
        // button are removed so new rows appear without duplicates.
        if (fetchingResults) return;
        if (statusView != null) statusView.Remove();
        if (spinner != null) spinner.Remove();
        if (loadMoreButton != null) loadMoreButton.Remove();
        spinner = AddView<LoaderView>().SetText((string)_.LOADING);
        fetchingResults = true;
        AddView<WebView>().SetParent(spinner).LoadCustomAPI(ApiType.External, BuildURL())
            .OnLoaded(delegate (string content) {
                DBList list = JsonUtility.FromJson<DBList>(content);
                // Cleared before rows are added so the load-more button created below can start
                // the next request.
                fetchingResults = false;
                foreach (DBItem item in list.data) {
                    AddNewItem(item);
                }
                // The next request uses the larger DBContent.Count as its page offset.
                if (list.hasNext) {
                    loadMoreButton = AddView<IconButtonView>().SetIcon(FontAwesome.FA.CHEVRON_DOWN).SetText((string)_.LOAD_MORE).OnClick(delegate {
                        LoadResults();
                    });
                }
                // Only an empty page removes the spinner here; otherwise FixedUpdate removes it
                // once the thumbnail queue drains.
                if (list.data.Length == 0) {
                    spinner.Remove();
                    statusView = AddView<TextView>().SetText((string)_.NO_RESULTS);
                }
            }).OnTimeout(delegate {
                // The retry button repeats the same request, since no rows were added and the
                // offset is unchanged.
                fetchingResults = false;
                if (spinner != null) spinner.Remove();
                statusView = AddView<IconTextView>().SetIcon(AppIcon.WARNING).SetText((string)_.NO_(_.INTERNET));
                loadMoreButton = AddView<IconButtonView>().SetIcon(FontAwesome.FA.CHEVRON_DOWN).SetText((string)_.TRY_AGAIN).OnClick(delegate {
                    LoadResults();
                });
            });
    }

    private void AddNewItem(DBItem item) {
        ListItemView itemView = AddView<ListItemView>()
            .SetTitle(item.name).SetDescription(item.description.Equals(string.Empty) ? (string)_.NO_(_.DESCRIPTION) : item.description).OverrideStandardImageHandler();
        itemView.OnClick(delegate {
            OnItemSelection(item);
        });
        itemView.OnImageClick(delegate {
            OnItemSelection(item);
        });
        DBContent.Add(itemView);
        // Load Image
        loadImageQueue.Enqueue(new KeyValuePair<DBItem, ListItemView>(item, itemView));
    }

    private void OnItemSelection(DBItem item) {
        // Closing the modal resets both flags, so a new page or thumbnail request can start.
        AddModal<DownloadItemModal>().SetContext(context).SetItemID(item.id).OnClose(delegate {
			loading = false;
            fetchingResults = false;
        });
    }

	public void FixedUpdate() {
		// Thumbnail loading pauses while the content holder is inactive.
		if (!GetEngine().GetContentHolder().isActiveAndEnabled) return;
		if (!loading && loadImageQueue.Count > 0) {
			loading = true;
            // Peek rather than Dequeue: the entry leaves the queue only after its image is set, so
            // after a timeout or exception the next FixedUpdate retries the same item.
            KeyValuePair<DBItem, ListItemView> currentImage = loadImageQueue.Peek();
			AddView<WebView>().SetParent(spinner).LoadCustomAPI(ApiType.External, currentImage.Key.thumbnail)
				.OnImageLoaded(delegate (Texture2D tex) {
					try {
						currentImage.Value.SetImage(new TextureImage(tex).GetSprite());
						loadImageQueue.Dequeue();
                        // The spinner is removed once the last queued thumbnail is shown.
                        if (loadImageQueue.Count == 0 && spinner != null) spinner.Remove();
                        loading = false;
					} catch (Exception) {
						loading = false;
						return;
					}
				}).OnTimeout(delegate {
					loading = false;
				});
		}
	}

    /// <summary>
    /// One of the SetContext overloads must be called before Start, which reads context to build
    /// the title and every request.
    /// </summary>
    public APIListController SetContext<T>() where T : AppSQL.IDBObject {
        context = typeof(T);
        return this;
    }

    public APIListController SetContext(Type type) {
        context = type;
        return this;
    }

    /// <summary>
    /// Gives the type query value for the context; note Tool maps to "Toy".
    /// </summary>
    private string GetAPIContext() {
        if (context == typeof(AppSQL.Tool)) return "Toy";
        if (context == typeof(AppSQL.Position)) return "Position";
        if (context == typeof(AppSQL.Action)) return "Action";
		if (context == typeof(AppSQL.Rule)) return "Rule";
		if (context == typeof(AppSQL.Regulation)) return "Regulation";
        throw new Exception("Context is not supported in DownloadListModal");
    }

    /// <summary>
    /// Gives the translated label used in the window title, for the same five types that
    /// GetAPIContext accepts.
    /// </summary>
    private WORD PrintContext() {
        if (context == typeof(AppSQL.Tool)) return _.TOY;
        if (context == typeof(AppSQL.Position)) return _.POSITION;
        if (context == typeof(AppSQL.Action)) return _.ACTION;
		if (context == typeof(AppSQL.Rule)) return _.RULE;
		if (context == typeof(AppSQL.Regulation)) return _.REGULATION;
		throw new Exception("Context is not supported in DownloadListModal");
    }
}
