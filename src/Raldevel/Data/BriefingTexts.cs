using System.Collections.Generic;

namespace Raldevel.Data
{
    /// <summary>
    /// One line of a mission briefing (briefings/&lt;level&gt;/texts).
    /// </summary>
    public class BriefingTexts
    {
        /// <summary>
        /// The pilots (1 to 3) who hear this line.
        /// </summary>
        public List<int> PlayerCharacter = new List<int>();

        /// <summary>
        /// Who speaks: 0 the pilot, 1 John, 2 the vice president, 3 to 5 the pilots by name.
        /// </summary>
        public int PersonIndex;

        public string Text;

        /// <summary>
        /// Seconds the line stays.
        /// </summary>
        public float Time;

        /// <summary>
        /// Persons whose portraits appear, and disappear, with this line.
        /// </summary>
        public List<int> AddPersons = new List<int>();
        public List<int> RemovePersons = new List<int>();
    }
}
