/*
 * Maps one row of the Locations table to a Location with a name, description and image. The
 * constructor loads the row, and each setter updates its field, then writes its column only when
 * ID is nonzero. Name and Description go through the translator while the Raw properties return
 * stored text. Tools queries the location's tools only once it has an ID.
 */
using System;
using System.Data;

namespace AppSQL {
  public class Location : IEntity, IEquatable<Location>, IDBObject {

    private int      id           = 0;
    private string   name         = string.Empty;
    private string   description  = string.Empty;
    private Image    image        = new Image();

    /// <summary>
    /// If no row matches, ID stays 0 and the image keeps its empty default; otherwise the image is
    /// loaded by its own query.
    /// </summary>
    public Location( int id ) {
      SelectQuery sq = new SelectQuery()
        .S( "ID" )
        .S( "Name" )
        .S( "Description" )
        .S( "ImageID" )
        .F( "Locations" )
        .W( "ID=", id );
      if ( sq.Fetch() ) {
        this.id          = sq.GetInt( "ID" );
        this.name        = sq.GetString( "Name" );
        this.description = sq.GetString( "Description" );
        this.image       = new Image( sq.GetInt( "ImageID" ) );
      }
    }

    public Location() {}

    public int ID {
      get { return this.id; }
    }

    public int InternalID { set {
      this.id = value;
    } }

    /// <summary>
    /// An unsaved location yields a NULL marker, so an ID column stores NULL instead of 0.
    /// </summary>
    public object DBID{ get {
      if ( this.id == 0 ) { return new NULL(); }
      return this.id;
    } }

    public string RawName{ get {
      return this.name;
    } }
    public string RawDescription{ get {
      return this.description;
    } }
    
    public string Name{ get {
      return Engine.GetInstance().Translate().Parse( this.name, this, true );
    } set {
      this.name = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Locations" )
          .Add( "Name", value )
          .Where( "ID=", this.ID )
          .Execute();
      }
    } }

    public string Description{ get {
      return Engine.GetInstance().Translate().Parse( this.description, this, true );
    } set {
      this.description = value;
      if ( ID != 0 ) { 
        new UpdateQuery( "Locations" )
          .Add( "Description", value )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    /// <summary>
    /// Parses the same text as Description, but passes false instead of true as the last argument.
    /// </summary>
    public string LongDescription{ get {
      return Engine.GetInstance().Translate().Parse( this.description, this, false );
    } }
    
    public Image Image { get {
      return this.image;
    } set {
      this.image = value;
      if ( ID != 0 ) {
        new UpdateQuery( "Locations" )
          .Add( "ImageID", value.DBID )
          .Where( "ID=", ID )
          .Execute();
      }
    } }
    
    public Tools Tools { get {
      return ( ID != 0 ? new Tools( ToolSource.Locations, id, true ) : new Tools() );
    } }

    /// <summary>
    /// Compares by ID only, so two unsaved locations are equal and share hash code 0.
    /// </summary>
    public bool Equals( Location other ) {
      return this.ID == other.ID;
    }

    public override int GetHashCode() {
      return this.ID;
    }
    
    public static implicit operator string( Location value ) { return value.Name; }
    public static implicit operator WORD(   Location value ) { return new WORD( (string)value ); }
    public static implicit operator int(    Location value ) { return value.ID;  }

  }
  

}
