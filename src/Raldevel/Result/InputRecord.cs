using System.Collections;
using Microsoft.Xna.Framework;

namespace Raldevel.Result
{
    /// <summary>
    /// The input of one frame of a replay: the buttons held, both players' directions and the frame rate.
    /// Two records are equal when their input is, whatever their time.
    /// </summary>
    public class InputRecord
    {
        /// <summary>
        /// Game time of the record in ticks.
        /// </summary>
        public long Time;

        /// <summary>
        /// The buttons held, one bit each.
        /// </summary>
        public byte Commands;

        public Vector2 P1Direction;

        public Vector2 P2Direction;

        public float Fps;

        public InputRecord()
        {
        }

        public InputRecord(long time, BitArray commands, Vector2 p1Direction, Vector2 p2Direction, float fps)
        {
            Time = time;
            for (int i = 0; i < commands.Length; i++)
            {
                if (commands[i])
                {
                    Commands |= (byte)(1 << i);
                }
            }
            P1Direction = p1Direction;
            P2Direction = p2Direction;
            Fps = fps;
        }

        public static bool operator ==(InputRecord a, InputRecord b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.Commands == b.Commands && a.P1Direction == b.P1Direction && a.P2Direction == b.P2Direction && a.Fps == b.Fps;
        }

        public static bool operator !=(InputRecord a, InputRecord b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as InputRecord;
        }

        public override int GetHashCode()
        {
            return Commands ^ P1Direction.GetHashCode() ^ P2Direction.GetHashCode() ^ Fps.GetHashCode();
        }
    }
}
