/*
 * Runs an endless table-tennis style mode in which the player moves and swings side A against a
 * scripted side B, driven by callbacks that the Core object raises as the ball reaches each phase.
 * OnViewEnable wires those callbacks and the page buttons, then Reset_EnterGame fades the scene in
 * and starts the Core after timed delays. Each rally alternates two steps: Core_SetFromBall picks
 * round data and frame intervals for B's shot, and Core_SetToBall scores the return and picks B's
 * next position. RoundCount, PlayerScore and the A/B position strings stored on BTCore carry state
 * between these steps. A loss offers one resurrection through a popup; a second loss, or declining
 * it, runs LoseAnim, stores the best score and shows the result page, where isLose gates retry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvertModeScene : BaseScene
{
	// 參考物件
	public Core BTCore;
	public ResultPageBase ResultPage;
	public PausePageBase PausePage;
	public InvertModePlayerControl PlayerControl;
	public RivalModeModel RivalModeModel;
	/*=== 應用物件 ===*/

	public RoundData CurRoundData;
	/// <summary>
	/// Fetched in Core_SetToBall before the next Core_SetFromBall call; its MovementType decides
	/// whether B swings hard on the return.
	/// </summary>
	public RoundData NextRoundData;
	/// <summary>
	/// Starts at 1 from this initializer only on the first entry; OnViewDisable and Reset_Retry set
	/// it to 0, and Reset_EnterGame leaves it unchanged. Core_SetFromBall wraps it back to 0 once
	/// it passes 15.
	/// </summary>
	public int RoundCount = 1;
	// Use for BT Core function.
	public float MiddleFrameInterval = 0.023f;
	/// <summary>
	/// These three intervals are recomputed from the bounds below at the start of every rally, so
	/// values set in the Inspector only matter until the first Core_SetFromBall.
	/// </summary>
	public float PlayerSideFrameInterval = 0.023f;
	public float EnemySideFrameInterval = 0.023f;

	/// <summary>
	/// Separate from TechMgr.Datastore.GameDb.BiasPercentagePivot, which is the value
	/// ChangeUserBiasPercentage actually reads and clamps.
	/// </summary>
	public float BiasPercentagePivot = 0.0f;

	/// <summary>
	/// Increases by one per successful return in Core_SetToBall. Resurrection_Retry keeps it, so a
	/// resurrected run continues from the same score.
	/// </summary>
	public int PlayerScore = 0;

	public Image BgImage;
	public Text ModeText;
	[Header("Touch Panel")]
	public Image TouchBlockPanel;
	[Header("Top Group")]
	public ScorePad ScorePad_one;
	/// <summary>
	/// Only the ones and tens pads are flipped during play, so the displayed score covers 0 to 99.
	/// </summary>
	public ScorePad ScorePad_ten;
	public ScorePad ScorePad_hundred;
	public Sprite[] HitBtnSprites = new Sprite[5];
	public Sprite InvertHand01;
	public Sprite InvertHand02;
	public EndlessResurrectionPopup EndlessResurrectionPopup;

	/// <summary>
	/// Cache the digits currently shown on the pads, so that Flip is called only when a digit
	/// actually changes and receives the old digit to animate from.
	/// </summary>
	private int digit_one = 0;
	private int digit_ten = 0;
	private int digit_hundred = 0;
	// 其他變數
	private bool isHitSweetSpot = false;
	/// <summary>
	/// Set to true near the end of LoseAnim and ResurrectionAnim. ResultPage_Retry and
	/// ResurrectionSetValue act only while it is true and clear it at once, so a second call before
	/// the next loss does nothing.
	/// </summary>
	private bool isLose = false;
	/// <summary>
	/// Written only by Pause; the animation coroutines read it before each step.
	/// </summary>
	private bool isGamePause = false;
	/// <summary>
	/// One cached instance is reused for every end-of-frame yield, so the coroutines allocate
	/// nothing on these waits.
	/// </summary>
	private WaitForEndOfFrame waitForEndOfFrameDelay = new WaitForEndOfFrame();
	/// <summary>
	/// Becomes true when the resurrection popup is offered, and false again only in ShowLoseAnim.
	/// This allows one resurrection per run: after a resurrected run the next loss goes straight to
	/// LoseAnim.
	/// </summary>
	private bool isResurrectioned = false;

	// 遊戲數值
	private float EnemySide_FrameIntervalUpperBound = 0.067f;
	/// <summary>
	/// These initial values are replaced with the endless-mode bounds in Core_SetFromBall and
	/// SetUserSpeedByBiasPercentage before any interval is derived from them.
	/// </summary>
	private float EnemySide_FrameIntervalLowerBound = 0.028f;

	private float Middle_FrameIntervalUpperBound = 0.04f;
	private float Middle_FrameIntervalLowerBound = 0.02f;

	private float PlayerSide_FrameIntervalUpperBound = 0.067f;
	private float PlayerSide_FrameIntervalLowerBound = 0.027f;

	/// <summary>
	/// GetScoreClass tests the intervals as half-open [lowerbound, upperbound), so 5 falls into C
	/// rather than D, and 20 falls into S.
	/// </summary>
	private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval> {
		// 1 -5
		new ScoreClassInterval{ className = "D", lowerbound = 0, upperbound = 5, badgeColor = "bad83aFF", talkWord = "尝试下反过来玩游戏吗"},
		// 5 - 8
		new ScoreClassInterval{ className = "C", lowerbound = 5, upperbound = 8, badgeColor = "ffcb39FF", talkWord = "尝试下反过来玩游戏吗"},
		// 8 - 13
		new ScoreClassInterval{ className = "B", lowerbound = 8, upperbound = 13, badgeColor = "ffa750FF", talkWord = "你拥有毕加索的大脑！"},
		// 13 - 20
		new ScoreClassInterval{ className = "A", lowerbound = 13, upperbound = 20, badgeColor = "ff9376FF", talkWord = "你拥有毕加索的大脑！"},
		// 20 - Over
		new ScoreClassInterval{ className = "S", lowerbound = 20, upperbound = 100000, badgeColor = "ff6c9aFF", talkWord = "只有7个玩家击败了你！"}
	};
	/// <summary>
	/// 進場調用Observer註冊
	/// </summary>
	protected override void OnViewEnable()
	{
		// 背景音7
		LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, (float obj) =>
		{
			// Tweens the background music volume from 1.0 down to 0.15 over 4.5 seconds as the
			// scene opens.
			Singleton<GameMgr>.Instance.Audios.SetBGMVolume(obj);
		}, 1.0f, 0.15f, 4.5f);

		//Init
		Singleton<GameMgr>.Instance.curGameMode = GameMgr.GameMode.InvertMode;
		// Set before BTCore.Init so that the rest of the game manager sees this mode and scene
		// while the Core initialises.
		Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene);
		// Every handler is removed before it is added again. If the view is enabled more than
		// once, each delegate therefore still holds exactly one copy of each handler and no
		// callback fires twice.
		BTCore.Set_FromBall_Delegate -= Core_SetFromBall;
		BTCore.Set_ToBall_Delegate -= Core_SetToBall;
		BTCore.Lose_Delegate -= Core_Lose;
		BTCore.Touch_ManA_Table_Delegate -= Core_Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate -= Core_Touch_ManB_Table;

		PlayerControl.OnLeftPanelDownDelegate -= PlayerControl_GoLeft;
		PlayerControl.OnRightPanelDownDelegate -= PlayerControl_GoRight;

		ResultPage.OnHomeBtnClickDelegate -= ResultPage_GoHome;
		ResultPage.OnRetryBtnClickDelegate -= ResultPage_Retry;

		PausePage.OnHomeBtnClickDelegate -= ResultPage_GoHome;
		PausePage.OnResumeBtnClickDelegate -= PausePage_Resume;

		// 初始化
		BTCore.Init();
		// Subscribed only after BTCore.Init, so nothing Init triggers can reach these handlers.
		BTCore.Set_FromBall_Delegate += Core_SetFromBall;
		BTCore.Set_ToBall_Delegate += Core_SetToBall;
		BTCore.Lose_Delegate += Core_Lose;
		BTCore.Touch_ManA_Table_Delegate += Core_Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate += Core_Touch_ManB_Table;

		// Initialised before its panel delegates are attached, as with BTCore above.
		PlayerControl.Init();

		PlayerControl.OnLeftPanelDownDelegate += PlayerControl_GoLeft;
		PlayerControl.OnRightPanelDownDelegate += PlayerControl_GoRight;

		ResultPage.OnHomeBtnClickDelegate += ResultPage_GoHome;
		ResultPage.OnRetryBtnClickDelegate += ResultPage_Retry;

		PausePage.OnHomeBtnClickDelegate += ResultPage_GoHome;
		PausePage.OnResumeBtnClickDelegate += PausePage_Resume;
		//Reset
		Singleton<GameMgr>.Instance.canBack = false;
		// The settings button is hidden over 0.1 s, and its sprite is switched to the pause sprite
		// only after that same 0.1 s, so the swap is not visible.
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
		LeanTween.delayedCall(0.1f, () => {
			Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
		});

		// Starts the timed intro sequence; control stays blocked until its delayed calls finish.
		Reset_EnterGame();
	}
	//這個頁面要關閉時移除觀察者
	protected override void OnViewDisable()
	{
		// Clears the run state so that the next OnViewEnable starts from zero. Reset_EnterGame
		// repeats part of this and does not touch RoundCount.
		PlayerScore = 0;
		ScorePad_one.Reset(0);
		ScorePad_ten.Reset(0);
		// This leaves RoundCount at 0 for every entry after the first, while the field initializer
		// gives 1 on the first entry.
		RoundCount = 0;
		isGamePause = false;
		ModeText.color = JalraTorUtil.HexToColor("161616FF");
		digit_one = 0;
		digit_ten = 0;
		digit_hundred = 0;
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
		PlayerControl.ResetOnLeaveScene();
		ResultPage.ResetOnLeaveScene();
		PausePage.ResetOnLeaveScene();

		// Stops LoseAnim and ResurrectionAnim if they are still running, so they cannot write
		// scores or show pages after the scene has closed.
		StopAllCoroutines();
		// Cancels every LeanTween in the app, not only this scene's, including the pending
		// delayedCall chains started by Reset_EnterGame or the retry paths.
		LeanTween.cancelAll();
		Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
		BTCore.ResetOnLeaveScene();
	}

	/// <summary>
	/// Core_SetFromBall_Delegate
	/// </summary>
	public void Core_SetFromBall()
	{
		// Called when B is about to hit. B takes the position chosen in the previous
		// Core_SetToBall, and its shot is then planned from that position.
		BTCore.ManBCurPos = BTCore.ManBNextPos;
		BTCore.SequenceState = Core.SequenceStates.From;
		// The round data is taken with the RoundCount value from before the wrap check below, so
		// index 16 can still be requested here once.
		CurRoundData = RivalModeModel.Endless_GetRoundDataAndDelete(RoundCount);
		MiddleFrameInterval = RivalModeModel.middleFrameInterval;
		PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;

		// Overwrites the stored bias with 0.09 on every rally. The three intervals below therefore
		// always use 0.09, whatever ChangeUserBiasPercentage or SetUserLevel stored earlier.
		TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;

		//Endless
		EnemySide_FrameIntervalUpperBound = 0.067f;
		// Endless bounds. With the bias at 0.09, interval = lower + (upper - lower) × 0.09. Enemy:
		// 0.024 + 0.043 × 0.09 ≈ 0.02787. Middle: 0.017 + 0.023 × 0.09 ≈ 0.01907. Player: 0.022 +
		// 0.045 × 0.09 ≈ 0.02605.
		EnemySide_FrameIntervalLowerBound = 0.024f;

		Middle_FrameIntervalUpperBound = 0.040f;
		Middle_FrameIntervalLowerBound = 0.017f;

		PlayerSide_FrameIntervalUpperBound = 0.067f;
		PlayerSide_FrameIntervalLowerBound = 0.022f;
		//End

		if (RoundCount > 15)
		{
			// Keeps RoundCount / 15 within 0 to 1 for the Lerp below, and restarts the speed-up
			// curve after 16 rounds.
			RoundCount = 0;
		}
		// LowerBound + (UpperBound - LowerBound) * BiasPercentage
		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);
		// LowerBound + (UpperBound - LowerBound) * BiasPercentage
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);
		// LowerBound + (UpperBound - LowerBound) * BiasPercentage
		PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);


		// Shorter frame intervals mean faster animation as the rounds advance. At RoundCount 0 the
		// factors are 1.0, 1.6 and 1.6; at 15 they are 0.4, 0.66 and 0.72. Mid-way, at 7.5, the
		// middle factor is 0.7.
		MiddleFrameInterval = MiddleFrameInterval * Mathf.Lerp(1.0f, 0.4f, RoundCount / 15.0f);
		PlayerSideFrameInterval = PlayerSideFrameInterval * Mathf.Lerp(1.6f, 0.66f, RoundCount / 15.0f);
		EnemySideFrameInterval = EnemySideFrameInterval * Mathf.Lerp(1.6f, 0.72f, RoundCount / 15.0f);


		// B1 Left = B2, B2 Left = B3
		// B3 Right = B2, B2 Right = B1

		if (CurRoundData.IsFromLeft)
		{
			// Looks up the entry whose From equals B's current position and takes its left or
			// right target. If no entry matches, Find returns null and this line throws, so the
			// Galaxy list needs one entry for each B position.
			BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToLeft;
		}
		else
		{
			BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManBCurPos).ToRight;
		}

		// From B2 the table lookup is replaced with a random target.
		if (BTCore.ManBCurPos == "B2")
		{
			// The integer form of Random.Range excludes the maximum, so roll is 1, 2 or 3. Two of
			// the three values send the ball to A1, giving A1 a 2/3 chance and A3 a 1/3 chance.
			var roll = UnityEngine.Random.Range(1, 4);

			if (roll >= 2) {
				BTCore.ManAHitPos = "A1";
			}
			else {
				BTCore.ManAHitPos = "A3";
			}
		}

		// ADD 160530
		// 當B 在 B2 or B3 擺位時，B的速度不受影響，會固定為Fast而可以在球當下慢慢搖擺
		if (BTCore.ManBCurPos == "B2" || BTCore.ManBCurPos == "B3")
		{
			// Forcing Fast keeps these positions out of the Slow branch below. Forcing SpeedType
			// to Nothing sends them through the non-impulse path of the else branch, which sets
			// the interval again to 0.9 × MiddleFrameInterval.
			CurRoundData.MovementType = MovementType.Fast;
			CurRoundData.SpeedType = SpeedType.Nothing;
			// Example at round 0: 0.01907 × 0.85 ≈ 0.0162.
			BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.85f);
		}

		//後來多加的SLOW動 因A機率性慢搖
		if (CurRoundData.MovementType == MovementType.Slow)
		{
			//原先鰾圖直接拉長  後來動作不夠順  因此拆關跟很久沒擺動差不多才加速彈
			BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
			// Slow sequences are named "From-<B>-<A>-Slow Image", for example From-B1-A1-Slow
			// Image. The Core must contain an image by that exact name.
			BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
			// Two chained tweens: the interval rises from 0.4 × MiddleFrameInterval to
			// MiddleFrameInterval over 6 × MiddleFrameInterval seconds, then moves to 0.024 over 5
			// × MiddleFrameInterval seconds. At round 0 (MiddleFrameInterval ≈ 0.01907) that is
			// 0.0076 → 0.0191 over about 0.114 s, then → 0.024 over about 0.095 s.
			LeanTween.value(gameObject, (float obj) =>
			{
				BTCore.SetFromBallFrameInterval(obj);
			}, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6.0f).setOnComplete(() =>
			{
				// Starts only when the first tween completes, so both phases always run in order.
				LeanTween.value(gameObject, (float obj) =>
				{
					BTCore.SetFromBallFrameInterval(obj);
				}, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
			});

		}
		//原本的STATE
		else
		{
			// Normal sequences are named "From-<B>-<A> Image", with a space instead of the -Slow
			// suffix.
			BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
			BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");

			if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
			{
				// Impulse shots start much faster: 0.4 × MiddleFrameInterval at round 0, easing to
				// 0.24 × at round 10. Lerp clamps its t, so rounds 10 to 15 all use 0.24. The
				// player-side interval is reduced in the same way, from 0.74 × to 0.64 ×.
				BTCore.SetFromBallFrameInterval(Mathf.Lerp(MiddleFrameInterval * 0.4f, MiddleFrameInterval * 0.24f, RoundCount / 10.0f));
				PlayerSideFrameInterval = Mathf.Lerp(PlayerSideFrameInterval * 0.74f, PlayerSideFrameInterval * 0.64f, RoundCount / 10.0f);
			}
			else
			{
				// Shots without an impulse use a flat 0.9 factor on both intervals.
				BTCore.SetFromBallFrameInterval(MiddleFrameInterval * 0.9f);
				PlayerSideFrameInterval = PlayerSideFrameInterval * 0.9f;
			}
		}
	}
	/// <summary>
	/// Core_SetToBall_Delegate
	/// </summary>
	public void Core_SetToBall()
	{
		// Called when A returns the ball successfully; this is where the round and the score
		// advance.
		RoundCount++;
		//不要改動順序
		NextRoundData = RivalModeModel.Endless_GetNextRoundData();
		// Example: going from 9 to 10 flips the ones pad from 9 to 0 and the tens pad from 0 to 1.
		// At 100 both pads show 0 again, because the tens digit is 100 % 100 / 10 = 0.
		PlayerScore++;
		Debug.Log("Add One Time PUYOPUYO");
		// Comparing against the cached digit skips the flip animation when that pad's digit did
		// not change, for example the tens pad going from 11 to 12.
		if (PlayerScore % 10 != digit_one)
		{
			var newDigitOne = PlayerScore % 10;
			ScorePad_one.Flip(digit_one, newDigitOne);
			digit_one = PlayerScore % 10;
		}
		// The % 100 / 10 expression picks out the tens digit, for example 57 → 5.
		if (PlayerScore % 100 / 10 != digit_ten)
		{
			var newDigitTen = PlayerScore % 100 / 10;
			ScorePad_ten.Flip(digit_ten, newDigitTen);
			digit_ten = PlayerScore % 100 / 10;
		}

		// B1 Left = B2, B2 Left = B3
		// B3 Right = B2, B2 Right = B1

		var rand = UnityEngine.Random.Range(0, 2);
		// The integer form of Random.Range(0, 2) gives rand as 0 or 1, an even choice of left or
		// right. Stages after the first use the Galaxy table, and the first stage uses the Normal
		// table. As above, a missing entry for ManAHitPos makes Find return null and throw.
		if (TechMgr.Datastore.GameDb.OutterStageOrder > 1) {
			if (rand == 0) {
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}
			else {
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}
		else {
			if (rand == 0) {
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToLeft;
			}
			else {
				BTCore.ManBNextPos = BTCore.ManStandingInfoList_Normal.Find(x => x.From == BTCore.ManAHitPos).ToRight;
			}
		}

		// If next Dir is A2, Let B in B1.
		if (BTCore.ManAHitPos == "A2") {
			// This override runs after the table lookup, so a ball hit to A2 always sends B to B1.
			BTCore.ManBNextPos = "B1";
		}

		// B swings hard unless the next round is Slow and B will stand somewhere other than B3.
		if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3") {
			BTCore.IsSwingHard = false;
		}
		else {
			BTCore.IsSwingHard = true;
		}
		// Return sequences are named "To-<A>-<B> Image", for example To-A1-B2 Image.
		BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		// The sweet spot is the six frames that follow hitBackStartFrame in A's swing sequence.
		// Hitting inside it makes the return travel faster (0.4 × the model's middle interval
		// instead of 0.7 ×) and plays the force sound.
		if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
		{
			// This uses RivalModeModel.middleFrameInterval, not the per-round MiddleFrameInterval
			// computed in Core_SetFromBall.
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
			isHitSweetSpot = true;
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
		}
		else
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
			isHitSweetSpot = false;
		}
	}
	/// <summary>
	/// Core_Lose_Delegate
	/// </summary>
	public void Core_Lose()
	{
		// Every loss reported by the Core goes through the resurrection check first.
		AskForResurrection();
	}
	#region Ask for resurrection
	/// <summary>
	/// The first loss in a run offers the popup; any loss after that plays the lose animation
	/// directly.
	/// </summary>
	private void AskForResurrection()
	{
		// True here means the one resurrection for this run has already been offered.
		if (isResurrectioned)
		{
			ShowLoseAnim();
		}
		else
		{
			// Set before the popup is shown, so a loss reported while the popup is still open goes
			// straight to ShowLoseAnim.
			isResurrectioned = true;

			// The popup receives two callbacks: ShowResurrectionAnim, and ShowLoseAnim as the
			// alternative.
			EndlessResurrectionPopup.ShowModeIntroAlert(ShowResurrectionAnim, ShowLoseAnim);
		}
	}
	/// <summary>
	/// Resurrection path: plays the same black lose visuals, then resumes the run with its score
	/// kept.
	/// </summary>
	private void ShowResurrectionAnim()
	{
		// The coroutine is started by its name as a string, so renaming ResurrectionAnim breaks
		// this call without a compile error.
		StartCoroutine("ResurrectionAnim");
	}
	/// <summary>
	/// Final-loss path. It clears isResurrectioned so that the next run gets a fresh resurrection
	/// offer.
	/// </summary>
	private void ShowLoseAnim()
	{
		// Must stay before StartCoroutine; LoseAnim itself never resets this flag.
		isResurrectioned = false;
		StartCoroutine("LoseAnim");
	}
	#endregion
	/// <summary>
	/// Core_Touch_ManA_Table_Delegate
	/// </summary>
	public void Core_Touch_ManA_Table()
	{
		// Called when the ball lands on A's side. Only balls aimed at A3 get a stage-dependent
		// factor; every other target uses PlayerSideFrameInterval unchanged.
		if (BTCore.ManAHitPos == "A3")
		{
			// Stages below 8 use the factors 1.0 (from B3) and 1.3 (from B2). From stage 8 on they
			// are 1.1 and 1.45. Example: 0.026 × 1.45 ≈ 0.0377.
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 8)
			{
				if (BTCore.ManBCurPos == "B3")
				{
					// When B stands at B1 and the target is A3, neither inner branch runs and the
					// interval keeps its previous value.
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.0f);
				}
				else if (BTCore.ManBCurPos == "B2")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.3f);
				}
			}
			else
			{
				if (BTCore.ManBCurPos == "B3")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.1f);
				}
				else if (BTCore.ManBCurPos == "B2")
				{
					BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval * 1.45f);
				}
			}
		}
		else
		{
			// Applies to A1 and A2 targets.
			BTCore.SetFromBallFrameInterval(PlayerSideFrameInterval);
		}
	}
	/// <summary>
	/// Core_Touch_ManB_Table_Delegate
	/// </summary>
	public void Core_Touch_ManB_Table()
	{
		// Called when the ball lands on B's side. Both branches set the same value, 1.1 × the
		// model's middle interval, so isHitSweetSpot has no effect here.
		if (isHitSweetSpot)
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}
		else
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}
	}
	/// <summary>
	/// PlayerControl_GoLeft_Delegate
	/// </summary>
	public void PlayerControl_GoLeft()
	{
        // The cooldown flag is set at once, so further presses are ignored until something else
        // clears it.
        if (!BTCore.IsInSwingColddown) {
            BTCore.IsInSwingColddown = true;

            // A2 and A3 share the same screen spot at x 0 (see the tween targets here and the
            // win/lose positions in LoseAnim). Only leaving A1 needs a move; between A2 and A3
            // only ManACurPos changes.
            switch (BTCore.ManACurPos) {
                // From A1, the left button reaches A3 when the ball is aimed there and A2
                // otherwise. Either way the image slides to (0, −240) × UIScaleFactor.
                case "A1":
                    if (BTCore.ManAHitPos == "A3") {
                        BTCore.ManACurPos = "A3";

                        // The 0.05 s easeOutBack slide finishes before the swing is triggered, so
                        // the swing plays from the new spot.
                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { BTCore.ManASwing(); });
                    }
                    else {
                        BTCore.ManACurPos = "A2";

                        LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { BTCore.ManASwing(); });
                    }
                    break;
                // At A2, pressing left takes A3 only when the ball is aimed at A3, and otherwise
                // stays at A2.
                case "A2":
                    if (BTCore.ManAHitPos == "A3") {
                        BTCore.ManACurPos = "A3";

                        BTCore.ManASwing();
                    }
                    else {
                        BTCore.ManACurPos = "A2";

                        BTCore.ManASwing();
                    }
                    break;
                // At A3, pressing left moves to A2 only when the ball is aimed at A2, and
                // otherwise stays at A3.
                case "A3":
                    if (BTCore.ManAHitPos == "A2") {
                        BTCore.ManACurPos = "A2";

                        BTCore.ManASwing();
                    }
                    else {
                        BTCore.ManACurPos = "A3";

                        BTCore.ManASwing();
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// PlayerControl_GoRight_Delegate
    /// </summary>
    public void PlayerControl_GoRight()
	{
        // Same cooldown guard as the left button.
        if (!BTCore.IsInSwingColddown) {
            BTCore.IsInSwingColddown = true;

            // After a loss the right swing uses the black sprite sequence so that it matches the
            // blackened scene. The left button does not set this sequence.
            if (BTCore.SequenceState == Core.SequenceStates.Lose) {
                BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
            }
            else {
                BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
            }

            // Every case ends at A1.
            switch (BTCore.ManACurPos) {
                case "A1":
                    // Already at A1, so the player swings without moving.
                    BTCore.ManACurPos = "A1";

                    BTCore.ManASwing();
                    break;
                case "A2":
                    // From A2 or A3 the image slides back to A1's spot, (−387.6, −240) ×
                    // UIScaleFactor, and then swings.
                    BTCore.ManACurPos = "A1";

                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { BTCore.ManASwing(); });
                    break;
                case "A3":
                    BTCore.ManACurPos = "A1";

                    LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { BTCore.ManASwing(); });
                    break;
            }
        }
    }
	/// <summary>
	/// ResultPage_GoHome_Delegate
	/// </summary>
	public void ResultPage_GoHome()
	{
		// Shared by the result page and the pause page, which both send Home through the settings
		// handler.
		Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
	}
	/// <summary>
	/// ResultPage_Retry_Delegate
	/// </summary>
	public void ResultPage_Retry()
	{
		// isLose is true only once LoseAnim has reached its end state, so a retry press during the
		// animation or a repeated press does nothing.
		if (isLose)
		{
			isLose = false;
			Singleton<GameMgr>.Instance.canBack = false;
			// Full reset: score, round count and a fresh ball list. Compare Resurrection_Retry,
			// which keeps the score.
			Reset_Retry();
			// The Core is stopped before the delayed restart below.
			BTCore.StopRun();
			// Timeline from the press: the settings button shows at 1.0 s, scene state and canBack
			// are restored at 1.2 s, the Core restarts at 1.0 s, and the hit buttons appear and
			// touch unblocks at 3.35 s.
			LeanTween.delayedCall(1.0f, () => {
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
				LeanTween.delayedCall(0.2f, () =>
				{
					Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene);
					Singleton<GameMgr>.Instance.canBack = true;
				});
				// Runs at 1.0 s, before the inner 0.2 s call.
				BTCore.StartRun(true);

				// The 2.35 s delay is the same as in Reset_EnterGame, so touch is unblocked at the
				// same point of the restarted rally.
				LeanTween.delayedCall(2.35f, () =>
				{
					PlayerControl.ShowHitBtn(1.0f);
					TouchBlockEnable(false);
					// B's intro image bounces up 30 units and back once, then is swapped for the
					// in-play image.
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30.0f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
					{
						BTCore.ManBFirstLookImage.enabled = false;
						BTCore.ManBImage.enabled = true;
					});
				});
			});
		}
	}
	/// <summary>
	/// ResurrectionSetValue_Delegate
	/// </summary>
	public void ResurrectionSetValue()
	{
		// Called at the end of ResurrectionAnim, which has just set isLose to true, so this guard
		// passes there.
		if (isLose)
		{
			isLose = false;
			Singleton<GameMgr>.Instance.canBack = false;
			// Restores visuals and positions but keeps PlayerScore, the digit caches, RoundCount
			// and the ball list, so the run continues where it was lost.
			Resurrection_Retry();
			BTCore.StopRun();
			LeanTween.delayedCall(1.0f, () => {
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
				LeanTween.delayedCall(0.2f, () =>
				{
					Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene);
					Singleton<GameMgr>.Instance.canBack = true;
				});
				BTCore.StartRun(true);
				LeanTween.delayedCall(2.35f, () =>
				{
					PlayerControl.ShowHitBtn(1.0f);
					TouchBlockEnable(false);
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30.0f, 0.05f).setLoopPingPong(1).setOnComplete(() =>
					{
						BTCore.ManBFirstLookImage.enabled = false;
						BTCore.ManBImage.enabled = true;
					});
				});
			});
		}
	}
	/// <summary>
	/// PausePage_Resume_Delegate
	/// </summary>
	public void PausePage_Resume()
	{
		// Closes the pause page, then resumes through the settings button handler.
		PausePage.Close();
		// Routes through the settings handler, so the pause state is undone the same way as when
		// the settings button itself is pressed.
		Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
	}

	#region 動畫
	/// <summary>
	/// Final-loss sequence. It darkens the scene, shows the win/lose poses, stores the best score
	/// and opens the result page. Each pause check yields one frame and then continues; it does not
	/// loop until the game is unpaused.
	/// </summary>
	private IEnumerator LoseAnim()
	{
		// A single end-of-frame yield when paused, and no yield otherwise.
		if(isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		//stat
		TechMgr.Datastore.GameDb.InvertData.RetryCount++;
		// The retry count stored in the game database and the manager's attempt counter both go up
		// once per loss.
		Singleton<GameMgr>.Instance.numOfAttempt_endless++;
		//板
		PlayerControl.HideHitBtnImmidiatly();
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
		// Everything below switches the scene to its black variant for the lose visuals.
		BTCore.TableImage.sprite = BTCore.BlackTableSprite;
		BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];

		// Sets the Core's frame interval for the ball after a loss to 0.07.
		BTCore.SetLoseBallFrameInterval(0.07f);
		// The sprite is replaced only when A is not mid-swing; a running swing instead picks up
		// the black sequence assigned on the next line.
		if (!BTCore.IsInSwingColddown)
		{
			BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
		}
		// Later swings, including right-button swings, use the black sequence until a reset
		// restores the normal one.
		BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		BTCore.BallTrailImageTmp.color = Color.white;
		BgImage.color = JalraTorUtil.HexToColor("161616FF");
		ModeText.color = Color.white;
		ScorePad_one.ChangeToBlackMode();
		ScorePad_ten.ChangeToBlackMode();
		//之後瞪人  魔術師動畫
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
		BTCore.ManASurpriseImage.enabled = true;
		LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3.0f , 2.4f , 0), 0.3f).setEase(LeanTweenType.easeOutBounce);
		//沒有要暫停
		yield return new WaitForSeconds(0.7f);

		// Second pause check, after the 0.7 s surprise pose.
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		//之後輸贏小勝利喇叭

		TouchBlockEnable(true);
		// A's lose pose goes to x −331 at A1 and to x 0 at A2 or A3. B's win pose goes to x 404.5
		// at B1 and to x 49.3 at B2 or B3. All coordinates are scaled by UIScaleFactor.
		switch (BTCore.ManACurPos)
		{
			case "A1":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "A2":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "A3":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
		}
		// Like A2 and A3, positions B2 and B3 share one spot.
		switch (BTCore.ManBCurPos)
		{
			case "B1":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "B2":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "B3":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
		}
		// The normal images are hidden so that only the win/lose poses show.
		BTCore.ManAImage.enabled = false;
		BTCore.ManAA3Image.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
		BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
		BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
		// SetNativeSize runs after the sprites are swapped, so each image takes the size of its
		// new sprite.
		BTCore.ManBWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManASurpriseImage.enabled = false;

		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		// B's win pose bobs 50 units up and back twice.
		LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50.0f, 0.07f).setLoopPingPong(2);
		// From here retry is accepted, even though the result page appears only about 1 s later.
		isLose = true;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
		// 0.5 s wait, then the interstitial request, then another 0.5 s before the result page is
		// activated.
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		// Called only here in the lose flow; the manager applies its own condition.
		Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		// Activated before ShowResultPage is called below.
		ResultPage.gameObject.SetActive(true);
		// After the first play, the stored best score changes only when the new score is strictly
		// higher. Equal scores leave the class and badge as they were.
		if (TechMgr.Datastore.GameDb.InvertData.HasPlay)
		{
			// Example: a best of 12 and a new score of 15 store 15 with class A and its badge
			// colour.
			if (PlayerScore > TechMgr.Datastore.GameDb.InvertData.BestScore)
			{
				TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
				TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
				TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
			}
		}
		else
		{
			// The first play stores its score unconditionally, even 0, and marks the mode as
			// played.
			TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
			TechMgr.Datastore.GameDb.InvertData.HasPlay = true;
			TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
			TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
		}
		// Switches the manager to the retry state while the result page is open.
		Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene_Retry);
		Singleton<GameMgr>.Instance.ShowAdInterstitial();
		var classInfo = GetScoreClass(PlayerScore);
		// The mode label fades back to dark over 0.2 s, since the scene returns to light on retry.
		LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.2f);
		// Shows the run score, the stored best score, and the class, badge colour and phrase for
		// the run score.
		ResultPage.ShowResultPage(PlayerScore + "", (int)TechMgr.Datastore.GameDb.InvertData.BestScore + "", classInfo.className, classInfo.badgeColor, classInfo.talkWord);
		// Saves last, after every database field above has been written.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}
	/// <summary>
	/// Same sequence as LoseAnim up to the best-score update, but it opens no result page; it ends
	/// by resuming the run through ResurrectionSetValue.
	/// </summary>
	private IEnumerator ResurrectionAnim()
	{
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		//stat
		TechMgr.Datastore.GameDb.InvertData.RetryCount++;
		Singleton<GameMgr>.Instance.numOfAttempt_endless++;
		//板
		PlayerControl.HideHitBtnImmidiatly();
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
		BTCore.TableImage.sprite = BTCore.BlackTableSprite;
		BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];

		BTCore.SetLoseBallFrameInterval(0.07f);

		if (!BTCore.IsInSwingColddown)
		{
			BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
		}
		BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		BTCore.BallTrailImageTmp.color = Color.white;
		BgImage.color = JalraTorUtil.HexToColor("161616FF");
		ModeText.color = Color.white;
		ScorePad_one.ChangeToBlackMode();
		ScorePad_ten.ChangeToBlackMode();
		//之後瞪人  魔術師動畫
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
		BTCore.ManASurpriseImage.enabled = true;
		LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3.0f, 2.4f, 0), 0.3f).setEase(LeanTweenType.easeOutBounce);
		//沒有要暫停
		yield return new WaitForSeconds(0.7f);

		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		//之後輸贏小勝利喇叭

		TouchBlockEnable(true);
		switch (BTCore.ManACurPos)
		{
			case "A1":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "A2":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "A3":
				BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0.0f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
		}
		switch (BTCore.ManBCurPos)
		{
			case "B1":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "B2":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
			case "B3":
				BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
				break;
		}
		BTCore.ManAImage.enabled = false;
		BTCore.ManAA3Image.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
		BTCore.ManAWinLoseImage.color = new Color(1, 1, 1, 1);
		BTCore.ManBWinLoseImage.color = new Color(1, 1, 1, 1);
		BTCore.ManBWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManASurpriseImage.enabled = false;

		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50.0f, 0.07f).setLoopPingPong(2);
		isLose = true;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return waitForEndOfFrameDelay;
		}
		// The best score is updated here as well, so a resurrected run that later loses compares
		// its higher score again in LoseAnim.
		if (TechMgr.Datastore.GameDb.InvertData.HasPlay)
		{
			if (PlayerScore > TechMgr.Datastore.GameDb.InvertData.BestScore)
			{
				TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
				TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
				TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
			}
		}
		else
		{
			TechMgr.Datastore.GameDb.InvertData.BestScore = PlayerScore;
			TechMgr.Datastore.GameDb.InvertData.HasPlay = true;
			TechMgr.Datastore.GameDb.InvertData.ScoreClass = GetScoreClass(PlayerScore).className;
			TechMgr.Datastore.GameDb.InvertData.BadgeColor = GetScoreClass(PlayerScore).badgeColor;
		}
		Singleton<GameMgr>.Instance.SetCurSceneState(GameMgr.SceneEnum.InvertModeScene_Retry);
		Singleton<GameMgr>.Instance.ShowAdInterstitial();
		LeanTween.textColor(ModeText.rectTransform, JalraTorUtil.HexToColor("161616FF"), 0.2f);
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
		// Must stay after isLose = true above, because ResurrectionSetValue only acts while isLose
		// is true.
		ResurrectionSetValue();
    }

	#endregion

	/// <summary>
	/// Toggles both the panel's GameObject and its Image, so the two states always match.
	/// </summary>
	public void TouchBlockEnable(bool block)
	{
		TouchBlockPanel.gameObject.SetActive(block);
		TouchBlockPanel.enabled = block;   
	}
	//新增函數
	public void SetUserSpeedByBiasPercentage()
	{
		//Endless
		EnemySide_FrameIntervalUpperBound = 0.067f;
		// Same endless bounds as Core_SetFromBall, but the bias applied below is whatever value is
		// currently stored, not a fixed 0.09.
		EnemySide_FrameIntervalLowerBound = 0.024f;

		Middle_FrameIntervalUpperBound = 0.040f;
		Middle_FrameIntervalLowerBound = 0.017f;

		PlayerSide_FrameIntervalUpperBound = 0.067f;
		PlayerSide_FrameIntervalLowerBound = 0.022f;
		//End

		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);
		// LowerBound + (UpperBound - LowerBound) * BiasPercentage
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);
		// LowerBound + (UpperBound - LowerBound) * BiasPercentage
		PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * (TechMgr.Datastore.GameDb.UserBiasPercentage);

		// After the base intervals, a multiplier is chosen by UserLevelType (1 to 4) and
		// OutterStageOrder. Any other level, or a stage of 10 or more, leaves the base values
		// unchanged.
		switch (TechMgr.Datastore.GameDb.UserLevelType)
		{
			// Level 1 ramps across stages 0 to 2 with step = stage × 5 + PlayerScore out of 15.
			// Example: stage 2 with score 3 gives 13 / 15 ≈ 0.867, so the middle factor is
			// Lerp(1.0, 0.88, 0.867) ≈ 0.896.
			case 1:
				// The step offsets chain the bands: stages 3 to 4 subtract 15 (out of 30) and
				// stages 5 to 6 subtract 25 (out of 40). Stage 3 with score 0 therefore starts at
				// t = 0 of its band.
				if(TechMgr.Datastore.GameDb.OutterStageOrder < 3)
				{
					// Lerp clamps t, so once the score pushes the step past totalstep the factor
					// stays at the end value.
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
				}
				else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
				{
					// Example: stage 4 with score 10 gives 20 − 15 + 10 = 15 of 30, so the middle
					// factor is Lerp(0.88, 0.8, 0.5) = 0.84.
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.8f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
				}
				else if(TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
				{
					// Example: stage 6 with score 0 gives 30 − 25 = 5 of 40, so the middle factor
					// is Lerp(0.8, 0.71, 0.125) ≈ 0.789.
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.8f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
				{
					// From stage 7 on, the factors are fixed and no longer depend on the score.
					MiddleFrameInterval = MiddleFrameInterval * 0.69f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.66f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.64f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			// Level 2 follows the same band layout as level 1 with milder end values, for example
			// a middle factor of 0.92 instead of 0.88 in the first band.
			case 2:
				if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.73f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.7f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.66f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.64f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			// Levels 3 and 4 share their first two bands; they differ only in the end value of the
			// enemy factor in stages 5 to 6.
			case 3:
				if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.76f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.76f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.68f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.64f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;
			case 4:
				if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(1.0f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore, 15.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 15.0f, 30.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					PlayerSideFrameInterval = PlayerSideFrameInterval * BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
					// 0.76 here, against 0.78 for level 3.
					EnemySideFrameInterval = EnemySideFrameInterval * BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5.0f + PlayerScore - 25.0f, 40.0f);
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.76f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.76f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.76f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.68f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.68f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.74f;
				}
				else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
				{
					MiddleFrameInterval = MiddleFrameInterval * 0.64f;
					PlayerSideFrameInterval = PlayerSideFrameInterval * 0.64f;
					EnemySideFrameInterval = EnemySideFrameInterval * 0.72f;
				}
				break;

		}
	}

	/// <summary>
	/// retryTotal 0 or 1 gives level 1 at 0.3; 2 gives level 2 at 0.45; 3 gives level 3 at 0.45;
	/// anything above 3 gives level 4 at 0.7. The result is saved at once.
	/// </summary>
	public void SetUserLevel() {
		// Counts the tutorial retries plus the retries of the first stage (index 0).
		var retryTotal = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
		// Totals of 1 or less, including 0 and negatives, map to level 1.
		if (retryTotal <= 1)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 1;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
		}
        else if (retryTotal > 1 && retryTotal <= 2)
        {
			TechMgr.Datastore.GameDb.UserLevelType = 2;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
        else if (retryTotal > 2 && retryTotal <= 3)
        {
			TechMgr.Datastore.GameDb.UserLevelType = 3;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
		else if(retryTotal > 3)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 4;
            TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
		}
		// Saved immediately, so the level survives a restart.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}
	/// <summary>
	/// Fills in a missing level, clamps the stored pivot for stages 7 to 9, derives the bias from
	/// the level's base and the pivot, and then applies a floor. It does not save to disk.
	/// </summary>
	public void ChangeUserBiasPercentage()
	{
		// A player still at level 0 after stage 2 is placed at level 2.
		if(TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 2;
		}
		// Caps the pivot at 15, 13 or 11 for stages 7, 8 and 9 respectively; higher pivots lower
		// the bias further.
		if(TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15.0f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 15.0f;
		}
		else if(TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13.0f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 13.0f;
		}
		else if(TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11.0f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 11.0f;
		}

		if(TechMgr.Datastore.GameDb.UserLevelType == 1)
		{
			// Level 1 subtracts 0.025 for every 5 pivot points. Example: pivot 10 gives
			// Fast_BiasPercentage − 0.05. Levels 2 and 3 subtract 0.03 per 4 points; level 4
			// subtracts 0.027 per 4 points.
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 5.0f * 0.025f ;
		}
		else if(TechMgr.Datastore.GameDb.UserLevelType == 2)
		{
			// Example: pivot 12 gives Middle_BiasPercentage − 12 / 4 × 0.03 =
			// Middle_BiasPercentage − 0.09.
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4.0f * 0.03f;
		}
		else if(TechMgr.Datastore.GameDb.UserLevelType == 3)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4.0f * 0.03f;
		}
		else if(TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - TechMgr.Datastore.GameDb.BiasPercentagePivot / 4.0f * 0.027f;
		}

		// Level 0 gets no new bias above, but the floors below still apply to its stored value.
		if(TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
			}
		}
		else if(TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
		{
			// Levels other than 4 are floored at 0.09 up to stage 9, at 0.091 for stages 10 to 15,
			// and at 0.09 again from stage 16.
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
			}
		}
		else if(TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
		{
			// Example: stage 12 with a computed bias of 0.085 is raised to 0.091.
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
			}
		}
		else
		{
			if(TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
			}
		}
	}
	/// <summary>
	/// Returns the value at fraction curstep / totalstep between the start and end values.
	/// Mathf.Lerp clamps that fraction to 0 to 1, so negative steps give startValue and steps past
	/// totalstep give endvalue.
	/// </summary>
	public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
	{
		return Mathf.Lerp(startValue, endvalue, curstep / totalstep);

	}
	/// <summary>
	/// Reset function
	/// </summary>
	public void Reset_Retry()
	{
		// Full restart used by the result page's retry; everything visual and scoring returns to
		// the state a new run needs.
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		// A's image slides back to the A1 spot, matching ManACurPos = "A1" set below.
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
		// This restores the Core's scale; Resurrection_Retry does not touch it.
		BTCore.gameObject.transform.localScale = Vector3.one;
		BTCore.ManBFirstLookImage.enabled = true;
		digit_one = 0;
		digit_ten = 0;
		digit_hundred = 0;
		ModeText.color = JalraTorUtil.HexToColor("161616FF");
		PlayerScore = 0;
		ResultPage.CloseAndReset();
		ScorePad_one.Reset(0);
		ScorePad_ten.Reset(0);
		// RoundCount restarts at 0, so the speed-up curve in Core_SetFromBall begins again.
		RoundCount = 0;
		BgImage.color = JalraTorUtil.HexToColor("FFCB39");
		// Rebuilds the ball list that Core_SetFromBall consumes round by round.
		RivalModeModel.Endless_MakeBallList();
	}
	/// <summary>
	/// Like Reset_Retry, but PlayerScore, the digit caches, the score pads, RoundCount, the result
	/// page and the ball list are left as they were, so the run resumes.
	/// </summary>
	public void Resurrection_Retry()
	{
		// Positions reset to A1, B1 and hit A1, the same as on a full retry.
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = JalraTorUtil.HexToColor("16161600");
		BTCore.ManBFirstLookImage.enabled = true;
		ModeText.color = JalraTorUtil.HexToColor("161616FF");
		BgImage.color = JalraTorUtil.HexToColor("FFCB39");
	}
	public void Reset_EnterGame()
	{
		// Touch stays blocked until the last delayed call below, 6.35 s later.
		TouchBlockEnable(true);
		BgImage.color = JalraTorUtil.HexToColor("FFCB39");
		BTCore.ManBImage.color = new Color(1, 1, 1, 1);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0);
		// A's image, B's intro image, the table and the name texts start fully transparent and are
		// faded in below.
		BTCore.ManAImage.color = new Color(1, 1, 1, 0);
		BTCore.ManBFirstLookImage.color = new Color(1, 1, 1, 0);
		BTCore.TableImage.color = new Color(1, 1, 1, 0);
		BTCore.ManBNameTextLine1.text = "";
		BTCore.ManBNameTextLine2.text = "";
		BTCore.ManBNameTextLine1.color = JalraTorUtil.HexToColor("16161600");
		BTCore.ManBNameTextLine2.color = JalraTorUtil.HexToColor("16161600");
		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBNameTextLine1.enabled = true;
		BTCore.ManBNameTextLine2.enabled = true;
		BTCore.IsAbleToHitBack = false;
		BTCore.IsHitBack = false;
		ModeText.color = JalraTorUtil.HexToColor("161616FF");
		digit_one = 0;
		digit_ten = 0;
		digit_hundred = 0;
		PlayerScore = 0;
		ScorePad_one.Reset(0);
		ScorePad_ten.Reset(0);
		//New Function
		RivalModeModel.Init();

		// RivalModeModel.Init runs before the ball list is built.
		RivalModeModel.Endless_MakeBallList();

		// Runs only when the left button sits to the right of the right button; the two buttons
		// then swap sides, each offset by its own width.
		if(PlayerControl.HitLeftBtnImage.rectTransform.localPosition.x > PlayerControl.HitRightBtnImage.rectTransform.localPosition.x)
		{
            //交換(Issue: 螢幕放大後X值不是1200,用固定X要為640+(800*UIFactor/2)這個x才是準確有意義的)
            if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1.0f)
            {
                // Example with factor 1: left x 300, right x −300, widths 200. The left button
                // moves to −300 + 200 = −100 and the right button to 300 − 200 = 100, which
                // restores left < right.
                Vector3 tmpPosAxis = PlayerControl.HitLeftBtnImage.rectTransform.localPosition - new Vector3((PlayerControl.HitLeftBtnImage.rectTransform.sizeDelta.x * Singleton<GameMgr>.Instance.UIScaleFactor), 0f, 0f) ;
                PlayerControl.HitLeftBtnImage.rectTransform.localPosition = PlayerControl.HitRightBtnImage.rectTransform.localPosition + new Vector3((PlayerControl.HitRightBtnImage.rectTransform.sizeDelta.x * Singleton<GameMgr>.Instance.UIScaleFactor), 0f, 0f);
                PlayerControl.HitRightBtnImage.rectTransform.localPosition = tmpPosAxis;
            }
            else
            {
                // Above a factor of 1 the widths are used without scaling.
                Vector3 tmpPosAxis = PlayerControl.HitLeftBtnImage.rectTransform.localPosition - new Vector3((PlayerControl.HitLeftBtnImage.rectTransform.sizeDelta.x), 0f, 0f);
                PlayerControl.HitLeftBtnImage.rectTransform.localPosition = PlayerControl.HitRightBtnImage.rectTransform.localPosition + new Vector3((PlayerControl.HitRightBtnImage.rectTransform.sizeDelta.x), 0f, 0f);
                PlayerControl.HitRightBtnImage.rectTransform.localPosition = tmpPosAxis;
            }
		}
		// Fade-in over 0.4 s of the elements that were made transparent above.
		LeanTween.alpha(BTCore.TableImage.rectTransform, 1.0f, 0.4f);
		LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1.0f, 0.4f);
		LeanTween.alpha(BTCore.ManAImage.rectTransform, 1.0f, 0.4f);
		LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1.0f, 0.4f);
		LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1.0f, 0.4f);

		// The hit buttons are shown at once, and SwitchLeftRightBtn runs 2 s later.
		PlayerControl.ShowHitBtn(1.0f);
		// SwitchLeftRightBtn is called 2 s after the buttons are shown.
		LeanTween.delayedCall(2.0f, () => {
			PlayerControl.SwitchLeftRightBtn();       
		});

		// The settings button shows at 4.0 s, canBack becomes true at 4.1 s and the Core starts at
		// 4.0 s.
		LeanTween.delayedCall(3.0f, () =>{
			LeanTween.delayedCall(1.0f, () =>
			{
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
				LeanTween.delayedCall(0.1f, () => {
					Singleton<GameMgr>.Instance.canBack = true;
				});
				// StartRun is given true here, as in both retry paths.
				BTCore.StartRun(true);

				// At 6.35 s B's intro image bounces and gives way to the in-play image, and touch
				// input is unblocked.
				LeanTween.delayedCall(2.35f, () => {
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30.0f, 0.05f).setLoopPingPong(1).setOnComplete(()=> {
						BTCore.ManBFirstLookImage.enabled = false;
						BTCore.ManBImage.enabled = true;
					});
					TouchBlockEnable(false);
				});
			});
		});
	}
	/// <summary>
	/// The single entry point for pausing; it keeps the flag, the pause page and the player control
	/// in step.
	/// </summary>
	public void Pause(bool pause)
	{
		// The animation coroutines read this flag before each step.
		isGamePause = pause;
		Debug.Log("Pause:" + pause);
		if (pause)
		{
            PausePage.Show();
		}
		else
		{
			PausePage.Close();
		}
		// Forwarded on both pause and resume.
		PlayerControl.Pause(pause);
	}
    /// <summary>
    /// Uses the first interval in list order that contains the score. Example: 13 → A, 4 → D, 20 →
    /// S.
    /// </summary>
    public ScoreClassInterval GetScoreClass(float score)
    {
        foreach (var interval in scoreClassIntervalList)
        {
            // Half-open test: lowerbound is included and upperbound is excluded, so the boundary
            // scores 5, 8, 13 and 20 fall into the higher class.
            if (score >= interval.lowerbound && score < interval.upperbound)
            {
                return interval;
            }
        }
        // Scores that match no interval, such as negative scores or scores of 100000 and above,
        // fall back to class S.
        return scoreClassIntervalList.Find(x => x.className == "S");
    }
}
