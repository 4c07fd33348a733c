/*
 * Maps weapon data to tooltip text for the main, side and secondary weapon slots. Each method
 * walks an if-else chain in which the first matching test wins. Main and side weapons fall back to
 * "NYI" when nothing matches, while the secondary slot falls back to a generic rocket text. Most
 * tests compare UsingWeapon by exact, case-sensitive equality; a few use substring checks on the
 * weapon's name or on the string passed in.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;
using Raldevel.Descriptions;
using Raldevel.Data;
using Raldevel.Data.Upgrades;
using Raldevel.Story;

namespace Raldevel.Descriptions
{
	public static class WeaponDescriptions
	{
		/// <summary>
		/// The Name checks come before any UsingWeapon check. So a weapon whose name contains
		/// "Burst" or "Power" gets that text whatever its UsingWeapon is, and "Burst" wins when a
		/// name contains both.
		/// </summary>
		public static string GetMainGunToolTip(WeaponData data)
		{
			string s = "NYI";
			if(data.Name.Contains("Burst"))
			{
				s = "Fires short bursts of bullets which deal high damage to impacted enemies.";
			}
			else if(data.Name.Contains("Power") )
			{
				s = "Fires powerful slow moving balls of energy which deal high damage and explode on impact dealing damage to nearby enemies.";
			}
			else if(data.UsingWeapon.Equals("FrontBlaster"))
			{
				s = "Fires several blasts of energy which deal damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("PenetratingBlaster"))
			{
				s = "Fires multiple energy particles which go through enemies damaging them in the process.";
			}
			else if(data.UsingWeapon.Equals("Laser"))
			{
				s = "Fires fast moving lasers which deal high damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("Chaingun"))
			{
				s = "Rapidly shoots bullets straight forward dealing damage to impacted enemies.";
			}
			else if(data.UsingWeapon.Equals("Shotgun"))
			{
				s = "Fires a strong burst of bullets that deals damage to enemies in a wide arc.";
			}
			else if(data.UsingWeapon.Contains("ExplodingShot"))
			{
				s = "Fires burning energy particles which explode on impact dealing damage to nearby enemies.";
			}
			else if(data.UsingWeapon.Equals("Beam"))
			{
				s = "Continuosly shoots a powerful beam straight forward which deals high damage to enemies it comes in contact with.";
			}
			else if(data.UsingWeapon.Equals("SplitLaser"))
			{
				s = "Shoots a powerful laser which splits on impact creating additional high damage lasers.";
			}
			else if(data.UsingWeapon.Equals("HomingBlaster"))
			{
				s = "Fires homing energy particles which automatically steer towards approaching enemies.";
			}
			else if(data.UsingWeapon.Equals("PlasmaFlame"))
			{
				s = "Continuosly fires a short range plasma flame that deals high damage to all enemies caught in the fire.";
			}
			else if(data.UsingWeapon.Equals("Wave"))
			{
				s = "Shoots a large spread of slow moving energy waves that deals damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("LaserGatling"))
			{
				s = "Rapidly fires lasers straight forward dealing moderate damage to impacted enemies.";
			}
			return s;
		}
		
		/// <summary>
		/// Only exact UsingWeapon values match here; the names differ from the main-gun chain, for
		/// example "RearBlaster" or "RearLaser" rather than "FrontBlaster" or "Laser".
		/// </summary>
		public static string GetSideGunToolTip(WeaponData data)
		{
			string s = "NYI";
			if(data.UsingWeapon.Equals("RearBlaster"))
			{
				s = "Fires several blasts of energy from your side weapons dealing damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("Chaingun"))
			{
				s = "Rapidly shoots bullets from your side weapons dealing damage to impacted enemies.";
			}
			else if(data.UsingWeapon.Equals("Wave"))
			{
				s = "Shoots a large spread of slow moving energy waves from your side weapons dealing damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("Triburster"))
			{
				s = "Fires short bursts of bullets from your side weapons dealing high damage to impacted enemies.";
			}
			else if(data.UsingWeapon.Equals("RearLaser"))
			{
				s = "Fires fast moving lasers from your side weapons dealing high damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("Shockwave"))
			{
				s = "Shoots a wide slow moving shockwave from your side weapons dealing damage to enemies in a large area.";
			}
			else if(data.UsingWeapon.Equals("Bomb"))
			{
				s = "Fires powerful slow moving balls of energy from your side weapons dealing high damage and exploding on impact dealing damage to nearby enemies.";
			}
			else if(data.UsingWeapon.Equals("PulseCannon"))
			{
				s = "Shoots powerful pulses of energy from your side weapons. The pulses pass through enemies if they are destroyed.";
			}
			else if(data.UsingWeapon.Equals("Sprouter"))
			{
				s = "Rapidly shoots energy particles from your side weapons dealing damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("Penetrating"))
			{
				s = "Fires multiple energy particles from your side weapons. The particles go through enemies damaging them in the process.";
			}
			else if(data.UsingWeapon.Equals("Microblaster"))
			{
				s = "Rapidly fires a large spread of energy particles from your side weapons dealing damage to all impacted enemies.";
			}
			else if(data.UsingWeapon.Equals("Spiraling"))
			{
				s = "Shoots spiraling energy particles from your side weapons. The particles circle forward dealing damage to enemies on impact.";
			}
			else if(data.UsingWeapon.Equals("EnergyBall"))
			{
				s = "Fires balls of energy from your side weapons. The balls steer towards your ship's movement direction and deal damage to impacted enemies.";
			}
			else if(data.UsingWeapon.Equals("Homing"))
			{
				s = "Shoots homing beams of energy from your side weapons. The beams automatically steer towards approaching enemies.";
			}
			return s;
		}
		
		/// <summary>
		/// Takes a plain string and tests lowercase substrings in a fixed order, so a string
		/// containing both "swarm" and "homing" gets the swarm text. The final else means this
		/// method never returns its "NYI" starting value.
		/// </summary>
		public static string GetSecondaryGunToolTip(string data)
		{
			string s = "NYI";
			if(data.Contains("swarm"))
			{
				s = "Rapidly shoots fast moving swarm rockets from your secondary weapon launcher. What they lack in power, they make up in capacity.";
			}
			else if(data.Contains("bomb"))
			{
				s = "Shoots a slowly accelerating massive bomb from your secondary weapon launcher. The bomb deals high damage and creates an explosion on impact.";
			}
			else if(data.Contains("homing"))
			{
				s = "Shoots multiple homing missiles from your secondary weapon launcher. The missiles automatically steer towards enemies.";
			}
			else if(data.Contains("railgun"))
			{
				s = "Shoots a powerful railgun beam from your secondary weapon launcher. The beam goes through enemies and deals high damage to them on impact.";
			}
			else if(data.Contains("multirocket"))
			{
				s = "Shoots a powerful spread of rockets from your secondary weapon launcher. Allows extremely powerful burst, but depletes quickly.";
			}
			else
			{
				s = "Shoots rockets straight forward from your secondary weapon launcher.";
			}
			return s;
		}
	}
}
