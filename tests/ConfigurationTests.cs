/*
 * Calls two startup routines of the main program by reflection and checks their effect on the
 * shared application settings. Values are read and written through ApplicationSettingsBase's
 * indexer by setting name. That settings instance and the test thread outlive a single test, so
 * each test sets the values it relies on, and the culture tests restore UICulture and the thread's
 * UI culture in finally blocks.
 */
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Program.InitializeConfiguration and Program.SetUiCultureOverride (Program.2.cs),
    /// reached by reflection since Program and Settings are internal.</summary>
    public class ConfigurationTests
    {
        static readonly Assembly App = Assembly.Load("media_transporter2");
        /// <summary>
        /// Default is a static property, so GetValue takes null. The cast gives access to the
        /// indexer by setting name.
        /// </summary>
        static readonly ApplicationSettingsBase Settings = (ApplicationSettingsBase)App
            .GetType("media_transporter2.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// Invokes a public, static, parameterless method of Program and returns its result boxed,
        /// which is why the tests compare it with true and false as objects.
        /// </summary>
        static object Run(string method)
        {
            return App.GetType("media_transporter2.Program").GetMethod(method).Invoke(null, null);
        }

        // -1 asks for a reset; 0 (first start of this version) upgrades, keeping what was saved;
        // 1 leaves the settings as they are. Each ends initialized (1).
        [Theory]
        [InlineData(-1, true)]
        [InlineData(0, false)]
        [InlineData(1, false)]
        public void StateDecidesWhetherSettingsAreReset(int state, bool showLibraryAfter)
        {
            // ShowLibrary is set to false before each run and comes back true only in the reset
            // case, so its value shows whether the defaults were restored.
            Settings["ShowLibrary"] = false;
            Settings["MasterConfigurationState"] = state;
            Settings.Save();

            Run("InitializeConfiguration");

            Assert.Equal(showLibraryAfter, Settings["ShowLibrary"]);
            Assert.Equal(1, Settings["MasterConfigurationState"]);
        }

        [Fact]
        public void CultureSettingOverridesUiCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            Settings["UICulture"] = "fr-FR";
            try
            {
                // A recognised culture name is applied to the current thread, and the method
                // reports true.
                Assert.Equal(true, Run("SetUiCultureOverride"));
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
                Settings["UICulture"] = "";
            }
        }

        [Theory]
        [InlineData(" ")]
        [InlineData("xx-no-such-culture")]
        public void BlankOrUnknownCultureKeepsUiCulture(string name)
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            Settings["UICulture"] = name;
            try
            {
                Assert.Equal(false, Run("SetUiCultureOverride"));
                // Assert.Same requires the very same CultureInfo object, so replacing it with an
                // equal culture would also fail.
                Assert.Same(before, Thread.CurrentThread.CurrentUICulture);
            }
            finally
            {
                Settings["UICulture"] = "";
            }
        }
    }
}
