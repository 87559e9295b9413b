/*
 * Key-driven check of a TweenPosition: A sets a move from (0,0,0) to (0,100,0) over 0.5 seconds
 * with a finish log and plays it, and S resets to "from" and plays again.
 */
using UnityEngine;

public class TweenTest : MonoBehaviour
{
    public TweenPosition tween;

    // 测试 TweenPosition
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            tween.from = new Vector3(0, 0, 0);
            tween.to = new Vector3(0, 100, 0);

            tween.SetOnFinished(() => 
            {
                Debug.Log("--- 动画播放完成");
            });

            tween.duration = 0.5f;
            // No reset here, so the move starts wherever the transform currently is.
            tween.PlayForward();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
