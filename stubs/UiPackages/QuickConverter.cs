// Stand-in for the unserved QuickConverter package: the namespaces its XAML expressions may use.
using System;
using System.Collections.Generic;

namespace QuickConverter
{
    public static class EquationTokenizer
    {
        private static readonly HashSet<string> Namespaces = new HashSet<string>();

        /// <summary>Lets expressions use the types of the given type's namespace.</summary>
        public static void AddNamespace(Type type)
        {
            Namespaces.Add(type.Namespace);
        }
    }
}
