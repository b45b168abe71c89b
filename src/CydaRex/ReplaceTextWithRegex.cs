/*
 * Serializable settings for one replacement: an on/off flag plus match and replacement patterns.
 */
using System;

namespace CydaRex
{
    [Serializable]
    public struct ReplaceTextWithRegex
    {
        public bool MustReplace;

        public string MatchingPattern;
        public string ReplacePattern;
    }
}
