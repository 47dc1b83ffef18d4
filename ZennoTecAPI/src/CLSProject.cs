/*
 * Read-only project details read from the project response object.
 */
using System;
using System.Json;

namespace ZennoTec.API
{
    public class CLSProject : CLSObject
    {
        public String Name { get; }
        public String Description { get; }
        public String ProjectApiReference { get; }
        public DateTime TimestampCreate { get; }

        internal CLSProject(JsonObject projectJson)
        {
            Name = projectJson["name"];
            Description = projectJson["description"];
            ProjectApiReference = projectJson["projectReference"];
            // This is parsed with current-culture rules, and a bad string throws FormatException.
            TimestampCreate = DateTime.Parse(projectJson["timestampCreate"]);
        }
    }
}
