/*
 * Shows one database item, fetched by ID from the external API, and lets the user pass it on to an
 * adder modal. Start builds the layout and requests the item JSON; that callback then requests the
 * item's image. The download button stays disabled until the image arrives, so item and texImage
 * are both filled before AddNewEntity reads them. The adder modal is picked by the context type
 * from SetContext, and confirming it closes this modal too. SetItemID must come before Start runs,
 * because Start builds the request URL and an unset ID is sent as 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
 
using System;

public class DownloadItemModal : ModalView
{

	Type context;
	Sprite itemImage;
	int itemID;
	/// <summary>
	/// Filled from the JSON reply of the first request; its name, description and image URL drive
	/// the rest of the view.
	/// </summary>
	DBItem item;
	/// <summary>
	/// Set only when the image request succeeds, then handed to the adder modal as its picture.
	/// </summary>
	TextureImage texImage;

	void Start () {
		var layout = AddView <VerticalLayoutView>();
		var loader = layout.AddView<LoaderView>().SetText(_.LOADING);
		AddView<TextView> ();
		// The right button starts disabled and is enabled only in the image callback, so a failed
		// image request leaves it disabled.
		var buttons = AddView<SplitButtonView>().SetLeftText(_.CLOSE).OnClickLeftButton(Close).SetRightText(_.DOWNLOAD(null)).OnClickRightButton(delegate () {
			AddNewEntity();
		}).SetRightInteractable(false);


		layout.AddView<IconTextView>().SetIcon(AppIcon.BDSM_DB).SetText(_.DOWNLOAD(null));
		var image = layout.AddView<PreviewImageView> ();

		AddView<WebView> ().SetParent(this).LoadAPI (ApiType.External, Endpoint.Item, "?id=" + itemID).OnLoaded(delegate (string content) {
			item = JsonUtility.FromJson <DBItem>(content);

			var imageLoader = AddView<WebView> ().SetParent(this);
			// The API token goes only to an image URL on the external API's scheme, host and port,
			// so other hosts never receive it.
			if (IsApiHost(item.image)) {
				imageLoader.SetToken(GetEngine().settings.ApiToken);
			}

			imageLoader.LoadURL (item.image).OnImageLoaded(delegate (Texture2D tex) {
				texImage = new TextureImage(tex);
				image.SetImage (texImage.GetSprite ());
				loader.Remove();
				buttons.SetRightInteractable(true);
			});

			layout.AddView<TextView>().SetText(_.NAME).SetAlign(TextAnchor.MiddleLeft);
			layout.AddView<DynamicTextView>().SetText(item.name.Length > 0 ? item.name : _.NO_(_.NAME));
			layout.AddView<TextView>().SetText(_.DESCRIPTION).SetAlign(TextAnchor.MiddleLeft);
			layout.AddView<DynamicTextView>().SetText(item.description.Length > 0 ? item.description : _.NO_(_.DESCRIPTION));

		});

	}

	void AddNewEntity () {
		// The five types are distinct, so at most one branch opens a modal; any other context
		// opens nothing.
		if (context == typeof(AppSQL.Tool)) {
			AddModal<ToolAdderModal> ().SetInfo (item).SetTextureImage(texImage).OnConfirm (Close);
		}
		if (context == typeof(AppSQL.Position)) {
			AddModal<PositionAdderModal> ().SetInfo (item).SetTextureImage(texImage).OnConfirm (Close);
		}
		if (context == typeof(AppSQL.Action)) {
			AddModal<ActionAdderModal> ().SetInfo (item).SetTextureImage(texImage).OnConfirm (Close);
		}
		if (context == typeof(AppSQL.Rule)) {
			AddModal<RuleAdderModal> ().SetInfo (item).SetTextureImage(texImage).OnConfirm (Close);
		}
		if (context == typeof(AppSQL.Regulation)) {
			AddModal<RegulationAdderModal> ().SetInfo (item).SetTextureImage(texImage).OnConfirm (Close);
		}
	}

	public DownloadItemModal SetItemID(int id) { itemID = id; return this; }

	private bool IsApiHost (string url) {
		Uri target;
		Uri api;
		if (!Uri.TryCreate(url, UriKind.Absolute, out target)) {
			return false;
		}
		if (!Uri.TryCreate((string)new APIURL ( ApiType.External, Endpoint.Item), UriKind.Absolute, out api)) {
			return false;
		}
		// Uri supplies the scheme's default port, so an https URL without a port matches an API
		// base that states port 443.
		return string.Equals(target.Scheme, api.Scheme, StringComparison.OrdinalIgnoreCase)
			&& string.Equals(target.Host, api.Host, StringComparison.OrdinalIgnoreCase)
			&& target.Port == api.Port;
	}

	WORD GetContextName () {
		if (context == typeof(AppSQL.Tool)) {
			return _.TOY;
		} else if (context == typeof(AppSQL.Position)) {
			return _.POSITION;
		} else if (context == typeof(AppSQL.Action)) {
			return _.ACTION;
		} else if (context == typeof(AppSQL.Rule)) {
			return _.RULE;
		} else if (context == typeof(AppSQL.Regulation)) {
			return _.REGULATION;
		} else {
			// An unsupported context reports an error, closes this modal and still returns a
			// default WORD.
			GetEngine().GetErrorNotification().Notify("Context is not supported in DownloadItemModal");
			Close();
			return new WORD();
		}
	}
		 
	public DownloadItemModal SetContext <T>() where T: AppSQL.IDBObject { context = typeof(T); return this; }
	/// <summary>
	/// Unlike the generic overload, this accepts any Type without the IDBObject constraint.
	/// </summary>
	public DownloadItemModal SetContext (Type type) { context = type; return this; }




}
