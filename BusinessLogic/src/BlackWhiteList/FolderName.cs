/*
 * Wraps a folder name as a black-list entry only, since it does not implement IWhiteList. Blank
 * input throws ArgumentException; any other text is kept as given.
 */
using BusinessLogic.Interfaces;
using System;

namespace BusinessLogic.BlackWhiteList
{
    public class FolderName : IBlackList
    {
        public FolderName(string foldername)
        {
            if (string.IsNullOrWhiteSpace(foldername))
            {
                throw new ArgumentException("The provided foldername may not be empty");
            }

            Value = foldername;
        }

        public string Value { get; private set; }
    }
}
