/*
 * Maps rows of the Actions table to Action objects and keeps a saved action in sync with its row:
 * the constructor fills fields from one row, and each setter writes its column at once when ID is
 * nonzero. Actions is a list bound to one source, such as a position, tool, session or a profile's
 * hard or soft limits. Its constructors load linked action IDs, Add saves an unsaved action and
 * then writes a link row, and Remove deletes the link, or the action's own row for the Actions and
 * None sources.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace AppSQL {
  public class Action : IEntity, IEquatable<Action>, IDBObject, ISortable, IApiContent {

    private int      id         = 0;
    private string   name       = String.Empty;
    private string   description= String.Empty;
    private Image    image      = new Image();
    private Category category   = new Category();
    private int      karma      = 0;
    private ActionType type     = ActionType.None;
    private int      val        = 0;

    /// <summary>
    /// Reads the row with this ID. When no row matches, every field keeps its default and ID stays
    /// 0, so the object acts as unsaved. Image and Category each run their own query from the
    /// stored IDs.
    /// </summary>
    public Action( int id ) {
      SelectQuery sq = new SelectQuery()
        .S( "ID" )
        .S( "Name" )
        .S( "Description" )
        .S( "ImageID" )
        .S( "CategoryID" )
        .S( "Karma" )
        .S( "Type" )
        .S( "Value" )
        .F( "Actions" )
        .W( "ID=", id );
      if ( sq.Fetch() ) {
        this.id          = sq.GetInt( "ID" );
        this.name        = sq.GetString ( "Name" );
        this.description = sq.GetString ( "Description" );
        this.image       = new Image( sq.GetInt( "ImageID" ) );
        this.category    = new Category( sq.GetInt( "CategoryID" ) );
        this.karma       = sq.GetInt( "Karma" );
        this.type        = (ActionType)sq.GetInt( "Type" );
        this.val         = sq.GetInt( "Value" );
      }
    }

    public Action() {}

    public int ID {
      get { return id; }
    }

    /// <summary>
    /// Actions.Add and Remove use this to set the ID after an insert or clear it after a delete; it
    /// writes nothing to the database.
    /// </summary>
    public int InternalID { set {
      this.id = value;
    } }

    /// <summary>
    /// An unsaved action yields a NULL marker, so a foreign key column stores NULL instead of 0.
    /// </summary>
    public object DBID{ get {
      if ( id == 0 ) { return new NULL(); }
      return id;
    } }

    public string Name{ get {
      // The stored text is parsed by the translator with this action as context; RawName returns
      // it unparsed, and that is what Actions.Add inserts.
      return Engine.GetInstance().Translate().Parse( this.name, this, true );
    } set {
      // The field always changes, but the update runs only once the action has a row. Edits made
      // before then reach the table through the insert in Actions.Add.
      this.name = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "Name", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    public string RawName{ get {
      return this.name;
    } }
    
    public string RawDescription{ get {
      return this.description;
    } }
    
    public string Description{ get {
      return Engine.GetInstance().Translate().Parse( this.description, this, true );
    } set {
      this.description = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "Description", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    public string LongDescription{ get {
      return Engine.GetInstance().Translate().Parse( this.description, this, false );
    } }

    public int Karma { get {
      return this.karma;
    } set {
      this.karma = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "Karma", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }

    public ActionType Type { get {
      return this.type;
    } set {
      this.type = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "Type", (int)value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    public int Value { get {
      return this.val;
    } set {
      this.val = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "Value", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }

    public Image Image { get {
      return this.image;
    } set {
      this.image = value;
      if ( ID != 0 ) {
        // Writes DBID, like Category below, so an unsaved image stores NULL.
        new UpdateQuery( "Actions" )
          .Add( "ImageID", value.DBID )
          .Where( "ID=", ID )
          .Execute();
      }
    } }

    public Category Category { get {
      return this.category;
    } set {
      this.category = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Actions" )
          .Add( "CategoryID", value.DBID )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    public Positions Positions { get {
      // An unsaved action has no link rows, so it gets an empty list and no query runs.
      return ( ID != 0 ? new Positions( PositionSource.Actions, id, true ) : new Positions() );
    } }

    public Tools Tools { get {
      return ( ID != 0 ? new Tools( ToolSource.Actions, id, true ) : new Tools() );
    } }

    /// <summary>
    /// Equality and the hash code rest on ID alone. Every unsaved action equals every other, and
    /// list removal and dictionary keys match by ID.
    /// </summary>
    public bool Equals( Action other ) {
      return this.ID == other.ID;
    }

    public override int GetHashCode() {
      return this.ID;
    }

    /// <summary>
    /// Adds one option per ActionType value, keyed by its integer and labelled with its translated
    /// name.
    /// </summary>
    public static void LoadActionTypes( DropdownView dropdown ) {
      foreach ( ActionType item in Enum.GetValues( typeof( ActionType ) ) ) {
        dropdown.AddOption( (int)item, Engine.GetInstance().Translate().ACTIONTYPE( item ) );
      }
    }

    /// <summary>
    /// A cast to string gives the translated Name, WORD wraps that text, and int gives the ID,
    /// which is 0 when unsaved.
    /// </summary>
    public static implicit operator string( Action value ) { return value.Name; }
    public static implicit operator WORD(   Action value ) { return new WORD( (string)value ); }
    public static implicit operator int(    Action value ) { return value.ID;  }
    
  }
  
  public class Actions : Sortable<Action> {

    int sourceID = 0;
    ActionSource currentSource = ActionSource.None;

    /// <summary>
    /// Stores sourceID only for the five linked sources below. When load is true it reads the link
    /// table and builds each action with a further query of its own. With load false the list
    /// starts empty but Add and Remove still write link rows. Any other source loads nothing and
    /// leaves sourceID at 0.
    /// </summary>
    public Actions( ActionSource source, int sourceID, bool load ) {
      this.currentSource = source;
      // Hard and soft limits share ProfileLimits and differ only in Type: 1 is soft, 0 is hard.
      if ( source == ActionSource.SoftLimits ) {
        this.sourceID      = sourceID;
        if ( load == true ) {
          SelectQuery sq = new SelectQuery()
            .S( "ActionID" )
            .F( "ProfileLimits" )
            .W( "ProfileID=", sourceID )
            .W( "Type=", 1 );
          while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ActionID" ) ) ); }
        }
      }
      if ( source == ActionSource.Tools ) {
        this.sourceID      = sourceID;
        if ( load == true ) {
          SelectQuery sq = new SelectQuery()
            .S( "ActionID" )
            .F( "ToolActions" )
            .W( "ToolID=", sourceID );
          while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ActionID" ) ) ); }
        }
      }
      if ( source == ActionSource.HardLimits ) {
        this.sourceID      = sourceID;
        if ( load == true ) {
          SelectQuery sq = new SelectQuery()
            .S( "ActionID" )
            .F( "ProfileLimits" )
            .W( "ProfileID=", sourceID )
            .W( "Type=", 0 );
          while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ActionID" ) ) ); }
        }
      }
      if ( source == ActionSource.Sessions ) {
        this.sourceID      = sourceID;
        if ( load == true ) {
          SelectQuery sq = new SelectQuery()
            .S( "ActionID" )
            .F( "SessionActions" )
            .W( "SessionID=", sourceID );
          while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ActionID" ) ) ); }
        }
      }
      if ( source == ActionSource.Positions ) {
        this.sourceID      = sourceID;
        if ( load == true ) {
          SelectQuery sq = new SelectQuery()
            .S( "ActionID" )
            .F( "PositionActions" )
            .W( "PositionID=", sourceID );
          while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ActionID" ) ) ); }
        }
      }
    }
    
    /// <summary>
    /// Only ActionSource.Actions loads anything, and it loads every row of the Actions table; any
    /// other source gives an empty list.
    /// </summary>
    public Actions( ActionSource source ) {
      this.currentSource = source;
      if ( source == ActionSource.Actions ) {
        SelectQuery sq = new SelectQuery()
          .S( "ID" )
          .F( "Actions" );
        while ( sq.Fetch() ) { base.Add( new Action( sq.GetInt( "ID" ) ) ); }
      }
    }

    public Actions() {}

    /// <summary>
    /// Each true entry goes through Add and each false one through Remove, in the dictionary's
    /// order. Keys compare by ID, so at most one unsaved action can be a key.
    /// </summary>
    public void Update( Dictionary<Action, bool> list ) {
      foreach ( KeyValuePair<Action, bool> kvp in list ) {
        if ( kvp.Value == true ) { Add( kvp.Key ); } else { Remove( kvp.Key ); }
      }
    }

    /// <summary>
    /// An unsaved action is saved first so the link row has an ID to point to. Example: an action
    /// with ID 0 added to Actions(ActionSource.Tools, 7, false) gets an Actions row, say 42. Its ID
    /// becomes 42, then a ToolActions row (ToolID 7, ActionID 42) is written, and the action is
    /// appended.
    /// </summary>
    public void Add( Action action ) {
      long lastID = 0;
      if ( action.ID == 0 ) {
        lastID = new InsertQuery( "Actions" )
          .Add( "Name",              action.RawName )
          .Add( "Description",       action.RawDescription )
          .Add( "ImageID",           action.Image.DBID )
          .Add( "CategoryID",        action.Category.DBID )
          .Add( "Karma",             action.Karma )
          .Add( "Type",              (int)action.Type )
          .Add( "Value",             action.Value )
          .Execute()
          .GetLastID();
        action.InternalID = (int)lastID;
      } else { lastID = action.ID; }
      // Actions and None have no case here, so those lists write only the Actions row, when one is
      // needed.
      switch ( currentSource ) {
        case ActionSource.Positions:
          new InsertQuery( "PositionActions" )
            .Add( "PositionID", sourceID )
            .Add( "ActionID", lastID )
            .Execute();
          break;
        case ActionSource.Tools:
          new InsertQuery( "ToolActions" )
            .Add( "ToolID", sourceID )
            .Add( "ActionID", lastID )
            .Execute();
          break;
        case ActionSource.Sessions:
          new InsertQuery( "SessionActions" )
            .Add( "SessionID", sourceID )
            .Add( "ActionID", lastID )
            .Execute();
          break;
        case ActionSource.HardLimits:
          new InsertQuery( "ProfileLimits" )
            .Add( "ProfileID", sourceID )
            .Add( "ActionID", lastID )
            .Add( "Type", 0 )
            .Execute();
          break;
        case ActionSource.SoftLimits:
          new InsertQuery( "ProfileLimits" )
            .Add( "ProfileID", sourceID )
            .Add( "ActionID", lastID )
            .Add( "Type", 1 )
            .Execute();
          break;
      }
      base.Add( action );
    }
    
    /// <summary>
    /// Drops the first list entry with the same ID, then deletes from the table chosen by
    /// currentSource. An unsaved action is only taken out of the list.
    /// </summary>
    public new void Remove( Action action ) {
      base.Remove( action );
      if ( action.ID != 0 ) {
        switch ( currentSource ) {
          // The action's own row is deleted and its ID reset to 0, so it reads as unsaved and
          // later setters write nothing.
          case ActionSource.Actions:
          case ActionSource.None:
            new Query( " DELETE FROM Actions WHERE ID=@ActionID " )
            .Bind( "@ActionID", action.ID )
            .Execute();
            action.InternalID = 0;
          break;
          // Linked sources delete only the link row; the action keeps its ID and its Actions row.
          case ActionSource.Positions:
            new Query( " DELETE FROM PositionActions WHERE PositionID=@PositionID AND ActionID=@ActionID " )
            .Bind( "@PositionID", sourceID )
            .Bind( "@ActionID",   action.ID )
            .Execute();
          break;
          case ActionSource.Tools:
            new Query( " DELETE FROM ToolActions WHERE ToolID=@ToolID AND ActionID=@ActionID " )
            .Bind( "@ToolID", sourceID )
            .Bind( "@ActionID", action.ID )
            .Execute();
          break;
          case ActionSource.Sessions:
            new Query( " DELETE FROM SessionActions WHERE SessionID=@SessionID AND ActionID=@ActionID " )
            .Bind( "@SessionID", sourceID )
            .Bind( "@ActionID", action.ID )
            .Execute();
          break;
          case ActionSource.HardLimits:
            // Filtering on Type keeps a hard-limit removal from deleting a soft-limit row for the
            // same profile and action.
            new Query( " DELETE FROM ProfileLimits WHERE ProfileID=@ProfileID AND ActionID=@ActionID AND Type=@Type " )
            .Bind( "@ProfileID", sourceID )
            .Bind( "@ActionID", action.ID )
            .Bind( "@Type", 0 )
            .Execute();
          break;
          case ActionSource.SoftLimits:
            new Query( " DELETE FROM ProfileLimits WHERE ProfileID=@ProfileID AND ActionID=@ActionID AND Type=@Type " )
            .Bind( "@ProfileID", sourceID )
            .Bind( "@ActionID", action.ID )
            .Bind( "@Type", 1 )
            .Execute();
          break;
        }
      }
    }
    
  }
}
