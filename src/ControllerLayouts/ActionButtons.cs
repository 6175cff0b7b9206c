/*
 * Names player actions such as jump, glide, climb and wallRun.
 */
namespace ZenreZo.ControllerLayouts
{
    public enum ActionButtons
    { 
        jump,
        glide,
        drop,
        climb,
        gravityPulse,
        shadowBolt,
        wallRun

    }
}
