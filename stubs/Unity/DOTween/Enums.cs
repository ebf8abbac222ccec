// Stand-in for DOTween's enums and callback delegates (outside Unity asset): only what the game's scripts use.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InExpo,
        InOutExpo,
        OutCirc,
        InOutCirc,
        OutBack,
        InOutBack,
        OutElastic,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        /// <summary>Turns the shortest way, never beyond 360 degrees.</summary>
        Fast,

        /// <summary>Turns by the raw difference of the euler angles, so 360 makes a full turn.</summary>
        FastBeyond360
    }

    public enum ScrambleMode
    {
        None,
        Uppercase
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
