/*
 * Holds a list of Rule objects tied to a source and mirrors each Add and Remove into the database.
 * With source Tools, sourceID names a tool and membership is kept as ToolRules rows. With None or
 * Rules, the list stands for the whole Rules table, so removing a rule deletes its row. Add
 * inserts unsaved rules first, so every linked rule has a key.
 */
using System.Collections.Generic;
using System;

namespace AppSQL {
    /// <summary>
    /// Rule collection
    /// </summary>
    public class Rules : Sortable<Rule> {

        private int    sourceID;
        private RuleSource currentSource = RuleSource.None;

        /// <summary>
        /// {Constructor}
        /// </summary>
        public Rules(RuleSource source, int sourceID, bool load) {
            // Only the Tools source stores sourceID and, when load is true, fills the list from
            // ToolRules. Any other source leaves the list empty and sourceID at 0.
            this.currentSource = source;

            if (source == RuleSource.Tools) {
                this.sourceID = sourceID;

                if (load) {
                    SelectQuery q = new SelectQuery().S("RuleID")
                                                     .F("ToolRules")
                                                     .W("ToolID=", sourceID);

                    while (q.Fetch()) {
                        base.Add(new Rule(q.GetInt("RuleID")));
                    }
                }
            }
        }

        /// <summary>
        /// {Constructor}
        /// </summary>
        public Rules(RuleSource source) {
            this.currentSource = source;

            // The None and Rules sources load every rule in the table.
            if (source == RuleSource.None || source == RuleSource.Rules) {
                SelectQuery q = new SelectQuery()
                                .S("ID")
                                .F("Rules");

                while (q.Fetch()) {
                    base.Add(new Rule(q.GetInt("ID")));
                }
            }
        }

        /// <summary>
        /// {Constructor}
        /// </summary>
        public Rules() {
        }

        /// <summary>
        /// Applies a checklist: true entries go through Add and false ones through Remove, so each
        /// entry triggers database writes.
        /// </summary>
        public void Update(Dictionary<Rule, bool> list) {
            foreach(KeyValuePair<Rule, bool> pair in list){
                if(pair.Value){
                    Add(pair.Key);
                }else{
                    Remove(pair.Key);
                }
            }
        }

        /// <summary>
        /// Add {rule}
        /// </summary>
        public new void Add(Rule rule) {
            // INSERT
            long id;
            // An unsaved rule (ID 0) is inserted with its raw fields. The returned key is narrowed
            // from long to int and assigned through InternalID before linking.
            if (rule.ID == 0) {
                id = new InsertQuery("Rules")
                      .Add("Name", rule.RawName)
                      .Add("Description", rule.RawDescription)
                      .Add("ImageID", rule.Image.DBID)
                      .Add("CategoryID", rule.Category.DBID)
                      .Add("GoodKarma", rule.GoodKarma)
                      .Add("BadKarma", rule.BadKarma)
                      .Add("Type", (int)rule.Type)
                      .Add("Value", rule.Value)
                      .Execute()
                      .GetLastID();
                rule.InternalID = (int)id;
            }
            else {
                id = rule.ID;
            }

            switch (currentSource) {
                case RuleSource.Tools:
                    new InsertQuery("ToolRules").Add("ToolID", sourceID).Add("RuleID", id).Execute();
                    break;
            }

            // The list changes only after the database writes, so an exception from a query leaves
            // it as it was.
            base.Add(rule);
        }

        /// <summary>
        /// Remove {rule}
        /// </summary>
        public new void Remove(Rule rule) {
            // The rule is dropped from memory first. A rule with ID 0 has no row, so nothing else
            // happens for it.
            base.Remove(rule);
            if(rule.ID != 0){
                switch (currentSource) {
                    case RuleSource.Rules:
                    case RuleSource.None:
                        new Query(" DELETE FROM Rules WHERE ID=@RuleID ").Bind("@RuleID", rule.ID).Execute();
                        // Resetting the key marks the rule as unsaved, so a later Add inserts it
                        // as a new row.
                        rule.InternalID = 0;
                        break;
                    case RuleSource.Tools:
                        new Query(" DELETE FROM ToolRules WHERE ToolID=@ToolID AND RuleID=@RuleID ").Bind("@RuleID", rule.ID).Bind("@ToolID", sourceID).Execute();
                        break;
                }
            }
        }
    }
}
