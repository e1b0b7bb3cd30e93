/*
 * Every saved session for one profile, written as JSON by TempData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AppSQL
{
    [Serializable]
    public class SerialHistory
    {
        public List<SerialSession> history = new List<SerialSession>();
        public SerialHistory()
        {
        }
    }
}
