/*
 * Builds a SQL UPDATE on one table from chained Add and Where calls and binds values as numbered
 * parameters. Execute assembles the text on each call and hands off to the Query base class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace AppSQL
{
    public class UpdateQuery : Query
    {
        private List<String> names = new List<string>();
        private int variableCounter = 1;
        private List<String> where = new List<string>();
        String tableName;
        public UpdateQuery(String table)
        {
            this.tableName = table;
            this.query = Database.GetInstance().GetConnection().CreateCommand();
        }
        public UpdateQuery Add(String columnName, object value)
        {
            // A value of type NULL writes the literal NULL and binds nothing, so the counter does
            // not advance.
            if (value is NULL)
            {
                this.names.Add(columnName + "=NULL");
            }
            else
            {
                this.names.Add( columnName + "=@Var" + this.variableCounter);
                this.Bind("@Var" + this.variableCounter, value);
                this.variableCounter++;
            }
            return this;
        }
        public UpdateQuery Where(String filters, object value)
        {
            // The filter must end with its operator, as in SelectQuery.Where.
            this.where.Add(filters + "@Var" + this.variableCounter);
            this.Bind("@Var" + this.variableCounter, value);
            this.variableCounter++;
            return this;
        }
        private void BuildQuery()
        {
            String sqlQuery = " UPDATE "+this.tableName+" SET  " + String.Join(",", this.names.ToArray()) + " " +
            ((this.where.Count == 0) ? String.Empty : "WHERE") + " " +
            String.Join(" AND ", this.where.ToArray());

            this.query.CommandText = sqlQuery;
        }
        public UpdateQuery Execute()
        {
            this.BuildQuery();
            return base.Execute() as UpdateQuery;
        }
    }
}
