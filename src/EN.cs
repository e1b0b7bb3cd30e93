/*
 * Declares the English language with an empty constructor, so it keeps only what the Language base
 * sets.
 */
using UnityEngine;

public class EN : Language
{
    public EN() : base()
    {

    }
}
