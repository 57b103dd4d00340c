/*
 * Toolbar item ordering direction, either left to right or right to left.
 */
namespace App.Classes.Kit
{
    public enum ToolbarPosition
    {
        LeftToRight,
        RightToLeft
    }
}
