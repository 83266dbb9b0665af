using UnityEngine;

/// <summary>
/// The in-game interface of the loaded level (the game's GUI or the menu's): one at a time, found
/// through instance; it draws itself when enabled and clears itself when the scene is cleared.
/// </summary>
public abstract class IngameGUI : MonoBehaviour
{
    public static IngameGUI instance = null;

    public static IngameGUI get { get { return instance; } }

    /// <summary>
    /// The most recently enabled GUI becomes the instance.
    /// </summary>
    protected virtual void Init()
    {
        instance = this;
    }

    public virtual void Clear()
    {
    }

    protected virtual void OnEnable()
    {
        Init();
    }

    protected virtual void OnDisable()
    {
        // A GUI that was already replaced clears nothing, so it cannot wipe the current one.
        if (instance == this)
        {
            Clear();
            instance = null;
        }
    }
}
