using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OGCrossSellPrefabScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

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
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        SelectButton(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    private void SelectButton(PointerEventData eventData)
    {
        // Only the object directly under the pointer counts. A press on a child of a button is not
        // matched.
        if (eventData.pointerCurrentRaycast.gameObject == tickButton)
        {
            OGDDManager.crossSell.TickButtonClicked();
            HidePopup();
        }
        else if (eventData.pointerCurrentRaycast.gameObject == crossButton)
        {
            OGDDManager.crossSell.CrossButtonClicked();
            HidePopup();
        }
    }

    public void ShowAd()
    {
        this.gameObject.SetActive(true);
        mainPanel.SetActive(true);
    }

    public void HidePopup()
    {
        // The whole prefab is deactivated along with the panel. ShowAd has to reactivate both.
        this.gameObject.SetActive(false);
        mainPanel.SetActive(false);
    }

    #region "FullAd Image"
    public void SetAdImageSprite(Sprite sprite)
    {
        // Only the sprite's texture is shown, so the rect and pivot set on the sprite have no
        // effect here.
        Texture tex = sprite.texture;
        fullAdRawImage.texture = tex;
    }

    #endregion
}
