/*
 * Builds a SQL SELECT from chained calls and runs it through the Query base class. Select, From,
 * Where, Order and Limit only record text. BuildQuery joins that text into CommandText before the
 * reader opens. Valued filters are bound as numbered parameters, and named getters find a column
 * by its position among the Select calls.
 */
using UnityEngine;

using System.Data;
using System;
using System.Collections.Generic;
using System.Text;
namespace AppSQL
{
    public class SelectQuery : Query
    {
        private List<string> select = new List<string>();
        private List<string> from = new List<string>();
        private int variableCounter = 1;
        private List<string> where= new List<string>();
        private String limit = string.Empty;
        private String order = string.Empty;
        public SelectQuery()
        {
            this.query = Database.GetInstance().GetConnection().CreateCommand();
        }
        public SelectQuery Select(String fieldName)
        {
            this.select.Add(fieldName);
            return this;
        }
        public SelectQuery S(String fieldName)
        {
            return this.Select(fieldName);
        }
        public SelectQuery From(String tablenames)
        {
            this.from.Add(tablenames);
            return this;
        }
        public SelectQuery F(String tablenames)
        {
            return this.From(tablenames);
        }
        public SelectQuery Where(String filters, object value)
        {
            // The parameter name follows the filter directly, so the filter must end with its
            // operator: Where("id=", 5) adds "id=@Var1" and binds 5 to @Var1.
            this.where.Add(filters+"@Var" + this.variableCounter);
            this.Bind("@Var" + this.variableCounter, value);
            this.variableCounter++;
            return this;
        }
        public SelectQuery Where(String filters)
        {
            this.where.Add(filters);
            return this;
        }
        public SelectQuery W(String filters, object value)
        {
            return this.Where(filters, value);
        }
        public SelectQuery W(String filters)
        {
            return this.Where(filters);
        }
        public SelectQuery Limit(int from,int count)
        {
            // With from 10 and count 20 this gives "LIMIT 10,20"; a later Limit or Order call
            // replaces the earlier text.
            this.limit = "LIMIT " + from + "," + count;
            return this;
        }
        public SelectQuery Limit(int count)
        {
            this.limit = "LIMIT " + count;
            return this;
        }
        public SelectQuery Order(String order)
        {
            this.order = "ORDER BY " + order;
            return this;
        }
        private void BuildQuery()
        {
            // Columns and tables are joined with commas and filters with AND; WHERE is left out
            // when no filter was added, and an empty order or limit leaves only spaces.
            String sqlQuery = " SELECT " + String.Join(",", this.select.ToArray()) +
            " FROM " + String.Join(",", this.from.ToArray()) + " " +
            ((this.where.Count == 0) ? String.Empty : "WHERE") + " " +
            String.Join(" AND ", this.where.ToArray()) + " " +
            this.order + " " + this.limit + " ";

            this.query.CommandText = sqlQuery;
        }

        public bool Fetch()
        {
            // The text is built only while no reader exists, so conditions added after reading
            // starts do not reach the running query.
            if (this.reader == null)
            {
                this.BuildQuery();
            }
            return base.Fetch();
        }
        public bool HasRows()
        {
            // This opens the reader without reading a row, so a following Fetch reads the first row.
            if (this.reader == null)
            {
                this.BuildQuery();
                this.reader = this.query.ExecuteReader();
            }
            return this.reader.HasRows;
        }
        public byte[] GetBytes(string name)
        {
            // IndexOf needs the exact string passed to Select, and each Select call counts as one
            // column, so Select("a,b") shifts the positions of later names.
            return this.GetBytes(this.select.IndexOf(name));
        }
        public String GetString(string name)
        {
            return this.GetString(this.select.IndexOf(name));
        }
        public int GetInt(string name)
        {
            return this.GetInt(this.select.IndexOf(name));
        }
        public float GetFloat(string name)
        {
            return this.GetFloat(this.select.IndexOf(name));
        }
        public DateTime GetDate(string name)
        {
            return this.GetDate(this.select.IndexOf(name));
        }
        public bool GetBool(string name)
        {
            return this.GetBool(this.select.IndexOf(name));
        }
    }
}
