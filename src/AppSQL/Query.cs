/*
 * Runs one SQL command on the shared connection from Database. Callers Bind parameters, then
 * either run it with Execute or FetchScalar, or loop over rows with Fetch and read the current row
 * through typed getters that turn database NULL into a default.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using System.Text;
using System.IO;
using UnityEngine;

namespace AppSQL
{
	/// <summary>
	/// Wraps one command on the shared connection. After Execute, FetchScalar, or a Fetch that fails
	/// or runs out of rows, the command is disposed and this object should not be reused.
	/// </summary>
	public class Query
	{

		protected SqliteCommand query = null;
		protected SqliteDataReader reader = null;

		public Query( string queryString )
		{
			query = Database.GetInstance().GetConnection().CreateCommand();
			query.CommandText = queryString;
		}

		public Query ()
		{
		}

		/* Raw SQL interface */
		public Query Bind( string placeholder, object value )
		{
			query.Parameters.AddWithValue( placeholder, value );
			return this;
		}

		public Query Execute ()
		{
			try {
				query.ExecuteNonQuery();
				Close();
				return this;
			} catch( SqliteException e ) {
				Debug.LogError( e.Message );
				Debug.Log( e.StackTrace );
				Close();
				return null;
			}
		}

		/// <summary>
		/// The first call opens the reader and each call moves one row, so while(Fetch()) reads
		/// every row and closes the command after the last row or on an error.
		/// </summary>
		public bool Fetch()
		{
			if( reader == null ) {
				try {
					reader = query.ExecuteReader();
				} catch( SqliteException e ) {
					Debug.LogError( e.Message );
					Debug.LogError( getQueryString() );
					Debug.Log( e.StackTrace );
					Close();
					return false;
				}
			}
			if( reader.Read() )
				return true;
			Close();
			return false;
		}

		public object FetchScalar()
		{
			object scalar = query.ExecuteScalar();
			Close();
			return scalar;
		}

		public long GetLastID()
		{
			// Uses a separate command on the same connection, where last_insert_rowid reports the
			// latest insert made on that connection, not only one made by this object.
			return (long)new Query( " SELECT last_insert_rowid() " ).FetchScalar();
		}

		public Byte[] GetBytes(int i)
		{
			return GetBytesChunks(i);
		}

		/// <summary>
		/// Copies the blob in 2048-byte chunks from rising offsets until GetBytes returns 0; a
		/// 5000-byte value takes reads of 2048, 2048 and 904.
		/// </summary>
		private Byte[] GetBytesChunks(int i)
		{
			int bufferSize = 2048;
			Byte[] outByte = new Byte[bufferSize];
			long reads;
			long startIndex = 0;

			using (MemoryStream tmp = new MemoryStream())
			{
				while ((reads = reader.GetBytes(i, startIndex, outByte, 0, outByte.Length)) > 0)
				{
					tmp.Write(outByte, 0, (int)reads);
					startIndex += reads;
				}
				return tmp.ToArray();
			}
		}

		public string GetString(int i)
		{
			// Like the other getters' 0, default DateTime or false, this empty string makes a
			// stored NULL indistinguishable from that value.
			if (reader.IsDBNull(i)) { return string.Empty; }
			return reader.GetString(i);
		}

		public int GetInt(int i)
		{
			if (reader.IsDBNull(i)) { return 0; }
			return reader.GetInt32(i);
		}

		public float GetFloat(int i)
		{
			if (reader.IsDBNull(i)) { return 0; }
			return reader.GetFloat(i);
		}

		public DateTime GetDate(int i)
		{
			if (reader.IsDBNull(i)) { return new DateTime(); }
			return reader.GetDateTime(i);
		}

		public bool GetBool(int i)
		{
			if (reader.IsDBNull(i)) { return false; }
			return reader.GetBoolean(i);
		}

		public void Close()
		{
			if( reader != null )
				reader.Close();
			query.Dispose();
		}

		public string getQueryString () {
			return this.query.CommandText;
		}
	}
}
