/*
 * Keeps the Settings table's key/value rows in an in-memory dictionary and writes every change
 * back to the table. The constructor reads all rows with base.Add, so loading causes no writes.
 * Each typed property reads its key; when the key is absent, it first stores the default from
 * defaultSettings, which inserts a row. The hidden Add, Remove and Clear keep the table and the
 * dictionary in step, while GetInt, GetBool and the other readers turn stored strings into typed
 * values or throw.
 */
using System.Collections.Generic;
using System;

namespace AppSQL {
    /// <summary>
    /// {Settings}, {Modifies application settings}
    /// </summary>
    public class Settings : Dictionary<string, string> {

        /// <summary>
        /// Consulted only by the property getters when a key is missing; the constructor never
        /// writes these defaults to the table.
        /// </summary>
        Dictionary<string, string> defaultSettings;
        /// <summary>
        /// {Settings}
        /// {Modifies application settings}
        /// </summary>
        public Settings() {

            // {Sets default settings}
            this.defaultSettings = new Dictionary<string, string> {
                { "ProtectionEnabled", "FALSE" },
                { "ApplicationPIN", String.Empty},
                { "MaxImageResolution", "1024" },
                { "ScreenOrientation", "0" },
                { "SortMethod", "0" },
                { "ShowTour", "TRUE" },
                { "ApiEnabled", "FALSE" },
                { "ApiURL", String.Empty },
                { "ApiToken", String.Empty },
                { "ScreenScale", "250" },
            };

            SelectQuery q = new SelectQuery()
                            .S("Key")
                            .S("Value")
                            .F("Settings");

            while(q.Fetch()){
              string key = q.GetString("Key");
              string value = q.GetString("Value");

              // base.Add skips the database write done by the Add below. A duplicate Key value
              // among the rows would throw ArgumentException from the dictionary.
              base.Add(key, value);
            }
        }

        public bool ProtectionEnabled {
            get {
              if(base.ContainsKey("ProtectionEnabled")){
                return GetBool("ProtectionEnabled");
              }
              // Missing keys are filled from the defaults and persisted, so the first read of
              // ProtectionEnabled on an empty table inserts a FALSE row and returns false.
              Add("ProtectionEnabled", this.defaultSettings["ProtectionEnabled"]);
              return GetBool("ProtectionEnabled");
            }
            set { Add("ProtectionEnabled", value); }
        }

        public string ApplicationPIN {
            get {
                if (base.ContainsKey("ApplicationPIN")) {
                    // A stored PIN whose length is neither 0 nor 40 is passed through
                    // EncryptionUtility.ToSHA1 and written back. So a PIN such as 1234 (length 4)
                    // is replaced on its first read, while an empty or 40-character value is
                    // returned unchanged.
                    if(GetString("ApplicationPIN").Length != 0 && GetString("ApplicationPIN").Length != 40){
                        Add("ApplicationPIN", EncryptionUtility.ToSHA1(GetString("ApplicationPIN")));
                    }
                    return GetString("ApplicationPIN");
                }
                Add("ApplicationPIN", this.defaultSettings["ApplicationPIN"]);
                return GetString("ApplicationPIN");
            }
            // The setter stores the value as given; the conversion happens on the next read.
            set { Add("ApplicationPIN", value); }
        }

        public int MaxImageResolution {
            get {
              if(base.ContainsKey("MaxImageResolution")){
                return GetInt("MaxImageResolution");
              }
              Add("MaxImageResolution", this.defaultSettings["MaxImageResolution"]);
              return GetInt("MaxImageResolution");
            }
            // Ints and bools go through Add(string, object), which turns them into the same text
            // the getters parse.
            set { Add("MaxImageResolution", value); }
        }

        public int ScreenOrientation {
            get {
              if(base.ContainsKey("ScreenOrientation")){
                return GetInt("ScreenOrientation");
              }
              Add("ScreenOrientation", this.defaultSettings["ScreenOrientation"]);
              return GetInt("ScreenOrientation");
            }
            set { Add("ScreenOrientation", value); }
        }


        public int SortMethod {
            get {
                if (base.ContainsKey("SortMethod")) {
                    return GetInt("SortMethod");
                }
                Add("SortMethod", this.defaultSettings["SortMethod"]);
                return GetInt("SortMethod");
            }
            set { Add("SortMethod", value); }
        }

        public bool ShowTour {
            get {
                if (base.ContainsKey("ShowTour")) {
                    return GetBool("ShowTour");
                }
                Add("ShowTour", this.defaultSettings["ShowTour"]);
                return GetBool("ShowTour");
            }
            set { Add("ShowTour", value); }
        }

        public bool ApiEnabled {
            get {
                if (base.ContainsKey("ApiEnabled")) {
                    return GetBool("ApiEnabled");
                }
                Add("ApiEnabled", this.defaultSettings["ApiEnabled"]);
                return GetBool("ApiEnabled");
            }
            set { Add("ApiEnabled", value); }
        }


