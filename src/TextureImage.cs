using UnityEngine;

/// <summary>
/// {CLASS} A picture held as a Texture2D, with the size operations the image store needs
/// (AppSQL.Image keeps large, medium and small copies). The fluent methods change this picture
/// and return it; CloneTexture gives an independent copy first.
/// </summary>
public class TextureImage {
    private Texture2D texture;
    private Sprite sprite;

    /// <summary>
    /// {CONSTRUCTOR} Decodes PNG or JPG bytes. Bytes that are no image leave a 2x2 texture, as
    /// Unity does when LoadImage fails.
    /// </summary>
    public TextureImage(byte[] data) {
        texture = new Texture2D(2, 2);
        if (data != null && data.Length > 0) {
            texture.LoadImage(data);
        }
    }

    /// <summary>
    /// {CONSTRUCTOR} Wraps the texture (no copy is made).
    /// </summary>
    public TextureImage(Texture2D texture) {
        this.texture = texture != null ? texture : new Texture2D(2, 2);
    }

    /// <summary>
    /// {CLONE} A new TextureImage over a copy of the pixels.
    /// </summary>
    public TextureImage CloneTexture() {
        Texture2D copy = new Texture2D(texture.width, texture.height);
        copy.SetPixels32(texture.GetPixels32());
        copy.Apply();
        return new TextureImage(copy);
    }

    /// <summary>
    /// {RESIZE} Scales the picture down, keeping its aspect, so that its longer side is at most
    /// maxSide pixels (bilinear sampling). A picture already within the limit is left as it is.
    /// </summary>
    public TextureImage ResizeToMax(int maxSide) {
        int width = texture.width;
        int height = texture.height;
        int longer = Mathf.Max(width, height);
        if (maxSide <= 0 || longer <= maxSide) {
            return this;
        }

        float scale = maxSide / (float)longer;
        int newWidth = Mathf.Max(1, Mathf.RoundToInt(width * scale));
        int newHeight = Mathf.Max(1, Mathf.RoundToInt(height * scale));
        // The longer side gets exactly maxSide, whatever the rounding did.
        if (width >= height) {
            newWidth = maxSide;
        } else {
            newHeight = maxSide;
        }

        Color32[] source = texture.GetPixels32();
        Color32[] target = new Color32[newWidth * newHeight];
        float stepX = width / (float)newWidth;
        float stepY = height / (float)newHeight;

        for (int y = 0; y < newHeight; y++) {
            // Centre of the target pixel mapped into the source, then split into the two rows
            // around it and the weight between them.
            float sy = Mathf.Clamp((y + 0.5f) * stepY - 0.5f, 0f, height - 1);
            int y0 = Mathf.FloorToInt(sy);
            int y1 = Mathf.Min(y0 + 1, height - 1);
            float fy = sy - y0;
            for (int x = 0; x < newWidth; x++) {
                float sx = Mathf.Clamp((x + 0.5f) * stepX - 0.5f, 0f, width - 1);
                int x0 = Mathf.FloorToInt(sx);
                int x1 = Mathf.Min(x0 + 1, width - 1);
                float fx = sx - x0;

                Color32 c00 = source[y0 * width + x0];
                Color32 c10 = source[y0 * width + x1];
                Color32 c01 = source[y1 * width + x0];
                Color32 c11 = source[y1 * width + x1];

                target[y * newWidth + x] = new Color32(
                    Blend(c00.r, c10.r, c01.r, c11.r, fx, fy),
                    Blend(c00.g, c10.g, c01.g, c11.g, fx, fy),
                    Blend(c00.b, c10.b, c01.b, c11.b, fx, fy),
                    Blend(c00.a, c10.a, c01.a, c11.a, fx, fy));
            }
        }

        Replace(newWidth, newHeight, target);
        return this;
    }

    /// <summary>
    /// {CROP} Cuts the largest centred square out of the picture. A square picture is left as it
    /// is.
    /// </summary>
    public TextureImage CropSquare() {
        int width = texture.width;
        int height = texture.height;
        if (width == height) {
            return this;
        }

        int side = Mathf.Min(width, height);
        int left = (width - side) / 2;
        int bottom = (height - side) / 2;
        Color32[] source = texture.GetPixels32();
        Color32[] target = new Color32[side * side];
        for (int y = 0; y < side; y++) {
            System.Array.Copy(source, (bottom + y) * width + left, target, y * side, side);
        }

        Replace(side, side, target);
        return this;
    }

    /// <summary>
    /// {GET} A sprite showing the whole picture (made once and kept until the picture changes).
    /// </summary>
    public Sprite GetSprite() {
        if (sprite == null) {
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        return sprite;
    }

    /// <summary>
    /// {GET} The texture itself, e.g. to encode it for the database.
    /// </summary>
    public Texture2D GetTexture() {
        return texture;
    }

    private static byte Blend(byte c00, byte c10, byte c01, byte c11, float fx, float fy) {
        float bottom = c00 + (c10 - c00) * fx;
        float top = c01 + (c11 - c01) * fx;
        int value = Mathf.RoundToInt(bottom + (top - bottom) * fy);
        return (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
    }

    private void Replace(int width, int height, Color32[] pixels) {
        Texture2D result = new Texture2D(width, height);
        result.SetPixels32(pixels);
        result.Apply();
        texture = result;
        sprite = null;
    }
}
