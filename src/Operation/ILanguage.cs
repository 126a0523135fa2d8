/*
 * Declares an interface for applying a language and fetching text by string key.
 */
namespace WpfApp.Operation
{
    interface ILanguage
    {
        void SetLanguage();

        string GetText(string key);
    }
}
