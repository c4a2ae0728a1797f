/*
 * Drives the full-screen ad popup. It survives scene loads and starts hidden. A pointer press on
 * the tick or cross object reports to TechMgr.CrossSell and hides the popup, and ShowAd
 * re-activates the object and panel before starting the opening animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class OGCrossSellPrefabScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public GameObject tickButton;
    public GameObject crossButton;
    public GameObject mainPanel;
    public GameObject fullAdImage;              // Panel holding fullAdImage go.
    public RawImage fullAdRawImage;             // Displayed image.

	void Awake () {
        // We don't wanna get destroyed between scene
        DontDestroyOnLoad(this.gameObject);

        // Set this prefab screen orientation to Portrait
        this.transform.eulerAngles = new Vector3(0, 0, 0);

        HidePopup();

        view.SetActive(false);

        // Pointer events reach this script only through an EventSystem, so without one the buttons
        // never respond.
        UnityEngine.Object[] eventSystem = FindObjectsOfType(typeof(UnityEngine.EventSystems.EventSystem));
        if (eventSystem == null || eventSystem.Length == 0)
        {
            Debug.LogError("You need to have an EventSystem (GameObject) added in your scene for touches in CrossSellFullPageAdPrefab to work." +
                "Please add a EventSystem from [ Menu > GameObject > UI > Event System ] before proceeding.");
        }
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        // The choice is made on press, not on release.
        SelectButton(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    /// <summary>
    /// The raycast hit must be exactly the tick or cross object, so a press landing on a child
    /// graphic of a button does nothing.
    /// </summary>
    private void SelectButton(PointerEventData eventData)
    {
        if (eventData.pointerCurrentRaycast.gameObject == tickButton)
        {
            TechMgr.CrossSell.TickButtonClicked();
            HidePopup();
        }
        else if (eventData.pointerCurrentRaycast.gameObject == crossButton)
        {
            TechMgr.CrossSell.CrossButtonClicked();
            HidePopup();
        }
    }

    public void ShowAd()
    {
        this.gameObject.SetActive(true);
        mainPanel.SetActive(true);
        StartCoroutine(AnimateOpenAdImage());
    }

    public void HidePopup()
    {
        this.gameObject.SetActive(false);
        mainPanel.SetActive(false);
    }

}
