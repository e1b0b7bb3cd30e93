/*
 * Maps one row of the Sessions table to an object whose setters write through, and exposes the
 * session's positions and actions as collections keyed by its id. The id constructor copies Date,
 * Note, Rating and LocationID, turning the last into a Location. The parameterless constructor
 * gives an unsaved session with ID 0, for which setters change only fields. SessionHistories has
 * no members.
 */
using System;
using System.Linq;

namespace AppSQL {
    /// <summary>
    /// SessionHistory collection
    /// </summary>
    public class SessionHistories {
    
        /// <summary>
        /// SessionHistories
        /// </summary>
        public SessionHistories() {
        }
    }
    
    /// <summary>
    /// SessionHistory
    /// </summary>
    public class SessionHistory : IEquatable<SessionHistory>, IDBObject {

        private int    id;
        private int    rating;
        private DateTime date         = new DateTime();
        private string note = String.Empty;
        private Location location  = new Location();

        /// <summary>
        /// SessionHistory
        /// </summary>
        public SessionHistory(int id) {
            // If no Sessions row has this id, Fetch fails and the fields keep their defaults: ID
            // 0, an empty note and DateTime's default value.
            SelectQuery q = new SelectQuery()
                        .S("ID")
                        .S("Date")
                        .S("Note")
                        .S("Rating")
                        .S("LocationID")
                        .F("Sessions")
                        .W("ID=", id);

            if (q.Fetch()) {
                this.id = q.GetInt("ID");
                this.date = q.GetDate("Date");
                this.note = q.GetString("Note");
                this.rating = q.GetInt("Rating");
                this.location = new Location(q.GetInt("LocationID"));

            }
        }

        /// <summary>
        /// SessionHistory
        /// </summary>
        public SessionHistory() {
        }

        public int ID {
            get { return this.id; }
        }

        /// <summary>
        /// Lets outside code assign the key once a row exists, or clear it back to 0.
        /// </summary>
        public int InternalID {
            set { this.id = value; }
        }

        /// <summary>
        /// An unsaved session yields a NULL object rather than 0.
        /// </summary>
        public object DBID {
            get { return (id == 0 ? (object)new NULL() : id); }
        }

        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public DateTime Date {
            get { return this.date; }
            set { this.date = value; if (ID != 0) new UpdateQuery("Sessions").Add("Date", value).Where("ID=", ID).Execute(); }
        }

        public string Note {
            get { return this.note; }
            set { this.note = value; if (ID != 0) new UpdateQuery("Sessions").Add("Note", value).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public int Rating {
            get { return this.rating; }
            set { this.rating = value; if (ID != 0) new UpdateQuery("Sessions").Add("Rating", value).Where("ID=", ID).Execute(); }
        }
    
        /// <summary>
        /// {GET}
        /// {SET}
        /// </summary>
        public Location Location {
            get { return this.location; }
            // Writes the location's DBID, so an unsaved Location is stored as the NULL object
            // rather than as 0.
            set { this.location = value; if (ID != 0) new UpdateQuery("Sessions").Add("LocationID", value.DBID).Where("ID=", ID).Execute(); }
        }


        /// <summary>
        /// {GET}
        /// </summary>
        public Positions Positions {
            // Builds a fresh collection on every read; an unsaved session gets empty Positions and
            // Actions without any query.
            get { return ID != 0 ? new Positions(PositionSource.Sessions, id, true) : new Positions(); }
        }


        /// <summary>
        /// {GET}
        /// </summary>
        public Actions Actions {
            get { return ID != 0 ? new Actions(ActionSource.Sessions, id, true) : new Actions();}
        }
        

        /// <summary>
        /// Determines whether {} is same instance as {other}
        /// </summary>
        public bool Equals(SessionHistory other) {
            // Equality and hashing use ID only, so all unsaved sessions compare equal and share
            // hash 0.
            return this.ID == other.ID;
        }

        /// <summary>
        /// Generates a unique hash code for each instance.
        /// </summary>
        public override int GetHashCode() {
            return this.ID;
        }
    }
}
