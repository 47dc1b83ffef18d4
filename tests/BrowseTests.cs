/*
 * xUnit tests that drive a started app through its text screen: browsing a category from the
 * carousel to an entity's page and its web and video buttons, the preview's stages and language
 * buttons, the rank pages, and the rate popup with its giphy views. Each test starts its own
 * process on preset preferences and checks screens, device lines printed by the stubs and the
 * preferences file. PlayLevel2ToTheRatePopup is the shared path from the start screen to the popup
 * after level 2.
 */
using System.Collections.Generic;
using Xunit;

namespace QuizApp.Tests
{
    public class BrowseTests
    {
        [Fact]
        public void A11_CategoriesFromTheCarouselAndTheDetailPage()
        {
            using var app = new AppProcess(AppProcess.Prefs("Preview"));
            app.WaitFor("Ranks / 6 Elements");
            app.Type("(carousel 1 of 3", "2");
            app.Tap("Capitals / 11 Elements");
            var list = app.WaitFor("==== Capitals ====");
            // The category page lists its first elements in order, and the rest are counted in "(3
            // more)".
            Assert.Contains("[1] Berlin / capital of Germany\n[2] Paris / capital of France\n[3] London", list);
            Assert.Contains("(3 more)", list);

            // "___" is the search item; its typed text narrows the list, and the partial "Rom"
            // below still finds Rome.
            app.Type("___", "Japan");
            app.WaitFor("[1] Tokyo / capital of Japan\n[2] <gamepad>\n1\n");
            app.Type("___", "Rom");
            app.WaitFor("[1] Rome / capital of Italy\n[2] <gamepad>\n1\n");
            app.Tap("Rome / capital of Italy");
            Assert.Contains("country | Italy | country in Southern Europe", app.WaitFor("==== Rome ===="));

            app.Tap("<book_reader>");
            app.WaitFor("(web) https://en.wikipedia.org/wiki/Rome");
            // Typing another address into the web item makes the stub print that the browser opens
            // it.
            app.Type("(web) https://en.wikipedia.org/wiki/Rome", "https://www.example.org/elsewhere");
            app.WaitForOutput("[device] browser opens https://www.example.org/elsewhere");
            app.Tap("<tv_retro>");
            // The video button searches YouTube for the entity's label.
            app.WaitForOutput("[device] browser opens https://www.youtube.com/results?search_query=Rome");

            app.Send("back");
            app.Tap("<gamepad>");
            Assert.Contains("==== L1 Image special ====", app.WaitFor("1/4 Questions"));
        }

        [Fact]
        public void A12_PreviewStagesAndItsButtons()
        {
            using var app = new AppProcess(AppProcess.Prefs("Preview"));
            app.WaitFor("3 Levels! | 12 Questions!");
            // Each Start Game press in preview shows the next stage, in this order, on a frame
            // with an empty title, hence "====  ====".
            foreach (var stage in new[] { "Online highscore!", "3 Categories!", "3 Levels! | 12 Questions!", "(picture #" })
            {
                app.Tap("Start Game");
                Assert.Contains(stage, app.WaitFor("====  ===="));
                app.Send("back");
                app.WaitFor("other Apps");
            }
            app.Tap("<cog>");
            // The cog switches the stored language to de and sets Restart; "other Apps" below
            // switches back to en and resets PreviewLangaugeCount to 0.
            app.WaitForPref("CurrentLanguage", "de");
            Assert.Equal("True", app.Pref("Restart"));
            app.Tap("<info>");
            app.WaitFor("==== Ranks ====");
            app.Send("back");
            app.Tap("other Apps");
            app.WaitForPref("CurrentLanguage", "en");
            Assert.Equal("0", app.Pref("PreviewLangaugeCount"));
        }

        [Fact]
        public void A13_RankPageWithAwardsOldRanksAndWiki()
        {
            using var app = new AppProcess(AppProcess.Prefs("Debug"));
            app.Tap("<television>");
            Assert.Contains("Your rank", app.WaitFor("==== Tree-Rook ===="));
            app.Tap("<f091>");
            app.WaitFor("==== Awards ====");
            app.Tap("<f0cb>");
            Assert.Contains("Tree - Pawn / first rank", app.WaitFor("==== old Ranks ===="));
            app.Tap("Tree - Pawn");
            app.WaitFor("==== Pawn ====");
            app.Send("back");
            app.WaitFor("==== Tree-Rook ====");
            app.Tap("<book_reader>");
            Assert.Contains("fourth rank", app.WaitFor("==== Rook ===="));
        }

        /// <summary>
        /// Answers the first question of level 2 with Europe, then skips questions 2 to 4 with
        /// &lt;times&gt;; from the third question on, a commercials prompt comes after each arrow
        /// and is dismissed. The last arrow leads to the rate popup.
        /// </summary>
        static void PlayLevel2ToTheRatePopup(AppProcess app)
        {
            app.WaitFor("Points: 0 Rank: -");
            app.Tap("Start Level 2");
            app.Tap("| 0/4 / Special");
            app.Tap("Europe");
            for (int i = 2; i <= 4; i++)
            {
                app.Tap("<arrow_right>");
                if (i > 2)
                    app.Tap("I want to keep watching commercials!");
                app.WaitFor(i + "/4 Questions");
                app.Tap("<times>");
            }
            app.Tap("<arrow_right>");
        }

        [Fact]
        public void A16_GiphyViewsShowTheGifOfTheirTerm()
        {
            using var app = new AppProcess(AppProcess.Prefs("Giphy", "LevelUnlock=2"));
            PlayLevel2ToTheRatePopup(app);
            // The popup's web item holds the embed address built from the Servers giphy reply.
            var rate = app.WaitFor("(web) https://giphy.com/embed/pLeAsE1");
            Assert.Contains("PLEASE!", rate);
            app.Tap("<star>");
            app.WaitForOutput("[device] mail to app@app-provider.example");
            app.Tap("Repeat level");
            var rank = app.WaitFor("VICTORY!");
            Assert.Contains("New Rank!", rank);
            // The rank screen after the level shows no giphy embed.
            Assert.DoesNotContain("giphy.com/embed", rank);
        }

        [Fact]
        public void A16_AGiphyReplyOfAnotherShapeIsNoGif()
        {
            // A private Servers instance, so changing its Settings leaves Servers.Shared untouched
            // for other tests.
            using var servers = new Servers();
            // Points the giphy lookup at a reply of another shape; the popup must still show its
            // text and the star must still send mail, with no "app error" in the output.
            servers.Settings["GIPHY_API_URL"] = servers.Url + "wikidata/w/api.php?action=wbgetentities&sites=enwiki&titles=x";
            using var app = new AppProcess(AppProcess.Prefs("Giphy", "LevelUnlock=2"), servers: servers);
            PlayLevel2ToTheRatePopup(app);
            app.WaitFor("PLEASE!");
            app.Tap("<star>");
            app.WaitForOutput("[device] mail to app@app-provider.example");
            Assert.DoesNotContain("app error", app.Output);
        }
    }
}
