/*
 * Treats white-list entries as equal when their Value strings match under default case-sensitive
 * ordinal string equality. The concrete type does not matter, so an Extension and a FileName with
 * the same text compare equal.
 */
using BusinessLogic.Interfaces;
using System;
using System.Collections.Generic;

namespace BusinessLogic.Logic
{
    public class WhiteListComparer : EqualityComparer<IWhiteList>
    {
        IEqualityComparer<string> comparer = EqualityComparer<string>.Default;

        public override bool Equals(IWhiteList left, IWhiteList right)
        {
            return comparer.Equals(left.Value, right.Value);
        }

        /// <summary>
        /// Hashes the same Value that Equals compares, so hashed collections agree with Equals.
        /// </summary>
        public override int GetHashCode(IWhiteList whiteList)
        {
            return comparer.GetHashCode(whiteList.Value);
        }
    }
}
