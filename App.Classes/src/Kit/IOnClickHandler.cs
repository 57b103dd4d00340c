/*
 * Contract for objects that can be told to act as if clicked.
 */
namespace App.Classes.Kit
{
    public interface IOnClickHandler
    {
        void SendClick();
    }
}
