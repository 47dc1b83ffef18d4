/*
 * Loads quiz content from embedded resources in the assembly holding QuizData.QuizData. Init walks
 * the resource names in sorted order, turning module config files into Module objects, quiz.json
 * into levels and other data JSON into categories through InitCategory. Loading runs on a worker
 * thread and happens once, except in preview mode, where categories are reset and everything
 * reloads on each call.
 */
using QuizGenerator02.Structure;
using QuizGenerator02.QuizStructure;
using LannoTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelveVex.Structure;
using System.ComponentModel;
using Module = BelveVex.Structure.Module;

namespace QuizGenerator02.Tools
{
    public class Initialize
    {
        /// <summary>
        /// Set only after the whole resource loop ends, so a call arriving during loading starts
        /// another load.
        /// </summary>
        private static bool isInit;
        public static string[] resourceNames;

        public static async Task<bool> Init()
        {
            await Task.Run(async () =>
            {
                if (!isInit || RSPrefs.Preview.Get())
                {
                    QuizData.QuizData qd = new QuizData.QuizData();
                    resourceNames = qd.GetType().GetTypeInfo().Assembly.GetManifestResourceNames();
                    // Sorted by name, so QuizData.Data resources load before QuizData.Mod ones, in
                    // the same order on every run.
                    List<string> resourceNamesOrdered = resourceNames.OrderBy(o => o).ToList();
                    if ((bool)RSPrefs.Preview)
                    {
                        Category.Reset();
                    }
                    foreach (string resourceName in resourceNamesOrdered)
                    {
                        // A failing resource is skipped silently and the rest still load.
                        try
                        {
                            // Keeps only QuizData.Mod…config.txt and QuizData.Data….json
                            // resources.
                            if ((!resourceName.StartsWith("QuizData.Mod") || !resourceName.EndsWith("config.txt"))
                                && (!resourceName.StartsWith("QuizData.Data") || !resourceName.EndsWith(".json")))
                            {
                                continue;
                            }
                            using (Stream stream = qd.GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceName))
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    string txt = reader.ReadToEnd();
                                    if (resourceName.EndsWith("config.txt"))
                                    {
                                        // The icon resource is taken to sit beside the config,
                                        // e.g. QuizData.Mod.X.config.txt gives
                                        // QuizData.Mod.X.Icon.png.
                                        new Module(txt, false, "#ff0000", resourceName.Replace("config.txt", "Icon.png"));
                                    }
                                    else if (resourceName.EndsWith("quiz.json"))
                                    {
                                        await QuizGenerator02.QuizStructure.Level.Init(txt);
                                    }
                                    else
                                    {
                                        // Resource names containing "Rang" are loaded as rank
                                        // categories.
                                        await InitCategory(txt, resourceName.Contains("Rang"), File.GetCreationTime(resourceName));
                                    }
                                }
                            }
                        }
                        catch (Exception ex) { }
                    }
                    isInit = true;
                }
            });
            return true;
        }

        public static async Task<bool> InitCategory(string text, bool isRank = false, DateTime? createtime = null)
        {
            Category newCategory = new Category(text);
            await newCategory.initCategory(null, null, createtime);
            if (isRank)
            {
                // For rank data the initialised category is also passed to Rank.InitRanks.
                Rank.InitRanks(newCategory);
            }
            return true;
        }
    }
}
