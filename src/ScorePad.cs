/*
 * Animates a flip-style score board. Flip stores the old and new numbers and starts a coroutine
 * that sets the two half-pad texts, collapses the long pad to zero height, swaps its number and
 * opens it again. Between frames it reorders siblings to choose which half shows. Reset sets every
 * text to one number and restores the light colors that ChangeToBlackMode replaces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScorePad : MonoBehaviour
{
    public GameObject PlayerScorePadTopGroup;
    public GameObject PlayerScorePadBottomGroup;
    public GameObject PlayerScorePadLongGroup;
    public Image PlayerScoreTopGroupBgImage;
    public Image PlayerScoreBottomGroupBgImage;
    public Image PlayerScoreLongGroupBgImage;
    public Text PlayerScoreTopSideText;
    public Text PlayerScoreDownSideText;
    public Text PlayerScoreTotalText;
    public Image PlayerScoreLongGroupFrameImage;

    private int numberOnPad;
    
    private int number_from;
    private int number_to;

    /// <summary>
    /// 调用此接口，开始翻页动画
    /// </summary>
    public void Flip(int from, int to)
    {
        // The numbers are kept in fields that the coroutine reads after a frame. A second Flip in
        // between makes both runs show the newer pair.
        number_from = from;
        number_to = to;
        StartCoroutine("PlayerScorePadFlip");
    }

    public IEnumerator PlayerScorePadFlip()
    {
        // 打开板背景，此时TopGroup会出现，BottomGroup背景被遮挡
        PlayerScorePadTopGroup.SetActive(true);
        PlayerScorePadBottomGroup.SetActive(true);
        PlayerScorePadLongGroup.transform.SetAsLastSibling();
        yield return new WaitForEndOfFrame();
        // Example Flip(3, 4): the bottom half reads 3 and the top half reads 4, while the long pad
        // still shows 3 until it has fully collapsed.
        PlayerScoreDownSideText.text = number_from + string.Empty;
        PlayerScoreTopSideText.text = number_to + string.Empty;        
        
        
        
        
        yield return new WaitForEndOfFrame();
        // 调换翻板位置，此时BottomGroup会出现，TopGroup背景被遮挡
        // 这一步是为了立即调整显示的数字
        PlayerScorePadTopGroup.transform.SetAsFirstSibling();
        PlayerScorePadBottomGroup.transform.SetAsLastSibling();
        yield return new WaitForEndOfFrame();
        // 缩放到0, 缩放时间0.12s
        LeanTween.scaleY(PlayerScorePadLongGroup.gameObject,0,0.12f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.12f);
        
        // The new number goes on the long pad while its height is zero, so the change is never
        // seen mid-flip.
        PlayerScoreTotalText.text = number_to + string.Empty;
        
        PlayerScorePadBottomGroup.transform.SetAsFirstSibling();
        PlayerScorePadTopGroup.transform.SetAsLastSibling();
        yield return new WaitForEndOfFrame();
        // 缩放到1, 缩放时间0.12s
        LeanTween.scaleY(PlayerScorePadLongGroup.gameObject, 1, 0.12f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.12f);
        
        yield return new WaitForEndOfFrame();
        // The scale is forced back to exactly one after the tween.
        PlayerScorePadLongGroup.transform.localScale = Vector3.one;
        PlayerScorePadLongGroup.transform.localScale = Vector3.one;
        yield return new WaitForEndOfFrame();
        // With the halves hidden, only the long pad, now showing the new number, stays visible.
        PlayerScorePadTopGroup.SetActive(false);
        PlayerScorePadBottomGroup.SetActive(false);
    }

    /// <summary>
    /// 切换背景为黑色模式
    /// </summary>
    public void ChangeToBlackMode()
    {
        PlayerScoreLongGroupBgImage.color = JalraTorUtil. HexToColor("161616FF");
        PlayerScoreTotalText.color = Color.white;
        PlayerScoreLongGroupFrameImage.color = Color.white;
    }

    /// <summary>
    /// 重置显示的数字
    /// </summary>
    public void Reset(int number)
    {
        PlayerScoreTopSideText.text = number + string.Empty;
        PlayerScoreDownSideText.text = number + string.Empty;
        PlayerScoreTotalText.text = number + string.Empty;
        PlayerScoreLongGroupBgImage.color = JalraTorUtil. HexToColor("FFCB39FF");
        PlayerScoreTotalText.color = JalraTorUtil. HexToColor("161616FF");
        PlayerScoreLongGroupFrameImage.color = JalraTorUtil. HexToColor("161616FF");
    }
}
