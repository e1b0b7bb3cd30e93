/*
 * Brings the SQLite schema up to the latest version by running versioned migration scripts in
 * ascending key order. A static table maps each version number to one SQL script. The constructor
 * picks the scripts newer than the caller's current version and runs each through Query. After
 * each reported success it stores that version in InternalSettings, and it stops at the first
 * script for which UpdateNextVersion reports failure. Install and Update apply the same scripts
 * and differ only in the analytics events. latestVersion exposes the highest key, so callers can
 * compare it with the stored version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppSQL;

public class DatabaseUpdate
{
    /// <summary>
    /// Keys are schema versions as floats, and each value is a multi-statement script set as a
    /// single command text. Version 1 creates the initial tables and their indexes. Version 1.2
    /// renames Rules to Regulations and then TemporaryRules to Rules; that order is required
    /// because the name Rules must be free before the second rename. The old IDX_RULES_* indexes
    /// are dropped first so the same names can be reused on the new Rules table. Tables whose
    /// columns change name are created anew, filled with INSERT ... SELECT, re-indexed, and only
    /// then is the old table dropped. These are RuleHistory to RegulationHistory, ToolTemps to
    /// ToolRules, and ProfileRules to ProfileRegulations. A new script needs a key greater than
    /// every existing one to run after them.
    /// </summary>
    private static Dictionary<float,string> alterQueries = new Dictionary<float, string>() {
        {
            1, @"
CREATE TABLE [KarmaLog] (
[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[Date] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NULL,
[Karma] INTEGER NULL
);

CREATE TABLE [Settings] (
[Key] VARCHAR(32) NOT NULL PRIMARY KEY,
[Value] VARCHAR(32) NOT NULL
);

CREATE TABLE [Categories] (
[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,
[Name] VARCHAR(128)  NULL,
[Color] VARCHAR(16)  NULL
);

CREATE TABLE [Images] (
[ID] INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,
[Name] VARCHAR(128)  NULL,
[Small] BLOB  NULL,
[Medium] BLOB  NULL,
[Large] BLOB  NULL
);

CREATE TABLE [Actions] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL,
[CategoryID] INTEGER  NULL REFERENCES Categories(ID) ON DELETE SET NULL,
[Karma] INTEGER  NULL,
[Type] INTEGER  NULL,
[Value] INTEGER  NULL
);

CREATE TABLE [Locations] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL
);

CREATE TABLE [Positions] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL,
[CategoryID] INTEGER  NULL REFERENCES Categories(ID) ON DELETE SET NULL
);

CREATE TABLE [Profiles] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR (128)  NULL,
[Gender] INTEGER  NULL,
[Orientation] INTEGER  NULL,
[Role] INTEGER  NULL,
[Karma] INTEGER  NULL,
[YellowWord] VARCHAR(128)  NULL,
[Note] TEXT  NULL,
[RedWord] VARCHAR(128)  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL
);

CREATE TABLE [Rules] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NOT NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL,
[CategoryID] INTEGER  NULL REFERENCES Categories(ID) ON DELETE SET NULL,
[Karma] INTEGER  NULL
);

CREATE TABLE [Tools] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL,
[CategoryID] INTEGER  NULL REFERENCES Categories(ID) ON DELETE SET NULL
);

CREATE TABLE [TemporaryRules] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[Name] VARCHAR(128)  NULL,
[Description] TEXT  NULL,
[ImageID] INTEGER  NULL REFERENCES Images(ID) ON DELETE SET NULL,
[CategoryID] INTEGER  NULL REFERENCES Categories(ID) ON DELETE SET NULL,
[BadKarma] INTEGER  NULL,
[GoodKarma] INTEGER  NULL,
[Type] INTEGER  NULL,
[Value] INTEGER  NULL
);

CREATE TABLE [ToolTemps] (
[TempID] INTEGER  NULL REFERENCES TemporaryRules(ID) ON DELETE CASCADE,
[ToolID] INTEGER  NULL REFERENCES Tools(ID) ON DELETE CASCADE
);


CREATE TABLE [LocationTools] (
[LocationID] INTEGER  NULL REFERENCES Locations(ID) ON DELETE CASCADE,
[ToolID] INTEGER  NULL REFERENCES Tools(ID) ON DELETE CASCADE
);

CREATE TABLE [PositionActions] (
[PositionID] INTEGER  NULL REFERENCES Positions(ID) ON DELETE CASCADE,
[ActionID] INTEGER  NULL REFERENCES Actions(ID) ON DELETE CASCADE
);

CREATE TABLE [ProfileLimits] (
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[ActionID] INTEGER  NULL REFERENCES Actions(ID) ON DELETE CASCADE,
[Type] INTEGER  NULL
);

CREATE TABLE [ToolActions] (
[ToolID] INTEGER  NULL REFERENCES Tools(ID) ON DELETE CASCADE,
[ActionID] INTEGER  NULL REFERENCES Actions(ID) ON DELETE CASCADE
);

CREATE TABLE [ProfileRules] (
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[RuleID] INTEGER  NULL REFERENCES Rules(ID) ON DELETE CASCADE,
[CurrentKarma] INTEGER  NULL
);

CREATE TABLE [RuleHistory] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[RuleID] INTEGER  NULL REFERENCES Rules(ID) ON DELETE CASCADE,
[Date] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NULL,
[Note] TEXT  NULL
);

CREATE TABLE [ToolPositions] (
[ToolID] INTEGER  NULL REFERENCES Tools(ID) ON DELETE CASCADE,
[PositionID] INTEGER  NULL REFERENCES Positions(ID) ON DELETE CASCADE
);




CREATE INDEX [IDX_SETTINGS] ON [Settings](
[Key] ASC
);

CREATE INDEX [IDX_KARMALOG_PROFILE] ON [KarmaLog](
[ProfileID]  ASC
);

CREATE INDEX [IDX_KARMALOG_DATE] ON [KarmaLog](
[Date]  ASC
);

CREATE INDEX [IDX_ACTIONS_CATEGORY] ON [Actions](
[CategoryID]  ASC
);

CREATE INDEX [IDX_ACTIONS_NAME] ON [Actions](
[Name]  ASC
);

CREATE INDEX [IDX_ACTIONS_IMAGEID] ON [Actions](
[ImageID]  ASC
);

CREATE INDEX [IDX_IMAGES_NAME] ON [Images](
[Name]  ASC
);

CREATE UNIQUE INDEX [IDX_LOCATIONTOOLS_LOCATIONID] ON [LocationTools](
[LocationID]  ASC,
[ToolID]  ASC
);

CREATE INDEX [IDX_LOCATIONS_NAME] ON [Locations](
[Name]  ASC
);

CREATE INDEX [IDX_LOCATIONS_IMAGEID] ON [Locations](
[ImageID]  ASC
);

CREATE UNIQUE INDEX [IDX_TOOLTEMPS_TEMPID] ON [ToolTemps](
[TempID]  ASC,
[ToolID]  ASC
);

CREATE UNIQUE INDEX [IDX_POSITIONACTIONS_POSITIONID] ON [PositionActions](
[PositionID]  ASC,
[ActionID]  ASC
);

CREATE INDEX [IDX_POSITIONS_CATEGORY] ON [Positions](
[CategoryID]  ASC
);

CREATE INDEX [IDX_POSITIONS_NAME] ON [Positions](
[Name]  ASC
);

CREATE INDEX [IDX_POSITIONS_IMAGEID] ON [Positions](
[ImageID]  ASC
);

CREATE UNIQUE INDEX [IDX_PROFILELIMITS_PROFILEID] ON [ProfileLimits](
[ProfileID]  ASC,
[ActionID]  ASC
);

CREATE INDEX [IDX_PROFILELIMITS_TYPE] ON [ProfileLimits](
[Type]  ASC
);

CREATE UNIQUE INDEX [IDX_PROFILERULES_PROFILEID] ON [ProfileRules](
[ProfileID]  ASC,
[RuleID]  ASC
);

CREATE INDEX [IDX_PROFILES_NAME] ON [Profiles](
[Name]  ASC
);

CREATE INDEX [IDX_PROFILES_IMAGEID] ON [Profiles](
[ImageID]  ASC
);

CREATE INDEX [IDX_RULEHISTORY_DATE] ON [RuleHistory](
[Date]  ASC
);

CREATE INDEX [IDX_RULEHISTORY_PROFILEID] ON [RuleHistory](
[ProfileID]  ASC,
[RuleID]  ASC
);

CREATE INDEX [IDX_RULES_CATEGORY] ON [Rules](
[CategoryID]  ASC
);

CREATE INDEX [IDX_RULES_IMAGEID] ON [Rules](
[ImageID]  ASC
);

CREATE INDEX [IDX_RULES_NAME] ON [Rules](
[Name]  ASC
);

CREATE UNIQUE INDEX [IDX_TOOLACTIONS_TOOLID] ON [ToolActions](
[ToolID]  ASC,
[ActionID]  ASC
);

CREATE INDEX [IDX_TEMPORARYRULES_CATEGORY] ON [TemporaryRules](
[CategoryID]  ASC
);

CREATE INDEX [IDX_TEMPORARYRULES_NAME] ON [TemporaryRules](
[Name]  ASC
);

CREATE INDEX [IDX_TEMPORARYRULES_IMAGEID] ON [TemporaryRules](
[ImageID]  ASC
);

CREATE UNIQUE INDEX [IDX_TOOLPOSITIONS_TOOLID] ON [ToolPositions](
[ToolID]  ASC,
[PositionID]  ASC
);

CREATE INDEX [IDX_TOOLS_CATEGORY] ON [Tools](
[CategoryID]  ASC
);

CREATE INDEX [IDX_TOOLS_NAME] ON [Tools](
[Name]  ASC
);

CREATE INDEX [IDX_TOOLS_IMAGEID] ON [Tools](
[ImageID]  ASC
);"
        },
        {
            1.2f, @"

-- Remove indexes from Rules
DROP INDEX [IDX_RULES_CATEGORY];
DROP INDEX [IDX_RULES_IMAGEID];
DROP INDEX [IDX_RULES_NAME];

-- Rename Table Rules to Regulations
ALTER TABLE [Rules] RENAME TO [Regulations];

-- Recreate indexes
CREATE INDEX [IDX_REGULATIONS_CATEGORY] ON [Regulations](
[CategoryID]  ASC
);
CREATE INDEX [IDX_REGULATIONS_IMAGEID] ON [Regulations](
[ImageID]  ASC
);
CREATE INDEX [IDX_REGULATIONS_NAME] ON [Regulations](
[Name]  ASC
);

-- Recreate history Table
CREATE TABLE [RegulationHistory] (
[ID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[RegulationID] INTEGER  NULL REFERENCES Regulations(ID) ON DELETE CASCADE,
[Date] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NULL,
[Note] TEXT  NULL
);

-- copy values from old history table
INSERT INTO [RegulationHistory](ID, ProfileID, RegulationID, Date, Note) SELECT ID, ProfileID, RuleID, Date, Note FROM [RuleHistory];

-- Remove old indexes
DROP INDEX [IDX_RULEHISTORY_DATE];
DROP INDEX [IDX_RULEHISTORY_PROFILEID];

-- Create new indexes
CREATE INDEX [IDX_REGULATIONHISTORY_DATE] ON [RegulationHistory](
[Date]  ASC
);
CREATE INDEX [IDX_REGULATIONHISTORY_PROFILEID] ON [RegulationHistory](
[ProfileID]  ASC,
[RegulationID]  ASC
);

-- Drop old hitory table
DROP TABLE [RuleHistory];

-- Remove indexes from TemporaryRules
DROP INDEX [IDX_TEMPORARYRULES_CATEGORY];
DROP INDEX [IDX_TEMPORARYRULES_IMAGEID];
DROP INDEX [IDX_TEMPORARYRULES_NAME];

-- Rename Table TemporaryRules to Rules
ALTER TABLE [TemporaryRules] RENAME TO [Rules];

-- Recreate indexes
CREATE INDEX [IDX_RULES_CATEGORY] ON [Rules](
[CategoryID]  ASC
);
CREATE INDEX [IDX_RULES_NAME] ON [Rules](
[Name]  ASC
);
CREATE INDEX [IDX_RULES_IMAGEID] ON [Rules](
[ImageID]  ASC
);

-- Recreate  rule-tool-relation
CREATE TABLE [ToolRules] (
[RuleID] INTEGER  NULL REFERENCES Rules(ID) ON DELETE CASCADE,
[ToolID] INTEGER  NULL REFERENCES Tools(ID) ON DELETE CASCADE
);

-- copy values from old relation table
INSERT INTO [ToolRules](RuleID, ToolID) SELECT TempID, ToolID FROM [ToolTemps];

-- remove old index from relation table
DROP INDEX [IDX_TOOLTEMPS_TEMPID];

-- recreate index for new relation table
CREATE UNIQUE INDEX [IDX_TOOLRULES_RULEID] ON [ToolRules](
[RuleID]  ASC,
[ToolID]  ASC
);

-- drop old relation table
DROP TABLE [ToolTemps];

-- Recreate profile-regulation-relation
CREATE TABLE [ProfileRegulations] (
[ProfileID] INTEGER  NULL REFERENCES Profiles(ID) ON DELETE CASCADE,
[RegulationID] INTEGER  NULL REFERENCES Regulations(ID) ON DELETE CASCADE,
[CurrentKarma] INTEGER  NULL
);

-- copy values
INSERT INTO [ProfileRegulations](ProfileID,RegulationID,CurrentKarma) SELECT ProfileID, RuleID, CurrentKarma FROM [ProfileRules];

-- remove index
DROP INDEX [IDX_PROFILERULES_PROFILEID];

-- recreate new index
CREATE UNIQUE INDEX [IDX_PROFILEREGULATIONS_PROFILEID] ON [ProfileRegulations](
[ProfileID]  ASC,
[RegulationID]  ASC
);

-- drop old relation table
DROP TABLE [ProfileRules];
"
        }
    };

    /// <summary>
    /// Both values run the same scripts; only Update sends an analytics event for each applied
    /// version.
    /// </summary>
    public enum UpdateType {
        Update,
        Install
    };

    /// <summary>
    /// Holds only the scripts newer than the current version, filled by the constructor; a
    /// Dictionary keeps no defined order, so the constructor sorts it by key before running.
    /// </summary>
    private Dictionary<float,string> actualUpdates = new Dictionary<float, string>();

    /// <summary>
    /// All work happens here, so constructing the object runs the migration at once. With
    /// currentDBVersion 0, scripts 1 and then 1.2 run. With 1, only 1.2 passes the strict
    /// greater-than test. With 1.2 or more, nothing runs, so a database already at the latest
    /// version is left unchanged.
    /// </summary>
    public DatabaseUpdate (float currentDBVersion, UpdateType type)
    {
        foreach (KeyValuePair<float, string> entry in alterQueries) {
            if (entry.Key > currentDBVersion) {
                actualUpdates.Add(entry.Key, entry.Value);
            }
        }
        foreach ( KeyValuePair<float,string> entry in actualUpdates.OrderBy( i => i.Key ) ) {
            // The stored version advances only when UpdateNextVersion returns true, and then only
            // to this script's key. A failed script stops the update, so no later script runs on
            // a half-changed schema and the failed one is tried again at the next start.
            if (UpdateNextVersion(entry)) {
                DumpVersion(entry.Key);
                if (type == UpdateType.Update) {
                    // entry.Key.ToString() uses the default float format of the current culture,
                    // so 1.2f is sent as 1.2 (or with that culture's separator), while DumpVersion
                    // stores it with two decimals.
                    GetEngine().SendAnalytics("DatabaseUpdate", entry.Key.ToString());
                }
            } else {
                // Scripts after the one that reported failure are not attempted in this run.
                break;
            }
        }
    }

    /// <summary>
    /// Engine singleton, used here only to send analytics.
    /// </summary>
    private Engine GetEngine ()
    {
        return Engine.GetInstance();
    }

    /// <summary>
    /// Returns true once Execute returns, whatever value it returns. It returns false only if an
    /// exception escapes creating or running the Query. The whole script, with all its statements,
    /// goes through one Query.
    /// </summary>
    private bool UpdateNextVersion(KeyValuePair <float,string> update)
    {
        try
        {
            new Query(update.Value).Execute();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void DumpVersion( float newVersionNumber )
    {
        // Two fixed decimals, so 1 is stored as "1.00" and 1.2f as "1.20". The decimal separator
        // follows the current culture.
        string version = newVersionNumber.ToString("0.00");
        InternalSettings.Add("DatabaseVersion", version);
    }

    /// <summary>
    /// Returns the highest key in the script table, 1.2 with the scripts shown. Max works here
    /// because the static table is never empty.
    /// </summary>
    public static float latestVersion()
    {
        return alterQueries.Max(i => i.Key);
    }
}
