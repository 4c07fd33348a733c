using System;

namespace Raldevel.Result
{
    public struct MedalData
    {
        public MedalType Type;
        public DateTime[] Gained;

        public MedalData(MedalType type)
        {
            Type = type;
            Gained = new DateTime[4];
        }
    }
}
