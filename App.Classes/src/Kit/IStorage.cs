/*
 * Contract for typed get, put and delete of values by group and key.
 */
namespace App.Classes.Kit
{
    public interface IStorage
    {
        T Get<T> (string group, string key, T defaultValue);

        void Put<T> (string group, string key, T value);

        void Delete (string group, string key);
    }
}
