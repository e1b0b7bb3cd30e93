/*
 * Image wraps one row of the Images table, which holds a name and small, medium and large
 * pictures. An image built from an ID loads only ID and Name at first. Each size is then queried
 * and cached the first time its sprite is requested. An image built from a texture makes all three
 * sizes in memory and keeps ID 0 until InternalID is set. While ID is 0, DBID yields NULL and
 * renaming does not touch the database.
 */
using System;
using UnityEngine;
using Mono.Data.Sqlite;
using System.Data;

namespace AppSQL
{
    public class Image : IEquatable <Image>, IDBObject
    {
        private int id;
        private TextureImage small, medium, large;
        private string name = string.Empty;

        /// <summary>
        /// If no row matches, id stays 0 and the object behaves like an unsaved image.
        /// </summary>
        public Image (int id)
        {
            var query = new SelectQuery()
                .S("ID")
                .S("Name")
                .F("Images")
                .W("ID=", id);

            if (query.Fetch())
            {
                this.id = query.GetInt("ID");
                this.name = query.GetString("Name");
            }
        }

        public Image (TextureImage image)
        {
            // The sizes are chained: large comes from the source, medium from large, and small
            // from medium.
            this.large = image.CloneTexture().ResizeToMax(2048);
            this.medium = large.CloneTexture().ResizeToMax(512).CropSquare();
            this.small = medium.CloneTexture().ResizeToMax(128).CropSquare();
        }

        public Image ()
        {
        }
        
        public int ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Write-only. Once a nonzero id is set, Name writes reach the table and the sprite getters
        /// can load from it.
        /// </summary>
        public int InternalID
        {
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// An id of 0 marks an image with no row, so a NULL object is returned instead of 0.
        /// </summary>
        public object DBID
        {
            get
            {
                if (this.id == 0)
                {
                    return new NULL();
                }

                return this.id;
            }
        }

        public string Name {
            get
            {
                return name;
            }

            set
            {
                this.name = value;
                // Before an id exists, renaming changes only the field.
                if (ID != 0)
                {
                    new UpdateQuery("Images").Add("Name", value).Where("ID=", ID).Execute();
                }
            }
        }

        /// <summary>
        /// Only the three picture columns of this row are updated. Any size newImage has not cached
        /// is written as an empty byte array. This object's own cached textures are left as they
        /// were.
        /// </summary>
        public void UpdateImage(Image newImage)
        {
            new UpdateQuery("Images")
                .Add("Small", newImage.GetSmallImageAsJpg())
                .Add("Medium", newImage.GetMediumImageAsJpg())
                .Add("Large", newImage.GetLargeImageAsJpg())
                .Where("ID=", ID)
                .Execute();
        }

        /// <summary>
        /// The cache is filled on first use. With id 0, a blank sprite is returned and nothing is
        /// cached.
        /// </summary>
        public Sprite GetSmallImage()
        {
            if (small == null)
            {
                if (this.id != 0)
                {
                    var query = new SelectQuery()
                    .S("Small")
                    .F("Images")
                    .W("ID=", this.id);

                    if (query.Fetch())
                    {
                        small = new TextureImage(query.GetBytes("Small"));
                    }
                } else {
                    return new Sprite();
                }
            }
            return small.GetSprite();
        }

        public Sprite GetMediumImage()
        {
            if (medium == null)
            {
                if (this.id != 0)
                {
                    var query = new SelectQuery()
                    .S("Medium")
                    .F("Images")
                    .W("ID=", this.id);

                    if (query.Fetch())
                    {
                        medium = new TextureImage(query.GetBytes("Medium"));
                    }
                } else {
                    return new Sprite();
                }
            }
            return medium.GetSprite();
        }

        public Sprite GetLargeImage()
        {
            if (large == null)
            {
                if (this.id != 0)
                {
                    var query = new SelectQuery()
                    .S("Large")
                    .F("Images")
                    .W("ID=", this.id);

                    if (query.Fetch())
                    {
                        large = new TextureImage(query.GetBytes("Large"));
                    }
                } else {
                    return new Sprite();
                }
            }
            return large.GetSprite();
        }

        /// <summary>
        /// Only a cached texture is encoded. For an image loaded by id, this stays empty until
        /// GetSmallImage has run.
        /// </summary>
        public byte[] GetSmallImageAsJpg()
        {
            if (small == null)
            {
                return new byte[]{};
            }
            return small.GetTexture().EncodeToJPG();
        }

        public byte[] GetMediumImageAsJpg()
        {
            if (medium == null)
            {
                return new byte[]{};
            }
            return medium.GetTexture().EncodeToJPG();
        }

        public byte[] GetLargeImageAsJpg()
        {
            if (large == null)
            {
                return new byte[]{};
            }
            return large.GetTexture().EncodeToJPG();
        }

        /// <summary>
        /// Equality is by ID alone, so any two unsaved images with ID 0 count as equal. GetHashCode
        /// returns the ID to match.
        /// </summary>
        public bool Equals(Image other)
        {
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        /// <summary>
        /// This conversion and the next two let an Image stand in for its name, a WORD, or its ID.
        /// </summary>
        public static implicit operator string(Image value)
        {
            return value.Name;
        }

        public static implicit operator WORD(Image value)
        {
            return new WORD(value.Name);
        }

        public static implicit operator int(Image value)
        {
            return value.ID;
        }
    }
}
