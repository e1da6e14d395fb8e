// Stand-ins for UnityScript's Array and for Boo's runtime namespace, which the scripts were converted with.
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

namespace Boo.Lang.Runtime
{
    // Stand-in for Boo's runtime namespace, which game.cs imports and does not use.
    internal class RuntimeServices { }
}
