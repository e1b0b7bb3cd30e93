/*
 * Represents one row of the Tools table; its setters write through once the tool has a key. The id
 * constructor copies Name and Description and turns the ImageID and CategoryID keys into Image and
 * Category objects. The parameterless constructor gives an unsaved tool with ID 0, which Tools.Add
 * later inserts from RawName, RawDescription and the DBIDs. Locations, Positions and Actions read
 * linked rows by this id, and equality, hashing and the int conversion rest on ID.
 */
using System;
using System.Linq;

namespace AppSQL {
    /// <summary>
    /// Tool
    /// </summary>
    public class Tool : IEntity, IEquatable<Tool>, IDBObject, ISortable, IApiContent {

        private int    id;
        private string name        = String.Empty;
        private string description = String.Empty;
        private Image  image       = new Image();
        private Category category    = new Category();

        /// <summary>
        /// Tool
        /// </summary>
        public Tool(int id) {
            // With no matching row, Fetch fails and the fields keep their defaults, so the tool
            // reads as unsaved with ID 0.
            SelectQuery q = new SelectQuery()
                        .S("ID")
                        .S("Name")
                        .S("Description")
                        .S("ImageID")
                        .S("CategoryID")
                        .F("Tools")
                        .W("ID=", id);

            if (q.Fetch()) {
                this.id = q.GetInt("ID");
                this.name = q.GetString("Name");
                this.description = q.GetString("Description");
                this.image = new Image(q.GetInt("ImageID"));
                this.category = new Category(q.GetInt("CategoryID"));
            }
        }

        /// <summary>
        /// Tool
        /// </summary>
        public Tool() {
        }

        public int ID {
            get { return this.id; }
        }

        /// <summary>
        /// Write-only setter that Tools.Add uses after inserting and Tools.Remove uses to reset the
        /// key to 0.
        /// </summary>
        public int InternalID {
            set { this.id = value; }
        }

        public object DBID {
            // A NULL object instead of 0 lets an unsaved tool be written as a null key.
            get { return (id == 0 ? (object)new NULL() :id); }
        }

        public string RawName {
            get { return this.name; }
        }

        public string RawDescription {
            get { return this.description; }
        }

        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public string Name {
            // Names and descriptions are stored raw and parsed by Translate().Parse on each read;
            // LongDescription passes false instead of true.
            get { return Engine.GetInstance().Translate().Parse(this.name, this, true); }
            // The UPDATE runs only when ID is nonzero; an unsaved tool keeps the change in the
            // field until Tools.Add inserts it.
            set { this.name = value; if (ID != 0) new UpdateQuery("Tools").Add("Name", value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public string Description {
            get { return Engine.GetInstance().Translate().Parse(this.description, this, true); }
            set { this.description = value; if (ID != 0) new UpdateQuery("Tools").Add("Description", value).Where("ID=", ID).Execute(); }
        }

        public string LongDescription {
            get { return Engine.GetInstance().Translate().Parse(this.description, this, false); }
        }

        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public Image Image {
            get { return this.image; }
            // Stores DBID, like Category, so an unsaved image becomes null.
            set { this.image = value; if (ID != 0) new UpdateQuery("Tools").Add("ImageID", value.DBID).Where("ID=", ID).Execute(); }
        }

        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public Category Category {
            get { return this.category; }
            set { this.category = value; if (ID != 0) new UpdateQuery("Tools").Add("CategoryID", value.DBID).Where("ID=", ID).Execute(); }
        }

        /// <summary>
        /// {GET}
        /// </summary>
        public Locations Locations {
            // Each read builds a new collection with a query; an unsaved tool gets an empty one
            // with no query.
            get { return ID != 0 ? new Locations(LocationSource.Tools, id, true) : new Locations(); }
        }

        /// <summary>
        /// {GET}
        /// </summary>
        public Positions Positions {
            get { return ID != 0 ? new Positions(PositionSource.Tools, id, true) : new Positions(); }
        }


        /// <summary>
        /// {GET}
        /// </summary>
        public Actions Actions {
            get { return ID != 0 ? new Actions(ActionSource.Tools, id, true) : new Actions() ; }
        }


        /// <summary>
        /// Determines whether {} is same instance as {other}
        /// </summary>
        public bool Equals(Tool other) {
            // Compares keys only, so any two unsaved tools are equal; other must not be null.
            return this.ID == other.ID;
        }

        /// <summary>
        /// Generates a unique hash code for each instance.
        /// </summary>
        public override int GetHashCode() {
            return this.ID;
        }

        /// <summary>
        /// Implicit Name (System.String).
        /// </summary>
        public static implicit operator string(Tool value) {
            // Converts through the translated Name, and the WORD conversion reuses this string.
            return value.Name;
        }

        /// <summary>
        /// Implicit WORD (AppSQL.WORD).
        /// </summary>
        public static implicit operator WORD(Tool value) {
            return new WORD((string)value);
        }

        /// <summary>
        /// Implicit ID (System.Int32).
        /// </summary>
        public static implicit operator int(Tool value) {
            return value.ID;
        }

    }
}
