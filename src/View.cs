using UnityEngine;

/// <summary>
/// {CLASS} Base of every view. A view is a component on an instance of the prefab named by
/// prefabPath; child views are added below its own transform. A bare View also serves as the
/// Engine's holders (content, actions, modals, web views).
/// </summary>
public class View : AppUtils {
    /// <summary>
    /// Resources path of the prefab Engine.AddView instantiates. Subclasses set their own in the
    /// constructor; views without a prefab of their own share the default one.
    /// </summary>
    public string prefabPath = "Simple/Default";

    /// <summary>
    /// {CONSTRUCTOR} Needed by the new() constraint of AddView, which reads prefabPath from a
    /// throwaway instance.
    /// </summary>
    public View() {
    }

    /// <summary>
    /// {ADD} {VIEW} of type T below this view.
    /// </summary>
    public T AddView<T>() where T : View, new() {
        return GetEngine().AddView<T>(transform);
    }

    /// <summary>
    /// {CLOSE} this view. ModalView overrides it to unregister itself first.
    /// </summary>
    public virtual void Close() {
        Destroy(gameObject);
    }

    /// <summary>
    /// {REMOVE} this view and its children from the screen (at the end of the frame).
    /// </summary>
    public void Remove() {
        Destroy(gameObject);
    }

    /// <summary>
    /// The current translation, so views can write Language.X like _.X.
    /// </summary>
    public Language Language {
        get {
            return Translate();
        }
    }
}
