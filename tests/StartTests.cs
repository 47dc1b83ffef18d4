/*
 * Checks the first screens of a fresh app process: the start page with the data loaded and looping
 * music that restarts after sleep and resume, the terms page on a first start, and skipping
 * registration when a player key is already stored.
 */
using System.Collections.Generic;
using Xunit;

namespace QuizApp.Tests
{
    public class StartTests
    {
        [Fact]
        public void A1_StartShowsTheStartPageWithTheDataLoaded()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            var screen = app.WaitFor("Points: 0 Rank: -");
            Assert.Contains("==== Tree Quiz ====", screen);
            Assert.Contains("Start Game / <gamepad> / Start Level 1", screen);
            Assert.Contains("other Apps", screen);
            Assert.Contains("[audio] plays loop (loop)", app.Output);

            app.Send("sleep");
            app.Send("resume");
            app.WaitForOutput("[audio] plays loop (loop)");
        }

        [Fact]
        public void A2_FirstStartAsksForTheTermsInTheChosenLanguage()
        {
            // With no preferences this is a first start, so the terms page comes up first.
            using var app = new AppProcess();
            app.WaitFor("Accept terms and conditions");
            app.Tap("english");
            app.Tap("german | deutsch");
            app.WaitFor("Bedingungen akzeptieren");
            app.Tap("(switch on)");
            app.WaitFor("(switch off)");
            app.Tap("Bedingungen akzeptieren");
            var screen = app.WaitFor("Starte Level 1");
            Assert.DoesNotContain("Bedingungen", screen);
            // After accepting, the stored preferences hold the accepted terms, Giphy off and the
            // German language.
            Assert.Equal("True", app.Pref("AcceptAgbs"));
            Assert.Equal("False", app.Pref("Giphy"));
            Assert.Equal("de", app.Pref("CurrentLanguage"));
        }

        [Fact]
        public void A2_AStoredPlayerKeyLeavesTheRegisterPage()
        {
            // A stored PlayerKey alone is expected to skip registration and lead straight to the
            // start page.
            using var app = new AppProcess(new Dictionary<string, string> { ["PlayerKey"] = "key" });
            Assert.Contains("Start Level 1", app.WaitFor("Start Level 1"));
        }
    }
}
