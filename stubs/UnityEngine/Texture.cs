// Stand-in for UnityEngine's Texture, Texture2D and Sprite (the Unity engine is not on this machine):
// real pixels, decoded with StbImageSharp and encoded with StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    /// <summary>RGBA pixels, row 0 at the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        int w, h;
        Color32[] pixels;

        public Texture2D(int width, int height) { Init(width, height); }

        void Init(int width, int height) {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) {
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color c) {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = c;
        }

        public Color[] GetPixels() {
            var result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors) {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels: wrong number of pixels");
            for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors) {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels32: wrong number of pixels");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>Reinitialises the texture at the new size (contents undefined, here white).</summary>
        public bool Resize(int width, int height) { Init(width, height); return true; }

        /// <summary>
        /// Does nothing here, since the pixels live only in this array; Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Decodes PNG/JPG data and takes its size; false when the data is not an image.</summary>
        public bool LoadImage(byte[] data) {
            if (data == null || data.Length == 0) return false;
            ImageResult img;
            try {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            } catch (Exception) {
                return false;
            }
            if (img == null || img.Width <= 0 || img.Height <= 0) return false;
            w = img.Width;
            h = img.Height;
            pixels = new Color32[w * h];
            for (int y = 0; y < h; y++) {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, src += 4)
                    pixels[y * w + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            return true;
        }

        byte[] TopDownBytes(int channels) {
            var data = new byte[w * h * channels];
            int i = 0;
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++) {
                    var p = pixels[y * w + x];
                    data[i++] = p.r; data[i++] = p.g; data[i++] = p.b;
                    if (channels == 4) data[i++] = p.a;
                }
            return data;
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality) {
            using (var ms = new MemoryStream()) {
                new ImageWriter().WriteJpg(TopDownBytes(3), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Mathf.Clamp(quality, 1, 100));
                return ms.ToArray();
            }
        }

        public byte[] EncodeToPNG() {
            using (var ms = new MemoryStream()) {
                new ImageWriter().WritePng(TopDownBytes(4), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect area;

        /// <summary>An empty sprite (no texture).</summary>
        public Sprite() { }

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return area; } }

        /// <summary>
        /// The pivot, and pixelsPerUnit in the overload below, are dropped in this stub, while
        /// Unity keeps them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { tex = texture, area = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return Create(texture, rect, pivot);
        }
    }
}
