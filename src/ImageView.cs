using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Large picture, e.g. in a fullscreen modal, that can be zoomed by scale and clicked.
/// </summary>
public class ImageView : View, IImage<ImageView>, IButton<ImageView>
{
    public Button buttonComponent;
    public UnityEngine.UI.Image imageComponent;

    /// <summary>
    /// Limits of SetScale. 1 is the fitted size; a floor above 0 keeps the relative pinch zoom
    /// from getting stuck at 0.
    /// </summary>
    private const float minScale = 1f;
    private const float maxScale = 10f;

    private AppSQL.Image imageReference;

    public ImageView() : base()
    {
        this.prefabPath = "Advanced/Image";
    }

    /// <summary>
    /// Shows the large version of the image and keeps the image for GetImage.
    /// </summary>
    public ImageView SetImage(AppSQL.Image value)
    {
        imageReference = value;
        return SetImage(value.GetLargeImage());
    }

    public ImageView SetImage(Sprite value)
    {
        this.imageComponent.sprite = value;
        this.imageComponent.preserveAspect = true;
        return this;
    }

    public AppSQL.Image GetImage()
    {
        return imageReference;
    }

    public float GetScale()
    {
        return this.imageComponent.transform.localScale.x;
    }

    /// <summary>
    /// Scales the picture evenly, clamped to 1..10.
    /// </summary>
    public ImageView SetScale(float value)
    {
        float scale = Mathf.Clamp(value, minScale, maxScale);
        this.imageComponent.transform.localScale = new Vector3(scale, scale, 1f);
        return this;
    }

    public ImageView OnClick(UnityAction value)
    {
        this.buttonComponent.onClick.AddListener(value);
        return this;
    }
}
