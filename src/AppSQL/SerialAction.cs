/*
 * ID-only record of an action that JsonUtility can store, made by TempData.ConvertToSerial.
 */
using UnityEngine;
using System;

namespace AppSQL
{
    [Serializable]
    public class SerialAction : ISerial
    {
        /// <summary>
        /// Public so JsonUtility writes it; ID only wraps it.
        /// </summary>
        public int id;

        public SerialAction()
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
