/*
 * Cycles an Image through a sprite sequence at one frame every 0.1 seconds to mimic an animated
 * GIF, looping until StopGIF. Init shows the first frame and scales the image by GameMgr's
 * UIScaleFactor, so GameMgr.Init must have set that value first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GIFComponent : MonoBehaviour {

    public Image ShareImage;
    public Sprite[] GIFSpriteSequence;
    /// <summary>
    /// One cached wait object is reused for every frame.
    /// </summary>
    WaitForSeconds GIFFrameInterval = new WaitForSeconds(0.1f);

    public void Init()
    {
        ShareImage.sprite = GIFSpriteSequence[0];
        ShareImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }

    public void PlayGIF()
    {
        // Starting by name lets StopGIF stop it by name; a loop already running is stopped first.
        StopCoroutine("PlayGIFCoroutine");
        StartCoroutine("PlayGIFCoroutine");
    }

    public void StopGIF()
    {
        StopCoroutine("PlayGIFCoroutine");
    }

    IEnumerator PlayGIFCoroutine()
    {
        while (true)
        {
            for (int i = 0; i < GIFSpriteSequence.Length; i++)
            {
                ShareImage.sprite = GIFSpriteSequence[i];
                yield return GIFFrameInterval;
            }
        }
    }
}
