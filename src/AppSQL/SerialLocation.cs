/*
 * ID-only record of a location, stored by JsonUtility inside a SerialSession.
 */
using UnityEngine;
using System;

namespace AppSQL
{
    [Serializable]
    public class SerialLocation : ISerial
    {
        /// <summary>
        /// Public so JsonUtility serializes it; the ID property wraps it.
        /// </summary>
        public int id;

        public SerialLocation()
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
