/*
 * Lets the user pick an image from a grid or add a new one from the camera, the gallery or a URL.
 * A new image is always saved to the images store. In the default mode it then joins the grid,
 * while in the only-new mode set by DontLoadExisting it is returned to the listeners at once and
 * the modal closes. Clicking any grid cell raises the image-chosen event with that image and
 * closes the modal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AppSQL;

public class SpriteChooserModal : ModalView
{
    /// <summary>
    /// When true, existing images are not loaded and a newly added image is returned immediately.
    /// </summary>
    bool onlyNew = false;
    ImageChosen onImageChosen = new ImageChosen();
    /// <summary>
    /// Assigned in Start before any source button can be clicked, so AddSprite always has a grid to
    /// add to.
    /// </summary>
    GridLayoutView grid;

    public SpriteChooserModal() : base()
    {
    }

    private void AddSprite(AppSQL.Image image)
    {
        var c = grid.AddView<SpriteButtonFullView>().SetSprite(image.GetSmallImage()).OnClick(delegate ()
        {
            AppSQL.Image toPass = image;
            onImageChosen.Invoke(toPass);
            Close();
        });
        // Each added cell moves to the front, so the newest image appears first.
        c.GetComponent<Transform>().SetSiblingIndex(0);
    }

    public SpriteChooserModal OnImageSelected(UnityAction<AppSQL.Image> eventHandler)
    {
        onImageChosen.AddListener(eventHandler);
        return this;
    }

    /// <summary>
    /// Must be called before Start, because Start reads the flag to decide whether to load existing
    /// images.
    /// </summary>
    public SpriteChooserModal DontLoadExisting()
    {
        onlyNew = true;
        return this;
    }

    private void Start()
    {
        this.AddView<IconTextView>().SetIcon(AppIcon.IMAGES).SetText(Language.CHOOSE(Language.IMAGE));

        HorizontalLayoutView inputs = this.AddView<HorizontalLayoutView>();

        inputs.AddView<ButtonView>().SetText(Language.FROM_CAMERA).OnClick(delegate ()
        {
            GetEngine().LoadSpriteFromCamera().OnLoaded(delegate (TextureImage texImage)
            {
                // The image is saved before it is handed out or shown, in both modes.
                AppSQL.Image img = new AppSQL.Image(texImage);
                new Images().Add(img);
                if (onlyNew)
                {
                    onImageChosen.Invoke(img);
                    this.Close();
                }
                else
                {
                    AddSprite(img);
                }
            });
        });

        inputs.AddView<ButtonView>().SetText(Language.FROM_GALLERY).OnClick(delegate ()
        {
            GetEngine().LoadSpriteFromGallery().OnLoaded(delegate (TextureImage texImage)
            {
                AppSQL.Image img = new AppSQL.Image(texImage);
                new Images().Add(img);
                if (onlyNew)
                {
                    onImageChosen.Invoke(img);
                    this.Close();
                }
                else
                {
                    AddSprite(img);
                }
            });
        });

        inputs.AddView<ButtonView>().SetText(Language.URL).OnClick(delegate ()
        {
            GetEngine().LoadSpriteFromURL().OnLoaded(delegate (TextureImage texImage)
            {
                AppSQL.Image img = new AppSQL.Image(texImage);
                new Images().Add(img);
                if (onlyNew)
                {
                    onImageChosen.Invoke(img);
                    this.Close();
                }
                else
                {
                    AddSprite(img);
                }
            });
        });

        grid = this.AddView<GridLayoutView>().SetCellSize(new Vector2(40, 40));
        if (!onlyNew)
        {
            // Because each cell is moved to the front, stored images A, B, C appear as C, B, A.
            Images filesList = new Images(ImageSource.Images);
            foreach (AppSQL.Image image in filesList)
            {
                AddSprite(image);
            }
        }
    }
}
