/*
 * Holds a wildcard pattern for black and white lists and strips every leading asterisk, so "*.tmp"
 * becomes ".tmp". A pattern made only of asterisks passes the blank check and ends up empty.
 */
using BusinessLogic.Interfaces;
using Newtonsoft.Json;
using System;

namespace BusinessLogic.BlackWhiteList
{
    public class WildCardEnd : IBlackList, IWhiteList
    {
        public WildCardEnd(string wildCard)
        {
            if (string.IsNullOrWhiteSpace(wildCard))
            {
                throw new ArgumentException("The provided wild card may not be empty");
            }

            Value = wildCard.TrimStart('*');
        }

        public string Value { get; private set; }
    }
}
