using UnityEngine;

/// <summary>
/// Switches the screens: Init hides every screen through its leave hook, and one is shown at a time.
/// </summary>
public class Scenes : MonoBehaviour
{
    public void Init()
    {
        foreach (BaseScene scene in FindObjectsOfType<BaseScene>())
        {
            scene.SetViewActive(false);
        }
    }

    /// <summary>
    /// The other screens are hidden first, so their leave hooks run before T's enter hook.
    /// </summary>
    public void PopupAndShowScene<T>() where T : BaseScene
    {
        foreach (BaseScene scene in FindObjectsOfType<BaseScene>())
        {
            if (!(scene is T))
            {
                scene.SetViewActive(false);
            }
        }
        FindObjectOfType<T>().SetViewActive(true);
    }
}
