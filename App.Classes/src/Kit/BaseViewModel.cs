namespace App.Classes.Kit
{
    /// <summary>
    /// Base of the cell view models that the lists bind their rows to.
    /// </summary>
    public class BaseViewModel
    {
    }
}
