/*
 * The two keyboard appearance choices, light and dark.
 */
namespace App.Classes.Kit
{
    public enum KeyboardTheme
    {
        Light,
        Dark
    }
}
