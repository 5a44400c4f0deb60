/*
 * Animates one UI element onto and off the screen by tweening its alpha, scale or anchored
 * position away from or back to the layout it rests in, and can start a looping idle tween once
 * the entrance ends. Init captures those resting values and the off-screen points the first time
 * AnimateIn or AnimateOut runs, so the layout must be final by then. Each entrance or exit first
 * removes the running tweens, then hands the caller's callback to the tween whose end marks
 * completion, or calls it at once for None. Update restarts the idle tween when its inspector
 * settings change.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleTween;
using DarkTonic.MasterAudio;

public class MenuFactor : MonoBehaviour
{
    // This scirpt is used to animate a UI element's entrance and exit, and includes an idle animation.
    // The final settled resting position of the UI Element is assumed to be where you place it.
    public enum AnimType {None, Fade, Scale, ScaleFade, SlideScreenLeft, SlideScreenRight, SlideScreenTop, SlideScreenBottom, SlideFadeLeft, SlideFadeRight, SlideFadeTop, SlideFadeBottom}
    [Header("In Transition")]
    public AnimType inAnim = AnimType.SlideScreenRight;
    public Easing easingIn = Easing.EaseOutBack;

	[Header("Out Transition")]
	public AnimType outAnim = AnimType.SlideScreenLeft;
    public Easing easingOut = Easing.EaseInBack;

    public float animTimeIn;
    public float animTimeOut = 0.4f;
    /// <summary>
    /// delayIn and animTimeIn also set when the idle tween begins, since DoIdleAnim delays it by
    /// their sum.
    /// </summary>
    public float delayIn;
    public float delayOut;

    [Header("Idle Anim")]
    public IdleAnim idleAnim;
    public IdleAnimType idleAnimType;
    public float idleAnimTime = 2f;
    public float idleAnimStrength = 1f;
    public enum IdleAnim {None, Sine, Pulse, Bounce, Wobble}
	public enum IdleAnimType {Scale, Rotate, PositionX, PositionY}
    
    /// <summary>
    /// These and lastIdleAnim and lastIdleAnimType hold the idle settings DoIdleAnim last applied;
    /// Update compares against them to spot inspector edits.
    /// </summary>
    private float lastIdleAnimTime = 2f;
    private float lastIdleAnimStrength = 1f;

	RectTransform rect;
    CanvasRenderer canvasRenderer;
    CanvasGroup canvasGroup;
    Tween tween, fadeTween, idleTween;
    Vector2 startPos;
    Vector3 startScale;
    /// <summary>
    /// Anchored positions the element slides in from and out to, fixed once in Init.
    /// </summary>
    Vector2 offScreenPosInAnim;
    Vector2 offScreenPosOutAnim;
    float startAlpha;
    Vector3 startRotation;
    IdleAnim lastIdleAnim;
    IdleAnimType lastIdleAnimType;
    bool doneInit;

	/// <summary>
	/// Runs once, from the first AnimateIn or AnimateOut; it needs a parent Canvas, whose rect
	/// bounds the slide-screen positions.
	/// </summary>
	void Init()
	{
		rect = GetComponent<RectTransform>();
        canvasRenderer = GetComponent<CanvasRenderer>();
        canvasGroup = GetComponent<CanvasGroup>();
        
        startPos = rect.anchoredPosition;
        startScale = rect.localScale;
        startRotation = rect.eulerAngles;
        
        // Only the plain Fade type is checked here; when it trips, both anims become None, so the
        // element snaps in and out and callbacks run at once.
        if (canvasRenderer == null && canvasGroup == null)
        {
            if (inAnim == AnimType.Fade || outAnim == AnimType.Fade)
            {
                Debug.LogError("Cannot fade menu item without a CanvasRenderer or CanvasGroup component");
                inAnim = outAnim = AnimType.None;
            }
        }

        // Fade-ins return to this alpha; GetAlpha yields 1 when neither alpha component exists.
        startAlpha = GetAlpha();

        offScreenPosInAnim = GetOffScreenPos(inAnim, GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect, rect);
        offScreenPosOutAnim = GetOffScreenPos(outAnim, GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect, rect);

        doneInit = true;
	}

    /// <summary>
    /// SlideScreen types place the anchored position half the item's scaled width or height past
    /// the canvas rect edge, keeping the other axis; e.g. canvas x from -400 to 400 and a 200-wide
    /// item at scale 1 gives SlideScreenRight x = 400 + 0.5 × 200 × 1 = 500. SlideFade types offset
    /// 250 units from the current anchored position. Other types get zero, which neither animate
    /// method reads.
    /// </summary>
    Vector2 GetOffScreenPos(AnimType anim, Rect canvasRect, RectTransform item)
    {
        switch (anim)
        {
            case AnimType.SlideScreenLeft:
                return new Vector2(canvasRect.min.x - 0.5f * item.rect.width * item.localScale.x, item.anchoredPosition.y);
            case AnimType.SlideFadeLeft:
                return new Vector2(item.anchoredPosition.x - 250f, item.anchoredPosition.y);
            case AnimType.SlideScreenRight:
                return new Vector2(canvasRect.max.x + 0.5f * item.rect.width * item.localScale.x, item.anchoredPosition.y);
            case AnimType.SlideFadeRight:
                return new Vector2(item.anchoredPosition.x + 250f, item.anchoredPosition.y);
            case AnimType.SlideScreenTop:
                return new Vector2(item.anchoredPosition.x, canvasRect.max.y + 0.5f * item.rect.height * item.localScale.y);
            case AnimType.SlideFadeTop:
                return new Vector2(item.anchoredPosition.x, item.anchoredPosition.y + 250f);
            case AnimType.SlideScreenBottom:
                return new Vector2(item.anchoredPosition.x, canvasRect.min.y - 0.5f * item.rect.height * item.localScale.y);
            case AnimType.SlideFadeBottom:
                return new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 250f);
            default:
                return Vector2.zero;
        }
    }

	/// <summary>
	/// CanvasRenderer wins over CanvasGroup when both exist; with neither, setting does nothing.
	/// </summary>
	void SetAlpha(float alpha)
	{
		if (canvasRenderer != null)
			canvasRenderer.SetAlpha(alpha);
		else if (canvasGroup != null)
			canvasGroup.alpha = alpha;
	}

	/// <summary>
	/// Reads the same component SetAlpha writes, so the fade tween's getter and setter agree.
	/// </summary>
	float GetAlpha()
	{
		if (canvasRenderer != null)
			return canvasRenderer.GetAlpha();
		else if (canvasGroup != null)
			return canvasGroup.alpha;
		else
			return 1f;
	}

	/// <summary>
	/// The callback fires once: from the fade tween for plain Fade, from the scale or slide tween
	/// for every other animated type (so ScaleFade and SlideFade wait on motion, not alpha), or at
	/// once for None.
	/// </summary>
	public void AnimateIn(Callback callback)
	{
		if (!doneInit)
			Init();
		
        // Stop any previous tweens.
        SimpleTweener.RemoveTween(tween);
        SimpleTweener.RemoveTween(fadeTween);
        SimpleTweener.RemoveTween(idleTween);
        tween = fadeTween = idleTween = null;

        // start the idle anim
        DoIdleAnim();

        // See if we need fade the alpha.
        bool fade = (inAnim == AnimType.Fade) || (inAnim == AnimType.ScaleFade) || (inAnim == AnimType.SlideFadeLeft) || (inAnim == AnimType.SlideFadeRight) || (inAnim == AnimType.SlideFadeTop) || (inAnim == AnimType.SlideFadeBottom);

        // Fade the alpha of the menu element.
        if (fade)
        {
            // Fade starts from the resting position and scale at zero alpha; for combined types
            // the scale or slide branch below overwrites position and scale.
            rect.anchoredPosition = startPos;
            rect.localScale = startScale;
            SetAlpha(0f);

            fadeTween = SimpleTweener.AddTween<float>(delegate { return GetAlpha(); }, delegate (float x) { SetAlpha(x); }, startAlpha, animTimeIn).Delay(delayIn).Ease(easingIn);
            if (inAnim == AnimType.Fade)
                fadeTween.OnCompleted(callback);
        }
		else
		{
			// Restores alpha that an earlier fade-out may have left at 0.
			SetAlpha(startAlpha);
		}
        
        // Start the scale tween.
        if (inAnim == AnimType.Scale || inAnim == AnimType.ScaleFade)
        {
            rect.anchoredPosition = startPos;
            // Scale grows from zero to the resting scale at the resting position.
            rect.localScale = Vector3.zero;
            tween = SimpleTweener.AddTween<Vector3>(delegate { return rect.localScale; }, delegate (Vector3 x) { rect.localScale = x; }, startScale, animTimeIn).Delay(delayIn).Ease(easingIn).OnCompleted(callback);
        }
        
        // Start the movement tween.
        else if (inAnim == AnimType.SlideScreenLeft || inAnim == AnimType.SlideScreenRight || inAnim == AnimType.SlideScreenTop ||
                inAnim == AnimType.SlideScreenBottom || inAnim == AnimType.SlideFadeLeft || inAnim == AnimType.SlideFadeRight ||
                inAnim == AnimType.SlideFadeTop || inAnim == AnimType.SlideFadeBottom)
        {
            // Slides from the off-screen point to startPos at resting scale.
            rect.anchoredPosition = offScreenPosInAnim;
            rect.localScale = startScale;
            tween = SimpleTweener.AddTween<Vector2>(delegate { return rect.anchoredPosition; }, delegate (Vector2 x) { rect.anchoredPosition = x; }, startPos, animTimeIn).Delay(delayIn).Ease(easingIn).OnCompleted(callback);
        }
        else if (inAnim == AnimType.None && callback != null)
            callback();
	}
    
	/// <summary>
	/// Nothing is reset first, so the exit runs from the element's current state, including any
	/// offset the removed idle tween left, toward zero alpha, zero scale or offScreenPosOutAnim;
	/// callback routing matches AnimateIn, and no idle tween is restarted.
	/// </summary>
	public void AnimateOut(Callback callback)
	{
		if (!doneInit)
			Init();

		// Stop any previous tweens.
        SimpleTweener.RemoveTween(tween);
        SimpleTweener.RemoveTween(fadeTween);
        SimpleTweener.RemoveTween(idleTween);
        tween = fadeTween = idleTween = null;

        // See if we need fade the alpha.
        bool fade = (outAnim == AnimType.Fade) || (outAnim == AnimType.ScaleFade) || (outAnim == AnimType.SlideFadeLeft) || (outAnim == AnimType.SlideFadeRight) || (outAnim == AnimType.SlideFadeTop) || (outAnim == AnimType.SlideFadeBottom);
        
        // Fade the alpha of the menu element.
        if (fade)
        {
			fadeTween = SimpleTweener.AddTween<float>(delegate { return GetAlpha(); }, delegate (float x) { SetAlpha(x); }, 0f, animTimeOut).Delay(delayOut).Ease(easingOut);
            if (outAnim == AnimType.Fade)
                fadeTween.OnCompleted(callback);
        }
        
        // Start the scale tween.
        if (outAnim == AnimType.Scale || outAnim == AnimType.ScaleFade)
        {
            tween = SimpleTweener.AddTween<Vector3>(delegate { return rect.localScale; }, delegate (Vector3 x) { rect.localScale = x; }, Vector3.zero, animTimeOut).Delay(delayOut).Ease(easingOut).OnCompleted(callback);
        }
        
        // Start the movement tween.
        else if (outAnim == AnimType.SlideScreenLeft || outAnim == AnimType.SlideScreenRight || outAnim == AnimType.SlideScreenTop ||
                outAnim == AnimType.SlideScreenBottom || outAnim == AnimType.SlideFadeLeft || outAnim == AnimType.SlideFadeRight ||
                outAnim == AnimType.SlideFadeTop || outAnim == AnimType.SlideFadeBottom)
        {
            tween = SimpleTweener.AddTween<Vector2>(delegate { return rect.anchoredPosition; }, delegate (Vector2 x) { rect.anchoredPosition = x; }, offScreenPosOutAnim, animTimeOut).Delay(delayOut).Ease(easingOut).OnCompleted(callback);
        }
        else if (outAnim == AnimType.None && callback != null)
            callback();
    }

    /// <summary>
    /// Builds one looping tween from a stored rest value toward a displaced target scaled by
    /// idleAnimStrength; the getters return the stored rest values rather than the live transform,
    /// so every run starts from rest.
    /// </summary>
    void DoIdleAnim()
    {
        //stop any currentAnim
        SimpleTweener.RemoveTween(idleTween);
        idleTween = null;

        if (idleAnim != IdleAnim.None)
        {
            Easing idleEase = GetIdleEase(idleAnim);
            // The idle motion waits for the entrance delay plus its length; a restart from Update
            // waits that long again.
            float startDelay = delayIn + animTimeIn;

            if (idleAnimType == IdleAnimType.Scale)
            {
                // Strength 1 gives 1.2 × the resting scale; strength 0 gives no visible motion.
                float scaleCoeff = 1f + 0.2f * idleAnimStrength;
                idleTween = SimpleTweener.AddTween<Vector3>(delegate { return startScale; }, delegate (Vector3 x) { rect.localScale = x; }, scaleCoeff * startScale, idleAnimTime).Delay(startDelay).Ease(idleEase).Loop(true);
            }
            else if (idleAnimType == IdleAnimType.Rotate)
            {
                // Subtracts 15 × strength degrees from the z rotation.
                idleTween = SimpleTweener.AddTween<Vector3>(delegate { return startRotation; }, delegate (Vector3 x) { rect.eulerAngles = x; }, startRotation - 15f * idleAnimStrength * Vector3.forward, idleAnimTime).Delay(startDelay).Ease(idleEase).Loop(true);
            }
            else if (idleAnimType == IdleAnimType.PositionX)
            {
                // The offset is a quarter of sizeDelta times strength, e.g. 0.25 × 1 × 200 = 50
                // units for a 200-wide rect.
                idleTween = SimpleTweener.AddTween<Vector2>(delegate { return startPos; }, delegate (Vector2 x) { rect.anchoredPosition = x; }, startPos + 0.25f * idleAnimStrength * rect.sizeDelta.x * Vector2.right, idleAnimTime).Delay(startDelay).Ease(idleEase).Loop(true);
            }
            else if (idleAnimType == IdleAnimType.PositionY)
            {
                idleTween = SimpleTweener.AddTween<Vector2>(delegate { return startPos; }, delegate (Vector2 x) { rect.anchoredPosition = x; }, startPos + 0.25f * idleAnimStrength * rect.sizeDelta.y * Vector2.up, idleAnimTime).Delay(startDelay).Ease(idleEase).Loop(true);
            }
        }

        // cache last used parameters
        lastIdleAnim = idleAnim;
        lastIdleAnimType = idleAnimType;
        lastIdleAnimTime = idleAnimTime;
        lastIdleAnimStrength = idleAnimStrength;
    }

    /// <summary>
    /// None maps to EaseIn, though DoIdleAnim only calls this when idleAnim is not None.
    /// </summary>
    Easing GetIdleEase(IdleAnim animType)
    {
        switch (animType)
        {
            case IdleAnim.Sine:
                return Easing.EaseSine;
            case IdleAnim.Pulse:
                return Easing.EaseKick;
            case IdleAnim.Bounce:
                return Easing.EaseKickBounce;
            case IdleAnim.Wobble:
                return Easing.EaseKickWobble;
            default:
                return Easing.EaseIn;
        }
    }

    /// <summary>
    /// Only a live idleTween is watched, so edits are ignored while idle is None or after
    /// AnimateOut clears it.
    /// </summary>
    void Update()
    {
        // Allow inspector tweaking of idle animations while in play mode.
        if (idleTween != null)
        {
            if (lastIdleAnim != idleAnim || lastIdleAnimType != idleAnimType || lastIdleAnimTime != idleAnimTime || lastIdleAnimStrength != idleAnimStrength)
            {
                // Resetting all three transform parts keeps a switch of idle type from leaving,
                // say, a tilt behind when the new tween only drives scale.
                rect.localScale = startScale;
                rect.anchoredPosition = startPos;
                rect.eulerAngles = startRotation;
                DoIdleAnim();
            }
        }
    }
}
