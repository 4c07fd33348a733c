using System;
using Microsoft.Xna.Framework;
using Raldevel.Story;

namespace Raldevel.Descriptions
{
	/// <summary>
	/// Helps graphically represent values by making bars.
	/// </summary>
	public static class TextHelper
	{
		/// <summary>
		/// One '*' per whole unit, plus '#' near a half: 2.5 gives "**#".
		/// </summary>
		public static string Starify(float value)
		{
			string s = "";
			
			for(int i=0; i <= value-1; i+=1)
			{
				s += '*';
			}
			
			if(Math.Abs(value % 1 - 0.5f) < 0.1f)
			{
				s += '#';
			}
			
			return s;
		}
	}
}
