/*
 * Lists the stored images with their thumbnail, name and database ID, and opens an edit dialog on
 * click or from the long-press context menu. Start loads the images into a field that the
 * name-uniqueness check scans later. The edit dialog lets the user rename the image and pick a
 * replacement from a sprite chooser. On accept, the name is validated and written back, any chosen
 * replacement is passed to the edited record, and the engine is asked to refresh the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageManager : Controller
{
    private AppSQL.Images images;

    public ImageManager()
    {
    
    }

    private void Start()
    {
        GetEngine().SendAnalytics("Images", string.Empty);

        if (GetEngine().settings.ShowTour && !GetEngine().settings.ContainsKey("Tour_Images"))
        {
            Tour(_.TOUR_IMAGES);
            GetEngine().settings.Add("Tour_Images", true);
        }

        GetEngine().GetAdManager().TryInterstitial();
        GetEngine().SetTitle(_.CONTENT.S + " » " + _.IMAGE.S);
        // Unlike the category screen, images are kept in load order and not sorted.
        this.images = new AppSQL.Images(AppSQL.ImageSource.Images);

        if (this.images.Count > 0)
        {
            foreach (AppSQL.Image cur in this.images)
            {
                // A per-iteration local, so each lambda captures its own image rather than a
                // shared loop variable.
                AppSQL.Image curImage = cur;
                AddView<ListItemView>()
                    .SetImage(cur)
                    .SetTitle(cur.Name)
                    .SetDescription((string)_.DATABASE + " ID: " + cur.ID)
                    .OnClick(() => EditImage(curImage))
                    .OnLongPress(() => AddModal<ImageContextModal>().SetContext(curImage).OnEdit(() => EditImage(curImage)));
            }
        }
        else
        {
            AddView<TextView>().SetText(_.EMPTY(_.IMAGE));
        }
    }

    private void EditImage(AppSQL.Image image)
    {
        // Stays null unless the chooser returns an image. The accept handler uses this null check
        // to decide whether to replace the picture.
        AppSQL.Image newImage = null;

        ModalView modal = GetEngine().GetModalHolder().AddView<ModalView>();
        modal.AddView<IconTextView>().SetIcon(AppIcon.EDIT).SetText(_.EDIT(_.IMAGE));

        InputView name = modal.AddView<InputView>().SetDescription(_.NAME).SetValue(image.Name);

        SpriteButtonView spriteBtn = modal.AddView<SpriteButtonView>().SetText(_.REPLACE(_.IMAGE)).SetSprite(image.GetSmallImage());
        spriteBtn.OnClick(() =>
        {
            // The selection callback updates the button preview, shows the picked image's ID as
            // its text and stores the pick in newImage. Picking again simply overwrites the
            // earlier choice.
            AddModal<SpriteChooserModal>().DontLoadExisting().OnImageSelected((AppSQL.Image img) =>
             {
                 spriteBtn.SetSprite(img.GetSmallImage()).SetText(img.ID.ToString());
                 newImage = img;
             });
        });

        modal.AddView<SplitButtonView>()
            .SetLeftText(_.CANCEL)
            .SetRightText(_.ACCEPT)
            .OnClickLeftButton(() => modal.Close())
            .OnClickRightButton(() =>
            {
                // Applies the same minimum of three characters used for category names.
                if (name.GetValue().Length < 3)
                {
                    NotifyError(_.TOO_SHORT(_.NAME));
                }
                else if (!NameEditValid(name.GetValue(), image))
                {
                    NotifyError(_.EXISTS_ALREADY(_.NAME, name.GetValue()));
                }
                else
                {
                    image.Name = name.GetValue();

                    // Both steps run only when a replacement was chosen. Cancelling the dialog
                    // closes it without touching either image.
                    if(newImage != null)
                    {
                        image.UpdateImage(newImage);
                        new AppSQL.Images().Remove(newImage);
                    }

                    modal.Close();
                    GetEngine().RefreshController();
                }
            });
    }

    /// <summary>
    /// Rejects a name already used by any other loaded image (exact, case-sensitive match), while
    /// letting the edited image keep its own name.
    /// </summary>
    private bool NameEditValid(string name, AppSQL.Image current)
    {
        foreach (AppSQL.Image img in this.images)
        {
            if (img.Name.Equals(name) && !ReferenceEquals(current, img))
            {
                return false;
            }
        }

        return true;
    }
}
