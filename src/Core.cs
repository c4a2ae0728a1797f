using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rally engine every mode scene drives. A rally is a loop of named frame sequences played on
/// the engine clock, one frame per interval last set for its kind:
/// "From-Bx-Ay[-Slow] Image" (the rival's shot, 36 frames: bounce on the player's side at frame 12,
/// hit window from hitBackStartFrame 16 to frame 27, the ball past the player after that),
/// "To-Ay-Bx Image" (the player's return, 24 frames: bounce on the rival's side at frame 12, the
/// rival's next shot after the last frame) and "Lose-Ay-Bx Image" (the rival misses, 16 frames).
/// The scene answers each delegate by picking positions, the next sequence and its speed.
/// </summary>
public class Core : MonoBehaviour
{
    public enum SequenceStates
    {
        From,
        To,
        Lose,
        ManBLose
    }

    /// <summary>
    /// Where a shot from one spot may land: ToLeft / ToRight of a rival spot (B) are player spots
    /// (A), those of a player spot are rival spots.
    /// </summary>
    [Serializable]
    public class ManStandingInfo
    {
        public string From;
        public string ToLeft;
        public string ToRight;

        public ManStandingInfo(string from, string toLeft, string toRight)
        {
            From = from;
            ToLeft = toLeft;
            ToRight = toRight;
        }
    }

    public delegate void Core_Event();

    public Core_Event Set_FromBall_Delegate;
    public Core_Event Set_ToBall_Delegate;
    public Core_Event Lose_Delegate;
    public Core_Event Touch_ManA_Table_Delegate;
    public Core_Event Touch_ManB_Table_Delegate;

    // Stage 1: the rival keeps to B1 and B2 and a B1 shot stays on the player's near spots A1 / A2.
    public List<ManStandingInfo> ManStandingInfoList_Normal = new List<ManStandingInfo>
    {
        new ManStandingInfo("B1", "A1", "A2"),
        new ManStandingInfo("B2", "A1", "A3"),
        new ManStandingInfo("B3", "A1", "A3"),
        new ManStandingInfo("A1", "B2", "B1"),
        new ManStandingInfo("A2", "B1", "B1"),
        new ManStandingInfo("A3", "B2", "B1")
    };

    // Later stages: B1 also plays wide to A3, A2 may go to B2 and A3 sends the rival out to B3.
    public List<ManStandingInfo> ManStandingInfoList_Galaxy = new List<ManStandingInfo>
    {
        new ManStandingInfo("B1", "A1", "A3"),
        new ManStandingInfo("B2", "A1", "A3"),
        new ManStandingInfo("B3", "A1", "A2"),
        new ManStandingInfo("A1", "B2", "B1"),
        new ManStandingInfo("A2", "B2", "B1"),
        new ManStandingInfo("A3", "B3", "B2")
    };

    [Header("Sprites")]
    public Sprite[] NormalSwingSequence;
    public Sprite[] BlackSwingSequence;
    public Sprite[] ManASwingSequenceTmp;
    public Sprite NormalTableSprite;
    public Sprite BlackTableSprite;
    public Sprite NormalWinSprite;
    public Sprite NormalLoseSprite;
    public Sprite BlackManWinSprite;
    public Sprite BlackManLoseSprite;

    [Header("Images")]
    public Image ManAImage;
    public Image ManBImage;
    public Image ManAA3Image;
    public Image ManAWinLoseImage;
    public Image ManBWinLoseImage;
    public Image ManASurpriseImage;
    public Image ManBSurpriseImage;
    public Image ManBFirstLookImage;
    public Image TableImage;
    public Image BallTrailImageTmp;
    public Text MissHitInfoText;
    public Text ManBNameTextLine1;
    public Text ManBNameTextLine2;

    [Header("State")]
    public SequenceStates SequenceState = SequenceStates.From;
    public string ManACurPos = "A1";
    public string ManAHitPos = "A1";
    public string ManBCurPos = "B1";
    public string ManBNextPos = "B1";
    public bool IsSwingHard = true;
    public bool IsManBLoseAtThisRound;
    public bool IsAbleToHitBack;
    public bool IsHitBack;
    public bool IsInSwingColddown;
    public int hitBackStartFrame = 16;

