/*
 * Animates a loading title made of seven child objects named L, O, A, D, I, N and G. Each letter
 * drops from world y 6 to its placed height, then bobs. Start queues both tween groups at once,
 * and staggered delays chain them so each letter's bob begins as its drop ends.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {

        // Drop durations grow by 0.1 s per letter, so the letters land one after another between
        // 1.0 and 1.6 s. Estimated time keeps the tweens moving while Time.timeScale is zero.
        this.moveFromY(gameObject.transform.FindChild("L").gameObject, 6.0f, 1.00f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("O").gameObject, 6.0f, 1.10f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("A").gameObject, 6.0f, 1.20f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("D").gameObject, 6.0f, 1.30f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("I").gameObject, 6.0f, 1.40f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("N").gameObject, 6.0f, 1.50f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);
        this.moveFromY(gameObject.transform.FindChild("G").gameObject, 6.0f, 1.60f).setEase(LeanTweenType.easeInOutExpo).setUseEstimatedTime(true);

        // Each delay equals that letter's drop duration, so the bob starts only once the letter
        // has landed. It then moves toward world y 0.25 and back every 0.6 s. Each named child
        // must exist, or .gameObject throws.
        LeanTween.moveY(gameObject.transform.FindChild("L").gameObject, 0.25f, 0.6f).setDelay(1.0f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("O").gameObject, 0.25f, 0.6f).setDelay(1.1f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("A").gameObject, 0.25f, 0.6f).setDelay(1.2f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("D").gameObject, 0.25f, 0.6f).setDelay(1.3f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("I").gameObject, 0.25f, 0.6f).setDelay(1.4f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("N").gameObject, 0.25f, 0.6f).setDelay(1.5f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
        LeanTween.moveY(gameObject.transform.FindChild("G").gameObject, 0.25f, 0.6f).setDelay(1.6f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setUseEstimatedTime(true);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Moves the object to world y `to` at once and returns a tween back to its saved world y.
    /// </summary>
    LTDescr moveFromY(GameObject gameObject, float to, float time)
    {
        // The height is read before it is overwritten, because it becomes the tween's target.
        float position = gameObject.transform.position.y;
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, to, gameObject.transform.position.z);
        return LeanTween.moveY(gameObject, position, time);
    }

    void StartIdleAnimation(object _child)
    {
        // Unlike the bobs in Start, this one has no delay and no estimated time, so it starts at
        // once and stops while Time.timeScale is zero. The argument's ToString() must name a
        // child.
        LeanTween.moveY(gameObject.transform.FindChild(_child.ToString()).gameObject, 0.25f, 0.6f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
    }
}
