/*
 * Declares an empty public class with no members in the AppSQL namespace.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace AppSQL
{
    public class NULL
    {}
}
