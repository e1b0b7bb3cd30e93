using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppSQL {
  /// <summary>
  /// Add inserts a new Images row for an unsaved image and then renames the image from its new ID;
  /// an image that already has an ID is only listed.
  /// </summary>
  public class Images : List<Image> {

    ImageSource currentSource = ImageSource.None;

    public Images( ImageSource source ) {
      this.currentSource = source;
      if ( source == ImageSource.BuildIn ) {
        SelectQuery sq = new SelectQuery()
          .S( "ID" )
          .F( "Images" );
        while ( sq.Fetch() ) { base.Add( new Image( sq.GetInt( "ID" ) ) ); }
      }
    }

    public Images() {}

    public void Update( Dictionary<Image, bool> list ) {
      foreach ( KeyValuePair<Image, bool> kvp in list ) {
        if ( kvp.Value == true ) { Add( kvp.Key ); } else { Remove( kvp.Key ); }
      }
    }

    public void Add( Image image ) {
      if ( image.ID != 0 ) { base.Add( image ); return; }
      long lastID =  new InsertQuery( "Images" )
        .Add( "Name",   image.Name )
        .Add( "Small",  image.GetSmallImageAsJpg() )
        .Add( "Medium", image.GetMediumImageAsJpg() )
        .Add( "Large",  image.GetLargeImageAsJpg() )
        .Execute()
        .GetLastID();
      image.InternalID = (int)lastID;
      base.Add( image );
      // Renaming after the InternalID is set makes the Name setter write "#<id>" back to the row,
      // e.g. "#42".
      image.Name = "#" + lastID;
    }
    
    public new void Remove( Image image ) {
      base.Remove( image );
      if ( image.ID != 0 ) {
        new Query( " DELETE FROM Images WHERE ID=@ImageID " )
          .Bind( "@ImageID", image.ID )
          .Execute();
        image.InternalID = 0;
      }
    }
    
    public Images SortByName() {
      this.Sort ( ( Image x, Image y ) => {
        return x.Name.CompareTo ( y.Name );
      } );
      return this; // Its nice to get it back, especially in if statements...
    }

  }
}
