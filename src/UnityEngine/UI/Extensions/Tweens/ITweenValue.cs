/*
 * Internal tween target contract: takes progress through TweenValue, exposes duration and
 * time-scale choice, validates and finishes.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
        void Finished();
    }
}
