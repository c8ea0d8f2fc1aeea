// Stands in for UnityEngine.Resources (finding part): FindObjectsOfTypeAll returns the live
// GameObjects and components of a type, inactive ones included, in creation order.
using System;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return (T[])FindObjectsOfTypeAll(typeof(T));
        }

        // The array's element type is the type asked for, so it can be cast to T[].
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineLoop.FindObjects(type, true);
        }
    }
}
