/*
 * Keyboard return key kinds, numbered explicitly from 0 to 3.
 */
namespace App.Classes.Kit
{
    public enum KeyboardReturnKeyType
    {
        Default = 0,
        Go = 1,
        Next = 2,
        Done = 3
    }
}
