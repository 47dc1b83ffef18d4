/*
 * xUnit tests of the play loop: right, wrong, skipped and timed-out answers, the result and
 * unlocking of the next level, the level choice with its locked level and the rate popup, and ads
 * with a failed ad-free purchase. Picture builds the text the screen prints for an entity's image,
 * a hex colour of the centre pixel of its embedded jpg, so tests can pick image answers by entity
 * id; TapOtherPicture uses it to give a wrong answer.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace QuizApp.Tests
{
    public class GameTests
    {
        /// <summary>
        /// How the screen shows the picture of an entity.
        /// </summary>
        static string Picture(string id)
        {
            using var stream = typeof(QuizData.QuizData).Assembly.GetManifestResourceStream("QuizData.Data.img" + id + ".jpg");
            using var bitmap = SKBitmap.Decode(stream);
            // The centre pixel in integer halves, and each channel in two hex digits: a pixel of
            // red 255, green 0, blue 16 gives "(picture #ff0010)".
            var c = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
            return "(picture #" + c.Red.ToString("x2") + c.Green.ToString("x2") + c.Blue.ToString("x2") + ")";
        }

        static void TapOtherPicture(AppProcess app, string id)
        {
            // Starts at the first picture item on the screen and moves to the next match while its
            // picture is that of the given entity, so the tap gives a wrong answer.
            var m = Regex.Match(app.Screen, @"^\[(\d+)\] (\(picture #\w+\))$", RegexOptions.Multiline);
            while (m.Groups[2].Value == Picture(id))
                m = m.NextMatch();
            app.Send(m.Groups[1].Value);
        }

        static void Next(AppProcess app) => app.Tap("<arrow_right>");

        [Fact]
        public void A4_ALevelPlayedToItsResultUnlocksTheNext()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.WaitFor("Points: 0 Rank: -");
            app.Tap("Start Level 1");
            app.Tap("Berlin / capital of Germany");
            // A right answer plays the good sound and vibrates the device.
            app.WaitForOutput("[audio] plays good");
            Assert.Contains("[device] vibrates", app.Recent);
            Next(app);

            app.WaitFor("'Paris'");
            TapOtherPicture(app, "Q90");
            app.WaitForOutput("[audio] plays bad");
            Next(app);
            // From the second question on, the arrow brings a commercials prompt, which is
            // dismissed.
            app.Tap("I want to keep watching commercials!");

            app.WaitFor("3/4 Questions");
            app.Tap("<times>");
            app.WaitForOutput("speaks \"You skipped the question!\"");
            Next(app);
            app.Tap("I want to keep watching commercials!");

            app.WaitFor("'Cairo'");
            app.Tap(Picture("Q85"));
            app.WaitForOutput("[audio] plays good");
            Next(app);

            // Two of four right give two points, stored as the level 1 record, as the points
            // total, and as level 2 unlocked.
            var result = app.WaitFor("Right answer 2 / 4");
            Assert.Contains("Total points: 2 (+2)", result);
            Assert.Equal("2", app.Pref("RecordL1"));
            Assert.Equal("2", app.Pref("LevelUnlock"));
            Assert.Equal("2", app.Pref("AppPoints"));
            Assert.Contains("[audio] plays levelup", app.Output);

            app.Tap("Start Level 2");
            app.WaitFor("New Rank!");
            app.Tap("OK");
            Assert.Contains("==== L2 Special ====", app.WaitFor("1/4 Questions"));
        }

        [Fact]
        public void A4_TimeoutIsTooSlowAndLeavingIsWrong()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.WaitFor("Points: 0 Rank: -");
            app.Tap("Start Level 1");
            app.WaitFor("1/4 Questions");
            // The question runs out of time within 25 seconds; leaving after that is not counted
            // as leaving the app, while leaving with 8 seconds left below is.
            app.WaitForOutput("speaks \"You were too slow!\"", 25);
            app.WaitFor("0s");
            app.Send("back");
            app.WaitFor("Start Level 1");
            Assert.DoesNotContain("You have left the app!", app.Output);

            app.Tap("Start Level 1");
            app.WaitFor("1/4 Questions");
            app.WaitFor("8s");
            app.Send("back");
            app.WaitForOutput("speaks \"You have left the app!\"");
            app.WaitFor("Start Level 1");
        }

        [Fact]
        public void A3_LevelChoiceAndTheRatePopupAfterLevel2()
        {
            // Level 2 unlocked and a level 1 record of 3 make the level list show level 1 at 3/4,
            // level 2 as current and new, and level 3 locked.
            using var app = new AppProcess(AppProcess.Prefs("LevelUnlock=2", "RecordL1=3"));
            app.WaitFor("Points: 0 Rank: -");
            app.Tap("Start Level 2");
            var levels = app.WaitFor("Locked Level");
            Assert.Matches(@"Unlocked Levels\n\[\d+\] Capitals \| 3/4 / Image special \| 3 / 4 Points / 1\nCurrent Level\n\[\d+\] Capitals >NEW< \| 0/4 / Special \| 0 / 4 Points / 2\nLocked Level\n\[\d+\] Painters \(4Q\) \| finish Level 2 first! / random", levels);
            app.Send("back");
            // Leaving the level choice and coming back to the start screen shows no "Please
            // wait!".
            Assert.DoesNotContain("Please wait!", app.WaitFor("Start Level 2"));
            app.Tap("Start Level 2");
            app.WaitFor("Locked Level");
            app.Tap("/ random");
            app.WaitFor("Level is locked!");
            app.Tap("OK");
            app.Tap("| 0/4 / Special");
            for (int i = 1; i <= 4; i++)
            {
                app.WaitFor(i + "/4 Questions");
                app.Tap("<times>");
                Next(app);
                if (i < 4)
                    app.Tap("I want to keep watching commercials!");
            }
            app.WaitFor("Rate this App!");
            // Evaluated left to right as a number, then text: a first star of 5 sends "8", three
            // items below it, not "53". That star opens the store page through the launcher.
            app.Send(app.Number("<star>") + 3 + "");
            app.WaitForOutput("launcher opens https://play.google.com/store/apps/details?id=com.example.treequiz");
            app.WaitFor("Right answer 0 / 4");
            app.Tap("Repeat level");
            Assert.Contains("==== L2 Special ====", app.WaitFor("1/4 Questions"));
            // One banner line in all the output, across the level and its repeat.
            Assert.Single(Regex.Matches(app.Output, @"\[ads\] banner"));
        }

        [Fact]
        public void A5_AdsAndAnUnpaidAdFreeOffer()
        {
            using var app = new AppProcess(AppProcess.Prefs());
            app.WaitFor("Points: 0 Rank: -");
            app.Tap("Start Level 1");
            // With the placeholder ad ids, the banner shows nothing and no interstitial is loaded.
            app.WaitForOutput("[ads] banner YOUR_ADMOB_ANDROID_BANNER_ID: shows nothing");
            Assert.Contains("[ads] interstitial YOUR_ADMOB_ANDROID_INTERSTITIAL_ID: nothing loaded", app.Output);
            app.Tap("London / capital");
            Next(app);
            app.Tap("Unlock now!");
            // The stub reports the purchase as unpaid, so the failure popup shows and the
            // Purchased preference stays unset.
            app.WaitForOutput("[billing] noads01 was not paid");
            app.WaitFor("Not purchased");
            Assert.Contains("Transaction has failed!", app.Screen);
            app.Tap("OK");
            app.WaitFor("2/4 Questions");
            Assert.Null(app.Pref("Purchased"));
        }
    }
}
