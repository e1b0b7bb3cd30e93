/*
 * ID-only record of a profile, stored by JsonUtility inside a SerialSession.
 */
using UnityEngine;
using System;

namespace AppSQL
{
    [Serializable]
    public class SerialProfile : ISerial
    {
        /// <summary>
        /// A public field is what JsonUtility serializes; ID reads and writes it.
        /// </summary>
        public int id;
        
        public SerialProfile()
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
