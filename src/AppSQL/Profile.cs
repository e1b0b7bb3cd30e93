/*
 * Holds profiles and the rules attached to them, with each class mirroring its table. Profile
 * loads its row by ID and, like the other entities here, writes every setter straight to the
 * database once its ID is non-zero. Its Karma setter also appends to KarmaLog. Regulation exists
 * in a global form and in a per-profile form that carries a CurrentKarma from ProfileRegulations.
 * Regulations fills itself with either form and creates or removes the link rows.
 * RegulationHistory holds one dated note for a profile and rule pair, which RegulationHistories
 * loads, inserts and deletes.
 */
using System;
using System.Collections.Generic;
namespace AppSQL
{
	public class Profile : IEquatable<Profile>,IDBObject
	{
		private int id = 0;
		private string name  = string.Empty;
		private GenderType gender = GenderType.None;
		private OrientationType orientation = OrientationType.None;
		private RoleType role = RoleType.None;
		private string note  = string.Empty;
		private int karma = 0;
		/// <summary>
		/// Defaults used until a row is loaded. Profiles.Add inserts whatever these hold.
		/// </summary>
		private string yellowWord = "Yellow";
		private string redWord = "Red";
		private Image image = new Image();
		
		/// <summary>
		/// Enum columns are stored as integers and cast back here. A stored number that matches no
		/// enum member still casts to that number.
		/// </summary>
		public Profile(int id)
		{
			SelectQuery query = new SelectQuery().
				S("ID").
				S("Name").
				S("Gender").S("Orientation").S("Role").S("Note").S("Karma").S("YellowWord").S("RedWord").S("ImageID").
				F("Profiles").
				W("ID=",id);
			
			if(query.Fetch())
			{
				this.id = query.GetInt("ID");
				name = query.GetString("Name");
				gender = (GenderType)query.GetInt("Gender");
				orientation = (OrientationType)query.GetInt("Orientation");
				role = (RoleType)query.GetInt("Role");
				karma = query.GetInt("Karma");
				yellowWord = query.GetString("YellowWord");
				redWord = query.GetString("RedWord");
				image = new Image(query.GetInt("ImageID"));
				note = query.GetString("Note");
			}
		}
		
		public Profile() : base()
		{
		}
		
		public int ID{
			get{
				return id;
			}
		}
		
