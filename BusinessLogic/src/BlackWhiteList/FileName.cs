/*
 * Wraps a file name as an entry for both black and white lists. Null, empty or whitespace-only
 * names throw ArgumentException; any other name is stored as given.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using System;

namespace BusinessLogic.BlackWhiteList
{
    public class FileName : IBlackList, IWhiteList
    {
        public FileName(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentException("The provided filename may not be empty");
            }

            Value = filename;
        }

        public string Value { get; private set; }
    }
}
