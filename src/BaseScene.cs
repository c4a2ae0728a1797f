using UnityEngine;

/// <summary>
/// A screen of the game. The component stays on an active object so it can always be found; only
/// its view is shown or hidden, and the hooks run when the view changes state.
/// </summary>
public class BaseScene : MonoBehaviour
{
    public GameObject m_view;
    public Canvas m_canvas;

    protected virtual void OnViewEnable()
    {
    }

    protected virtual void OnViewDisable()
    {
    }

    public void SetViewActive(bool active)
    {
        if (m_view.activeSelf == active)
        {
            return;
        }
        if (active)
        {
            m_view.SetActive(true);
            OnViewEnable();
        }
        else
        {
            OnViewDisable();
            m_view.SetActive(false);
        }
    }
}
