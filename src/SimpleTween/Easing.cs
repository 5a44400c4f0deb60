namespace SimpleTween
{
    //https://easings.net/en
    /// <summary>
    /// Values follow declaration order; Unity stores enum fields as numbers, so append new
    /// styles only.
    /// </summary>
    public enum Easing : int
    {
        EaseLinear, EaseIn, EaseOut, EaseInOut, EaseInBack,
        EaseOutBack, EaseInElastic, EaseOutElastic, 
        EaseInBounce, EaseOutBounce, EaseKick, EaseKickBounce, EaseKickWobble,
        EaseSine
    }
}
