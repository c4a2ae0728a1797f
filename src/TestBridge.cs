/*
 * Builds and animates a screen that shows a row of enemy portraits, one for each stage, with the
 * current stage given by TechMgr.Datastore.GameDb.OutterStageOrder. Init clones a template image
 * into a horizontal scroll list, one copy per enemy. The show-up coroutines run on entering, on
 * losing and on pausing; they recolor, reposition and fade those images and the fixed left, middle
 * and right slots, mostly through LeanTween tweens and delayed calls. While the list is visible,
 * ScrollingEffect sizes the centered image each frame, and OnDragEnd and MoveToCurRival snap the
 * list to a slot. Several coroutines are started and stopped by string name, and stored tween ids
 * let later calls cancel looping tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestBridge : MonoBehaviour {
	/// <summary>
	/// Holds tween ids and enemy data shared by every show-up path; the list index i always stands
	/// for stage i, which displays enemy number totalEnemyNum - i.
	/// </summary>
	public RivalModeModel RivalModeModel;
	public RectTransform TestScrollContent;

	public GameObject TestBridgeScrollRectGroup;
	public GameObject BridgeGroup;
	public GameObject HomeBtnGroup;
	public GameObject BridgeMovingGroup;

	public Sprite[] TestBridgeSprites;
	public Sprite[] BridgeUnknowSprites;
	public Sprite BridgeEnemyWinSprite;
	public Sprite BridgeEnemyLoseSprite;
	public Sprite FingerUpSprite;
	public Sprite FingerDownSprite;

	public Image[] TestBridgeImage;
	public Image BgImage;
	public Image HomeBtnBgImage;
	public Image HomeBtnShadowImage;
	public Image HomeImage;
	public Image BridgeRetryBtn;
	public Image BridgeRetryBtnShadow;
	public Image ResumeBtnImage;
	public Image RightEnemyImage;
	public Image RightRightEnemyImage;
	public Image LeftEnemyImage;
	public Image MiddleEnemyImage;
	public Image MiddleEnemyDialogImage;
	public Image MiddleEnemyDialogTailImage;
	public Image FingerImage;


	public Text TestNameText;
	public Text TestNumberText;
	public Text MiddleEnemyDialogText;
	public Text PauseText;

	/// <summary>
	/// Supplies the per-enemy arrays: names are indexed by totalEnemyNum - stage without wrapping,
	/// so that array needs more than totalEnemyNum entries, while the position and word arrays are
	/// indexed modulo 10.
	/// </summary>
	public TestEnemyDetail Enemydetail = new TestEnemyDetail();
	/// <summary>
	/// Filled by Init: element 0 is the template TestBridgeImage[0], the rest are clones spaced 650
	/// units apart; DefeatedImages runs parallel, holding each image's first child.
	/// </summary>
	public List<Image> TestBridgeImageList = new List<Image>();
	public List<Image> DefeatedImages = new List<Image>();
	public int CurIndex;
	public int totalEnemyNum;
	/// <summary>
	/// ImageVec is a Vector2, so the third initializer value is dropped and only x and y are kept.
	/// </summary>
	Vector2 ImageVec = new Vector3(0.4f,0.4f,0.4f);
	/// <summary>
	/// The list index currently centered in the scroll view; set by OnDragEnd, BridgeShowUpWhenLose
	/// and PauseAnim, and read by MoveToCurRival and ScrollCenterDiff.
	/// </summary>
	private int centerIndex;
	/// <summary>
	/// Number of slots between the centered image and the current stage, e.g. centered on 2 with
	/// stage 5 gives 3.
	/// </summary>
	public float ScrollCenterDiff {
		get { 
			return Mathf.Abs(TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex);
		}
	}


	/// <summary>
	/// Guards ResolutionAdjust so it runs only on the first Init.
	/// </summary>
	bool isInit;
	private int ScrolAnimId;
	private int middleEnemyImageBreathAnimId;
	private int middleDialogBreathAnimId;
	private int loseBGMId;
	/// <summary>
	/// Background colors as hex strings, chosen by (10 + OGTournamentStageOrder) % 5 so the pick
	/// cycles every five stages.
	/// </summary>
	public string[] BgColors = new string[]{
		"FFCB39",
		"7FE0EA",
		"FF9376",
		"88D0ED",
		"FF8F9F"
	};

	/// <summary>
	/// Rebuilds the scroll list for the current enemy count and then deactivates this GameObject,
	/// so Unity will refuse to start coroutines on it until something activates it again.
	/// </summary>
	public void Init(){
		totalEnemyNum = TechMgr.Datastore.GameDb.totalEnemyNum;

		//build Bridge enemy
		MiddleEnemyDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);
		MiddleEnemyDialogTailImage.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

			// Removes clones left by an earlier Init; on the first call the list is empty and the
			// loop body does not run. Index 0 is skipped because it is the template.
			for (int i = 1; i < TestBridgeImageList.Count; i++) {
				Destroy (TestScrollContent.gameObject.transform.GetChild (i).gameObject);
			}
			TestBridgeImageList.Clear ();
			DefeatedImages.Clear ();
			// Stage counted from the far end, e.g. 10 enemies at stage 3 gives 7; OnDragEnd later
			// overwrites this with a list index.
			CurIndex = totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder;
			//調整ScrollList
			TestScrollContent.sizeDelta = new Vector2 ((totalEnemyNum - 1 + 4) * 650, Screen.height);
			// Shifts the content so its left part is in view, e.g. 8450 / 2 - 325 = 3900 before UI
			// scaling.
			TestScrollContent.gameObject.transform.localPosition = new Vector3 (TestScrollContent.sizeDelta.x / 2 - 325, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
			// Places the template at the left end of the row; totalEnemyNum / 2 is integer
			// division, so 10 enemies give -(5 - 0.5) * 650 = -2925.
			TestBridgeImage [0].gameObject.transform.localPosition = new Vector3 (- (totalEnemyNum / 2 - 0.5f) * 650, TestBridgeImage [0].gameObject.transform.localPosition.y, TestBridgeImage [0].gameObject.transform.localPosition.z) * Singleton<GameMgr>.Instance.UIScaleFactor;
			TestBridgeImageList.Add (TestBridgeImage [0]);
			DefeatedImages.Add (TestBridgeImageList [0].gameObject.transform.GetChild (0).gameObject.GetComponent<Image> ());

			for (int i = 1; i < totalEnemyNum; i++) {
				// Each clone copies the template, child included, and shares its parent, so clones
				// and the template stay siblings inside the content.
				GameObject newEnemy = Instantiate (TestBridgeImageList [0].gameObject, TestBridgeImageList [0].gameObject.transform.parent);
				// Clone i sits 650 * i to the right of the template, scaled by the UI factor, so
				// slot i is evenly spaced.
				newEnemy.transform.localPosition = new Vector3 (TestBridgeImageList [0].gameObject.transform.localPosition.x, TestBridgeImageList [0].gameObject.transform.localPosition.y,TestBridgeImageList [0].gameObject.transform.localPosition.z) + new Vector3(650 * i,0,0) * Singleton<GameMgr>.Instance.UIScaleFactor;
				newEnemy.gameObject.transform.localScale = ImageVec * Singleton<GameMgr>.Instance.UIScaleFactor;
				// Names clones Enemy2 Image, Enemy3 Image and so on; the template counts as the
				// first.
				newEnemy.gameObject.name = "Enemy" + (i + 1).ToString () + " Image";
				TestBridgeImageList.Add (newEnemy.GetComponent<Image>());
				DefeatedImages.Add (TestBridgeImageList [i].gameObject.transform.GetChild (0).gameObject.GetComponent<Image> ());
			}

			for (int i = 0; i < TestBridgeImageList.Count; i++) {
				// Sprites cycle every ten enemies: with 12 enemies, i = 0 shows sprite 2 and i = 2
				// shows sprite 0.
				TestBridgeImageList [i].sprite = TestBridgeSprites [(totalEnemyNum - i) % 10];
				// Places each defeated mark relative to its portrait and hides it; the show-up
				// paths enable only the marks of stages already passed.
				DefeatedImages [i].rectTransform.localPosition = Enemydetail.RivalModeEnemyDefeatedTextPos[(totalEnemyNum - i) % 10] + new Vector3(0,570,0);
				DefeatedImages [i].enabled = false;
			}

		// Reset here because PauseAnim and ResolutionAdjust assume this size.
		TestNumberText.fontSize = 300;
		if (Singleton<GameMgr>.Instance.UIScaleFactor < 1 && !isInit) {
			ResolutionAdjust ();
		}
		TestBridgeScrollRectGroup.SetActive (false);
		gameObject.SetActive (false);

		isInit = true;
	}

	/// <summary>
	/// Finds the image whose x plus the content x is nearest zero, the centered slot, and tweens
	/// the content so that image lands exactly at zero. A strict comparison means a tie keeps the
	/// lower index. The running snap tween is cancelled first so two snaps never compete.
	/// </summary>
	public void OnDragEnd(){
		LeanTween.cancel (ScrolAnimId);
		float dis = Mathf.Abs (TestBridgeImage [0].transform.localPosition.x + TestScrollContent.transform.localPosition.x);
		CurIndex = 0;
		for (int i = 0; i < TestBridgeImageList.Count; i++) {
			if (dis > Mathf.Abs (TestBridgeImageList [i].transform.localPosition.x + TestScrollContent.transform.localPosition.x)) {
				CurIndex = i;
				dis = Mathf.Abs (TestBridgeImageList [i].transform.localPosition.x + TestScrollContent.transform.localPosition.x);
			}
			// Assigned on every pass, so after the loop centerIndex equals the final CurIndex.
			centerIndex = CurIndex;
		}
		// Moving the content to minus the image x puts that image at zero in the view; easeOutBack
		// overshoots a little before settling.
		ScrolAnimId = LeanTween.moveLocalX (TestScrollContent.gameObject, -TestBridgeImageList [CurIndex].transform.localPosition.x, 0.2f).setEase(LeanTweenType.easeOutBack).id;
	}

	/// <summary>
	/// Runs until stopped by name, once per frame: images within 500 units of center grow toward
	/// full size and drop toward y -214, and the others rest at 0.4 scale and y -161. Mathf.Lerp
	/// clamps, so the name fades out fully by 250 units, and at 500 units the scale is 1 - 0.6 *
	/// 500 / 650, about 0.54.
	/// </summary>
	public IEnumerator ScrollingEffect(){
		float tempDist = 0;
		while (true) {
			
			for (int i = 0; i < TestBridgeImageList.Count; i++) {
				tempDist = Mathf.Abs (TestBridgeImageList [i].transform.localPosition.x + TestScrollContent.transform.localPosition.x);
				if (tempDist < 500) {
					TestBridgeImageList [i].transform.localScale = Mathf.Lerp (1 * Singleton<GameMgr>.Instance.UIScaleFactor, 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor, tempDist/650) * Vector3.one;
					TestBridgeImageList [i].transform.localPosition = new Vector3 (TestBridgeImageList [i].transform.localPosition.x, Mathf.Lerp (-214,-161,tempDist/650), 0);
					TestNameText.color = new Color (0.086f, 0.086f, 0.086f, Mathf.Lerp (1, 0, tempDist/250));
					TestNumberText.color = new Color (1, 1, 1, Mathf.Lerp (0.65f, 0, tempDist/250));

					// Every image within 500 units writes the shared name and number texts, so
					// when two are near, e.g. both at 325, the later index wins, while both alphas
					// clamp to zero.
					TestNumberText.transform.localPosition = Enemydetail.RivalModeEnemyNumberPos [(totalEnemyNum - i) % 10] * Singleton<GameMgr>.Instance.UIScaleFactor;
					TestNumberText.text = (totalEnemyNum - i).ToString ("00");
					// Stages past the current one are not yet reached, so their name stays hidden
					// as ???.
					if (i > TechMgr.Datastore.GameDb.OutterStageOrder) {
						TestNameText.text = "???";
					} else { //正常敵人名稱
						TestNameText.text = Enemydetail.RivalModeEnemyName[totalEnemyNum - i];
					}
					
				} else {
					TestBridgeImageList [i].transform.localScale = 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor * Vector3.one;
					TestBridgeImageList [i].transform.localPosition = new Vector3 (TestBridgeImageList [i].transform.localPosition.x, -161f, 0);
				}
			}

			yield return new WaitForEndOfFrame ();
		}
	}


	/// <summary>
	/// Shows the scroll list after a loss, centered on the current stage, and plays a timed
	/// sequence. Retry comes in at 0.2 s, the slide finishes at 0.3 s, the gloating line shows at
	/// 0.8 s, and it fades out at 1.7 s and back in at 2.2 s with a random win word. The final 2.2
	/// s wait lets a caller that yields on this coroutine wait for that last step to begin.
	/// </summary>
	public IEnumerator BridgeShowUpWhenLose(){
		
		//Set Middle Enemp Image & Dialog
		centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;
		BridgeGroup.SetActive (true);
		TestBridgeScrollRectGroup.SetActive (true);
		ResumeBtnImage.gameObject.SetActive (false);
		MiddleEnemyDialogImage.enabled = false;
		MiddleEnemyDialogTailImage.enabled = false;
		MiddleEnemyDialogText.enabled = false;

		yield return new WaitForEndOfFrame();

		// Raises the music volume to 1 over 3 seconds; the id is kept so BridgeHide can cancel it
		// before fading the volume down.
		loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject,delegate(float obj) {
			Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
		},Singleton<GameMgr>.Instance.Audios.BGMVolume(),1,3).id;

		// Snaps the content so the current stage image sits at the center without animation.
		TestScrollContent.transform.localPosition = new Vector3 (-TestBridgeImageList [TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, TestScrollContent.transform.localPosition.y,0);
		for (int i = 0; i < TestBridgeImageList.Count; i++) {
			// Stages up to the current one show their portrait and defeated mark; later ones show
			// the unknown sprite. The slide-in completion below then limits the marks to stages
			// strictly before the current one.
			if (i <= TechMgr.Datastore.GameDb.OutterStageOrder) {
				DefeatedImages [i].enabled = true;
				TestBridgeImageList [i].sprite = TestBridgeSprites [(totalEnemyNum - i) % 10];
			
			} else if (i > TechMgr.Datastore.GameDb.OutterStageOrder) {
				TestBridgeImageList [i].sprite = BridgeUnknowSprites [(totalEnemyNum - i) % 10];
			}
			TestBridgeImageList [i].color = new Color (1, 1, 1, 1);
		}

		yield return new WaitForEndOfFrame ();
		// Started by string so Pause, BridgeHide and ResetOnLeaveScene can stop it by name.
		LeanTween.textAlpha (TestNameText.rectTransform, 1, 0.35f).setOnComplete (() => {
			StartCoroutine ("ScrollingEffect");
		});


		//Reset Btns (Retry,Back
		BridgeRetryBtn.gameObject.SetActive(true);

		HomeBtnGroup.SetActive (true);
		HomeImage.color = Color.white;
		HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
		HomeBtnShadowImage.color = new Color (0, 0, 0, 0.25f);

		LeanTween.scale (HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
		// Adding 10 before % 5 keeps the index non-negative for stage orders down to -10, since C#
		// % keeps the dividend's sign; stage 3 gives 13 % 5 = 3.
		BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);

		BridgeMovingGroup.transform.localPosition = new Vector3 (0, 0, 0);
		MiddleEnemyImage.transform.localScale = new Vector3 (1, 1, 1);
		// Starts the group 1700 units to the right so the moveLocalX below slides it in.
		BridgeGroup.transform.localPosition = new Vector3 (1700, 0, 0);

		LeanTween.alpha(BgImage.rectTransform,1,0.4f);
		LeanTween.alpha(BridgeRetryBtn.rectTransform,1,0.4f);
		LeanTween.alpha(BridgeRetryBtnShadow.rectTransform,1,0.4f);

		LeanTween.moveLocalX(BridgeGroup,0,0.3f).setOnComplete(() => {
			//set target enemy game object active
			for (int i = 0; i < TestBridgeImageList.Count; i++) {
				TestBridgeImageList [i].enabled = true;
				if (i < TechMgr.Datastore.GameDb.OutterStageOrder) {
					DefeatedImages [i].enabled = true;
					DefeatedImages [i].gameObject.SetActive (true);
					DefeatedImages [i].color = new Color (1, 1, 1, 1);
				} else {
					DefeatedImages [i].enabled = false;
				}
			}
		});

		// The tail follows the current stage image so it moves with the scroll list; its scale is
		// reset because the middle slot gave it the UI factor.
		MiddleEnemyDialogTailImage.transform.SetParent(TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].transform);
		MiddleEnemyDialogTailImage.rectTransform.localScale = Vector3.one;
			
		LeanTween.delayedCall (0.8f, () => {
			//middle enemy dialog show up
			MiddleEnemyDialogImage.enabled = true;
			MiddleEnemyDialogTailImage.enabled = true;
			MiddleEnemyDialogText.color = JalraTorUtil.HexToColor("161616FF");
			MiddleEnemyDialogText.enabled = true;

			MiddleEnemyDialogTailImage.transform.localPosition = Enemydetail.RivalModeEnemyDialogPos[(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10] + new Vector3(0,TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.sizeDelta.y * 0.5f,0);

			MiddleEnemyDialogText.text = "你输了";
			// Swaps in the win pose and resizes to it; the 1.7 s callback restores the stage's
			// normal sprite.
			TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = BridgeEnemyWinSprite;
			TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].SetNativeSize();
			LeanTween.alpha(MiddleEnemyDialogImage.rectTransform,1,0.15f);
			LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform,1,0.15f);
			LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform,1,0.15f);

			// Bobs the image 100 units up and back twice, then starts an endless height pulse
			// between 1206 and 1266. The pulse is attached to MiddleEnemyImage's GameObject, so
			// cancelling that object's tweens in BridgeHide stops it too.
			LeanTween.moveLocalY (TestBridgeImageList [TechMgr.Datastore.GameDb.OutterStageOrder].gameObject, TestBridgeImageList [TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.y + 100, 0.05f).setLoopPingPong (2).setOnComplete(() => {
				middleEnemyImageBreathAnimId = LeanTween.value(MiddleEnemyImage.gameObject,delegate(Vector2 obj) {
						TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.sizeDelta = obj;
				},new Vector2(901,1206),new Vector2(901,1266),0.5f).setLoopPingPong(-1).id;
			});
		});

		LeanTween.delayedCall (1.7f, () => {
			LeanTween.alpha(MiddleEnemyDialogImage.rectTransform,0,0.1f);
			LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform,0,0.1f);
			LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform,0,0.1f).setOnComplete(()=>{
				TestBridgeImageList[TechMgr.Datastore.GameDb.OutterStageOrder].sprite = TestBridgeSprites[(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10];

				MiddleEnemyDialogTailImage.transform.localPosition = new Vector3(96,937);

				// Random.Range with int arguments excludes the upper bound, so any index of
				// RivalWinWord can be chosen.
				MiddleEnemyDialogText.text = Enemydetail.RivalWinWord[Random.Range(0,Enemydetail.RivalWinWord.Length)];
			});
		});

		LeanTween.delayedCall(2.2f,()=>{
				LeanTween.alpha(MiddleEnemyDialogImage.rectTransform,1,0.1f);
				LeanTween.alpha(MiddleEnemyDialogTailImage.rectTransform,1,0.1f);
				LeanTween.textAlpha(MiddleEnemyDialogText.rectTransform,1,0.1f);
		});

		LeanTween.delayedCall(0.2f, () => {
			LeanTween.alpha(BridgeRetryBtn.rectTransform,1,0.2f);
			LeanTween.alpha(BridgeRetryBtnShadow.rectTransform,1,0.2f);

			// Back input and the retry scene state are turned on only after the buttons begin to
			// fade in.
			Singleton<GameMgr>.Instance.canBack = true;

			Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.RivalModeScene_Retry);
		});
		yield return new WaitForSeconds (2.2f);

	}

	/// <summary>
	/// Entry animation for the fixed slots: the left, middle and right images start 500 units right
	/// of their saved positions and, after 0.2 s, slide back over 0.35 s while the middle grows
	/// from 0.65 to UI scale. Positions are saved before the offset, so the slide returns each
	/// image to where it was.
	/// </summary>
	public IEnumerator BridgeShowWhenEnterGame(){
		BridgeGroup.SetActive (true);
		BridgeRetryBtn.gameObject.SetActive (false);

		// Assigns the sprites and hides the slots that have no enemy before the offsets are
		// applied.
		SetUpBridge ();

		Vector3 leftTmp = LeftEnemyImage.transform.localPosition;
		Vector3 midTmp = MiddleEnemyImage.transform.localPosition;
		Vector3 rightTmp = RightEnemyImage.transform.localPosition;

		LeftEnemyImage.transform.localPosition = leftTmp + new Vector3(500,0,0);
		MiddleEnemyImage.transform.localPosition = midTmp + new Vector3(500,0,0);
		RightEnemyImage.transform.localPosition = rightTmp + new Vector3(500,0,0);

		MiddleEnemyImage.transform.localScale = Vector3.one * 0.65f;

		BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);
		BridgeMovingGroup.transform.localPosition = new Vector3 (0, 0, 0);

		TestNumberText.transform.localPosition = Enemydetail.RivalModeEnemyNumberPos[(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10];

		LeanTween.alpha(BgImage.rectTransform,1,0.1f);
		LeanTween.alpha(MiddleEnemyImage.rectTransform,1,0.1f);
		LeanTween.textAlpha(TestNameText.rectTransform,1,0.1f);
		LeanTween.alpha(RightRightEnemyImage.rectTransform,1,0.1f);
		LeanTween.alpha(RightEnemyImage.rectTransform,1,0.1f);
		LeanTween.alpha(MiddleEnemyImage.rectTransform,1,0.1f);
		LeanTween.alpha(LeftEnemyImage.rectTransform,1,0.1f);

		LeanTween.delayedCall(0.2f,()=>{
			LeanTween.textAlpha(TestNumberText.rectTransform,0.65f,0.28f);

			LeanTween.moveLocalX(LeftEnemyImage.gameObject,leftTmp.x,0.35f);
			LeanTween.moveLocalX(MiddleEnemyImage.gameObject,midTmp.x,0.35f).setEase(LeanTweenType.easeOutBack);
			LeanTween.moveLocalX(RightEnemyImage.gameObject,rightTmp.x,0.35f);
			LeanTween.scale(MiddleEnemyImage.gameObject,Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor,0.1f);
		});


		yield return new WaitForEndOfFrame();



		
	}

	/// <summary>
	/// Fades in the fixed slots over 0.2 s without sliding. The dialog parts are enabled but fully
	/// transparent so ChangeMiddleEnemyToLoseSprite can later reveal them by fading alpha alone.
	/// </summary>
	public IEnumerator BridgeShowUp(){
		float fadeInTime = 0.2f;

		BridgeGroup.SetActive (true);
		BridgeRetryBtn.gameObject.SetActive (false);
		TestBridgeScrollRectGroup.SetActive (false);
		// Undoes the lose view's reparenting so the tail moves with the middle slot again.
		MiddleEnemyDialogTailImage.transform.SetParent(MiddleEnemyImage.transform);
		MiddleEnemyDialogImage.enabled = false;
		MiddleEnemyDialogTailImage.enabled = false;
		MiddleEnemyDialogText.enabled = false;

		yield return new WaitForEndOfFrame ();
		// Undoes the one-slot shift from ChangeToNextChallenger.
		BridgeMovingGroup.transform.localPosition = new Vector3 (0, 0, 0);
		MiddleEnemyDialogImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogTailImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogText.color = JalraTorUtil.HexToColor("16161600");
		SetUpBridge ();
		BgImage.color = JalraTorUtil.HexToColor(BgColors[(10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder) % 5]);

		TestNumberText.transform.localPosition = Enemydetail.RivalModeEnemyNumberPos [(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10];

		BridgeMovingGroup.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		MiddleEnemyDialogTailImage.transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		MiddleEnemyDialogImage.enabled = true;
		MiddleEnemyDialogTailImage.enabled = true;
		MiddleEnemyDialogText.enabled = true;

		LeanTween.alpha(BgImage.rectTransform, 1, fadeInTime);
		LeanTween.alpha(MiddleEnemyImage.rectTransform, 1, fadeInTime);
		LeanTween.textAlpha(TestNameText.rectTransform, 1, fadeInTime);
		LeanTween.textAlpha(TestNumberText.rectTransform,0.65f,fadeInTime);
		LeanTween.alpha(RightRightEnemyImage.rectTransform,1,fadeInTime);
		LeanTween.alpha(RightEnemyImage.rectTransform,1,fadeInTime);
		LeanTween.alpha(MiddleEnemyImage.rectTransform,1,fadeInTime);
		LeanTween.alpha(LeftEnemyImage.rectTransform,1,fadeInTime);
	}

	/// <summary>
	/// Fills the fixed slots from the current stage: left is the previous stage, middle the current
	/// one, right the next, and the slot after that shows the unknown sprite. With 10 enemies at
	/// stage 0 the left is hidden, the middle uses sprite 0, the right sprite 9 and the far right
	/// unknown sprite 8; at stage 9 both right slots are hidden.
	/// </summary>
	public void SetUpBridge(){
		//Left Enemy Image
		if (TechMgr.Datastore.GameDb.OutterStageOrder == 0) {
			LeftEnemyImage.enabled = false;
		} else {
			LeftEnemyImage.enabled = true;
			LeftEnemyImage.sprite = TestBridgeSprites [(totalEnemyNum - (TechMgr.Datastore.GameDb.OutterStageOrder-1)) % 10];
			LeftEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
			// SetNativeSize runs after the sprite swap so the rect matches the new sprite's size.
			LeftEnemyImage.SetNativeSize ();
		}

		//Right Enemy Image
		if (TechMgr.Datastore.GameDb.OutterStageOrder == totalEnemyNum - 1) {
			RightEnemyImage.enabled = false;
		} else {
			RightEnemyImage.enabled = true;
			RightEnemyImage.sprite = TestBridgeSprites [(totalEnemyNum - (TechMgr.Datastore.GameDb.OutterStageOrder+1)) % 10];
			RightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
			RightEnemyImage.SetNativeSize ();
		}

		// Needs two stages after the current one, so the last two stages hide this slot.
		if (TechMgr.Datastore.GameDb.OutterStageOrder >= totalEnemyNum - 2) {
			RightRightEnemyImage.enabled = false;
		} else {
			RightRightEnemyImage.enabled = true;
			RightRightEnemyImage.sprite = BridgeUnknowSprites [(totalEnemyNum - (TechMgr.Datastore.GameDb.OutterStageOrder+2)) % 10];
			RightRightEnemyImage.rectTransform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
			RightRightEnemyImage.SetNativeSize ();
		}

		//Middle Enemy Image
		MiddleEnemyImage.sprite = TestBridgeSprites [(totalEnemyNum - (TechMgr.Datastore.GameDb.OutterStageOrder)) % 10];
		MiddleEnemyImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		MiddleEnemyImage.SetNativeSize ();
		//Name & Number 
		TestNumberText.text = (totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder).ToString("00");
		TestNameText.text = Enemydetail.RivalModeEnemyName [totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder];
	}

	/// <summary>
	/// Plays the middle enemy's lose reaction: a 30-unit dip and return, a per-enemy line chosen
	/// modulo 10, and the dialog fading in after 0.3 s. It relies on the dialog being enabled, as
	/// BridgeShowUp leaves it.
	/// </summary>
	public void ChangeMiddleEnemyToLoseSprite(){
		MiddleEnemyImage.sprite = BridgeEnemyLoseSprite;
		LeanTween.moveLocalY (MiddleEnemyImage.gameObject, MiddleEnemyImage.transform.localPosition.y -30, 0.07f).setLoopPingPong (1);
		MiddleEnemyDialogText.text = Enemydetail.RivalModeEnemyWordsWhenLose [(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10];
		MiddleEnemyDialogTailImage.transform.localPosition = new Vector3(96,-19,0) + new Vector3(0,603,0);
		LeanTween.delayedCall (0.3f, () => {
			LeanTween.alpha (MiddleEnemyDialogImage.rectTransform, 1, 0.1f);
			LeanTween.alpha (MiddleEnemyDialogTailImage.rectTransform, 1, 0.1f);
			LeanTween.textAlpha (MiddleEnemyDialogText.rectTransform, 1, 0.1f);
		});
	}

	/// <summary>
	/// Moves the display to the next enemy: hides the dialog, shifts the slot group 587 units left
	/// so the right slot takes the center, and swaps which slot is large. The name and number are
	/// refreshed when their 0.08 s fade-out ends, so OutterStageOrder must already hold the new
	/// stage by then.
	/// </summary>
	public void ChangeToNextChallenger(){
		MiddleEnemyDialogImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogTailImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogText.color = new Color (0, 0, 0, 0);

		LeanTween.textAlpha(TestNumberText.rectTransform,0,0.08f);
		LeanTween.textAlpha (TestNameText.rectTransform, 0, 0.08f).setOnComplete (() => {
			TestNameText.text = Enemydetail.RivalModeEnemyName [totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder];
			TestNumberText.transform.localPosition = Enemydetail.RivalModeEnemyNumberPos [(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10] ;
			TestNumberText.text = (totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder).ToString ("00");
		});

		// Stops the breath loops of the old center before a new one starts on the right slot.
		LeanTween.cancel (middleEnemyImageBreathAnimId);
		LeanTween.cancel (middleDialogBreathAnimId);
		LeanTween.moveLocalX (BridgeMovingGroup.gameObject, -587, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete (() => {
			// The id is reused for the new breath so the next call or BridgeHide can cancel it.
			middleEnemyImageBreathAnimId = LeanTween.scaleY (RightEnemyImage.gameObject, 1.05f, 0.5f).setLoopPingPong (-1).id;
		});

		LeanTween.scale (MiddleEnemyImage.gameObject, new Vector3 (0.4f, 0.4f, 0.4f), 0.16f);
		LeanTween.scale (RightEnemyImage.gameObject, new Vector3 (1, 1, 1), 0.16f);
		// Fades the texts back in after the 0.2 s swap, with the number at 0.65 as elsewhere.
		LeanTween.delayedCall (0.2f, () => {
			LeanTween.textAlpha(TestNameText.rectTransform,1,0.08f);
			LeanTween.textAlpha(TestNumberText.rectTransform,0.65f,0.08f);
		});
	}

	/// <summary>
	/// Scrolls back to the current stage at 0.15 s per slot, e.g. two slots away takes 0.3 s;
	/// nothing happens when already centered, which would otherwise give a zero-length tween.
	/// </summary>
	public void MoveToCurRival(){
		float dis = Mathf.Abs (TechMgr.Datastore.GameDb.OutterStageOrder - centerIndex);
		if (centerIndex != TechMgr.Datastore.GameDb.OutterStageOrder) {
			LeanTween.moveLocalX (TestScrollContent.gameObject, -TestBridgeImageList [TechMgr.Datastore.GameDb.OutterStageOrder].rectTransform.localPosition.x, dis * 0.15f).setEase (LeanTweenType.easeInOutSine);
		}
	}

	/// <summary>
	/// Fades the screen out over 0.25 s while lowering music to 0.15 over 2.5 s, then resets
	/// positions, colors and the dialog, and deactivates the groups. The settings touch panel is
	/// disabled for the duration and re-enabled only at the end.
	/// </summary>
	public void BridgeHide(){
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
		// Cancels every tween on the middle slot and dialog, including the lose-view delayed
		// sequence's targets and the height pulse.
		LeanTween.cancel (MiddleEnemyImage.gameObject);
		LeanTween.cancel (MiddleEnemyDialogImage.gameObject);
		LeanTween.cancel (MiddleEnemyDialogTailImage.gameObject);
		LeanTween.cancel (MiddleEnemyDialogText.gameObject);
		LeanTween.cancel (loseBGMId);

		for (int i = 0; i < TestBridgeImageList.Count; i++) {
			LeanTween.alpha (TestBridgeImageList [i].rectTransform, 0, 0.25f);
			LeanTween.alpha(DefeatedImages[i].rectTransform,0,0.25f);
		}

		loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject,delegate(float obj) {
			Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
		},Singleton<GameMgr>.Instance.Audios.BGMVolume(),0.15f,2.5f).id;

		LeanTween.alpha (ResumeBtnImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (BgImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (MiddleEnemyImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (HomeBtnBgImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (HomeBtnShadowImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (HomeImage.rectTransform, 0, 0.25f);

		LeanTween.textAlpha (TestNameText.rectTransform, 0, 0.25f);
		LeanTween.textAlpha (TestNameText.rectTransform, 0, 0.25f);

		LeanTween.alpha (RightEnemyImage.rectTransform,0,0.25f);
		LeanTween.alpha (RightRightEnemyImage.rectTransform,0,0.25f);
		LeanTween.alpha (MiddleEnemyImage.rectTransform,0,0.25f);
		LeanTween.alpha (BridgeRetryBtn.rectTransform,0,0.25f);
		LeanTween.alpha (BridgeRetryBtnShadow.rectTransform,0,0.25f);

		LeanTween.rotateZ (MiddleEnemyDialogImage.gameObject, 0, 0.25f);
		LeanTween.alpha (MiddleEnemyDialogImage.rectTransform, 0, 0.25f);
		LeanTween.alpha (MiddleEnemyDialogTailImage.rectTransform, 0, 0.25f);
		LeanTween.textAlpha (MiddleEnemyDialogText.rectTransform, 0, 0.25f);

		LeanTween.textAlpha(TestNumberText.rectTransform,0,0.25f);
		// All fades share the 0.25 s duration, so this completion marks the end of the whole fade.
		LeanTween.alpha (LeftEnemyImage.rectTransform, 0, 0.25f).setOnComplete (() => {
			// Stops coroutines started by these names on this component, including the per-frame
			// scaling loop.
			StopCoroutine ("MiddleEnemyAnim");
			StopCoroutine ("ScrollingEffect");
			StopCoroutine ("ScrollingEffect_Tournament");

			MiddleEnemyImage.transform.localPosition = new Vector3 (MiddleEnemyImage.transform.localPosition.x, -152, 0);

			BridgeGroup.transform.localPosition = new Vector3 (0, 0, 0);
			MiddleEnemyImage.transform.localScale = Vector3.one;
			LeanTween.cancel (middleEnemyImageBreathAnimId);
			LeanTween.cancel (middleDialogBreathAnimId);
			MiddleEnemyDialogImage.color = new Color (1, 1, 1, 0);
			MiddleEnemyDialogText.color = new Color (1, 1, 1, 0);
			MiddleEnemyDialogTailImage.color = new Color (1, 1, 1, 0);
			MiddleEnemyDialogImage.enabled = false;
			MiddleEnemyDialogText.enabled = false;
			MiddleEnemyDialogTailImage.enabled = false;

			Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;

			HomeBtnGroup.SetActive (false);
			ResumeBtnImage.gameObject.SetActive (false);
			BridgeGroup.SetActive (false);
		});


	}

	/// <summary>
	/// Puts the screen into its hidden state at once, with no tweens. StopAllCoroutines ends every
	/// coroutine on this component but leaves LeanTween tweens running.
	/// </summary>
	public void ResetOnLeaveScene(){
		StopAllCoroutines ();

		TestNameText.color = JalraTorUtil.HexToColor ("16161600");
		RightEnemyImage.color = new Color (1, 1, 1, 0);
		RightRightEnemyImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyImage.color = new Color (1, 1, 1, 0);
		BridgeRetryBtn.color = new Color (1, 1, 1, 0);
		BridgeRetryBtnShadow.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogTailImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogText.color = new Color (1, 1, 1, 0);
		TestNumberText.color = new Color (1, 1, 1, 0);
		HomeBtnShadowImage.color = new Color (0, 0, 0, 0.25f);
		HomeBtnBgImage.color = JalraTorUtil.HexToColor ("161616FF");
		HomeImage.color = new Color (1, 1, 1, 1);
		// Zero scale and no raycasts keep the resume button from being tapped until PauseAnim
		// turns them back on.
		ResumeBtnImage.rectTransform.localScale = Vector3.zero;
		ResumeBtnImage.raycastTarget = false;

		MiddleEnemyImage.transform.localPosition = new Vector3 (MiddleEnemyImage.transform.localPosition.x, -152, 0);
		BridgeGroup.transform.localPosition = new Vector3 (0, 0, 0);
		MiddleEnemyImage.transform.localScale = Vector3.one;
		MiddleEnemyDialogImage.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogText.color = new Color (1, 1, 1, 0);
		MiddleEnemyDialogTailImage.color = new Color (1, 1, 1, 0);

		HomeBtnGroup.SetActive(false);
		BridgeGroup.SetActive (false);
	}

	/// <summary>
	/// Pausing starts PauseAnim by name so that resuming can stop it partway; resuming also runs
	/// the full BridgeHide fade.
	/// </summary>
	public void Pause(bool pause){
		if (pause) {
			
			StopCoroutine ("ScrollingEffect");
			StartCoroutine ("PauseAnim");
		}else{
			StopCoroutine ("ScrollingEffect");
			StopCoroutine ("PauseAnim");
			PauseText.enabled = false;
			BridgeHide ();
		}
	}

	/// <summary>
	/// Builds the pause view in steps: it sets everything transparent around the current stage,
	/// fades in the pause text, number, portraits and name, starts the matching scroll loop, pops
	/// in the home and resume buttons, and 0.5 s later lets the resume button take taps.
	/// </summary>
	IEnumerator PauseAnim(){
		// Cancels the endless resume pulse left by an earlier pause, which is attached to the same
		// object.
		LeanTween.cancel (ResumeBtnImage.gameObject);
		yield return new WaitForEndOfFrame();
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;

		centerIndex = TechMgr.Datastore.GameDb.OutterStageOrder;
		BridgeGroup.SetActive (true);
		TestBridgeScrollRectGroup.SetActive (true);
		ResumeBtnImage.gameObject.SetActive (true);

		BridgeRetryBtn.gameObject.SetActive (false);
		HomeBtnGroup.gameObject.SetActive(true);

		BgImage.color = new Color(BgImage.color.r,BgImage.color.g,BgImage.color.b,0.95f);
		FingerImage.enabled = false;
		MiddleEnemyDialogImage.enabled = false;
		MiddleEnemyDialogTailImage.enabled = false;
		MiddleEnemyDialogText.enabled = false;

		HomeBtnShadowImage.color = new Color (0, 0, 0, 0.25f);
		HomeBtnBgImage.color = JalraTorUtil.HexToColor("161616FF");
		HomeImage.color = Color.white;
		HomeBtnGroup.transform.localScale = Vector3.zero;
		ResumeBtnImage.rectTransform.localScale = Vector3.zero;

		TestNameText.color = JalraTorUtil.HexToColor("16161600");
		PauseText.color = JalraTorUtil.HexToColor("16161600");
		TestNumberText.text = (totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder).ToString ("00");
		TestNumberText.rectTransform.localPosition = Enemydetail.RivalModeEnemyNumberPos [(totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder) % 10] * Singleton<GameMgr>.Instance.UIScaleFactor;
		TestNameText.text = Enemydetail.RivalModeEnemyName [totalEnemyNum - TechMgr.Datastore.GameDb.OutterStageOrder];
		TestNumberText.fontSize = 300;
		TestNumberText.color = JalraTorUtil.HexToColor("FFFFFF00");
		ResumeBtnImage.color = new Color (1, 1, 1, 1);
		PauseText.enabled = true;

		// Centers the current stage image without animation, as the lose view does.
		TestScrollContent.transform.localPosition = new Vector3 (-TestBridgeImageList [TechMgr.Datastore.GameDb.OutterStageOrder].transform.localPosition.x, TestScrollContent.transform.localPosition.y,0);
		for (int i = 0; i < TestBridgeImageList.Count; i++) {
			// At first only the current stage and its two neighbors stay enabled, all at zero
			// alpha; the loop after the 0.08 s wait enables and fades in every image.
			if (i != TechMgr.Datastore.GameDb.OutterStageOrder && i != TechMgr.Datastore.GameDb.OutterStageOrder +1 && i != TechMgr.Datastore.GameDb.OutterStageOrder -1) {
				TestBridgeImageList [i].enabled = false;
				DefeatedImages [i].enabled = false;
			}

			TestBridgeImageList [i].color = new Color (1, 1, 1, 0);
			if (i > TechMgr.Datastore.GameDb.OutterStageOrder) {
				TestBridgeImageList [i].sprite = BridgeUnknowSprites [(totalEnemyNum - i) % 10];
			} else {
				TestBridgeImageList [i].sprite = TestBridgeSprites [(totalEnemyNum - i) % 10];
			}
		}


		yield return new WaitForEndOfFrame();
		LeanTween.textAlpha (PauseText.rectTransform, 1, 0.35f);
		yield return new WaitForSeconds(0.08f);
		LeanTween.textAlpha(TestNumberText.rectTransform,0.65f,0.35f);

		for (int i = 0; i < TestBridgeImageList.Count; i++) {
			// Matches what ScrollingEffect produces at zero distance and beyond 500 units, so the
			// first frame of that loop does not jump.
			if (i != TechMgr.Datastore.GameDb.OutterStageOrder) {
				TestBridgeImageList [i].transform.localScale = Vector3.one * 0.4f * Singleton<GameMgr>.Instance.UIScaleFactor;
				TestBridgeImageList [i].transform.localPosition = new Vector3 (TestBridgeImageList [i].transform.localPosition.x, -161, 0);
			}else{
				TestBridgeImageList [i].transform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
				TestBridgeImageList [i].transform.localPosition = new Vector3 (TestBridgeImageList [i].transform.localPosition.x, -214, 0);
			}
			TestBridgeImageList [i].enabled = true;
			LeanTween.alpha (TestBridgeImageList[i].rectTransform, 1, 0.35f);
			// Defeated marks show only for stages before the current one.
			if (i < TechMgr.Datastore.GameDb.OutterStageOrder) {
				DefeatedImages [i].color = new Color (1, 1, 1, 1);
				DefeatedImages [i].enabled = true;
			} else {
				DefeatedImages [i].enabled = false;
			}
		}



		yield return new WaitForSeconds(0.08f);

		// The scroll loop starts once the name is visible, and the game mode picks which named
		// loop runs.
		LeanTween.textAlpha (TestNameText.rectTransform, 1, 0.35f).setOnComplete (() => {
			if(Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode){
				StartCoroutine ("ScrollingEffect");
			}else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode){
				StartCoroutine ("ScrollingEffect_Tournament");
			}
		});

		yield return new WaitForSeconds(0.1f);
		LeanTween.scale (HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
		yield return new WaitForSeconds(0.05f);
		// After the pop-in, the button pulses between full and 1.05 size forever until PauseAnim
		// or BridgeHide cancels tweens on it.
		LeanTween.scale (ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase (LeanTweenType.easeOutElastic).setOnComplete (() => {
			LeanTween.scale (ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f).setEase (LeanTweenType.easeInSine).setLoopPingPong (-1);
		});

		yield return new WaitForSeconds(0.5f);
		ResumeBtnImage.raycastTarget = true;
		BridgeRetryBtn.enabled = true;
		BridgeRetryBtn.color = new Color (1, 1, 1, 1);
	}

	/// <summary>
	/// Any user scroll ends the finger hint.
	/// </summary>
	public void OnScrollRectValueChange(){
		StopCoroutine ("ScrollFingerAnim");
		FingerImage.gameObject.SetActive (false);
	}

	/// <summary>
	/// Loops a swipe hint: the finger appears at x 400, switches to the pressed sprite after 0.5 s,
	/// slides to x 131, fades, and repeats about every 2.7 s. Each pass resets its start position.
	/// When the user has already scrolled, it first stops coroutines by this name.
	/// </summary>
	IEnumerator ScrollFingerAnim(){
		if (TechMgr.Datastore.GameDb.IsBridgeScrolledByUser) {
			StopCoroutine ("ScrollFingerAnim");
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds(0.5f);

		FingerImage.gameObject.SetActive (true);
		while (true) {
			FingerImage.sprite = FingerUpSprite;
			FingerImage.rectTransform.localPosition = new Vector3 (400, -235, 0);
			LeanTween.alpha (FingerImage.rectTransform, 1, 0.2f);
			yield return new WaitForSeconds (0.5f);
			FingerImage.sprite = FingerDownSprite;
			yield return new WaitForSeconds (0.2f);
			LeanTween.moveLocalX (FingerImage.gameObject, 131, 0.6f);
			yield return new WaitForSeconds (1f);
			LeanTween.alpha (FingerImage.rectTransform, 0, 0.3f);
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// Sets rather than multiplies the scale, so repeating the call gives the same result.
	/// </summary>
	public void ResolutionAdjust(){
		TestNumberText.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor * 1.27f;
	}
}
