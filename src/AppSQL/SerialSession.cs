/*
 * Session snapshot that JsonUtility can write: profile, location, rules and positions are held as
 * ID-only serial objects, alongside date, note and rating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AppSQL
{
    [Serializable]
    public class SerialSession
    {
        public SerialProfile profile;
        public SerialLocation location;
        public List<SerialRule> tempRules = new List<SerialRule>();
        public List<SerialPosition> positions = new List<SerialPosition>();
        public String date = String.Empty;
        public String note  = String.Empty;
        public int rating = 0;
        public SerialSession()
        {
        }
    }
}
