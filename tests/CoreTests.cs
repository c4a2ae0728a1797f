using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests
{
    private readonly List<string> log = new List<string>();

    // A core wired like a scene wires it: each delegate logged, positions and sequences picked from
    // the Normal standing table.
    private Core NewCore()
    {
        EngineHost.Reset();
        Core core = new GameObject("Core").AddComponent<Core>();
        core.Init();
        core.Set_FromBall_Delegate += () =>
        {
            log.Add("From");
            core.ManBCurPos = core.ManBNextPos;
            core.ManAHitPos = core.ManStandingInfoList_Normal.Find(x => x.From == core.ManBCurPos).ToLeft;
            core.ChangeSequence("From-" + core.ManBCurPos + "-" + core.ManAHitPos + " Image");
        };
        core.Set_ToBall_Delegate += () =>
        {
            log.Add("To");
            core.ManBNextPos = core.ManStandingInfoList_Normal.Find(x => x.From == core.ManAHitPos).ToRight;
            core.ChangeSequence("To-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
        };
        core.Lose_Delegate += () => log.Add("Lose");
        core.Touch_ManA_Table_Delegate += () => log.Add("TableA");
        core.Touch_ManB_Table_Delegate += () => log.Add("TableB");
        // 3 engine frames per ball frame, so a test can stop on any ball frame.
        core.SetFromBallFrameInterval(0.05f);
        core.SetToBallFrameInterval(0.05f);
        core.SetLoseBallFrameInterval(0.05f);
        return core;
    }

    // Runs frames until done, for at most 10 s of engine time.
    private static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            EngineHost.Frame();
        }
        Assert.True(done());
    }

    [Fact]
    public void RallyReturnsInsideWindowAndLosesOnceOtherwise()
    {
        Core core = NewCore();
        core.StartRun(false);
        FramesUntil(() => core.IsAbleToHitBack);
        Assert.Equal(new[] { "From", "TableA" }, log);

        core.ManACurPos = core.ManAHitPos;
        core.ManASwing();
        Assert.Equal(Core.SequenceStates.To, core.SequenceState);
        FramesUntil(() => log.Count == 5);
        Assert.Equal(new[] { "From", "TableA", "To", "TableB", "From" }, log);

        // No swing: the shot ends, Lose is raised once and the core holds.
        EngineHost.Run(5f);
        Assert.Equal(new[] { "From", "TableA", "To", "TableB", "From", "TableA", "Lose" }, log);
        Assert.Equal(Core.SequenceStates.Lose, core.SequenceState);

        // A swing at the wrong spot inside the window does not return the ball.
        log.Clear();
        core.StartRun(false);
        FramesUntil(() => core.curSpriteIndex_Getter == core.hitBackStartFrame);
        core.ManACurPos = core.ManAHitPos == "A1" ? "A2" : "A1";
        core.ManASwing();
        EngineHost.Run(5f);
        Assert.Equal(new[] { "From", "TableA", "Lose" }, log);

        // StopRun mid-shot: nothing more is raised.
        log.Clear();
        core.StartRun(false);
        EngineHost.Run(0.2f);
        core.StopRun();
        EngineHost.Run(5f);
        Assert.Equal(new[] { "From" }, log);
    }

    [Fact]
    public void WindowEdgesCooldownAndManBLoseHold()
    {
        Core core = NewCore();
        core.StartRun(false);
        core.ManACurPos = "A1";

        // One frame before the window: a whiff; the cooldown the scene set ends with the swing.
        FramesUntil(() => core.curSpriteIndex_Getter == core.hitBackStartFrame - 1);
        core.IsInSwingColddown = true;
        core.ManASwing();
        Assert.False(core.IsHitBack);
        EngineHost.Run(0.3f);
        Assert.False(core.IsInSwingColddown);

        // The window stays open up to the frame the ball is lost; after it a swing does nothing.
        bool wasOpen = false;
        FramesUntil(() =>
        {
            bool lost = core.SequenceState != Core.SequenceStates.From;
            wasOpen = lost ? wasOpen : core.IsAbleToHitBack;
            return lost;
        });
        Assert.True(wasOpen);
        Assert.False(core.IsAbleToHitBack);
        core.ManASwing();
        Assert.Equal(Core.SequenceStates.Lose, core.SequenceState);

        // First frame of the window: returned, and Set_ToBall still reads that frame (sweet spot).
        // The scene then answers the next shot with ManBLose: the lose sequence plays and the core
        // holds until StartRun(false) serves again.
        int hitFrame = -1;
        core.Set_ToBall_Delegate += () => hitFrame = core.curSpriteIndex_Getter;
        core.Set_FromBall_Delegate += () =>
        {
            if (log.Count > 1)
            {
                core.SequenceState = Core.SequenceStates.ManBLose;
                core.ChangeSequence("Lose-" + core.ManAHitPos + "-" + core.ManBNextPos + " Image");
            }
        };
        log.Clear();
        core.StartRun(false);
        FramesUntil(() => core.curSpriteIndex_Getter == core.hitBackStartFrame);
        core.ManASwing();
        Assert.Equal(core.hitBackStartFrame, hitFrame);
        EngineHost.Run(5f);
        Assert.Equal(new[] { "From", "TableA", "To", "TableB", "From" }, log);
        Assert.Equal(Core.SequenceStates.ManBLose, core.SequenceState);

        log.Clear();
        core.StartRun(false);
        EngineHost.Frame();
        Assert.Equal(Core.SequenceStates.From, core.SequenceState);
        Assert.Equal(new[] { "From" }, log);
    }
}
