/*
 * Demo screen for the ad SDK. On start it registers one callback per ad type (interstitial, reward
 * video, banner, native, splash) with Yodo1U3dAdvert, and each callback only writes the event it
 * receives to the log. Every frame, OnGUI draws a column of ten buttons that call show, hide,
 * readiness and remove methods on the same SDK class, and those calls report back through the
 * callbacks registered here. Escape or the last button loads the Yodo1Demo scene. The only state
 * kept is whether the banner alignment has been sent yet.
 */
using UnityEngine;
using Yodo1Unity;
using UnityEngine.SceneManagement;

public class Yodo1Ads : MonoBehaviour {

	/// <summary>
	/// Starts false for each instance of this component and is set on the first banner button
	/// press, so later presses only show the banner.
	/// </summary>
	private bool isBannerAlignSet;
	// Use this for initialization
	void Start () {
		// Registered in Start so the callbacks are in place before any GUI button can request an
		// ad; each handler receives the AdEvent for its own ad type.
		Yodo1U3dAdvert.SetInterstitialAdDelegate (InterstitialAdDelegate);
		Yodo1U3dAdvert.SetRewardVideoDelegate (RewardVideoDelegate);
		Yodo1U3dAdvert.SetBannerdDelegate (BannerdDelegate);
		Yodo1U3dAdvert.SetNativeAdDelegate (NativeAdDelegate);
		Yodo1U3dAdvert.SetSplashAdvertDelegate(SplashDelegate);
		
	}

