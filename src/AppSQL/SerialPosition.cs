using UnityEngine;
using System;
using System.Collections.Generic;

namespace AppSQL
{
    /// <summary>
    /// A position of a saved session: its ID, the IDs of the actions done in it and whether it was
    /// still open.
    /// </summary>
    [Serializable]
    public class SerialPosition : ISerial
    {
        public int id;
        public List<SerialAction> actions = new List<SerialAction>();
        public bool open = true;

        public SerialPosition()
        {
        }

        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
    }
}