    private const int FromFrames = 36;
    private const int ToFrames = 24;
    private const int LoseFrames = 16;
    private const int TableFrame = 12;
    private const int HitBackEndFrame = 27;
    // The rival's first look lasts a little less than the scenes' 2.35 s touch block.
    private const float FirstLookTime = 2.2f;
    private const float ManASwingTime = 0.25f;

    private float fromBallFrameInterval = 0.023f;
    private float toBallFrameInterval = 0.023f;
    private float loseBallFrameInterval = 0.023f;
    private int curSpriteIndex;
    private int frameCount = FromFrames;
    private float frameTime;
    private float serveWait;
    private bool isServePending;
    private bool isRunning;
    private float manASwingLeft;
    private float manBSwingLeft;
    private float manBSwingTime;

    public int curSpriteIndex_Getter
    {
        get { return curSpriteIndex; }
    }

    /// <summary>
    /// Back to the start spots with the loop stopped; empty sprite arrays get one blank frame so
    /// [0] always works.
    /// </summary>
    public void Init()
    {
        ResetOnLeaveScene();
        NormalSwingSequence = OneFrameAtLeast(NormalSwingSequence);
        BlackSwingSequence = OneFrameAtLeast(BlackSwingSequence);
        ManASwingSequenceTmp = NormalSwingSequence;
        ManACurPos = "A1";
        ManAHitPos = "A1";
        ManBCurPos = "B1";
        ManBNextPos = "B1";
    }

    /// <summary>
    /// The rival serves from ManBCurPos: at once, or after its first look when firstLook is true.
    /// </summary>
    public void StartRun(bool firstLook)
    {
        ManBNextPos = ManBCurPos;
        curSpriteIndex = 0;
        IsManBLoseAtThisRound = false;
        IsAbleToHitBack = false;
        IsHitBack = false;
        serveWait = firstLook ? FirstLookTime : 0f;
        isServePending = true;
        isRunning = true;
    }

    public void StopRun()
    {
        isRunning = false;
        IsAbleToHitBack = false;
    }

    public void ResetOnLeaveScene()
    {
        StopRun();
        IsHitBack = false;
        IsManBLoseAtThisRound = false;
        IsInSwingColddown = false;
        manASwingLeft = 0f;
        manBSwingLeft = 0f;
        SequenceState = SequenceStates.From;
    }

    /// <summary>
    /// Plays the player's swing; inside the hit window at the ball's spot it returns the ball.
    /// The scene reads curSpriteIndex_Getter in Set_ToBall, so the return starts after it.
    /// </summary>
    public void ManASwing()
    {
        manASwingLeft = ManASwingTime;
        if (SequenceState == SequenceStates.From && IsAbleToHitBack && ManACurPos == ManAHitPos)
        {
            IsAbleToHitBack = false;
            IsHitBack = true;
            SequenceState = SequenceStates.To;
            frameCount = ToFrames;
            Raise(Set_ToBall_Delegate);
            curSpriteIndex = 0;
            frameTime = 0f;
        }
    }

    /// <summary>
    /// Picks the named sequence that plays next; its kind gives its frame count.
    /// </summary>
    public void ChangeSequence(string sequenceName)
    {
        if (sequenceName.StartsWith("To-"))
        {
            frameCount = ToFrames;
        }
        else if (sequenceName.StartsWith("Lose-"))
        {
            frameCount = LoseFrames;
        }
        else
        {
            frameCount = FromFrames;
        }
    }

    /// <summary>
    /// Shows the ball's trail for the named path (its art is the trail image).
    /// </summary>
    public void ChangeTrailImage(string trailName)
    {
        BallTrailImageTmp.enabled = true;
    }

    public void SetFromBallFrameInterval(float interval)
    {
        fromBallFrameInterval = interval;
    }

    public void SetToBallFrameInterval(float interval)
    {
        toBallFrameInterval = interval;
    }

