/*
 * Builds and runs a one-row SQLite insert. Each Add records a column name and either a bound @VarN
 * parameter or a literal NULL, and Execute joins them into INSERT OR IGNORE text before running it
 * through the base Query.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace AppSQL
{
	public class InsertQuery : Query
	{

		private string tableName;
		private int variableCounter = 1;
		private List<string> names = new List<string>();
		private List<string> variables = new List<string>();


		public InsertQuery( string table ) : base()
		{
			this.tableName = table;
			this.query = Database.GetInstance().GetConnection().CreateCommand();
		}

		public InsertQuery Add( string columnName, object value)
		{
			if (value is NULL) {
				names.Add(columnName);
				variables.Add("NULL");
			} else {
				names.Add(columnName);
				variables.Add("@Var"+variableCounter);
				this.Bind("@Var"+variableCounter, value);
				variableCounter++;
			}
			return this;
		}

		private void BuildQuery ()
		{
			// OR IGNORE skips, without an error, a row that breaks a unique or primary key
			// constraint.
			string sql = " INSERT OR IGNORE INTO " + this.tableName + " (" + string.Join( ",", names.ToArray() ) + ") VALUES (" + string.Join( ",", variables.ToArray() ) + ") ";
			query.CommandText = sql;
		}

		public new InsertQuery Execute ()
		{
			BuildQuery();
			return base.Execute() as InsertQuery;
		}
	}
}
