/*
 * Builds a quiz category from Wikidata entities on a Xamarin.Forms page. Seed entities, entered as
 * ids or Wikipedia titles, are loaded first. Claims that all enabled seeds share with one common
 * value become filters. A search sends those filters as a SPARQL query to the Wikidata query
 * service and adds the matching entities to the results. Loading an entity or toggling a seed
 * reruns RefreshAllProperties, which chains into RefreshSameProperties and
 * RefreshFilterProperties, while refreshResultEntity and RefreshQuizElements rebuild the result
 * and question rows; the weight-ranked results are finally written out as a category JSON file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using QuizGenerator02.Views;
using LannoTia.Tools;
using Xamarin.Forms;

namespace QuizGenerator02
{
    public partial class CreateCategoryPageHistory : ContentPage
    {
        /// <summary>
        /// Seed entities entered by the user; they drive the shared-property filters, and enabled
        /// ones are also copied into the results.
        /// </summary>
        List<Entity> ResourceEntity = new List<Entity>();
        /// <summary>
        /// Candidate quiz entities: enabled seeds plus each distinct entity a search returns,
        /// sorted by weight after every redraw.
        /// </summary>
        List<Entity> ResultsEntity = new List<Entity>();

        /// <summary>
        /// Per property, the union without duplicates of values over enabled results
        /// (allPropsResult) or enabled seeds (allPropsResource), rebuilt from scratch by
        /// RefreshAllProperties.
        /// </summary>
        Dictionary<Propertie, List<Value>> allPropsResult;
        Dictionary<Propertie, List<Value>> allPropsResource;

        /// <summary>
        /// samePropsResult holds the properties every enabled seed has; sameValues holds those
        /// whose merged values reduce to one distinct value, and these become the search filters.
        /// </summary>
        Dictionary<Propertie, List<Value>> samePropsResult;
        Dictionary<Propertie, List<Value>> sameValues;

        /// <summary>
        /// Filter rows, kept so StartSearchNext can lock them.
        /// </summary>
        List<ConfigItemView> filterConfigItmes;

        /// <summary>
        /// Set when a search begins; while true, RefreshFilterProperties keeps the current filters
        /// instead of rebuilding them.
        /// </summary>
        bool startSearch = false;

        /// <summary>
        /// runningCount is the number of InitEntity calls in flight, which drawResultEntity uses to
        /// decide when to await. loadElement is the initialized count from the last
        /// refreshResultEntity, passed to new ConfigItemView rows.
        /// </summary>
        int runningCount = 0;
        int loadElement = 0;

        public CreateCategoryPageHistory()
        {
            InitializeComponent();
            DeleteSearchButton.Clicked += (e, v) =>
            {
                // Only the seeds and their rows are reset; ResultsEntity keeps its entries, and
                // clearAllValues runs on Value and Propertie before the maps are rebuilt.
                ResourceEntity = new List<Entity>();
                ScrollViewStackLayout.Children.Clear();
                Value.clearAllValues();
                Propertie.clearAllValues();
                RefreshAllProperties();
            };
            FreeTextButton.Clicked += (e, v) =>
            {
                StartFreeTextSearch(FreeTextEditor.Text);
            };
            SearchWithFilterValuesButton.Clicked += (e, v) =>
            {
                StartSearchNext();
            };
            MinWeightEditor.TextChanged += (s, e) =>
            {
                refreshResultEntity();
            };
            GenerateQuizButton.Clicked += (e, v) =>
            {
                Category category = new Category(CategoryNameEditor.Text, ResultsEntity);
                // Replace makes a single pass, so a run of four spaces becomes two, not one.
                String content = category.getJSONObject(new Dictionary<string, string>()).ToString().Replace("  ", " ");
                Log.Trace("jCategory: " + content);

                var date = DateTime.Now;
                // The time parts are not padded, so 9:05:07 reads 9h5m7s. Spaces, slashes and
                // backslashes in the category name become underscores, and a null name adds
                // nothing.
                String filename = PlatformTools.GetPath("cat_" +
                                                          date.Year + "_" + date.DayOfYear + "_" + date.Hour + "h" + date.Minute + "m" + date.Second + "s" +
                                                          (CategoryNameEditor.Text ?? "").Replace(" ", "_").Replace("/", "_").Replace("\\", "_") +
                                                          ".json");
                // Create new file
                File.WriteAllText(filename, content);
                Log.Trace("filename: " + filename);


            };
        }


        /// <summary>
        /// The last '/' segment of each non-empty line is taken as an id. If the line contains
        /// wikipedia.org, or the whole text is one line, that segment is treated as a title:
        /// underscores become spaces and WikiDataTools.IdByName resolves it in Config.MainLanguage,
        /// so even a lone bare id goes through the name lookup. The lookups run one after another,
        /// but no AddResourceElementById call is awaited.
        /// </summary>
        private async void StartFreeTextSearch(String text)
        {
            // One seed per line, ending in '\r', '\n' or both.
            String[] splits = text.Split('\r', '\n');
            // The editor is emptied and refocused before the lines are processed; splits already
            // holds the text.
            FreeTextEditor.Text = "";
            FreeTextEditor.Focus();
            foreach (String s in splits)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    var splited = s.Split('/');
                    String id = splited.Last();

                    if (s.ToLower().Contains("wikipedia.org") || splits.Length == 1)
                    {

                        id = await WikiDataTools.IdByName(id.Replace("_", " "), Config.MainLanguage);
                    }
                    AddResourceElementById(ResourceEntity, id);
                }
            }
        }

        /// <summary>
        /// Locks the filters (gray layout, rows not editable) and adds one triple pattern per
        /// enabled filter, using the first value of its list, which is its only distinct value.
        /// </summary>
        private async void StartSearchNext()
        {
            // Without seeds there are no filters, and the limit must be a number.
            if (sameValues == null || !int.TryParse(LimitEditor.Text, out int limit))
                return;
            startSearch = true;
            FilterValuesLayout.BackgroundColor = Color.Gray;
            foreach (ConfigItemView item in filterConfigItmes)
            {
                item.AllowEdit = false;
            }
            // With one enabled filter and limit 20, the query is this label-service line, one
            // triple line, then "}LIMIT 20".
            String sqlString = "SELECT * WHERE {SERVICE wikibase:label { bd:serviceParam wikibase:language \"[AUTO_LANGUAGE], en\". }\n";
            foreach (KeyValuePair<Propertie, List<Value>> pair in sameValues)
            {
                if (pair.Key.IsEnabaled)
                {
                    sqlString += "?a wdt:" + pair.Key.Id + " wd:" + pair.Value[0].Id + ".\n";
                }
            }
            sqlString += "}LIMIT " + limit;

            Log.Trace("sqlString: " + sqlString);
            String resultString = await HttpTool.getStringFromUrl("https://query.wikidata.org/bigdata/namespace/wdq/sparql?format=json&query=" + sqlString);
            Log.Trace("resultString: " + resultString);

            // "results" then First.First is the value of the first property inside the results
            // object, the array of bindings.
            var bindings = JObject.Parse(resultString).SelectToken("results").First.First;
            foreach (JToken binding in bindings)
            {
                try
                {
                    // The first variable of each binding holds an entity URI whose last segment is
                    // the id; a binding without that shape throws and is skipped.
                    var valueUrl = (String)binding.First.First.SelectToken("value");
                    Entity entity = Entity.getEntity(valueUrl.Split('/').Last());
                    if (!ResultsEntity.Contains(entity))
                    {
                        ResultsEntity.Add(entity);
                    }
                }
                catch (Exception)
                {

                }
            }
            drawResultEntity();
            Log.Trace("result: " + resultString);

        }

        /// <summary>
        /// Starts InitEntity for a snapshot of the results, then sorts them and redraws.
        /// </summary>
        private async void drawResultEntity()
        {
            QuizElementsStackLayout.Children.Clear();
            int i = 0;

            // A copy, as seeds and searches add to the list while this loop awaits.
            foreach (Entity entity in ResultsEntity.ToList())
            {
                try
                {
                    // Because of ||, ++i only runs while runningCount is 0 or 1. With three
                    // results and none running, the first entity is started without waiting (++i
                    // gives 1, Count - 1 is 2), and the second gives 2 and is awaited; whenever
                    // two or more loads are in flight, each further one is awaited.
                    if (runningCount > 1 || ResultsEntity.Count - 1 == ++i)
                    {
                        await InitEntity(entity);
                    }
                    else
                    {
                        var res = InitEntity(entity);
                    }
                }
                catch (Exception)
                {

                }
            }

            // Sorted by descending weight, so the heaviest entities take the 50 visible rows in
            // refreshResultEntity.
            ResultsEntity.Sort(delegate (Entity e1, Entity e2)
            {
                return e2.getWeight().CompareTo(e1.getWeight());
            });

            refreshResultEntity();

        }
        /// <summary>
        /// Counts itself in runningCount while initData runs, then rebuilds the property maps and
        /// result rows so each finished entity shows at once. It always returns true.
        /// </summary>
        private async Task<bool> InitEntity(Entity entity)
        {
            runningCount++;
            await entity.initData();

            RefreshAllProperties();
            refreshResultEntity();
            runningCount--;

            return true;
        }

        /// <summary>
        /// Rebuilds the result rows from initialized entities only; minWeight stays 0 when the
        /// editor text is not a number.
        /// </summary>
        private void refreshResultEntity()
        {
            int minWeight = 0;
            try
            {
                minWeight = int.Parse(MinWeightEditor.Text);
            }
            catch (Exception) { }

            QuizElementsStackLayout.Children.Clear();
            loadElement = 0;

            var starkGenug = 0;
            foreach (Entity entity in ResultsEntity)
            {
                if (entity.init)
                {
                    var item = new ConfigItemView();
                    // Only the first 50 rows are added, yet every initialized entity still gets
                    // SetEntity, AllowEdit and a place in the counts.
                    if (QuizElementsStackLayout.Children.Count < 50)
                    {
                        QuizElementsStackLayout.Children.Add(item);
                    }
                    item.SetEntity(entity);
                    if (entity.init)
                    {
                        loadElement++;
                    }
                    // With a minimum of 3, weight 3 is enabled and weight 2 is not.
                    bool enabled = entity.getWeight() >= minWeight;
                    if (enabled)
                    {
                        starkGenug++;
                    }
                    item.AllowEdit = enabled;
                }
            }
            // Shows the total results, the initialized ones, and those meeting the minimum weight.
            QuizElementCountLabel.Text = "alle: " + ResultsEntity.Count + "; geladen:" + loadElement + "; starkGenug:" + starkGenug;
            RefreshQuizElements();
        }

        private void RefreshAllProperties()
        {
            allPropsResult = new Dictionary<Propertie, List<Value>>();
            allPropsResource = new Dictionary<Propertie, List<Value>>();

            // Pass 0 fills allPropsResource from seeds; pass 1 fills allPropsResult from results.
            // Disabled entities are skipped. For one property, enabled entities with values [A]
            // and [A, B] merge into [A, B].
            for (int j = 0; j < 2; j++)
            {
                List<Entity> entities = ResultsEntity;
                if (j == 0)
                {
                    entities = ResourceEntity;
                }
                foreach (Entity entity in entities)
                {
                    if (entity.IsEnabaled)
                    {
                        foreach (KeyValuePair<Propertie, List<Value>> pair in entity.CLAIMS)
                        {

                            // RESULT = 1
                            // RESOURCE = 0
                            if ((j == 1 && allPropsResult.ContainsKey(pair.Key))
                                || (j == 0 && allPropsResource.ContainsKey(pair.Key)))
                            {
                                List<Value> list = null;
                                if (j == 1)
                                {
                                    list = allPropsResult[pair.Key];
                                }
                                if (j == 0)
                                {
                                    list = allPropsResource[pair.Key];
                                }
                                foreach (Value v in pair.Value)
                                {
                                    if (!list.Contains(v))
                                    {
                                        list.Add(v);
                                    }
                                }
                            }
                            else
                            {
                                if (j == 1)
                                {
                                    // A copy of the entity's value list, so merging later
                                    // values leaves the entity's own claims as they are.
                                    allPropsResult.Add(pair.Key, new List<Value>(pair.Value));
                                }
                                else if (j == 0)
                                {
                                    allPropsResource.Add(pair.Key, new List<Value>(pair.Value));
                                }
                            }
                        }
                    }
                }
            }
            RefreshSameProperties();

        }


        /// <summary>
        /// Keeps the properties of allPropsResource that each enabled seed claims. The flag starts
        /// false and only enabled seeds set it, so with no enabled seed nothing is kept, and the
        /// first enabled seed that lacks the property ends the check.
        /// </summary>
        private void RefreshSameProperties()
        {
            samePropsResult = new Dictionary<Propertie, List<Value>>();
            foreach (KeyValuePair<Propertie, List<Value>> pair_Props in allPropsResource)
            {
                bool containsEveryEntity = false;
                foreach (var entity in ResourceEntity)
                {
                    if (entity.IsEnabaled)
                    {
                        containsEveryEntity = entity.CLAIMS.ContainsKey(pair_Props.Key);
                        if (!containsEveryEntity)
                        {
                            break;
                        }
                    }
                }
                if (containsEveryEntity)
                {
                    samePropsResult.Add(pair_Props.Key, pair_Props.Value);
                }
            }

            RefreshFilterProperties();
        }

        /// <summary>
        /// A property becomes a filter when its merged list has one distinct value: if every
        /// enabled seed has the value [A], it is kept; [A] together with [A, B] gives [A, B] and is
        /// dropped.
        /// </summary>
        private void RefreshFilterProperties()
        {
            if (startSearch)
            {
                return;
            }
            sameValues = new Dictionary<Propertie, List<Value>>();
            List<Value> firstValue = null;
            foreach (KeyValuePair<Propertie, List<Value>> pair_Props in samePropsResult)
            {
                if ((firstValue == null))
                {
                    firstValue = pair_Props.Value;
                }
                if (pair_Props.Value.Distinct().Count() == 1)
                {
                    sameValues.Add(pair_Props.Key, pair_Props.Value);
                }
            }

            FilterValuesLayout.Children.Clear();
            filterConfigItmes = new List<ConfigItemView>();
            foreach (KeyValuePair<Propertie, List<Value>> pair in sameValues)
            {
                var item = new ConfigItemView(pair.Key, pair.Value, loadElement);
                filterConfigItmes.Add(item);
                FilterValuesLayout.Children.Add(item);
            }
        }

        /// <summary>
        /// Question rows are the result properties with more than one distinct value, sorted by
        /// ascending Uses, with at most 10 shown; count sums the values of all of them, shown or
        /// not. Returns early until RefreshAllProperties has run once.
        /// </summary>
        private void RefreshQuizElements()
        {
            if (allPropsResult == null)
            {
                return;
            }
            Dictionary<Propertie, List<Value>> result = new Dictionary<Propertie, List<Value>>();
            int count = 0;
            foreach (KeyValuePair<Propertie, List<Value>> pair in allPropsResult)
            {
                if (pair.Value.Count > 1)
                {
                    result.Add(pair.Key, pair.Value);
                    count += pair.Value.Count();
                }
            }
            QuestionsValuesLayout.Children.Clear();


            List<Propertie> sortedPropertie = new List<Propertie>();
            foreach (KeyValuePair<Propertie, List<Value>> pair in result)
            {
                sortedPropertie.Add(pair.Key);
            }

            sortedPropertie.Sort(delegate (Propertie p1, Propertie p2)
            {
                return p1.Uses.CompareTo(p2.Uses);
            });

            foreach (Propertie prop in sortedPropertie)
            {
                List<Value> values = result[prop];
                Log.Trace("sortedPropertie: " + prop.GetLabel(false, false, null) + " " + prop.getWeight());
                if (QuestionsValuesLayout.Children.Count < 10)
                {
                    QuestionsValuesLayout.Children.Add(new ConfigItemView(prop, values, loadElement));
                }

                // Written inside the loop, so it ends with the final row count.
                QuestionValueCountLabel.Text = QuestionsValuesLayout.Children.Count().ToString() + "Props " + count + "Values";
            }
        }

        /// <summary>
        /// Resolves a name in Config.MainLanguage and adds the entity as a seed.
        /// </summary>
        private async void AdElementByName(String text)
        {
            String id = await WikiDataTools.IdByName(text, Config.MainLanguage);
            AddResourceElementById(ResourceEntity, id);
        }

        /// <summary>
        /// Inserts a placeholder row at the top while the entity loads. A new, loaded entity
        /// becomes a seed and subscribes to its enabled event; otherwise the row is dropped.
        /// </summary>
        private async void AddResourceElementById(List<Entity> EntityList, String id)
        {
            var entity = Entity.getEntity(id);
            var item = new ConfigItemView();
            ScrollViewStackLayout.Children.Insert(0, item);
            bool res = await entity.initData();
            item.SetEntity(entity);
            if (res && !EntityList.Contains(entity))
            {
                EntityList.Add(entity);
                RefreshAllProperties();
                // Toggling a seed rebuilds the maps and filters.
                entity.IsEnabledEvent += () =>
                {
                    RefreshAllProperties();
                };
            }
            else
            {
                ScrollViewStackLayout.Children.Remove(item);
                // A seed that is already in the list stays there.
                if (!res)
                    EntityList.Remove(entity);
            }

            // Every enabled seed not yet among the results is appended, even after a failed load,
            // and then the results are redrawn.
            foreach (Entity entityTemp in ResourceEntity)
            {
                if (!ResultsEntity.Contains(entityTemp) && entityTemp.IsEnabaled)
                {
                    ResultsEntity.Add(entityTemp);
                }
            }

            drawResultEntity();
        }
    }
}
