/*
 * Adds a Transform extension method that finds a descendant by name at any depth, or returns null
 * if none matches.
 */
using UnityEngine;
 
public static class TransformDeepChildExtension
{
     //Checks direct children first, then searches each child recursively
     public static Transform FindDeepChild(this Transform aParent, string aName)
     {
         var result = aParent.Find(aName);
         if (result != null)
             return result;
         foreach(Transform child in aParent)
         {
             // The search is depth-first, so a match deep under an earlier child wins over a
             // shallower match under a later child.
             result = child.FindDeepChild(aName);
             if (result != null)
                 return result;
         }
         return null;
     }
}
