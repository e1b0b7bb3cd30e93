/*
 * Keeps a list of Location objects in step with the database. A constructor fills it either with
 * every row of Locations or with the locations linked to one tool through LocationTools, and
 * currentSource remembers which. Add inserts an unsaved location (ID 0) and, for a tool list, also
 * a link row. Remove drops the location from the list, then deletes either the Location row or
 * only the tool link, depending on that source.
 */
using System;
using System.Collections.Generic;
namespace AppSQL
{
	public class Locations : List<Location>
	{
		private int sourceID = 0;
		private LocationSource currentSource = LocationSource.None;
		
		/// <summary>
		/// Only the Tools source stores sourceID and can load. With load false the list starts
		/// empty, but later Add and Remove still act on that tool's links.
		/// </summary>
		public Locations(LocationSource source,int sourceID,bool load) : base()
		{
			currentSource = source;
			switch(source)
			{
				case LocationSource.Tools:
					this.sourceID = sourceID;
					if(load)
					{
						SelectQuery query = new SelectQuery().
							S("LocationID").
							F("LocationTools").
							W("ToolID=",sourceID);
						 while(query.Fetch())
						{
							base.Add(new Location(query.GetInt("LocationID")));
						}
					}
					break;
			}
		}
		
		public Locations(LocationSource source) : base()
		{
			currentSource = source;
			switch(source)
			{
				case LocationSource.Locations:
					SelectQuery query = new SelectQuery().
						S("ID").
						F("Locations");
					 while(query.Fetch())
					{
						base.Add(new Location(query.GetInt("ID")));
					}
					break;
			}
		}
		
		public Locations() : base()
		{
		}
		
		public void Update(Dictionary<Location,bool> list)
		{
			foreach(KeyValuePair<Location,bool> row in list)
			{
				if(row.Value)
				{
					Add(row.Key);
				}else{
					Remove(row.Key);
				}
			}
		}
		
		/// <summary>
		/// Declared without override, so it hides List.Add. Calls made through a
		/// List&lt;Location&gt; reference skip the database writes.
		/// </summary>
		public void Add(Location location)
		{
			long locationID;
			if(location.ID == 0)
			{
				locationID = new InsertQuery("Locations").
				   Add("Name",location.RawName).
				   Add("Description",location.RawDescription).
				   Add("ImageID",location.Image.DBID).
				   Execute().GetLastID();
				
				location.InternalID = (int)locationID;
			}else{
				locationID = location.ID;
			}
			switch(currentSource)
			{
				case LocationSource.Tools:
					new InsertQuery("LocationTools").
								Add("ToolID",sourceID).
								Add("LocationID",locationID).
								Execute();
					break;
			}
			
			base.Add(location);
		}
		
		public void Remove(Location location)
		{
			base.Remove(location);
			if(location.ID != 0)
			{
				switch(currentSource)
				{
					// Locations and None delete the row itself and reset the ID to 0, so adding
					// the same object again inserts a new row. Tools only unlinks it.
					case LocationSource.Locations:
					case LocationSource.None:
						new Query(" DELETE FROM Locations WHERE ID=@LocationID ")
							.Bind("@LocationID",location.ID).Execute();
						location.InternalID = 0;
						break;
					case LocationSource.Tools:
						new Query(" DELETE FROM LocationTools WHERE ToolID=@ToolID AND LocationID=@LocationID ")
							.Bind("@LocationID",location.ID)
							.Bind("@ToolID",sourceID)
							.Execute();
						break;
				}
			}
		}
		
		public Locations SortByName()
		{
			Sort(delegate(Location x, Location y)
			{
			     return x.Name.CompareTo(y.Name);
			});
			return this;
		}
		
		public Locations SortByDescription()
		{
			Sort(delegate(Location x, Location y)
			{
			     return x.Description.CompareTo(y.Description);
			});
			return this;
		}
	}
}