    public void SetLoseBallFrameInterval(float interval)
    {
        loseBallFrameInterval = interval;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (manASwingLeft > 0f)
        {
            manASwingLeft -= deltaTime;
            ShowSwing(ManAImage, ManASwingSequenceTmp, manASwingLeft, ManASwingTime);
            if (manASwingLeft <= 0f)
            {
                IsInSwingColddown = false;
            }
        }
        if (manBSwingLeft > 0f)
        {
            manBSwingLeft -= deltaTime;
            ShowSwing(ManBImage, NormalSwingSequence, manBSwingLeft, manBSwingTime);
        }
        // The rally holds while the settings button has the match paused.
        GameMgr gameMgr = Singleton<GameMgr>.Instance;
        if (!isRunning || (gameMgr != null && gameMgr.Settings.IsSettingShow))
        {
            return;
        }
        if (isServePending)
        {
            serveWait -= deltaTime;
            if (serveWait > 0f)
            {
                return;
            }
            isServePending = false;
            NextShot();
            ManBSwing();
            return;
        }
        frameTime += deltaTime;
        while (isRunning && frameTime >= CurFrameInterval())
        {
            frameTime -= CurFrameInterval();
            NextFrame();
        }
    }

    private void NextFrame()
    {
        curSpriteIndex++;
        if (SequenceState == SequenceStates.From)
        {
            if (curSpriteIndex == TableFrame)
            {
                Raise(Touch_ManA_Table_Delegate);
            }
            IsAbleToHitBack = curSpriteIndex >= hitBackStartFrame && curSpriteIndex <= HitBackEndFrame;
            if (curSpriteIndex > HitBackEndFrame)
            {
                SequenceState = SequenceStates.Lose;
                MissHitInfoText.text = "Miss";
                MissHitInfoText.color = new Color(MissHitInfoText.color.r, MissHitInfoText.color.g, MissHitInfoText.color.b, 1f);
                Raise(Lose_Delegate);
            }
            return;
        }
        if (SequenceState == SequenceStates.To)
        {
            if (curSpriteIndex == TableFrame)
            {
                Raise(Touch_ManB_Table_Delegate);
                if (!IsManBLoseAtThisRound)
                {
                    ManBSwing();
                }
            }
            if (curSpriteIndex >= frameCount - 1)
            {
                NextShot();
            }
            return;
        }
        // Lose (the ball past the player) or ManBLose (past the rival): hold on the last frame
        // until the next StartRun.
        if (curSpriteIndex >= frameCount - 1)
        {
            isRunning = false;
        }
    }

    /// <summary>
    /// The rival's shot. When the scene answers with ManBLose the rival misses and the lose
    /// sequence plays instead.
    /// </summary>
    private void NextShot()
    {
        SequenceState = SequenceStates.From;
        IsAbleToHitBack = false;
        IsHitBack = false;
        frameCount = FromFrames;
        Raise(Set_FromBall_Delegate);
        curSpriteIndex = 0;
        frameTime = 0f;
    }

    private void ManBSwing()
    {
        manBSwingTime = IsSwingHard ? 0.15f : 0.3f;
        manBSwingLeft = manBSwingTime;
    }

    private float CurFrameInterval()
    {
        float interval = SequenceState == SequenceStates.From ? fromBallFrameInterval : (SequenceState == SequenceStates.To ? toBallFrameInterval : loseBallFrameInterval);
        return Mathf.Max(interval, 0.001f);
    }

    private void ShowSwing(Image image, Sprite[] sequence, float timeLeft, float swingTime)
    {
        int index = timeLeft > 0f ? (int)((1f - timeLeft / swingTime) * sequence.Length) : 0;
        image.sprite = sequence[Mathf.Clamp(index, 0, sequence.Length - 1)];
    }

    private static Sprite[] OneFrameAtLeast(Sprite[] sequence)
    {
        return sequence == null || sequence.Length == 0 ? new Sprite[1] : sequence;
    }

    private static void Raise(Core_Event coreEvent)
    {
        if (coreEvent != null)
        {
            coreEvent();
        }
    }
}
