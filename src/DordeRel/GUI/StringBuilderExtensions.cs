using System.Text;
using DordeRel.Common;

namespace DordeRel.GUI
{
	/// <summary>
	/// Number formats of the HUD labels, appended to a label's text builder.
	/// </summary>
	public static class StringBuilderExtensions
	{
		/// <summary>
		/// Appends a score with its thousands separated by spaces.
		/// </summary>
		public static StringBuilder AppendScore(this StringBuilder builder, long value)
		{
			return builder.Append(value.IntToText());
		}

		/// <summary>
		/// Appends a number with two decimals.
		/// </summary>
		public static StringBuilder AppendFloatBetter(this StringBuilder builder, float value)
		{
			return builder.Append(value.FloatToText());
		}
	}
}
