/*
 * Plays the tween components and TweenTest through FrameLoop, each test first resetting the loop
 * so earlier objects and time do not carry over. Vector results are checked with TestHost's Near
 * rather than exact equality.
 */
using UnityEngine;
using Xunit;
using static TestHost;

public class NetTests
{
    [Fact]
    public void TweenPosition_PlayForward_ReachesToAndFinishes_ResetRestoresFrom()
    {
        FrameLoop.Reset();
        var tw = new GameObject("pos").AddComponent<TweenPosition>();
        tw.from = new Vector3(1, 2, 3); tw.to = new Vector3(0, 100, 0); tw.duration = 0.2f;
        int finished = 0;
        tw.SetOnFinished(() => finished++);
        // ResetToBeginning places the object at from before any frame runs.
        tw.ResetToBeginning();
        Assert.True(Near(tw.transform.localPosition, tw.from));
        tw.PlayForward();
        Assert.True(FrameLoop.RunUntil(() => finished > 0, 5));
        Assert.True(Near(tw.transform.localPosition, tw.to));
        tw.ResetToBeginning();
        Assert.True(Near(tw.transform.localPosition, tw.from));
    }

    [Fact]
    public void UITweener_ResetWhilePlaying_StopsWithoutFinishing()
    {
        FrameLoop.Reset();
        var tw = new GameObject("scale").AddComponent<TweenScale>();
        tw.from = Vector3.one; tw.to = new Vector3(3, 3, 3); tw.duration = 1f;
        int finished = 0;
        tw.SetOnFinished(() => finished++);
        tw.PlayForward();
        Assert.True(FrameLoop.RunUntil(() => tw.transform.localScale.x > 1.2f, 5));
        tw.ResetToBeginning();
        // The 0.2 run would let a still-running tween advance or finish, yet the scale stays at
        // from and finished stays 0.
        FrameLoop.RunUntil(() => false, 0.2f);
        Assert.True(Near(tw.transform.localScale, Vector3.one));
        Assert.Equal(0, finished);
    }

    [Fact]
    public void TweenRotation_Relative_TurnsByToFromTheCurrentAngles()
    {
        FrameLoop.Reset();
        var tw = new GameObject("rot").AddComponent<TweenRotation>();
        tw.from = new Vector3(0, 0, 30); tw.to = new Vector3(0, 0, 90); tw.isRelative = true; tw.duration = 0.1f;
        bool done = false;
        tw.SetOnFinished(() => done = true);
        tw.ResetToBeginning();
        tw.PlayForward();
        Assert.True(FrameLoop.RunUntil(() => done, 5));
        // isRelative adds to onto the angle at reset, so 30 plus 90 ends at 120 degrees.
        Assert.Equal(120f, tw.transform.localEulerAngles.z, 2);
    }

    [Fact]
    public void TweenAlpha_DelayedYoyoOfTwoLoops_EndsBackAtFrom()
    {
        FrameLoop.Reset();
        var go = new GameObject("alpha");
        var tw = go.AddComponent<TweenAlpha>();
        // Two yoyo loops run from 0.2 up to 1 and back, after a 0.2 start delay, so the tween ends
        // at from.
        tw.from = 0.2f; tw.to = 1f; tw.duration = 0.15f; tw.loops = 2; tw.loopType = DG.Tweening.LoopType.Yoyo; tw.startDelay = 0.2f;
        int finished = 0;
        tw.SetOnFinished(() => finished++);
        tw.ResetToBeginning();
        FrameLoop.Step(); // the next frame's time is not the set-up's
        tw.PlayForward();
        FrameLoop.Step();
        // TweenAlpha's value is read from the object's CanvasGroup.
        Assert.Equal(0.2f, go.GetComponent<CanvasGroup>().alpha); // still in the delay
        Assert.True(FrameLoop.RunUntil(() => finished > 0, 5));
        Assert.Equal(0.2f, go.GetComponent<CanvasGroup>().alpha, 3);
        // The finished callback fires once after both loops, not once per loop.
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TweenTest_KeyA_MovesUp100_KeyS_ReplaysFromFrom()
    {
        FrameLoop.Reset();
        var go = new GameObject("tweentest");
        var tw = go.AddComponent<TweenPosition>();
        go.AddComponent<TweenTest>().tween = tw;
        // TweenTest plays the tween to 100 up on A and replays it from from on S, so one frame
        // after S the y value is below 50 before it climbs back.
        Input.PressKey(KeyCode.A);
        Assert.True(FrameLoop.RunUntil(() => Near(go.transform.localPosition, new Vector3(0, 100, 0)), 5));
        Input.PressKey(KeyCode.S);
        FrameLoop.Step();
        Assert.True(go.transform.localPosition.y < 50);
        Assert.True(FrameLoop.RunUntil(() => Near(go.transform.localPosition, new Vector3(0, 100, 0)), 5));
    }
}
