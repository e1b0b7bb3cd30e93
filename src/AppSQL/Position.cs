/*
 * Models a position row and a collection that keeps positions in step with the database. A
 * Position loads its fields by ID. Each setter changes the field and, once the position has a
 * non-zero ID, writes that one column to the Positions table at once. Positions fills itself
 * either with all positions or with those linked to one tool, session or action. Its Add and
 * Remove insert or delete the position or the matching link row, according to the source it was
 * built with. PositionAction only bundles a position with a list of actions and an open flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml.Serialization;

namespace AppSQL
{
	public class Position : IEntity, IEquatable<Position>,IDBObject,ISortable,IApiContent
	{
		private int id = 0;
		private string name  = string.Empty;
		private string description  = string.Empty;
		private Image image = new Image();
		private Category category = new Category();
		
		/// <summary>
		/// If no row matches, every field keeps its default and ID stays 0, so the object acts as
		/// unsaved.
		/// </summary>
		public Position(int id)
		{
			SelectQuery query = new SelectQuery().
				S("ID").
				S("Name").
				S("Description").
				S("ImageID").
				S("CategoryID").
				F("Positions").
				W("ID=",id);
			
			if(query.Fetch())
			{
				this.id = query.GetInt("ID");
				name = query.GetString("Name");
				description = query.GetString("Description");
				image = new Image(query.GetInt("ImageID"));
				category = new Category(query.GetInt("CategoryID"));
			}
		}
		
		public Position() : base()
		{
		}
		
		public int ID{
			get{
				return id;
			}
		}
		
		/// <summary>
		/// Write-only. The collections set it to the new row ID after an insert and back to 0 after
		/// deleting the row.
		/// </summary>
		public int InternalID{
			set{
				id = value;
			}
		}
		
		/// <summary>
		/// Yields a NULL object instead of 0, so an unsaved position is written as a null foreign
		/// key.
		/// </summary>
		public object DBID{
			get{
				if(id == 0)
				{
					return new NULL();
				}
				return id;
			}
		}
		
		/// <summary>
		/// Untranslated stored text. Positions.Add inserts this rather than Name, so translated
		/// output is never saved.
		/// </summary>
		public string RawName{
			get{
				return name;
			}
		}
		
		public string RawDescription{
			get{
				return description;
			}
		}
		
		public string Name{
			get{
				return Engine.GetInstance().Translate().Parse(name,this,true);
			}
			// With ID 0 the change stays in memory only, until Positions.Add inserts it.
			set{
				name = value;
				if(ID != 0)
				{
					new UpdateQuery("Positions").
						Add("Name",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public string Description{
			get{
				return Engine.GetInstance().Translate().Parse(description,this,true);
			}
			set{
				description = value;
				if(ID != 0)
				{
					new UpdateQuery("Positions").
						Add("Description",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public string LongDescription{
			get{
				return Engine.GetInstance().Translate().Parse(description,this,false);
			}
		}
		
		public Image Image{
			get{
				return image;
			}
			set{
				image = value;
				if(ID != 0)
				{
					new UpdateQuery("Positions").
						Add("ImageID",value.DBID).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public Category Category{
			get{
				return category;
			}
			set{
				category = value;
				if(ID != 0)
				{
					// Uses DBID so that an unsaved category is stored as NULL, like Image above.
					new UpdateQuery("Positions").
						Add("CategoryID",value.DBID).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		/// <summary>
		/// Runs a fresh query on every read. An unsaved position gets a Tools built with its
		/// parameterless constructor.
		/// </summary>
		public Tools Tools{
			get{
				if(ID != 0)
				{
					return new Tools(ToolSource.Positions,id,true);
				}else{
					return new Tools();
				}
			}
		}
		
		public Actions Actions{
			get{
				if(ID != 0)
				{
					return new Actions(ActionSource.Positions,id,true);
				}else{
					return new Actions();
				}
			}
		}
		
		/// <summary>
		/// Equality and hash use only ID, which List.Remove and the Update dictionary rely on. Any
		/// two unsaved positions therefore count as equal.
		/// </summary>
		public bool Equals(Position other)
		{
			return ID == other.ID;
		}
		public override int GetHashCode ()
		{
			return ID;
		}
		
		//builtin
		public static implicit operator string(Position value)
		{
			return value.Name;
		}
		
		/// <summary>
		/// Goes through the string conversion, so the WORD holds the translated name.
		/// </summary>
		public static implicit operator WORD(Position value)
		{
			return new WORD((string)value);
		}
		
		public static implicit operator int(Position value)
		{
			return value.ID;
		}
	}
	
	public class PositionAction
	{
		public Position position = new Position();
		public List<Action> actions = new List<Action>();
		public bool open = true;
		public PositionAction(Position pos)
		{
			position = pos;
		}
	}
	
	public class Positions : Sortable<Position>
	{
		private int sourceID = 0;
		private PositionSource currentSource = PositionSource.None;
		
		/// <summary>
		/// Tools, Sessions and Actions each store sourceID and, when load is true, read PositionIDs
		/// from their own link table. Any other source gives an empty list.
		/// </summary>
		public Positions(PositionSource source,int sourceID,bool load) : base()
		{
			currentSource = source;
			switch(source)
			{
				case PositionSource.Tools:
					this.sourceID = sourceID;
					if(load)
					{
						SelectQuery query = new SelectQuery().
							S("PositionID").
							F("ToolPositions").
							W("ToolID=",sourceID);
						 while(query.Fetch())
						{
							base.Add(new Position(query.GetInt("PositionID")));
						}
					}
					break;
				case PositionSource.Sessions:
					this.sourceID = sourceID;
					if(load)
					{
						SelectQuery query = new SelectQuery().
							S("PositionID").
							F("SessionPositions").
							W("SessionID=",sourceID);
						 while(query.Fetch())
						{
							base.Add(new Position(query.GetInt("PositionID")));
						}
					}
					break;
				case PositionSource.Actions:
					this.sourceID = sourceID;
					if(load)
					{
						SelectQuery query = new SelectQuery().
							S("PositionID").
							F("PositionActions").
							W("ActionID=",sourceID);
						 while(query.Fetch())
						{
							base.Add(new Position(query.GetInt("PositionID")));
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// Only the Positions source loads, issuing one extra query per row through the
		/// Position(int) constructor.
		/// </summary>
		public Positions(PositionSource source) : base()
		{
			currentSource = source;
			switch(source)
			{
				case PositionSource.Positions:
					SelectQuery query = new SelectQuery().
						S("ID").
						F("Positions");
					 while(query.Fetch())
					{
						base.Add(new Position(query.GetInt("ID")));
					}
					break;
			}
		}
		
		public Positions() : base()
		{
		}
		
		public void Update(Dictionary<Position,bool> list)
		{
			foreach(KeyValuePair<Position,bool> row in list)
			{
				if(row.Value)
				{
					Add(row.Key);
				}else{
					Remove(row.Key);
				}
			}
		}
		
		public void Add(Position position)
		{
			long positionID;
			if(position.ID == 0)
			{
				positionID = new InsertQuery("Positions").
				   Add("Name",position.RawName).
				   Add("Description",position.RawDescription).
				   Add("ImageID",position.Image.DBID).
				   Add("CategoryID",position.Category.DBID).
				   Execute().GetLastID();
				
				position.InternalID = (int)positionID;
			}else{
				positionID = position.ID;
			}
			// Positions and None only add to the list. The three linked sources also insert a link
			// row carrying sourceID.
			switch(currentSource)
			{
				case PositionSource.Tools:
					new InsertQuery("ToolPositions").
								Add("ToolID",sourceID).
								Add("PositionID",positionID).
								Execute();
					break;
				case PositionSource.Actions:
					new InsertQuery("PositionActions").
								Add("ActionID",sourceID).
								Add("PositionID",positionID).
								Execute();
					break;
				case PositionSource.Sessions:
					new InsertQuery("SessionPositions").
								Add("SessionID",sourceID).
								Add("PositionID",positionID).
								Execute();
					break;
			}
			
			base.Add(position);
		}
		
		/// <summary>
		/// Removes from the list first, so an unsaved position (ID 0) leaves the list without any
		/// database call.
		/// </summary>
		public void Remove(Position position)
		{
			base.Remove(position);
			if(position.ID != 0)
			{
				switch(currentSource)
				{
					case PositionSource.Positions:
					case PositionSource.None:
						new Query(" DELETE FROM Positions WHERE ID=@PositionID ")
							.Bind("@PositionID",position.ID).Execute();
						position.InternalID = 0;
						break;
					case PositionSource.Tools:
						new Query(" DELETE FROM ToolPositions WHERE PositionID=@PositionID AND ToolID=@ToolID ")
							.Bind("@ToolID",sourceID)
							.Bind("@PositionID",position.ID)
							.Execute();
						break;
					case PositionSource.Actions:
						new Query(" DELETE FROM PositionActions WHERE PositionID=@PositionID AND ActionID=@ActionID ")
							.Bind("@ActionID",sourceID)
							.Bind("@PositionID",position.ID)
							.Execute();
						break;
					case PositionSource.Sessions:
						new Query(" DELETE FROM SessionPositions WHERE SessionID=@SessionID AND PositionID=@PositionID ")
							.Bind("@SessionID",sourceID)
							.Bind("@PositionID",position.ID)
							.Execute();
						break;
				}
			}
		}
	}
}
