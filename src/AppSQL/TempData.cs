/*
 * Keeps the current session in static fields and moves it to and from a JSON history file.
 * encodeCurrentSession reduces the profile, location, rules and positions to ID-only serial
 * objects. ReloadSession rebuilds live objects from those IDs. SaveSerial and LoadSerial work on
 * the history in serial at a path built from profile.ID, so profile must be set before either is
 * called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;

namespace AppSQL
{
   public class TempData
   {
       public static Profile profile = new Profile();
       public static Location location = new Location();
       public static List<Rule> tempRules = new List<Rule>();
       public static List<PositionAction> positions = new List<PositionAction>();
       public static int tempKarma=0;
       //Karma that has been awarded in this session.

       public TempData()
       {

       }

       /// <summary>
       /// Adds the session's karma to the profile's stored value: with Karma 40 and tempKarma 5 it
       /// returns 45.
       /// </summary>
       public static int GetTempKarma()
       {
           return profile.Karma+tempKarma;
       }
       /// <summary>
       /// The profile is kept. Location, rules, positions and karma are replaced, so a new session
       /// for the same user starts empty.
       /// </summary>
       public static void Reset()
       {
           location = new Location();
           tempRules = new List<Rule>();
           positions = new List<PositionAction>();
           tempKarma = 0;
       }
       //Generate a Serialized Representation of Temp Data
       public static SerialSession encodeCurrentSession()
       {
           SerialSession newSession = new SerialSession();
           newSession.profile = ConvertToSerial<SerialProfile>(profile);
           newSession.location = ConvertToSerial<SerialLocation>(location);
           // Cast and ToList turn the List<Rule> into the List<IDBObject> the list overload takes;
           // only each ID is copied.
           newSession.tempRules = ConvertToSerial<SerialRule>(tempRules.Cast<IDBObject>().ToList());

           foreach (PositionAction pa in positions)
           {
               SerialPosition serialPosition = new SerialPosition();
               // A position is stored as its ID, its open flag and the IDs of its actions.
               serialPosition.ID = pa.position.ID;
               serialPosition.actions = ConvertToSerial<SerialAction>(pa.actions.Cast<IDBObject>().ToList());
               serialPosition.open = pa.open;
               newSession.positions.Add(serialPosition);
           }
           return newSession;
       }
       //Reload temp data according to serialized session
       public static void ReloadSession(SerialSession session)
       {
           profile = new Profile(session.profile.ID);
           location = new Location(session.location.ID);
           // Clear and Add refill the existing lists, while Reset swaps in new ones, so code
           // holding these lists sees the restored contents.
           tempRules.Clear();

           foreach (SerialRule rule in session.tempRules)
           {
               tempRules.Add(new Rule(rule.ID));
           }

           positions.Clear();
           
           foreach (SerialPosition position in session.positions)
           {
               PositionAction newPositionAction = new PositionAction(new Position(position.ID));
               newPositionAction.open = position.open;
               
               foreach (SerialAction action in position.actions)
               {
                   newPositionAction.actions.Add(new Action(action.ID));
               }

               positions.Add(newPositionAction);
           }
           // The karma of the saved session went to the profile when it was saved; the restored
           // one starts from nothing.
           tempKarma = 0;
       }

       public static void SaveSerial(SerialSession newSession)
       {
           // The session is appended in memory, and then the whole history, not only the new
           // session, is rewritten to the file.
           serial.history.Add(newSession);

           if (File.Exists(Application.persistentDataPath + "/db/history." + profile.ID + ".db"))
           {
               File.Delete(Application.persistentDataPath + "/db/history." + profile.ID + ".db");
           }

           File.WriteAllText(Application.persistentDataPath + "/db/history." + profile.ID + ".db", JsonUtility.ToJson(serial));
       }

       /// <summary>
       /// Writes the current in-memory history without adding a session.
       /// </summary>
       public static void SaveSerial()
       {
           if (File.Exists(Application.persistentDataPath + "/db/history." + profile.ID + ".db"))
           {
               File.Delete(Application.persistentDataPath + "/db/history." + profile.ID + ".db");
           }

           File.WriteAllText(Application.persistentDataPath + "/db/history." + profile.ID + ".db", JsonUtility.ToJson(serial));
       }

       /// <summary>
       /// A missing file yields an empty history, so the first save for a profile starts a new
       /// file.
       /// </summary>
       public static void LoadSerial()
       {
           if (File.Exists(Application.persistentDataPath + "/db/history." + profile.ID + ".db"))
           {
               serial = JsonUtility.FromJson<SerialHistory>(File.ReadAllText(Application.persistentDataPath + "/db/history." + profile.ID + ".db"));
           }
           else
           {
               serial = new SerialHistory();
           }
       }

       /// <summary>
       /// Only ID is copied, which is why every serial type needs just an ID and a parameterless
       /// constructor.
       /// </summary>
       public static TO ConvertToSerial<TO>(IDBObject from)
            where TO : ISerial, new()
       {
           TO newSerial = new TO();
           newSerial.ID = from.ID;
           return newSerial;
       }

       public static List<TO> ConvertToSerial<TO>(List<IDBObject> from)
            where TO : ISerial, new()
       {
           List<TO> returnList = new List<TO>();
           foreach (IDBObject o in from)
           {
               returnList.Add(ConvertToSerial<TO>(o));
           }
           return returnList;
       }
       /// <summary>
       /// Shared by all save and load methods; it starts empty and is replaced by each LoadSerial.
       /// </summary>
       public static SerialHistory serial = new SerialHistory();

   }
}
