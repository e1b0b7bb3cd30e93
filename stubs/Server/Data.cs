using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace LocalServer
{
    /// <summary>
    /// What the server keeps in data.json: catalogue categories and items (with their view and
    /// download counts and featured flag), messages of the day, feedback posts and replies to them.
    /// Read on every request, so changes made to the file by hand count at once.
    /// </summary>
    public class Data
    {
        public class Category { public int id; public string type = ""; public string name = ""; }

        public class Item
        {
            public int id;
            public string type = "";
            public int category;
            public string name = "";
            public string description = "";
            public int karma;
            public int actioncount;
            public string actiontype = "";
            public int goodkarma;
            public int badkarma;
            /// <summary>File name of the uploaded picture beside data.json; empty when none.</summary>
            public string picture = "";
            public int views;
            public int downloads;
            public bool featured;
        }

        public class Motd { public int id; public string title = ""; public string message = ""; }
        public class Feedback { public int id; public string mail = ""; public string msg = ""; public string date = ""; }
        /// <summary>A reply to the feedback post with this id.</summary>
        public class Reply { public int id; public string message = ""; }

        public List<Category> categories = new List<Category>();
        public List<Item> items = new List<Item>();
        public List<Motd> motds = new List<Motd>();
        public List<Feedback> feedback = new List<Feedback>();
        public List<Reply> replies = new List<Reply>();

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static Data Load(string folder) {
            string file = Path.Combine(folder, "data.json");
            return File.Exists(file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(file), options) : new Data();
        }

        public void Save(string folder) {
            File.WriteAllText(Path.Combine(folder, "data.json"), JsonSerializer.Serialize(this, options));
        }
    }
}