		/// <summary>
		/// Set by Profiles.Add after inserting, and reset to 0 by Profiles.Remove.
		/// </summary>
		public int InternalID{
			set{
				id = value;
			}
		}
		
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
		/// Unlike Position and Regulation, Name here returns the stored text without translation.
		/// </summary>
		public string Name{
			get{
				return name;
			}
			set{
				name = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Name",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public string Note{
			get{
				return note;
			}
			set{
				note = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Note",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public GenderType Gender{
			get{
				return gender;
			}
			set{
				gender = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Gender",(int)value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public OrientationType Orientation{
			get{
				return orientation;
			}
			set{
				orientation = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Orientation",(int)value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public RoleType Role{
			get{
				return role;
			}
			set{
				role = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Role",(int)value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public int Karma{
			get{
				return karma;
			}
			// Each set, even to the same value, updates Profiles and adds a KarmaLog row holding
			// the new karma, which feeds KarmaData.
			set{
				karma = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("Karma",value).
						Where("ID=",ID).
						Execute();
					
					new Query(" INSERT INTO KarmaLog (ProfileID,Karma) VALUES (@ProfileID,@Karma); ")
						.Bind("@ProfileID",ID)
						.Bind("@Karma",karma)
						.Execute();
				}
			}
		}
		
		public List<float> KarmaData{
			get{
				List<float> list = new List<float>();
				// Takes the 200 newest log rows by ID and reverses them, so the result runs oldest
				// to newest. With 250 entries it returns the 51st to the 250th by ID, in that
				// order.
				Query query = new Query(" SELECT Karma FROM KarmaLog WHERE ProfileID=@ProfileID ORDER BY ID DESC LIMIT 200 ")
					.Bind("@ProfileID",ID);
				while(query.Fetch())
				{
					// Reads column 0 by index, the only selected column.
					list.Add(query.GetFloat(0));
				}
				list.Reverse();
				return list;
			}
		}
		
		public string YellowWord{
			get{
				return yellowWord;
			}
			set{
				yellowWord = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("YellowWord",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public string RedWord{
			get{
				return redWord;
			}
			set{
				redWord = value;
				if(ID != 0)
				{
					new UpdateQuery("Profiles").
						Add("RedWord",value).
						Where("ID=",ID).
						Execute();
				}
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
					new UpdateQuery("Profiles").
						Add("ImageID",value.DBID).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		/// <summary>
		/// Each read builds a new loaded collection. Keep the returned object rather than reading
		/// the property again for every change.
		/// </summary>
		public Actions SoftLimits{
			get{
				if(ID != 0)
				{
					return new Actions(ActionSource.SoftLimits,id,true);
				}else{
					return new Actions();
				}
			}
		}
		
		public Actions HardLimits{
			get{
				if(ID != 0)
				{
					return new Actions(ActionSource.HardLimits,id,true);
				}else{
					return new Actions();
				}
			}
		}
		
		/// <summary>
		/// Built with the Profiles source, so Add and Remove on the result create or delete
		/// ProfileRegulations rows for this profile.
		/// </summary>
		public Regulations Rules{
			get{
				if(ID != 0)
				{
					return new Regulations(RegulationSource.Profiles,id,true);
				}else{
					return new Regulations();
				}
			}
		}
		
		/// <summary>
		/// Compares only IDs, so List.Remove and dictionary keys treat all unsaved profiles as one.
		/// </summary>
		public bool Equals(Profile other)
		{
			return ID == other.ID;
		}
		public override int GetHashCode ()
		{
			return ID;
		}
		
		//static helper initializers
		
		public static void LoadGenderTypes(DropdownView dropdown)
		{
			foreach( GenderType val in Enum.GetValues(typeof(GenderType)))
			{
				dropdown.AddOption((int)val,Engine.GetInstance().Translate().GENDER(val));
			}
		}
		
		public static void LoadRoleTypes(DropdownView dropdown)
		{
			foreach( RoleType val in Enum.GetValues(typeof(RoleType)))
			{
				dropdown.AddOption((int)val,Engine.GetInstance().Translate().ROLETYPE(val));
			}
		}
		
		public static void LoadOrientationTypes(DropdownView dropdown)
		{
			foreach( OrientationType val in Enum.GetValues(typeof(OrientationType)))
			{
				dropdown.AddOption((int)val,Engine.GetInstance().Translate().ORIENTATIONTYPE(val));
			}
		}
		
		//builtin
		public static implicit operator string(Profile value)
		{
			return value.Name;
		}
		
		public static implicit operator WORD(Profile value)
		{
			return new WORD((string)value);
		}
		
		public static implicit operator int(Profile value)
		{
			return value.ID;
		}
	}
	
	public class Profiles : List<Profile>
	{
		private ProfileSource currentSource = ProfileSource.None;
		/// <summary>
		/// Only the Profiles source loads every row. Any other value gives an empty list.
		/// </summary>
		public Profiles(ProfileSource source) : base()
		{
			currentSource = source;
			switch(source)
			{
				case ProfileSource.Profiles:
					SelectQuery query = new SelectQuery().
						S("ID").
						F("Profiles");
					 while(query.Fetch())
					{
						base.Add(new Profile(query.GetInt("ID")));
					}
					break;
			}
		}
		
		public Profiles() : base()
		{
		}
		
		public void Update(Dictionary<Profile,bool> list)
		{
			// Each key maps to true for add or false for remove, processed in the dictionary's
			// enumeration order.
			foreach(KeyValuePair<Profile,bool> row in list)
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
		/// Unlike the other collections here, it inserts a new row whatever the profile's current
		/// ID, then overwrites that ID with the new one.
		/// </summary>
		public void Add(Profile profile)
		{
			long profileID = new InsertQuery("Profiles").
				   Add("Name",profile.Name).
				   Add("Gender",(int)profile.Gender).
				   Add("Orientation",(int)profile.Orientation).
				   Add("Role",(int)profile.Role).
				   Add("Karma",profile.Karma).
				   Add("YellowWord",profile.YellowWord).
				   Add("RedWord",profile.RedWord).
				   Add("ImageID",profile.Image.DBID).
				   Execute().GetLastID();
			profile.InternalID = (int)profileID;
			base.Add(profile);
		}
		
		/// <summary>
		/// Removing from the list comes first. Only a stored profile is deleted and has its ID
		/// reset to 0.
		/// </summary>
		public void Remove(Profile profile)
		{
			base.Remove(profile);
			if(profile.ID != 0)
			{
				new Query(" DELETE FROM Profiles WHERE ID=@ProfileID ")
						.Bind("@ProfileID",profile.ID).Execute();
				profile.InternalID = 0;
			}
		}
		
		public Profiles SortByName()
		{
			Sort(delegate(Profile x, Profile y)
			{
			     return x.Name.CompareTo(y.Name);
			});
			return this;
		}
	}
	
	/// <summary>
	/// A rule may be loaded globally or for one profile; only the profile form, or adding it to a
	/// profile's list, sets profileId and a CurrentKarma value kept in ProfileRegulations.
	/// </summary>
	public class Regulation : IEntity, IEquatable<Regulation>,IDBObject,ISortable,IApiContent
	{
		/// <summary>
		/// Ranges over the fields below. 0 in profileId means the rule is not tied to a profile,
		/// and CurrentKarma then stays in memory only.
		/// </summary>
		private int id = 0;
		private int profileId = 0;
		private string name = string.Empty;
		private string description = string.Empty;
		/// <summary>
		/// karma is the rule's own value in Regulations, shared by every profile. currentKarma is
		/// the per-profile value.
		/// </summary>
		private int karma = 0;
		private int currentKarma = 0;
		private Image image = new Image();
		private Category category = new Category();
		
		/// <summary>
		/// Joins the rule to its ProfileRegulations row. profileId is kept even when no link row
		/// exists, and in that case ID stays 0.
		/// </summary>
		public Regulation(int regulationId,int profileId)
		{
			this.profileId = profileId;
			SelectQuery query = new SelectQuery().
				S("R.ID").
				S("R.Name").
				S("R.Description").
				S("R.ImageID").
				S("R.Karma").
				S("PR.CurrentKarma").
				S("R.CategoryID").
				F("Regulations R").
				F("ProfileRegulations PR").
				W("R.ID=",regulationId).
				W("R.ID=PR.RegulationID").
				W("PR.ProfileID=",profileId);
			if(query.Fetch())
			{
				// Columns are read by their prefixed names, as selected above.
				this.id = query.GetInt("R.ID");
				name = query.GetString("R.Name");
				description = query.GetString("R.Description");
				image = new Image(query.GetInt("R.ImageID"));
				category = new Category(query.GetInt("R.CategoryID"));
				karma = query.GetInt("R.Karma");
				currentKarma = query.GetInt("PR.CurrentKarma");
			}
		}
		
		/// <summary>
		/// Global form, which leaves profileId and currentKarma at 0.
		/// </summary>
		public Regulation(int id)
		{
			SelectQuery query = new SelectQuery().
				S("ID").
				S("Name").
				S("Description").
				S("ImageID").
				S("Karma").S("CategoryID").
				F("Regulations").
				W("ID=",id);
			
			if(query.Fetch())
			{
				this.id = query.GetInt("ID");
				name = query.GetString("Name");
				description = query.GetString("Description");
				image = new Image(query.GetInt("ImageID"));
				category = new Category(query.GetInt("CategoryID"));
				karma = query.GetInt("Karma");
			}
		}
		
		public Regulation() : base()
		{
		}
		
		public int ID{
			get{
				return id;
			}
		}
		
		public int InternalID{
			set{
				id = value;
			}
		}
		
		/// <summary>
		/// Set by Regulations.Add for a profile list, so later CurrentKarma sets reach the new link
		/// row.
		/// </summary>
		public int InternalProfileID{
			set{
				profileId = value;
			}
		}
		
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
		
		public object DBID{
			get{
				if(id == 0)
				{
					return new NULL();
				}
				return id;
			}
		}
		
		public string Name{
			get{
				// Parsed through the translator with this rule as context. LongDescription passes
				// false where this passes true.
				return Engine.GetInstance().Translate().Parse(name,this,true);
			}
			set{
				name = value;
				if(ID != 0)
				{
					new UpdateQuery("Regulations").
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
					new UpdateQuery("Regulations").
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
					new UpdateQuery("Regulations").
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
					new UpdateQuery("Regulations").
						Add("CategoryID",value.DBID).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public int Karma{
			get{
				return karma;
			}
			set{
				karma = value;
				if(ID != 0)
				{
					new UpdateQuery("Regulations").
						Add("Karma",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public int CurrentKarma{
			get{
				return currentKarma;
			}
			// Keyed by the rule and profile IDs. For example, rule 4 loaded for profile 7 updates
			// the ProfileRegulations row with RegulationID 4 and ProfileID 7.
			set{
				currentKarma = value;
				if(profileId != 0)
				{
					new UpdateQuery("ProfileRegulations").
						Add("CurrentKarma",value).
						Where("RegulationID=",this.id).
						Where("ProfileID=",this.profileId).
						Execute();
				}
			}
		}
		
		/// <summary>
		/// Returns null, not an empty list, unless both IDs are set, so callers must check for
		/// null.
		/// </summary>
		public RegulationHistories History{
			get{
				if(ID != 0 && profileId != 0)
				{
					return new RegulationHistories(RuleHistorySource.RegulationHistory,id,profileId);
				}else{
					return null;
				}
			}
		}
		
		/// <summary>
		/// Compares only the rule ID, so the same rule loaded for two profiles counts as equal.
		/// </summary>
		public bool Equals(Regulation other)
		{
			return ID == other.ID;
		}
		public override int GetHashCode ()
		{
			return ID;
		}
		
		//builtin
		public static implicit operator string(Regulation value)
		{
			return value.Name;
		}
		
		public static implicit operator WORD(Regulation value)
		{
			return new WORD((string)value);
		}
		
		public static implicit operator int(Regulation value)
		{
			return value.ID;
		}
	}
	
	public class RegulationHistories : List<RegulationHistory>
	{
		/// <summary>
		/// Every Add writes these IDs, not the entry's own fields, into the new row.
		/// </summary>
		private int currentRegulationID = 0;
		private int currentProfileID = 0;
		private RuleHistorySource currentSource = RuleHistorySource.None;
		/// <summary>
		/// Reads the matching IDs, then loads each entry with its own query.
		/// </summary>
		public RegulationHistories(RuleHistorySource source,int regulationId,int profileId) : base()
		{
			currentSource = source;
			this.currentRegulationID = regulationId;
			this.currentProfileID = profileId;
			switch(source)
			{
				case RuleHistorySource.RegulationHistory:
					SelectQuery query = new SelectQuery().
						S("ID").
						F("RegulationHistory").
						W("ProfileID=",profileId).
						W("RegulationID=",regulationId);
					while(query.Fetch())
					{
						base.Add(new RegulationHistory(query.GetInt("ID")));
					}
					break;
			}
		}
		
		/// <summary>
		/// Empty list bound to a rule and profile, for recording new entries without loading old
		/// ones.
		/// </summary>
		public RegulationHistories(int regulationId, int profileId) : base()
		{
			this.currentRegulationID = regulationId;
			this.currentProfileID = profileId;
		}
		
		public void Update(Dictionary<RegulationHistory,bool> list)
		{
			foreach(KeyValuePair<RegulationHistory,bool> row in list)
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
		/// Always inserts a new row. The entry's RegulationID and ProfileID properties stay as they
		/// were, since only its ID is set.
		/// </summary>
		public void Add(RegulationHistory history)
		{
			long historyID = new InsertQuery("RegulationHistory").
				   Add("ProfileID",currentProfileID).
				   Add("RegulationID",currentRegulationID).
				   Add("Date",history.Date).
				   Add("Note",history.Note).
				   Execute().GetLastID();
			history.InternalID = (int)historyID;
			base.Add(history);
		}
		
		public void Remove(RegulationHistory history)
		{
			// An unsaved entry only leaves the list. A stored one is deleted by ID and its ID
			// reset to 0.
			base.Remove(history);
			if(history.ID != 0)
			{
				new Query(" DELETE FROM RegulationHistory WHERE ID=@ID ")
					.Bind("@ID",history.ID)
					.Execute();
				history.InternalID = 0;
			}
		}
		
		/// <summary>
		/// Sorts in place by date, earliest first, and returns the same list for chaining.
		/// </summary>
		public RegulationHistories SortByDate()
		{
			Sort(delegate(RegulationHistory x, RegulationHistory y)
			{
			     return x.Date.CompareTo(y.Date);
			});
			return this;
		}
	}
	
	public class RegulationHistory : IEquatable<RegulationHistory>,IDBObject
	{
		private int id = 0;
		private int regulationID = 0;
		private int profileId = 0;
		/// <summary>
		/// Stays default(DateTime) until loaded or set.
		/// </summary>
		private DateTime date = default(DateTime);
		private string note = string.Empty;
		
		public RegulationHistory(int id)
		{
			SelectQuery query = new SelectQuery().
				S("ID").
				S("ProfileID").
				S("RegulationID").
				S("Date").
				S("Note").
				F("RegulationHistory").
				W("ID=",id);
			
			if(query.Fetch())
			{
				this.id = query.GetInt("ID");
				this.regulationID = query.GetInt("RegulationID");
				this.profileId = query.GetInt("ProfileID");
				this.date = query.GetDate("Date");
				this.note = query.GetString("Note");
			}
		}
		
		public RegulationHistory() : base()
		{
		}
		
		public int ID{
			get{
				return id;
			}
		}
		
		public int InternalID{
			set{
				id = value;
			}
		}
		
		public object DBID{
			get{
				if(id == 0)
				{
					return new NULL();
				}
				return id;
			}
		}
		
		public int RegulationID{
			get{
				return regulationID;
			}
		}
		public int ProfileID{
			get{
				return profileId;
			}
		}
		
		public DateTime Date{
			get{
				return date;
			}
			// Like the other setters, writes only once the entry has an ID, so set Date before Add
			// to have it inserted.
			set{
				date = value;
				if(ID != 0)
				{
					new UpdateQuery("RegulationHistory").
						Add("Date",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public string Note{
			get{
				return note;
			}
			set{
				note = value;
				if(ID != 0)
				{
					new UpdateQuery("RegulationHistory").
						Add("Note",value).
						Where("ID=",ID).
						Execute();
				}
			}
		}
		
		public bool Equals(RegulationHistory other)
		{
			return ID == other.ID;
		}
		
		public override int GetHashCode()
		{
			return ID;
		}
	}
	
	
	public class Regulations : Sortable<Regulation>
	{
		private int sourceID = 0;
		private RegulationSource currentSource = RegulationSource.None;
		public Regulations(RegulationSource source,int sourceID,bool load) : base()
		{
			currentSource = source;
			switch(source)
			{
				// Builds each item with the two-argument constructor, so it carries that profile's
				// CurrentKarma.
				case RegulationSource.Profiles:
					this.sourceID = sourceID;
					if(load)
					{
						SelectQuery query = new SelectQuery().
							S("RegulationID").
							S("ProfileID").
							F("ProfileRegulations").
							W("ProfileID=",sourceID);
						while(query.Fetch())
						{
							base.Add(new Regulation(query.GetInt("RegulationID"),query.GetInt("ProfileID")));
						}
					}
					break;
			}
		}
		
		public Regulations(RegulationSource source) : base()
		{
			currentSource = source;
			switch(source)
			{
				// Only this source loads every rule, each in the global form.
				case RegulationSource.Regulations:
					SelectQuery query = new SelectQuery().
						S("ID").
						F("Regulations");
					while(query.Fetch())
					{
						base.Add(new Regulation(query.GetInt("ID")));
					}
					break;
			}
		}
		
		public Regulations() : base()
		{
		}
		
		public void Update(Dictionary<Regulation,bool> list)
		{
			// Each true entry is added and each false one removed. A rule marked false that is not
			// in the list still has its row or link deleted if it has an ID.
			foreach(KeyValuePair<Regulation,bool> row in list)
			{
				if(row.Value)
				{
					Add(row.Key);
				}else{
					Remove(row.Key);
				}
			}
		}
		
		public void Add(Regulation regulation)
		{
			long regulationId;
			// A new rule is inserted first, so its ID exists for the link row.
			if(regulation.ID == 0)
			{
				regulationId = new InsertQuery("Regulations").
				   Add("Name",regulation.RawName).
				   Add("Description",regulation.RawDescription).
				   Add("ImageID",regulation.Image.DBID).
				   Add("CategoryID",regulation.Category.DBID).
				   Add("Karma",regulation.Karma).
				   Execute().GetLastID();
				
				regulation.InternalID = (int)regulationId;
			}else{
				regulationId = regulation.ID;
			}
			switch(currentSource)
			{
				case RegulationSource.Profiles:
					// Bound to the profile before the link insert, which stores the rule's
					// CurrentKarma as the starting value.
					regulation.InternalProfileID = sourceID;
					new InsertQuery("ProfileRegulations").
								Add("ProfileID",sourceID).
								Add("RegulationID",regulationId).
								Add("CurrentKarma",regulation.CurrentKarma).
								Execute();
					break;
			}
			
			base.Add(regulation);
		}
		
		public void Remove(Regulation regulation)
		{
			base.Remove(regulation);
			if(regulation.ID != 0)
			{
				switch(currentSource)
				{
					// Regulations and None delete the rule row itself and reset its ID to 0.
					case RegulationSource.Regulations:
					case RegulationSource.None:
						new Query(" DELETE FROM Regulations WHERE ID=@RegulationID ")
							.Bind("@RegulationID",regulation.ID).Execute();
						regulation.InternalID = 0;
						break;
					// Only unlinks the rule from this profile. The rule row and its ID remain.
					case RegulationSource.Profiles:
						new Query(" DELETE FROM ProfileRegulations WHERE ProfileID=@ProfileID AND RegulationID=@RegulationID ")
							.Bind("@ProfileID",sourceID)
							.Bind("@RegulationID",regulation.ID)
							.Execute();
						break;
				}
			}
		}
	}
}
