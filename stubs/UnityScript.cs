// Stand-in for UnityScript's Array, which the scripts were converted with.
using System;

namespace UnityScript.Lang
{
    public class Array
    {
        readonly object[] items;

        public Array(params object[] items) => this.items = items;

        public System.Array ToBuiltin(Type type)
        {
            var builtin = System.Array.CreateInstance(type, items.Length);
            items.CopyTo(builtin, 0);
            return builtin;
        }
    }
}
