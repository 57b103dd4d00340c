/*
 * Device orientations, plus Unknown for states that match none of them.
 */
namespace App.Classes.Kit
{
    public enum Orientation
    {
        Portrait,
        LandscapeLeft,
        LandscapeRight,
        PortraitUpsideDown,
        Unknown
    }
}
