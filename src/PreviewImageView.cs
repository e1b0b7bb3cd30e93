using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Medium-sized picture preview without interaction.
/// </summary>
public class PreviewImageView : View, IImage<PreviewImageView>
{
    public UnityEngine.UI.Image imageComponent;

    private AppSQL.Image imageReference;

    public PreviewImageView() : base()
    {
        this.prefabPath = "Advanced/PreviewImage";
    }

    /// <summary>
    /// Shows the medium version of the image and keeps the image for GetImage.
    /// </summary>
    public PreviewImageView SetImage(AppSQL.Image value)
    {
        imageReference = value;
        return SetImage(value.GetMediumImage());
    }

    public PreviewImageView SetImage(Sprite value)
    {
        this.imageComponent.sprite = value;
        this.imageComponent.preserveAspect = true;
        return this;
    }

    public AppSQL.Image GetImage()
    {
        return imageReference;
    }
}
