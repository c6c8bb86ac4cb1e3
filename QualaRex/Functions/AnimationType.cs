/*
 * Names the animations that General.AnimateAsync and General.Animate pick by switch; values they
 * do not match return false.
 */
namespace QualaRex.Functions
    {
    public enum AnimationType
        {
        // Settable
        FadeIn,
        FadeOut,

        // Scroll
        FadeInUp,
        FadeOutUp,
        FadeInDown,
        FadeOutDown,

        // Bounce
        BounceScale,

        // Other
        Spin
        }
    }
