/*
 * ID-only record of a rule, kept in a SerialSession's tempRules.
 */
using UnityEngine;
using System;
namespace AppSQL
{
    [Serializable]
    public class SerialRule : ISerial
    {
        /// <summary>
        /// Public so JsonUtility stores it; the parameterless constructor serves ConvertToSerial's
        /// new() constraint.
        /// </summary>
        public int id;

        public SerialRule()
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
