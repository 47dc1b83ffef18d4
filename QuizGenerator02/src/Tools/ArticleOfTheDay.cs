/*
 * Picks a featured entity from all loaded categories and formats it as an article-of-the-day title
 * and text. Entities is built lazily from every category's entities and ordered by descending
 * weight. GetArticleOfTheDayLabel rotates through that list with a persisted counter, and
 * GetEntityByLabel maps such a title back to its entity.
 */
using QuizGenerator02.Structure;
using LannoTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using TranslatorLibrary;

namespace QuizGenerator02.Tools
{
    public class ArticleOfTheDay
    {
        static List<Entity> entities;
        static List<Entity> Entities
        {
            get
            {
                // Built once and never rebuilt, so first access must come after categories are
                // loaded; GetArticleOfTheDayLabel awaits Initialize.Init first, GetEntityByLabel
                // does not.
                if(entities == null)
                {
                    List<Category> categoryOrdered = Category.AllCategories.OrderBy(o => o.Name).ToList();
                    entities = new List<Entity>();
                    foreach(Category category in categoryOrdered)
                    {
                        entities.AddRange(category.Entities);
                    }
                    // OrderBy is stable, so entities of equal weight keep the category-name order
                    // built above.
                    entities = entities.OrderBy(e => -1 * e.getWeight()).ToList();
                }
                return entities;
            }
        }


        public static async Task<(string title, string label)> GetArticleOfTheDayLabel(string label = null)
        {
            try
            {
                await Initialize.Init();
                Entity entity;
                if (label == null)
                {
                    long counter = RSPrefs.ArticleOfTheDayCounter.Get();
                    // The counter modulo the count cycles through the list, e.g. counter 7 with 5
                    // entities picks index 2, and 8 is stored.
                    entity = Entities[(int)counter % Entities.Count];
                    RSPrefs.ArticleOfTheDayCounter.Set(counter + 1);
                }
                else
                {
                    entity = Entities.First(e => e.Label == label);
                }
                return (entity.Label + " " + Translator.Dic.ArticleOfTheDay, entity.Description);
            }
            catch(Exception x)
            {
                // Any failure, such as no entities (division by zero) or no entity with the given
                // label, yields the app name and the plain article-of-the-day text.
                return (AppInfo.Name, Translator.Dic.ArticleOfTheDay);
            }            
        }

        public static Entity GetEntityByLabel(string label)
        {
            // Strips the suffix GetArticleOfTheDayLabel appends, then matches ignoring case and
            // surrounding spaces.
            label = label.Replace(Translator.Dic.ArticleOfTheDay, "").Trim();
            Entity entity = Entities.FirstOrDefault(e => e.Label.Trim().ToLower() == label.Trim().ToLower());
            // An unknown label falls back to a random entity; with no entities the index lookup
            // throws.
            if(entity == null)
            {
                Random random = new Random();
                int randomNumber = random.Next(Entities.Count);
                entity = Entities[randomNumber];
            }
            return entity;
        }
    }
}
