using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// {CLASS} Result of Engine.LoadSpriteFrom*: collects the listeners that get the picture once it
/// has arrived. Engine calls Loaded; a listener added after that is called at once with the same
/// picture, so a picture that came back immediately is not lost.
/// </summary>
public class SpriteLoader {
    private readonly List<UnityAction<TextureImage>> listeners = new List<UnityAction<TextureImage>>();
    private TextureImage image;

    /// <summary>
    /// {EVENT} Called with the loaded picture. Never called when loading failed.
    /// </summary>
    public SpriteLoader OnLoaded(UnityAction<TextureImage> listener) {
        if (listener == null) {
            return this;
        }
        listeners.Add(listener);
        if (image != null) {
            listener.Invoke(image);
        }
        return this;
    }

    /// <summary>
    /// Whether a picture has been delivered.
    /// </summary>
    public bool IsLoaded {
        get {
            return image != null;
        }
    }

    /// <summary>
    /// Delivers the picture to every listener (called by Engine).
    /// </summary>
    public void Loaded(TextureImage loaded) {
        image = loaded;
        // Copied, so a listener may register further listeners without breaking the loop.
        foreach (UnityAction<TextureImage> listener in listeners.ToArray()) {
            listener.Invoke(loaded);
        }
    }
}
