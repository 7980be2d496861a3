/*
 * Wraps a file extension as an entry for both black and white lists. Null, empty or
 * whitespace-only input throws ArgumentException; any other text is stored unchanged.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using System;

namespace BusinessLogic.BlackWhiteList
{
    public class Extension : IBlackList, IWhiteList
    {
        public Extension(string extension)
        {
            if (string.IsNullOrWhiteSpace(extension))
            {
                throw new ArgumentException("The provided extension may not be empty");
            }

            Value = extension;
        }

        public string Value { get; private set; }
    }
}
