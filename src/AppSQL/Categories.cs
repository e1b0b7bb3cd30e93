/*
 * Loads, saves and deletes rows of the Categories table, where each category holds a name and a
 * color stored as text. Categories(BuildIn) reads every row, Add inserts one and Remove deletes
 * one, and each sets the category's ID to match. A category's setters write to the table only once
 * it has a nonzero ID, and equality is by ID alone.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

namespace AppSQL {
  public class Categories : List<Category> {

    CategorySource currentSource = CategorySource.None;

    /// <summary>
    /// Only CategorySource.BuildIn loads rows; any other source gives an empty list.
    /// </summary>
    public Categories( CategorySource source ) {
      this.currentSource = source;
      if ( source == CategorySource.BuildIn ) {
        SelectQuery sq = new SelectQuery()
          .S( "ID" )
          .F( "Categories" );
        while ( sq.Fetch() ) { base.Add( new Category( sq.GetInt( "ID" ) ) ); }
      }
    }

    public Categories() {}

    public void Update( Dictionary<Category, bool> list ) {
      foreach ( KeyValuePair<Category, bool> kvp in list ) {
        if ( kvp.Value == true ) { Add( kvp.Key ); } else { Remove( kvp.Key ); }
      }
    }

    /// <summary>
    /// Inserts a row even when the category already has an ID and then replaces that ID with the
    /// new one, so every call creates a separate row.
    /// </summary>
    public void Add( Category category ) {
      long lastID =  new InsertQuery( "Categories" )
        .Add( "Name",     category.RawName )
        .Add( "Color",    Category.ColorToString( category.Color ) )
        .Execute()
        .GetLastID();
      category.InternalID = (int)lastID;
      base.Add( category );
    }
    
    /// <summary>
    /// Drops the first entry with the same ID, deletes the row and resets the ID to 0. An unsaved
    /// category is only taken out of the list.
    /// </summary>
    public new void Remove( Category category ) {
      base.Remove( category );
      if ( category.ID != 0 ) {
        new Query( " DELETE FROM Categories WHERE ID=@CategoryID " )
          .Bind( "@CategoryID", category.ID )
          .Execute();
        category.InternalID = 0;
      }
    }
    
    /// <summary>
    /// Sorts in place by translated Name, using culture-sensitive string comparison.
    /// </summary>
    public Categories SortByName() {
      this.Sort ( ( Category x, Category y ) => {
        return x.Name.CompareTo ( y.Name );
      } );
      return this; // Its nice to get it back, especially in if statements...
    }
    
  }


  public class Category : IEquatable<Category>, IDBObject {

    /// <summary>
    /// Writes red, green and blue with invariant-culture numbers and drops alpha; for example (1,
    /// 0.5, 0) becomes "1,0.5,0".
    /// </summary>
    public static string ColorToString( Color color ) {
      return color.r.ToString( CultureInfo.InvariantCulture ) + "," + color.g.ToString( CultureInfo.InvariantCulture ) + "," + color.b.ToString( CultureInfo.InvariantCulture );
    }
    
    /// <summary>
    /// Needs exactly three comma-separated parts, otherwise it returns the default Color with every
    /// component 0. A part that is not a number makes float.Parse throw. A parsed color comes back
    /// with alpha 1, so alpha is lost on a round trip.
    /// </summary>
    public static Color StringToColor( string str ) {
      string[] split = str.Split( ',');
      if ( split.Length == 3 ) {
        return new Color( float.Parse( split[0], CultureInfo.InvariantCulture ), float.Parse( split[1], CultureInfo.InvariantCulture ), float.Parse( split[2], CultureInfo.InvariantCulture ) );
      }
      return new Color();  
    }
    
    int    id        = 0;
    string name      = String.Empty;
    Color  color     = new Color( 0, 0, 0 );
    
    /// <summary>
    /// A missing row leaves ID 0, an empty name and black.
    /// </summary>
    public Category( int id ) {
      SelectQuery sq = new SelectQuery()
        .S( "ID" )
        .S( "Name" )
        .S( "Color" )
        .F( "Categories" )
        .W( "ID=", id );
      if ( sq.Fetch() ) {
        this.id           = sq.GetInt( "ID" );
        this.name         = sq.GetString ( "Name" );
        this.color        = StringToColor( sq.GetString( "Color" ) );
      }
    }

    public Category() {}

    public int ID {
      get { return id; }
    }

    public int InternalID { set {
      this.id = value;
    } }

    public object DBID{ get {
      if ( id == 0 ) { return new NULL(); }
      return id;
    } }

    public string RawName{ get {
      return this.name;
    } }

    public string Name{ get {
      return Engine.GetInstance().Translate().Parse( this.name, this, true );
    } set {
      this.name = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Categories" )
          .Add( "Name", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }

    public Color Color { get {
      return this.color;
    } set {
      this.color = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Categories" )
          .Add( "Color", ColorToString( value ) )
          .Where( "ID=", ID )
          .Execute();
      }
    } }

    public bool Equals( Category other ) {
      return this.ID == other.ID;
    }

    public override int GetHashCode() {
      return this.ID;
    }

    public static implicit operator string( Category value ) { return value.Name; }
    public static implicit operator WORD(   Category value ) { return new WORD( (string)value ); }
    public static implicit operator int(    Category value ) { return value.ID;  }
    
  }
}