	// Update is called once per frame
	void Update () {
		// GetKeyUp fires once on release, so holding Escape loads the scene only once.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			SceneManager.LoadScene("Yodo1Demo");
		}
	}

    void InterstitialAdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    {
        Debug.Log("[yodo1-games-sdk] InterstitialAdDelegate--adEvent:-----" + adEvent);
        // Only click and close get their own message; other interstitial events fall to the
        // default branch and appear only in the generic log line above.
        switch (adEvent)
        {
            // 插屏广告被用户点击，这时媒体暂时处于后台状态.开发者需要暂时关闭游戏的一些声音.
            case Yodo1U3dConstants.AdEvent.AdEventClick:
                Debug.Log("[yodo1-games-sdk] Click Interstital Ads.");
                break;
            // 插屏广告关闭，这时游戏的声音可恢复.开发者需要在次回调里面恢复游戏声音
            case Yodo1U3dConstants.AdEvent.AdEventClose:
                Debug.Log("[yodo1-games-sdk] Close Interstital Ads.");
				break;

                default: break;
        }
    }

    void NativeAdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    {
        Debug.Log("[yodo1-games-sdk] NativeAdDelegate--adEvent:-----" + adEvent);
        switch (adEvent)
        {
                //原生广告渲染完成回调
            case Yodo1U3dConstants.AdEvent.AdEventShowSuccess:
                Debug.Log("[yodo1-games-sdk] AdEventShowSuccess Ads.");
                break;
            case Yodo1U3dConstants.AdEvent.AdEventClick:
                Debug.Log("[yodo1-games-sdk] Click Interstital Ads.");
                break;
            case Yodo1U3dConstants.AdEvent.AdEventClose:
                Debug.Log("[yodo1-games-sdk] Close Interstital Ads.");
                break;
                
            default: break;
        }
    }

	/// <summary>
	/// This switch has no default branch, so events other than click, close, finish and show
	/// success appear only in the generic log line above.
	/// </summary>
	void RewardVideoDelegate(Yodo1U3dConstants.AdEvent adEvent) {
		Debug.Log ("[yodo1-games-sdk] RewardVideoDelegate--adEvent:-----"+adEvent);
		switch (adEvent) { 
			// 开发者根据需要在AdEventClick 事件回调里面做一些处理，比如暂停
			case Yodo1U3dConstants.AdEvent.AdEventClick:
				Debug.Log ("[yodo1-games-sdk] 点击视频广告");
                break;
                // 开发者根据需要在AdEventClose 事件回调里面做一些处理，比如恢复，或者视频播放到一半中断，未获得返回奖励情况可以给一部分奖励
            case Yodo1U3dConstants.AdEvent.AdEventClose:
				Debug.Log ("[yodo1-games-sdk] 视频广告播关闭");
                break;
            // 开发者需要在AdEventFinish 事件回调里面给用户发放奖励 ，同时可以恢复游戏（如果AdEventClose没有播放未完成才回调这个事件）
            case Yodo1U3dConstants.AdEvent.AdEventFinish:
                Debug.Log("[yodo1-games-sdk] 视频广告播放完，给奖励！");
                break;
                //广告展示成功
            case Yodo1U3dConstants.AdEvent.AdEventShowSuccess:
                Debug.Log("[yodo1-games-sdk] 展示视频广告！");
                break;
		} 
	}

	void BannerdDelegate(Yodo1U3dConstants.AdEvent adEvent)
    {
        Debug.Log("[yodo1-games-sdk] BannerdDelegate--adEvent:-----" + adEvent);
        switch (adEvent)
        {
            case Yodo1U3dConstants.AdEvent.AdEventClick:
                Debug.Log("[yodo1-games-sdk] Click Banner Ads.");
                break;
            case Yodo1U3dConstants.AdEvent.AdEventClose:
                Debug.Log("[yodo1-games-sdk] Close Banner Ads.");
                break;

                default: break;
        }
    }

	void SplashDelegate(Yodo1U3dConstants.AdEvent adEvent)
	{
		Debug.Log("[yodo1-games-sdk] SplashDelegate--adEvent:-----" + adEvent);
		switch (adEvent)
		{
			case Yodo1U3dConstants.AdEvent.AdEventClick:
				Debug.Log("[yodo1-games-sdk] Click Splash Ads.");
				break;
			case Yodo1U3dConstants.AdEvent.AdEventClose:
				Debug.Log("[yodo1-games-sdk] Close Splash Ads.");
				break;

				default: break;
		}
	}

	void OnGUI()
	{
		// Buttons are 60% of the screen wide and centred: on a 1000-pixel screen labelWidth is 600
		// and labelOriginX is 500 - 300 = 200.
		float labelWidth = Screen.width * 0.6f;
		float labelHeight = 100;
		float labelOriginX = Screen.width * 0.5f - labelWidth / 2;
		// labelOriginY is both the top margin and the gap between buttons: button n sits at
		// labelOriginY*n + labelHeight*(n-1), so with 15 and 100 the second button is at 130 and
		// the tenth at 1050.
		float labelOriginY = 15;
		// Sets the font size on the shared GUI skin, so every button drawn with it afterwards uses
		// 35; it is reassigned on every OnGUI call.
		GUI.skin.button.fontSize = 35;
		// When isiPhoneX returns true the margin becomes 110, which also widens every gap: the
		// second button moves to 320.
		if(Yodo1Demo.isiPhoneX())
		{
			labelOriginY = 110f;
		}

        // 最简单的调用方式，调用一个屏幕上显示的插屏广告。用户可以选择关闭或者点击。
		if(GUI.Button(new Rect(labelOriginX, labelOriginY, labelWidth, labelHeight), "播放插屏广告"))
		{
			Yodo1U3dAdvert.ShowInterstitialAd();
		}
        // 视频广告调用，建议在自己游戏是检查一下视频广告是否有开，如果没有开，换一种广告显示，避免出现的时候不响应或者空白。
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*2 + labelHeight, labelWidth, labelHeight), "播放视频广告"))
		{
			Yodo1U3dAdvert.ShowRewardVideo();
		}
        //调用原生广告，详细参数参考接口代码
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*3 + labelHeight*2, labelWidth, labelHeight), "播放原生广告"))
		{
			Yodo1U3dAdvert.ShowNativeAd(0, 100, 500, 150);
		}

		// 调用banner，随便调用，注意会被后台自动销毁的。建议每次检查之后在调用显示show
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*4+labelHeight*3, labelWidth, labelHeight), "播放Banner"))
		{
			if(!isBannerAlignSet)
			{
				// The two alignment flags are combined with bitwise OR into one value, asking for
				// horizontal centring and bottom placement together.
				Yodo1U3dAdvert.SetBannerAlign(Yodo1U3dConstants.BannerAdAlign.BannerAdAlignCenterHorizontal | Yodo1U3dConstants.BannerAdAlign.BannerAdAlignBottom);
				isBannerAlignSet = true;
			}
			Yodo1U3dAdvert.ShowBanner();
		}

		// 隐藏banner
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*5+labelHeight*4, labelWidth, labelHeight), "隐藏Banner"))
		{
			Yodo1U3dAdvert.HideBanner();
		}

			
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*6+labelHeight*5, labelWidth, labelHeight), "是否有视频广告"))
		{
			// The result is only logged; it does not decide whether a video is shown.
			bool ready = Yodo1U3dAdvert.VideoIsReady();
			Debug.Log("[yodo1-games-sdk] ready=="+ready);
		}

		if(GUI.Button(new Rect(labelOriginX, labelOriginY*7+labelHeight*6, labelWidth, labelHeight), "关闭原生广告"))
		{
			Yodo1U3dAdvert.RemoveNativeAd();
		}

		if(GUI.Button(new Rect(labelOriginX, labelOriginY*8+labelHeight*7, labelWidth, labelHeight), "是否有原生广告"))
		{
			bool ready = Yodo1U3dAdvert.NativeIsReady();
			Debug.Log("[yodo1-games-sdk] ready=="+ready);
		}

		if(GUI.Button(new Rect(labelOriginX, labelOriginY*9+labelHeight*8, labelWidth, labelHeight), "显示开屏广告"))
		{
			Yodo1U3dAdvert.ShowSplash();
		}

		// Same scene load as the Escape key in Update.
		if(GUI.Button(new Rect(labelOriginX, labelOriginY*10+labelHeight*9, labelWidth, labelHeight), "返回"))
		{
			SceneManager.LoadScene("Yodo1Demo");
		}
	} 
}
