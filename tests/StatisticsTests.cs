/*
 * Covers the statistics client and the Module config reader inside this test process. The ranking
 * test reaches the shared server through an environment variable and uses a fresh key each run.
 * The Module test builds one module from XML text and one from a config file found relative to the
 * working directory, which it restores afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelveVex.Structure;
using BelveVex.Tools;
using Xunit;

namespace QuizApp.Tests
{
    [Collection("in-process")]
    public class StatisticsTests
    {
        [Fact]
        public async Task L2_StatisticsClientRanksItsUsers()
        {
            // The endpoint is set before any client is created, and a wrong secret is expected to
            // make Init return null.
            Environment.SetEnvironmentVariable("STATISTICS_API_URL", Servers.Shared.Url + "globalstats/");
            Assert.Null(await new Highscore("quiz-client", "wrong").Init());

            var ann = new Highscore("quiz-client", "quiz-secret");
            Assert.NotNull(await ann.Init());
            var bob = new Highscore("quiz-client", "quiz-secret");
            await bob.Init();
            // A new random key gives an empty ranking, so the ranks below depend only on this
            // test.
            string key = "points" + Guid.NewGuid().ToString("N");
            // GetNewUserKey registers a user with a first value and returns the new id and rank:
            // 10 alone ranks 1, then 5 ranks 2.
            var (annId, annRank) = await ann.GetNewUserKey("Ann", key, 10);
            Assert.Equal(annId, ann.userId);
            Assert.Equal(1, annRank);
            Assert.Equal(2, (await bob.GetNewUserKey("Bob", key, 5)).Item2);

            // SetRankValue returns the rank after storing the value: 0 keeps the second user at
            // rank 2, and 30 puts that user first, pushing the first client to 2.
            Assert.Equal(2, await bob.SetRankValue(key, 0));
            Assert.Equal(1, await bob.SetRankValue(key, 30));
            Assert.Equal(2, await ann.GetRank(key));

            var entries = await ann.GetEntries(key, 10);
            Assert.Equal(new[] { "1# 30 - Bob", "2# 10 - Ann" }, entries.Select(e => e.ToString()));
            // The first two places each get their own background colour.
            Assert.Equal(new[] { "#FFD700", "#C0C0C0" }, entries.Select(e => e.BGColor));

            Assert.Equal(1, await ann.SetRankValue(key, 40));
            // Passing the second user's id as the third argument stores 40 for that id, and the
            // call then returns 2.
            Assert.Equal(2, await ann.SetRankValue(key, 40, bob.userId));
        }

        [Fact]
        public void L3_ModulesFromConfigTextAndFromTheConfigFile()
        {
            string text = "<?xml version=\"1.0\"?><root><ID>com.example.x</ID><ShortAppName>X</ShortAppName><NAME_de>Iks</NAME_de><VersionDroid>7</VersionDroid></root>";
            // The directory listings taken before and after show that building a module from text
            // writes no file into the working directory.
            var files = Directory.GetFileSystemEntries(Environment.CurrentDirectory);
            var fromText = new Module(text, false, "#ff0000", "QuizData.ModX.Config.Icon.png");
            // With no BundleId element in the text, BundleId reads the same as ID.
            Assert.Equal(fromText.ID.Get(), fromText.BundleId.Get());
            Assert.Equal(files, Directory.GetFileSystemEntries(Environment.CurrentDirectory));
            Assert.Equal("X", fromText.ShortAppName.Get());
            Assert.Equal("Iks", fromText.Name);
            Assert.Equal(7, fromText.VersionDroid.Get());
            Assert.Equal("QuizData.ModX.Config.Icon.png", fromText.XamarinIconPath);
            Assert.Contains(fromText, Module.AllModules);

            // Builds a small folder tree. With the working directory at ModuleGeneratorCLI, the
            // dotted resource name is expected to resolve to QuizData/ModY/Config/config.txt under
            // that folder's parent.
            string root = Directory.CreateTempSubdirectory("modules").FullName, cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.Combine(root, "QuizData", "ModY", "Config"));
            Directory.CreateDirectory(Path.Combine(root, "ModuleGeneratorCLI"));
            File.WriteAllText(Path.Combine(root, "QuizData", "ModY", "Config", "config.txt"), "<root><ID>com.example.y</ID><DroidStatus>Published</DroidStatus><IOSStatus>Verification</IOSStatus></root>");
            try
            {
                Environment.CurrentDirectory = Path.Combine(root, "ModuleGeneratorCLI");
                var fromFile = new Module("QuizData.ModY.Config.config.txt");
                // The XML has no ShortAppName, so name and AppName are expected to come from the
                // folder ModY without its "Mod" prefix.
                Assert.Equal("Y", fromFile.name);
                Assert.Equal("Y", fromFile.AppName.Get());
                Assert.Equal(Path.Combine(root, "QuizData", "ModY", "Config", "config.txt"), fromFile.ConfigPath);
                Assert.Equal(6, fromFile.OrderWeight());
                // Setting Select writes back to the config file, which then also holds a BundleId
                // element.
                fromFile.Select = true;
                Assert.Contains("<RSSelect>true</RSSelect>", File.ReadAllText(fromFile.ConfigPath));
                Assert.Contains("<BundleId>com.example.y</BundleId>", File.ReadAllText(fromFile.ConfigPath));
            }
            finally
            {
                // The working directory is shared by the whole process, so it is restored even
                // when an assertion fails.
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
