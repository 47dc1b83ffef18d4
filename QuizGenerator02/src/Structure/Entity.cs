/*
 * Keeps a process-wide static cache of Entity objects keyed by Id and hands out instances only
 * through static factories, since every constructor is private. getEntity(JObject) builds an
 * entity from JSON, initializes it, then registers it. getEntity(string) returns the cached entity
 * or registers a bare one without initializing it. GetEntityById only looks up and never creates.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuizGenerator02.Structure
{
    public class Entity : WikiElement
    {
        private static Dictionary<string, Entity> AllEntities = new Dictionary<string, Entity>();
        public bool ShowSmiley { get; set; }

        public static Entity GetEntityById(string id)
        {
            // Returns null for an unknown id instead of letting the dictionary indexer throw.
            if (!AllEntities.ContainsKey(id))
                return null;
            return AllEntities[id];
        }
        public Category Cat { get; set; }
        private Entity() { }
        private Entity(string id) : base(id, true) { }
        private Entity(JObject jObject) : base(jObject) { }

        public static async Task<Entity> getEntity(JObject jObject)
        {
            var newEntity = new Entity(jObject);
            await newEntity.initData(jObject);
            try
            {
                // If the id is already cached, the existing entry stays and the fresh instance is
                // returned without being stored.
                if (!AllEntities.ContainsKey(newEntity.Id))
                    AllEntities.Add(newEntity.Id, newEntity);
            }
            catch { }
            return newEntity;
        }

        public static Entity getEntity(string id)
        {
            if (AllEntities.ContainsKey(id)) return AllEntities[id];
            var newEntity = new Entity(id);
            AllEntities.Add(id, newEntity);
            return newEntity;
        }

        public override bool Equals(object obj)
        {
            // Only objects of exactly the same runtime type can be equal, and then equality rests
            // on Id alone.
            if (obj == null || obj.GetType() != GetType()) return false;
            return this.Id == (obj as Entity).Id;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
