/*
 * Loads a list of bullet patterns from the content pipeline under the patterns folder and keeps
 * those whose Difficulty matches the requested level. It converts each kept pattern's angle fields
 * from degrees to radians and groups the patterns into consecutive sequences, one inner list per
 * sequence.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Raldevel.Data;
using DordeRel.Common;

namespace Raldevel.Weapons
{
    public static class BulletPatternFactory
    {
        private const string patternfolder = "patterns";
        public static List<List<BulletPattern>> ReadPatterns(ContentManager content, int difficulty, string patternFileName)
        {
            difficulty = ZMath.KeepInsideBounds(difficulty, 1, 4);
            int sequenceIndex = 0;
            var patterns = 
                content.Load<List<BulletPattern>>(patternfolder +
                                                        Path.DirectorySeparatorChar + patternFileName);
            List<List<BulletPattern>> listPatterns = new List<List<BulletPattern>>();
            // List 0 exists before the loop, so a file with no pattern for this difficulty still
            // returns one empty sequence.
            listPatterns.Add(new List<BulletPattern>());
            foreach (var pattern in patterns)
            {
                if (difficulty == pattern.Difficulty)
                {
                    // The counter moves up by only one per change, so groups follow the order in
                    // which SequenceIndex changes among matching patterns: indices 0,0,1,2,2 give
                    // the lists [0,0], [1] and [2,2].
                    if (pattern.SequenceIndex != sequenceIndex)
                    {
                        sequenceIndex++;
                        listPatterns.Add(new List<BulletPattern>());
                    }
                    var newPattern = pattern;
                    newPattern.TargetAngle = MathHelper.ToRadians(pattern.TargetAngle);
                    newPattern.AngleSpread = MathHelper.ToRadians(pattern.AngleSpread);
                    newPattern.RandomizedAngle = MathHelper.ToRadians(pattern.RandomizedAngle);
                    listPatterns[sequenceIndex].Add(newPattern);
                }
            }
            return listPatterns;
        }
    }
}
