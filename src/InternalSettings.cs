using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

// Internal settings of the program
public class InternalSettings : Dictionary<string, SettingsValue>
{
    /// <summary>
    /// Fallbacks used by Get when a key is in neither this file nor the Engine settings. Get
    /// returns them without writing them to the file.
    /// </summary>
    private static Dictionary<string, SettingsValue> defaults = 
        new Dictionary<string, SettingsValue>
        {
            {"DatabaseVersion", 0},
            {"LanguageCode", "EN"},
            {"AppStarts", 0},
            {"LastMotdID", -1},
            {"FeedbackID", -1}
        };

    /// <summary>
    /// If this edition has no file yet and it is the pro edition, the free edition's file is
    /// imported. Load then saves it under this edition's path.
    /// </summary>
    private InternalSettings()
    {
        bool loaded = Load(Application.bundleIdentifier);
        if (!loaded && Configuration.GetInstance().proVersion) Load("net.prineto.free");
    }

    static InternalSettings instance;
    
    public static InternalSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InternalSettings();
            }
            
            return instance;
        }
    }

    #region JSON settings reading/writing

    [System.Serializable]
    public class JsonSettings
    {
        public JsonSetting[] settings;
    }

    [System.Serializable]
    public class JsonSetting
    {
        public string key;
        public string value;
    }

    private string SettingsLocation
    {
        get
        {
            return Application.persistentDataPath + "/settings.json";
        }
    }

    private string TempFileLocation
    {
        get
        {
            return Application.persistentDataPath + "/temp.json";
        }
    }

    /// <summary>
    /// The other edition's path comes from swapping the bundle identifier inside the data path. If
    /// the path does not contain the identifier, Replace leaves it unchanged and this edition's own
    /// file is read.
    /// </summary>
    private bool Load(string bundleID) {
        string path = SettingsLocation;
        path = path.Replace(Application.bundleIdentifier, bundleID);
        if (File.Exists(path)) {
            string text = File.ReadAllText(path, Encoding.UTF8);
            JsonSettings jsonSettings = JsonUtility.FromJson<JsonSettings>(text);
            FromJsonObject(jsonSettings);
            // Settings imported from another edition are saved at once, so the next start finds
            // this edition's own file.
            if (!bundleID.Equals(Application.bundleIdentifier)) Save();
            return true;
        }
        return false;

    }

    /// <summary>
    /// Save the current settings to the file.
    /// </summary>
    private Dictionary<string, SettingsValue> Save()
    {
        // Save the old settings
        if (File.Exists(SettingsLocation))
        {
            // Only one backup at any time
            if (File.Exists(TempFileLocation))
            {
                File.Delete(TempFileLocation);
            }
            
            // The current file is kept as temp.json while the new one is written. On failure, the
            // partial file is removed and the backup moved back, but only if that removal
            // succeeded. The error is then rethrown.
            File.Move(SettingsLocation, TempFileLocation);
            
            try
            {
                // Save the new settings
                string text = JsonUtility.ToJson(ToJsonObject());
                File.WriteAllText(SettingsLocation, text);
            }
            catch
            {
                // If writing to the file fails, delete it
                if (TryDelete(SettingsLocation))
                {
                    // Move the old file back in place
                    File.Move(TempFileLocation, SettingsLocation);
                }
                
                throw;
            }
            
            // Write succeeded, delete the old settings
            File.Delete(TempFileLocation);
        }
        else
        {
            // With no earlier file there is nothing to restore. A failed write only removes the
            // partial file.
            try
            {
                // Save the new settings file
                string text = JsonUtility.ToJson(ToJsonObject());
                File.WriteAllText(SettingsLocation, text);
            }
            catch
            {
                // If writing to the file fails, delete it
                TryDelete(SettingsLocation);
                throw;
            }
        }

        return this;
    }

    #endregion

    #region Methods to manage IO

    /// <summary>
    /// If possible, delete the specified file
    /// </summary>
    /// <remarks>
    /// Catches any errors so it won't need a try-catch mechanism.
    /// </remarks>
    /// <returns>
    /// A <see cref="System.Boolean"/> indicating whether the operation was a success.
    /// </returns>
    /// <param name='file'>
    /// A <see cref="System.String"/> containing a valid path to a file-
    /// </param>
    private bool TryDelete(string file)
    {
        try
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            return true;
        }
        catch(System.Exception)
        {
            return false;
        }
    }

    #endregion

    #region Methods for interacting with the file

    /// <summary>
    /// Every change rewrites the whole file at once.
    /// </summary>
    private void InstanceAdd(string key, SettingsValue value)
    {
        if(!InstanceContainsKey(key))
            base.Add(key, value);
        else this[key] = value;

        Save();
    }

    public static void Add(string key, SettingsValue value)
    {
        Instance.InstanceAdd(key, value);
    }

    /// <summary>
    /// Lookup order: this file, then the older Engine settings store, then the defaults, otherwise
    /// an exception. A key found in Engine is moved here and saved. DatabaseVersion is never taken
    /// from Engine.
    /// </summary>
    public static SettingsValue Get(string key)
    {
        if (Instance.InstanceContainsKey(key))
            return Instance[key];

        else if (!key.Equals("DatabaseVersion") && Engine.GetInstance().settings.ContainsKey(key))
        {
            Add(key, Engine.GetInstance().settings[key]);
            Engine.GetInstance().settings.Remove(key);
            return Instance[key];
        }
        else if(defaults.ContainsKey(key))
            return defaults[key];

        throw new System.Exception("Key " + key + " does not exist!");
    }

    private void InstanceRemove(string key)
    {
        if (ContainsKey(key))
        {
            base.Remove(key);
            Save();
        }
    }

    public static void Remove(string key)
    {
        Instance.InstanceRemove(key);
    }

    private void InstanceClear()
    {
        base.Clear();
        Save();
    }

    public static void Clear()
    {
        Instance.InstanceClear();
    }

    private bool InstanceContainsKey(string key)
    {
        return base.ContainsKey(key);
    }
    
    /// <summary>
    /// Like Get, this moves a key found in Engine settings into this file. So a check alone can
    /// change both stores.
    /// </summary>
    public static bool ContainsKey(string key)
    {
        if(Instance.InstanceContainsKey(key))
            return true;
        else if (Engine.GetInstance().settings != null &&
                 Engine.GetInstance().settings.ContainsKey(key))
        {
            Add(key, Engine.GetInstance().settings[key]);
            Engine.GetInstance().settings.Remove(key);
            return true;
        }
        
        return defaults.ContainsKey(key);
    }


    #endregion

    #region Shortcuts and casting to appropriate types

    public static string GetString(string key)
    {
        return (string)Get(key);
    }

    public static int GetInt(string key)
    {
        return (int)Get(key);
    }

    public static bool GetBool(string key)
    {
        return (bool)Get(key);
    }

    public static float GetFloat(string key)
    {
        return (float)Get(key);
    }

    #endregion

    #region JSON conversions

    /// <summary>
    /// Each value is stored as a string through the SettingsValue conversion. The typed getters
    /// rely on converting it back.
    /// </summary>
    private JsonSettings ToJsonObject()
    {
        JsonSettings jsonSettings = new JsonSettings();
        jsonSettings.settings = new JsonSetting[this.Count];
        int i = 0;
        foreach (KeyValuePair<string, SettingsValue> entry in this)
        {
            JsonSetting jsonSetting = new JsonSetting();
            jsonSetting.key = entry.Key;
            jsonSetting.value = entry.Value;
            jsonSettings.settings[i] = jsonSetting;
            i++;
        }
        return jsonSettings;
    }

    /// <summary>
    /// Keys in the file overwrite keys already held. Keys absent from the file are left as they
    /// are.
    /// </summary>
    private Dictionary<string, SettingsValue> FromJsonObject(JsonSettings jsonSettings)
    {
        foreach(var setting in jsonSettings.settings)
        {
            this[setting.key] = setting.value;
        }
        return this;
    }

    #endregion

    #region Conveniency shorthands

    /// <summary>
    /// The version of the database needed to run this version of the application.
    /// </summary>
    /// <value>
    /// The database version.
    /// </value>
    public static float DatabaseVersion
    {
        get
        {
            return (float)Get("DatabaseVersion");
        }
    }
    
    /// <summary>
    /// The current language code
    /// </summary>
    /// <value>
    /// The two-digit code.
    /// </value>
    public static string LanguageCode
    {
        get
        {
            return (string)Get("LanguageCode");
        }
        set
        {
            Add("LanguageCode", value);
        }
    }
    
    /// <summary>
    /// The amount of times the app was started since the first run.
    /// </summary>
    /// <value>
    /// The app starts.
    /// </value>
    public static int AppStarts
    {
        get
        {
            return (int)Get("AppStarts");
        }
        set
        {
            Add("AppStarts", value);
        }
    }
    
    /// <summary>
    /// A <value>(int)</value> indicating the last seen MOTD
    /// </summary>
    /// <value>
    /// The last motd ID.
    /// </value>
    public static int LastMotdID
    {
        get
        {
            return (int)Get("LastMotdID");
        }
        set
        {
            Add("LastMotdID", value);
        }
    }
    
    /// <summary>
    /// The feedback threshold ID.
    /// </summary>
    /// <value>
    /// The feedback ID.
    /// </value>
    public static int FeedbackID
    {
        get
        {
            return (int)Get("FeedbackID");
        }
        set
        {
            Add("FeedbackID", value);
        }
    }

    #endregion
}
