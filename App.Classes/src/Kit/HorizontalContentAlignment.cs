/*
 * Lists left, right and center alignment, with Left fixed at 0.
 */
namespace App.Classes.Kit
{
    public enum HorizontalContentAlignment
    {
        Left = 0,
        Right,
        Center
    }
}
