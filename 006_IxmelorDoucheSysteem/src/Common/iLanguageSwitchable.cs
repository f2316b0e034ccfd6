/*
 * Declares one parameterless SetLanguage method that implementing types provide.
 */
namespace Ixmelor.DoucheSysteem.Common
{
    public interface iLanguageSwitchable
    {
        void SetLanguage();
    }
}
