/*
 * Button show and idle animation choices; NONE is last in each, so the defaults are BY_SCALE and
 * HEARTBEAT.
 */
namespace ButtonBasicsAnimations
{
    public enum DisplayingAnimations
    {
        BY_SCALE,
        BY_OPACITY,
        NONE,
    }

    public enum IdleAnimations
    {
        HEARTBEAT,
        NONE,
    }
}
