/*
 * Holds a wildcard pattern for black and white lists. Unlike WildCardEnd, it keeps the text
 * unchanged, asterisks included. Blank input throws ArgumentException.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using System;

namespace BusinessLogic.BlackWhiteList
{
    public class WildCardStart : IBlackList, IWhiteList
    {
        public WildCardStart(string wildCard)
        {
            if (string.IsNullOrWhiteSpace(wildCard))
            {
                throw new ArgumentException("The provided wild card may not be empty");
            }

            Value = wildCard;
        }

        public string Value { get; private set; }
    }
}
