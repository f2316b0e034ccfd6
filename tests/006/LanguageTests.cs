/*
 * Checks that the phrases for showers, run modes and notifications follow the language set in
 * CurrentLanguage, not the thread's UI culture. It also checks that the property lists from
 * General name each value with that value's own phrase.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Xunit;

namespace Tests.Common
{
    public class LanguageTests
    {
        [Fact]
        public void PhraseFollowsTheCurrentLanguage()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            // The UI culture is set to invariant so that only CurrentLanguage can choose the
            // language. The old culture is restored in finally.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            try
            {
                LH.CurrentLanguage = LH.eLanguages.English;
                Assert.Equal("Shower", LH.Get(ePhs.Shower));
                LH.CurrentLanguage = LH.eLanguages.German;
                Assert.Equal("Dusche", LH.Get(ePhs.Shower));
                Assert.Equal("In Betrieb", LH.GetPhrases(eRunmodes.On));
                // The notification message takes its language as an argument, so it comes out in
                // French while German is current.
                Assert.Equal("Ceci est un message de test.", LH.GetNotificationMessage(LH.eLanguages.Francais, eNotificationTypes.Test));
                Assert.Same(CultureInfo.InvariantCulture, Thread.CurrentThread.CurrentUICulture);
            }
            finally
            {
                // Dutch is set afterwards, and the check after finally expects Douche with it.
                LH.CurrentLanguage = LH.eLanguages.Dutch;
                Thread.CurrentThread.CurrentUICulture = before;
            }
            Assert.Equal("Douche", LH.Get(ePhs.Shower));
        }

        [Fact]
        public void PropertyLabelsMatchTheirValues()
        {
            var tcu = General.GetPropertyTypesList(UnitCfg.eUnitTypes.TCU, eUserLevels.MaintenanceEngineer);
            // Each TCU property item available to a maintenance engineer must be named with the
            // phrase of its own value.
            Assert.All(tcu, item => Assert.Equal(LH.GetPhrases(item.Value), item.Name));
            // First throws if no property carries the MaxSplashTimeTotal phrase as its name.
            var total = General.GetPropertyList().First(item => item.Name == LH.Get(ePhs.MaxSplashTimeTotal));
            Assert.Equal(UnitCfg.eProperties.MaxSplashTimeTotal, total.Value);
        }
    }
}
