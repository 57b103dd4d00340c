/*
 * Contract for showing a progress display, with optional message and font, and dismissing it.
 */
namespace App.Classes.Kit
{
    public interface IHudService
    {
        void Show();

        void Show(string message);

        void Show(string message, BCFont font);

        void Dismiss();
    }
}