        public string ApiURL {
            get {
                if (base.ContainsKey("ApiURL")) {
                    return GetString("ApiURL");
                }
                Add("ApiURL", this.defaultSettings["ApiURL"]);
                return GetString("ApiURL");
            }
            set { Add("ApiURL", value); }
        }


        public string ApiToken {
            get {
                if (base.ContainsKey("ApiToken")) {
                    return GetString("ApiToken");
                }
                Add("ApiToken", this.defaultSettings["ApiToken"]);
                return GetString("ApiToken");
            }
            set { Add("ApiToken", value); }
        }


        public int ScreenScale {
            get {
                if (base.ContainsKey("ScreenScale")) {
                    return GetInt("ScreenScale");
                }
                Add("ScreenScale", this.defaultSettings["ScreenScale"]);
                return GetInt("ScreenScale");
            }
            set { Add("ScreenScale", value); }
        }




        /// <summary>
        /// {ADD} Value into Settings {OVERRIDES}
        /// </summary>
        public new void Add(string key, string value) {
            // Whether to INSERT or UPDATE depends on the in-memory dictionary, so the dictionary
            // must match the table; this is why the constructor loads every row before any write.
            if(!base.ContainsKey(key)) {
              new InsertQuery("Settings").Add("Key", key).Add("Value", value).Execute();
            }else{
              new UpdateQuery("Settings").Add("Value", value).Where("Key=", key).Execute();
            }

            // The indexer assigns without the duplicate check that Dictionary.Add makes.
            base[key] = value;
        }


        /// <summary>
        /// {ADD} Value into Settings {OVERRIDES}
        /// </summary>
        public void Add(string key, object value) {
          // Bools become TRUE or FALSE, the exact strings GetBool accepts. Other types use
          // ToString, so a null value throws NullReferenceException.
          if(value is int){
            Add(key, ((int)value).ToString());
          }else if(value is bool){
            Add(key, ((bool)value) ? "TRUE" : "FALSE");
          }else if(value is string){
            Add(key, (string)value);
          }else if(value is float){
            Add(key, ((float)value).ToString());
          }else{
            Add(key, value.ToString());
          }
        }


        /// <summary>
        /// {OVERRIDE} {REMOVE} Key from Setting
        /// </summary>
        public new void Remove(string key) {
            // Keys absent from memory are ignored, and no DELETE is issued for them.
            if (base.ContainsKey(key)) {

                new Query("DELETE FROM Settings WHERE Key=@KEY").Bind("@KEY", key).Execute();

                base.Remove(key);
            }
        }

        /// <summary>
        /// {OVERRIDE} {CLEAR} Settings
        /// </summary>
        public new void Clear() {
            // AppStarts is copied into InternalSettings as a SettingsValue before the wipe, unless
            // it is already there, so that value outlives the DELETE of all rows.
            if(base.ContainsKey("AppStarts") && !InternalSettings.ContainsKey("AppStarts")){
              InternalSettings.Add("AppStarts", (SettingsValue)base["AppStarts"]);
            }

            new Query("DELETE FROM Settings").Execute();

            base.Clear();
        }


        /// <summary>
        /// {GET} Integer
        /// </summary>
        public int GetInt(string key) {
            if (base.ContainsKey(key)) {
                try{
                  // Parse failures are rethrown with the key in the message. A missing key throws
                  // a separate Exception, so callers never get a fallback value.
                  return int.Parse(base[key]);
                }catch(System.Exception){
                  throw new Exception(key+" has no int value!");
                }
            }
            throw new Exception("Key: "+key+" does not exist!");
        }

        /// <summary>
        /// {GET} {STRING}
        /// </summary>
        public string GetString(string key) {
            if (base.ContainsKey(key)) {
                return base[key];
            }
            throw new Exception("Key: "+key+" does not exist!");
        }

        /// <summary>
        /// {GET} {FLOAT}
        /// </summary>
        public float GetFloat(string key) {
            if (base.ContainsKey(key)) {
                try{
                    // float.Parse reads the text using the current culture's number format.
                    return float.Parse(base[key]);
                }catch(System.Exception){
                    throw new Exception(key+" has no float value!");
                }
            }
            throw new Exception("Key: "+key+" does not exist!");
        }

        /// <summary>
        /// {GET} Boolean
        /// </summary>
        public bool GetBool(string key) {
            if (base.ContainsKey(key)) {
                // Matching is exact and case-sensitive: only TRUE and FALSE are accepted, so a
                // stored true or 1 throws.
                if(base[key].Equals("FALSE")){
                    return false;
                }else if(base[key].Equals("TRUE")){
                    return true;
                }
                throw new Exception(key+" has no bool value!");
            }
            throw new Exception("Key: "+key+" does not exist!");
        }

    }
}
