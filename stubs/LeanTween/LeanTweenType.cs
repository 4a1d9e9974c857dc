// Stand-in for LeanTween's LeanTweenType: the easing curves a tween can follow.
/// <summary>
/// Easing curves. In the stand-in every curve is a straight line except easeShake, which goes to the
/// target and back (so a shake ends where it started).
/// </summary>
public enum LeanTweenType
{
	linear,
	easeInExpo,
	easeInOutExpo,
	easeInOutSine,
	easeInBack,
	easeOutBack,
	easeInOutElastic,
	easeShake,
}
