/*
 * Exercises the helper library directly, without an app process: per-file typed settings, the
 * project-file editor that keeps generated items between marker comments, dictionary and folder
 * helpers, the language table and the merging translation writer. Each test works in a new
 * temporary folder, so none of them sees another's files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelveVex.Tools;
using RennoTra;
using Xunit;

namespace QuizApp.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A fresh temporary directory on each call keeps the file-based tests independent of each
        /// other and of earlier runs.
        /// </summary>
        static string Folder() => Directory.CreateTempSubdirectory("quizlib").FullName;

        [Fact]
        public void SettingsAreKeptPerFile()
        {
            // The folder "sub" is never created here, yet reading b later expects its value, so
            // Set is expected to create the missing folder.
            string dir = Folder(), a = Path.Combine(dir, "a.xml"), b = Path.Combine(dir, "sub", "b.xml");
            // Before anything is stored, Get returns the default given to the constructor.
            var nameA = new EVRERENPropertie.EVRERENString("Name", a, "none");
            Assert.Equal("none", nameA.Get());
            nameA.Set("Ann");
            new EVRERENPropertie.EVRERENString("Name", b).Set("Bob");
            var count = new EVRERENPropertie.EVRERENInt("Count", a, 7);
            Assert.Equal(7, count.Get());
            count.Set(3);

            new EVRERENPropertie.EVRERENDouble("Rate", a, 1.5).Set(2.5);

            // Fresh instances with the same defaults still read 3 and 2.5, so stored values win
            // over defaults.
            Assert.Equal(3, new EVRERENPropertie.EVRERENInt("Count", a, 7).Get());
            Assert.Equal(2.5, new EVRERENPropertie.EVRERENDouble("Rate", a, 1.5).Get());
            // All three typed settings share one flat file of string values, and the value set on
            // b does not appear in a.
            Assert.Equal(new Dictionary<string, string> { ["Name"] = "Ann", ["Count"] = "3", ["Rate"] = "2.5" }, EVRERENFiles.LoadDictionary(a, true));
            Assert.Equal("Bob", EVRERENFiles.LoadDictionary(b, true)["Name"]);
        }

        [Fact]
        public void GeneratedLinesStayBetweenTheirMarkers()
        {
            string project = Path.Combine(Folder(), "App.csproj");
            File.WriteAllText(project, "<Project>\n<ItemGroup><Compile Include=\"A.cs\" /></ItemGroup>\n</Project>");
            // The return value tells whether the file changed: false here with nothing to remove,
            // true below once items were added.
            Assert.False(EVRERENFiles.DeleteAllOfTypeFromProject(project, EVRERENFiles.TYPE_EMBRES));
            EVRERENFiles.AddFileToProject("a.png", project, EVRERENFiles.TYPE_EMBRES);
            EVRERENFiles.AddFileToProject("b.png", project, EVRERENFiles.TYPE_EMBRES);
            // b.png is expected before a.png, so new entries go to the top of the block, and
            // adding a.png again neither duplicates it nor moves it.
            EVRERENFiles.AddFileToProject("a.png", project, EVRERENFiles.TYPE_EMBRES);
            // Added with the extra true argument, keep.png is expected to survive the delete
            // below, unlike the items added without it.
            EVRERENFiles.AddFileToProject("keep.png", project, EVRERENFiles.TYPE_EMBRES, true);
            string text = File.ReadAllText(project);
            Assert.Equal(1, text.Split("Include=\"a.png\"").Length - 1);
            Assert.True(text.IndexOf("b.png") < text.IndexOf("a.png"));

            Assert.True(EVRERENFiles.DeleteAllOfTypeFromProject(project, EVRERENFiles.TYPE_EMBRES));
            text = File.ReadAllText(project);
            Assert.DoesNotContain("a.png", text);
            // Deleting empties the block but keeps both marker comments, with one blank line
            // between them.
            Assert.Contains("<!--GENERATESTART EmbeddedResource Include -->\n\n<!--GENERATEEND EmbeddedResource Include -->", text);
            Assert.Contains("keep.png", text);
            Assert.Contains("<Compile Include=\"A.cs\" />", text);

            // Replace swaps the text between the start and end strings and returns true only when
            // the file changes, so the identical second call returns false.
            Assert.True(EVRERENFiles.Replace(project, "<Compile ", " />", "Include=\"B.cs\""));
            Assert.Equal("Include=\"B.cs\"", EVRERENFiles.Between(File.ReadAllText(project), "<Compile ", " />"));
            Assert.False(EVRERENFiles.Replace(project, "<Compile ", " />", "Include=\"B.cs\""));
        }

        [Fact]
        public void DictionariesAndFoldersAreSavedLoadedAndCopied()
        {
            string dir = Folder(), file = Path.Combine(dir, "d.xml");
            // The boolean of LoadDictionary says whether the argument is a file path (true) or the
            // XML text itself (false), and a missing file yields null.
            EVRERENFiles.SaveDictionary(new Dictionary<string, string> { ["A"] = "1", ["B"] = "two" }, file);
            Assert.Equal("two", EVRERENFiles.LoadDictionary(file, true)["B"]);
            Assert.Null(EVRERENFiles.LoadDictionary(Path.Combine(dir, "none.xml"), true));
            Assert.Equal("x", EVRERENFiles.LoadDictionary("<?xml version=\"1/0\"?><root><A>x</A></root>", false)["A"]);

            string from = Path.Combine(dir, "from"), to = Path.Combine(dir, "to");
            Directory.CreateDirectory(Path.Combine(from, "sub"));
            File.WriteAllText(Path.Combine(from, "a.txt"), "new");
            File.WriteAllText(Path.Combine(from, "sub", "b.txt"), "b");
            Directory.CreateDirectory(to);
            File.WriteAllText(Path.Combine(to, "a.txt"), "old");
            // The copy recurses into "sub" but leaves a.txt that already exists in the target
            // untouched, so "old" remains.
            EVRERENFiles.CopyDirectory(from, to);
            Assert.Equal("old", File.ReadAllText(Path.Combine(to, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(to, "sub", "b.txt")));
            // Only the files directly in the folder are checked, not those in "sub".
            EVRERENFiles.DeleteFilesInFolder(to);
            Assert.Empty(Directory.GetFiles(to));
        }

        [Fact]
        public void LanguagesAreFoundByTheirCode()
        {
            // An unknown code such as "xx" falls back to English. Lookups return the shared static
            // instances, which is why Assert.Same is used.
            Assert.Same(Language.L_DE, Language.getLangByString("de"));
            Assert.Same(Language.L_EN, Language.getLangByString("xx"));
            Assert.Same(Language.L_AR, Language.getLangByString("ar"));
            // The English entry lists the regional English variants, with plain English last.
            Assert.Equal(new[] { Language.L_EN_Mexiko, Language.L_EN_UK, Language.L_EN_Australia, Language.L_EN_Canada, Language.L_EN }, Language.L_EN.SimilarLangs);
            Assert.Equal("german | deutsch", Language.L_DE.Description);
            Assert.Equal("english", Language.L_EN.Description);
            Assert.Equal("co.jp", Language.L_JA.Domain);
            Assert.Equal("com.br", Language.L_PT.Domain);
            Assert.Equal("GB", Language.L_EN_UK.ShourCountry);
            // Adding a language to the table or removing one changes this count of 20.
            Assert.Equal(20, Language.All.Count);
        }

        [Fact]
        public void L4_TranslationFilesAreMergedAndWrittenWhereTheCallerSays()
        {
            // The writer is given this folder and works on its TranslationResource subfolder and
            // its TranslatorLibrary.csproj, so both are created first.
            string dir = Folder();
            Directory.CreateDirectory(Path.Combine(dir, "TranslationResource"));
            File.WriteAllText(Path.Combine(dir, "TranslatorLibrary.csproj"), "<Project>\n  <ItemGroup>\n  </ItemGroup>\n</Project>");
            XmlTranslation.WriteXmlTranslations(new List<Translation>
            {
                new Translation("Hello", "Bonjour", "fr", false),
                new Translation("Cat", "Chat (gen)", "fr", true),
                new Translation("Old", "Vieux", "fr", false),
            }, "fr", dir);
            // The second write merges into the file from the first. The fr entry Hello was not
            // marked generated and keeps "Bonjour", while the generated Cat takes the new text.
            // The en entries are kept in the same file in input order, and Old, which is missing
            // from the new list, moves to the end.
            XmlTranslation.WriteXmlTranslations(new List<Translation>
            {
                new Translation("Hello", "Salut", "fr", true),
                new Translation("Cat", "Chat", "fr", true),
                new Translation("Hello", "Hi", "en", true),
                new Translation("Dog", "Chien", "en", true),
            }, "fr", dir);

            string file = Path.Combine(dir, "TranslationResource", "translation_fr.xml");
            var read = XmlTranslation.ReadXmlTranslations(file);
            Assert.Equal(new[] { "Hello=Bonjour/fr", "Cat=Chat/fr", "Hello=Hi/en", "Dog=Chien/en", "Old=Vieux/fr" }, read.Select(t => t.Key + "=" + t.LangTranslation + "/" + t.Language));
            Assert.False(read[0].Generated);
            string project = File.ReadAllText(Path.Combine(dir, "TranslatorLibrary.csproj"));
            // The project refers to the fr file exactly once, even though it was written twice.
            Assert.Equal(1, project.Split("TranslationResource\\translation_fr.xml").Length - 1);
            Assert.Null(XmlTranslation.ReadXmlTranslations(Path.Combine(dir, "none.xml")));

            // Once a gen flag is changed to a value other than True or False, the next write
            // returns false and leaves the file exactly as it was.
            string edited = File.ReadAllText(file).Replace("gen=\"False\"", "gen=\"no\"");
            File.WriteAllText(file, edited);
            Assert.False(XmlTranslation.WriteXmlTranslations(new List<Translation> { new Translation("Cat", "Chat", "fr", true) }, "fr", dir));
            Assert.Equal(edited, File.ReadAllText(file));
        }
    }
}
