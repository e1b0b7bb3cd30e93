/*
 * Holds a list of Tool objects tied to a source and mirrors each Add and Remove into the database.
 * For the Rules, Locations, Actions and Positions sources, sourceID names the owning row and
 * membership lives in the ToolRules, LocationTools, ToolActions and ToolPositions link tables. For
 * Tools or None, the list stands for the whole Tools table. Add inserts unsaved tools before
 * linking them, and Remove deletes either a link row or, for the whole-table sources, the tool row
 * itself.
 */
using System.Collections.Generic;

namespace AppSQL {
    /// <summary>
    /// Tool collection
    /// </summary>
    public class Tools : Sortable<Tool> {

        /// <summary>
        /// Set only for the four link sources; it stays 0 otherwise.
        /// </summary>
        private int    sourceID;
        private ToolSource currentSource = ToolSource.None;

        /// <summary>
        /// {Constructor}
        /// </summary>
        public Tools(ToolSource source, int sourceID, bool load) {
            // Each of the four link sources stores sourceID and, when load is true, reads the tool
            // ids linked to it. Any other source leaves the list empty with sourceID 0.
            this.currentSource = source;

            if (source == ToolSource.Rules) {
                this.sourceID = sourceID;

                if (load) {
                    SelectQuery q = new SelectQuery().S("ToolID")
                                                     .F("ToolRules")
                                                     .W("RuleID=", sourceID);

                    while (q.Fetch()) {
                        base.Add(new Tool(q.GetInt("ToolID")));
                    }
                }
            }

            if (source == ToolSource.Locations) {
                this.sourceID = sourceID;

                if (load) {
                    SelectQuery q = new SelectQuery().S("ToolID")
                                                     .F("LocationTools")
                                                     .W("LocationID=", sourceID);

                    while (q.Fetch()) {
                        base.Add(new Tool(q.GetInt("ToolID")));
                    }
                }
            }

            if (source == ToolSource.Actions) {
                this.sourceID = sourceID;

                if (load) {
                    SelectQuery q = new SelectQuery().S("ToolID")
                                                     .F("ToolActions")
                                                     .W("ActionID=", sourceID);

                    while (q.Fetch()) {
                        base.Add(new Tool(q.GetInt("ToolID")));
                    }
                }
            }


            if (source == ToolSource.Positions) {
                this.sourceID = sourceID;

                if (load) {
                    SelectQuery q = new SelectQuery().S("ToolID")
                                                     .F("ToolPositions")
                                                     .W("PositionID=", sourceID);

                    while (q.Fetch()) {
                        base.Add(new Tool(q.GetInt("ToolID")));
                    }
                }
            }
        }


        /// <summary>
        /// Tools
        /// </summary>
        public Tools(ToolSource source) {
            this.currentSource = source;

            // Only the Tools source loads the whole table. Passing None gives an empty list whose
            // Remove still deletes tool rows.
            if (source == ToolSource.Tools) {
                SelectQuery q = new SelectQuery()
                                .S("ID")
                                .F("Tools");

                while (q.Fetch()) {
                    base.Add(new Tool(q.GetInt("ID")));
                }
            }
        }

        /// <summary>
        /// {Constructor}
        /// </summary>
        public Tools() {
        }

        /// <summary>
        /// Add {Tool}
        /// </summary>
        public new void Add(Tool tool) {
            //INSERT
            long id;
            // An unsaved tool is inserted first and receives the new key, cast from long to int,
            // so the link insert below has a real id.
            if (tool.ID == 0) {
                id = new InsertQuery("Tools")
                      .Add("Name", tool.RawName)
                      .Add("Description", tool.RawDescription)
                      .Add("ImageID", tool.Image.DBID)
                      .Add("CategoryID", tool.Category.DBID)
                      .Execute()
                      .GetLastID();
                tool.InternalID = (int)id;
            }
            else {
                id = tool.ID;
            }

            //CONNECT
            switch (currentSource) {
                // Tools and None have no case here, so the tool is only inserted (if new) and
                // added to the list.
                case ToolSource.Locations:
                    new InsertQuery("LocationTools").Add("LocationID", sourceID).Add("ToolID", id).Execute();
                    break;
                case ToolSource.Rules:
                    new InsertQuery("ToolRules").Add("RuleID", sourceID).Add("ToolID", id).Execute();
                    break;
                case ToolSource.Actions:
                    new InsertQuery("ToolActions").Add("ActionID", sourceID).Add("ToolID", id).Execute();
                    break;
                case ToolSource.Positions:
                    new InsertQuery("ToolPositions").Add("PositionID", sourceID).Add("ToolID", id).Execute();
                    break;
            }

            // The list changes only after the inserts succeed.
            base.Add(tool);
        }


        /// <summary>
        /// True entries are added and false ones removed, each with its database writes.
        /// </summary>
        public void Update(Dictionary<Tool, bool> list) {
            foreach(KeyValuePair<Tool, bool> pair in list){
                if(pair.Value){
                    Add(pair.Key);
                }else{
                    Remove(pair.Key);
                }
            }
        }


        /// <summary>
        /// Drop {tool}
        /// </summary>
        public new void Remove(Tool tool) {
            // Memory is updated before the database; a tool with ID 0 is only dropped from the
            // list.
            base.Remove(tool);
            //DELETE
            if(tool.ID != 0){
                switch (currentSource) {
                    case ToolSource.Tools:
                    case ToolSource.None:
                        new Query(" DELETE FROM Tools WHERE ID=@ToolID ").Bind("@ToolID", tool.ID).Execute();
                        // Clearing the key makes a later Add insert the tool as a new row.
                        tool.InternalID = 0;
                        break;
                    case ToolSource.Rules:
                        // Link sources delete only the pair of this tool and sourceID, so the tool
                        // row and its other links stay.
                        new Query(" DELETE FROM ToolRules WHERE ToolID=@ToolID AND RuleID=@RuleID ").Bind("@RuleID", sourceID).Bind("@ToolID", tool.ID).Execute();
                        break;
                    case ToolSource.Actions:
                        new Query(" DELETE FROM ToolActions WHERE ToolID=@ToolID AND ActionID=@ActionID ").Bind("@ActionID", sourceID).Bind("@ToolID", tool.ID).Execute();
                        break;
                    case ToolSource.Locations:
                        new Query(" DELETE FROM LocationTools WHERE ToolID=@ToolID AND LocationID=@LocationID ").Bind("@LocationID", sourceID).Bind("@ToolID", tool.ID).Execute();
                        break;
                    case ToolSource.Positions:
                        new Query(" DELETE FROM ToolPositions WHERE ToolID=@ToolID AND PositionID=@PositionID ").Bind("@PositionID", sourceID).Bind("@ToolID", tool.ID).Execute();
                        break;
                }
            }
        }
    }
}
