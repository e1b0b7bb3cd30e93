/*
 * Context menu for Category entries; all behaviour comes from ContextModal<Category>.
 */
using AppSQL;
using UnityEngine.Events;

class CategoryContextModal : ContextModal<Category>
{
}
