/*
 * Represents one row of the Rules table as an object whose setters write through to the database.
 * The id constructor copies the row's columns into fields and builds Image and Category from their
 * foreign keys. The parameterless constructor makes an unsaved rule with ID 0. While ID is 0 the
 * setters only change fields; Rules.Add later inserts the raw values and assigns the new key
 * through InternalID. Equality, hashing and the int conversion all rest on ID.
 */
using System;
using System.Linq;

namespace AppSQL {
    /// <summary>
    /// Rule
    /// </summary>
    public class Rule : IEquatable<Rule>, IDBObject, IEntity, ISortable, IApiContent {

        private int      id;
        private int      badKarma;
        private int      goodKarma;
        private ActionType type;
        private int      value;
        private string   name        = String.Empty;
        private string   description = String.Empty;
        private Image    image       = new Image();
        private Category category    = new Category();

        /// <summary>
        /// Rule
        /// </summary>
        public Rule(int id) {
            // Selects by primary key. If no row matches, Fetch fails and every field keeps its
            // default, so ID stays 0 and the object behaves as unsaved.
            SelectQuery q = new SelectQuery()
                        .S("ID")
                        .S("Name")
                        .S("Description")
                        .S("ImageID")
                        .S("BadKarma")
                        .S("GoodKarma")
                        .S("Type")
                        .S("Value")
                        .S("CategoryID")
                        .F("Rules")
                        .W("ID=", id);

            if (q.Fetch()) {
                this.id = q.GetInt("ID");
                this.name = q.GetString("Name");
                this.description = q.GetString("Description");
                this.image = new Image(q.GetInt("ImageID"));
                this.category = new Category(q.GetInt("CategoryID"));

                this.badKarma = q.GetInt("BadKarma");
                this.goodKarma = q.GetInt("GoodKarma");
                // Type is stored as its integer value and cast back here; the Type setter writes
                // (int)value to match.
                this.type = (ActionType)q.GetInt("Type");
                this.value = q.GetInt("Value");
            }
        }

        /// <summary>
        /// Rule
        /// </summary>
        public Rule() {
        }

        public int ID {
            get { return this.id; }
        }

        /// <summary>
        /// Write-only hook that Rules.Add uses after its insert and Rules.Remove uses to reset the
        /// key to 0 once the row is deleted.
        /// </summary>
        public int InternalID {
            set { this.id = value; }
        }


        public object DBID {
            // Returns a NULL object instead of 0 for an unsaved rule, so inserts and updates that
            // take DBID do not write a key of 0.
            get { return (id == 0 ? (object)new NULL() : id); }
        }

        /// <summary>
        /// Untranslated stored text. Rules.Add inserts RawName and RawDescription, so the stored
        /// text goes into the database and the Translate().Parse output does not.
        /// </summary>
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
            // Name and Description pass the stored text through Translate().Parse with true, while
            // LongDescription below passes false; the setter stores the value as given.
            get { return Engine.GetInstance().Translate().Parse(this.name, this, true); }
            // Each setter follows the same pattern: it updates the field, then issues a one-column
            // UPDATE only when the rule already has a row.
            set { this.name = value; if (ID != 0) new UpdateQuery("Rules").Add("Name", value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public string Description {
            get { return Engine.GetInstance().Translate().Parse(this.description, this, true); }
            set { this.description = value; if (ID != 0) new UpdateQuery("Rules").Add("Description", value).Where("ID=", ID).Execute(); }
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
            // Writes DBID, like Category, so an unsaved image stores null.
            set { this.image = value; if (ID != 0) new UpdateQuery("Rules").Add("ImageID", value.DBID).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public Category Category {
            get { return this.category; }
            set { this.category = value; if (ID != 0) new UpdateQuery("Rules").Add("CategoryID", value.DBID).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public int BadKarma {
            get { return this.badKarma; }
            set { this.badKarma = value; if (ID != 0) new UpdateQuery("Rules").Add("BadKarma", value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public int GoodKarma {
            get { return this.goodKarma; }
            set { this.goodKarma = value; if (ID != 0) new UpdateQuery("Rules").Add("GoodKarma", value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public ActionType Type {
            get { return this.type; }
            set { this.type = value; if (ID != 0) new UpdateQuery("Rules").Add("Type", (int)value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public int Value {
            get { return this.value; }
            set { this.value = value; if (ID != 0) new UpdateQuery("Rules").Add("Value", value).Where("ID=", ID).Execute(); }
        }

        /// <summary>
        /// {GET}
        /// </summary>
        public Tools Tools {
            // For a saved rule, loads the linked tools through ToolRules; an unsaved rule gets an
            // empty Tools with source None and no query.
            get { return ID != 0 ? new Tools(ToolSource.Rules, id, true) : new Tools(); }
        }

        /// <summary>
        /// Determines whether {} is same instance as {other}
        /// </summary>
        public bool Equals(Rule other) {
            // Compares keys only, so two unsaved rules (both ID 0) count as equal; other must not
            // be null.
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
        public static implicit operator string(Rule value) {
            // Converts through the translated Name, so the WORD conversion below carries
            // translated text as well.
            return value.Name;
        }

        /// <summary>
        /// Implicit WORD (AppSQL.WORD).
        /// </summary>
        public static implicit operator WORD(Rule value) {
            return new WORD((string)value);
        }

        /// <summary>
        /// Implicit ID (System.Int32).
        /// </summary>
        public static implicit operator int(Rule value) {
            return value.ID;
        }

    }
}
