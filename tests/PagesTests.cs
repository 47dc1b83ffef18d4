/*
 * Checks the app's side pages in an app process: the list of other apps, the info page with mail,
 * rating and terms, settings that must outlast a restart, and opening the article of the day from
 * its notification. Actions that leave the app appear as "[device]" lines in the process output,
 * and WaitForOutput waits for them.
 */
using System.Collections.Generic;
using Xunit;

namespace QuizApp.Tests
{
    public class PagesTests
    {
        [Fact]
        public void A7_OtherAppsListThePublishedModules()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.Tap("other Apps");
            var apps = app.WaitFor("Painters Quiz");
            Assert.Contains("Capitals Quiz", apps);
            // The running app itself is left out of its own list.
            Assert.DoesNotContain("Tree Quiz", apps);
            app.Tap("Painters Quiz");
            app.WaitForOutput("[device] browser opens https://play.google.com/store/apps/details?id=com.example.paintersquiz");
        }

        [Fact]
        public void A8_InfoSendsMailRatesAndShowsVersionAndTerms()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.Tap("<info>");
            var info = app.WaitFor("==== Infos ====");
            Assert.Contains("1.0.0 (1) com.example.treequiz", info);
            Assert.Contains("AGB / Dataprotection / Imprint", info);
            app.Tap("Email");
            app.WaitForOutput("[device] mail to feedback@quizapp.example: Tree Quiz Android");
            app.Tap("Rate");
            app.Tap("I like");
            app.Tap("I want to rate");
            app.WaitForOutput("[device] browser opens https://play.google.com/store/apps/details?id=com.example.treequiz");
        }

        [Fact]
        public void A9_SettingsAreKeptAndDebugUnlocks()
        {
            // A shared home folder lets the second process read what the first process stored.
            var home = System.IO.Directory.CreateTempSubdirectory("quizapp").FullName;
            using (var app = new AppProcess(AppProcess.Prefs(), home))
            {
                app.Tap("<cog>");
                var settings = app.WaitFor("==== Settings ====");
                Assert.Contains("Dark color scheme (coming soon)", settings);
                Assert.DoesNotContain("DebugModus", settings);
                app.Send(app.NumberAfter("Enable App Sound").ToString());
                app.WaitFor("Enable App Sound\n[4] (switch off)");
                // Sending the volume icon's number with "*22" is what makes DebugModus appear once
                // the settings page is reopened.
                app.Send(app.Number("<volume_up>") + "*22");
                app.Send("back");
                app.Tap("<cog>");
                app.WaitFor("DebugModus");
                app.Send(app.NumberAfter("English (App language)").ToString());
                app.Tap("german | deutsch");
                app.WaitFor("Bitte starte die App neu.");
                app.Tap("OK");
            }
            // The second process reuses the same home folder. It is expected to show German texts
            // and the debug icons.
            using (var app = new AppProcess(null, home))
            {
                var start = app.WaitFor("Starte Level 1");
                Assert.Contains("<bug>", start);
                Assert.Contains("<rocket>", start);
                app.Tap("Starte Level 1");
                app.Tap("Berlin / Hauptstadt Deutschlands");
                // With app sound switched off, the answer is expected to vibrate and play no
                // "good" sound.
                app.WaitForOutput("[device] vibrates 500 ms");
                Assert.DoesNotContain("[audio] plays good", app.Output);
            }
        }

        [Fact]
        public void A10_TheArticleOfTheDayOpensItsPage()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.Tap("(notification) Leonardo da Vinci Article of the Day.: Italian Renaissance polymath", 40);
            var page = app.WaitFor("==== Leonardo da Vinci ====");
            Assert.Contains("Italian Renaissance polymath", page);
            // Opening the article counts once in the stored counter.
            Assert.Equal("1", app.Pref("ArticleOfTheDayCounter"));
        }
    }
}
