/*
 * Builds the display strings for ship selection: names in several lengths, short co-op pair
 * labels, and longer survival and story descriptions. Ship indexes run from 0 to 8 and follow one
 * pattern: index % 3 picks the family (0 aggressive, 1 balanced, 2 power), and index / 3 picks the
 * variant 0 to 2. So index 4 is the balanced family, variant 1, shown as "B-2". The description
 * methods fill a private ShipDescription and then format it with a speed word. In story mode, the
 * survival text for a family is swapped for a one-line summary when the shared game data reports
 * co-op.
 */
using System;
using Microsoft.Xna.Framework;
using DordeRel.Common;

namespace Raldevel.Descriptions
{
	public static class ShipDescriptions
	{
		/// <summary>
		/// Holds the text and a speed rating that GetSpeed turns into a word; the ratings used are
		/// 3 for aggressive, 2 for balanced and 1 for power.
		/// </summary>
		private struct ShipDescription
		{
			public string GeneralDescription;
			public float Speed;
		}

		public enum DescriptionLenght
		{
			Full,
			Short,
			Minimum,
			Coop
		}

		/// <summary>
		/// Index -1 stands for "any" choice. Any index, or any combination of length and story
		/// flag, that has no case falls through to the final fallback string.
		/// </summary>
		public static string ShipName(int index, DescriptionLenght lenght, bool story)
		{
			// In story mode only indexes -1 to 2 exist; the Coop length names the ship family, and
			// every other length names the pilot.
			if(story)
			{
				if(lenght == DescriptionLenght.Coop)
				{
					switch(index)
					{
						case -1: return "Any type";
						case 0: return "Aggressive type";
						case 1: return "Balanced type";
						case 2: return "Power type";
					}
				}
				else
				{
					switch(index)
					{
						case -1: return "Any pilot";
						case 0: return "Ken";
						case 1: return "Jonas";
						case 2: return "Mona";
					}
				}
			}
			else
			{
				// Outside story mode the Coop length has no case, so it always reaches the
				// fallback.
				switch(lenght)
				{
					case DescriptionLenght.Full:
					{
						switch(index)
						{
							case -1: return "Any type";
							// The code is the family letter plus the variant number, that is index
							// / 3 + 1: index 0 gives A-1, index 3 gives A-2.
							case 0: return "A-1 - Aggressive type";
							case 1: return "B-1 - Balanced type";
							case 2: return "P-1 - Power type";
							case 3: return "A-2 - Versatile type";
							case 4: return "B-2 - Focus type";
							case 5: return "P-2 - Split type";
							case 6: return "A-3 - Burst type";
							case 7: return "B-3 - Energy type";
							case 8: return "P-3 - Wide type";	
						}
						break;
					}
					case DescriptionLenght.Short:
					{
						switch(index)
						{
							case -1: return "Any type";
							case 0: return "A-1 (Aggressive)";
							case 1: return "B-1 (Balanced)";
							case 2: return "P-1 (Power)";
							case 3: return "A-2 (Versatile)";
							case 4: return "B-2 (Focus)";
							case 5: return "P-2 (Split)";
							case 6: return "A-3 (Burst)";
							case 7: return "B-3 (Energy)";
							case 8: return "P-3 (Wide)";	
						}
						break;
					}
					case DescriptionLenght.Minimum:
					{
						switch(index)
						{
							case -1: return "Any";
							case 0: return "A-1";
							case 1: return "B-1";
							case 2: return "P-1";
							case 3: return "A-2";
							case 4: return "B-2";
							case 5: return "P-2";
							case 6: return "A-3";
							case 7: return "B-3";
							case 8: return "P-3";	
						}
						break;
					}
				}
			}
			return "wut?";
		}
		
		/// <summary>
		/// Joins two short labels around "+"; each index that has no case adds nothing, so story p1
		/// = 5 with p2 = 0 gives "+A".
		/// </summary>
		public static string CoopName(int p1, int p2, bool story)
		{
			string s = "";
			
			if(story)
			{
				// In story mode, p1 picks a pilot initial and p2 picks a family letter, for
				// example p1 = 1 with p2 = 2 gives "J+P".
				switch(p1)
				{
					case 0: s = "K"; break;
					case 1: s = "J"; break;
					case 2: s = "M"; break;
				}
				
				s += "+";
				
				switch(p2)
				{
					case 0: s += "A"; break;
					case 1: s += "B"; break;
					case 2: s += "P"; break;
				}
			}
			else
			{
				// Outside story mode both halves use the same family-letter-plus-variant codes as
				// ShipName, for example 4 and 8 give "B2+P3".
				switch(p1)
				{
					case 0: s = "A1"; break;
					case 1: s = "B1"; break;
					case 2: s = "P1"; break;
					case 3: s = "A2"; break;
					case 4: s = "B2"; break;
					case 5: s = "P2"; break;
					case 6: s = "A3"; break;
					case 7: s = "B3"; break;
					case 8: s = "P3"; break;
				}
				
				s += "+";
				
				switch(p2)
				{
					case 0: s += "A1"; break;
					case 1: s += "B1"; break;
					case 2: s += "P1"; break;
					case 3: s += "A2"; break;
					case 4: s += "B2"; break;
					case 5: s += "P2"; break;
					case 6: s += "A3"; break;
					case 7: s += "B3"; break;
					case 8: s += "P3"; break;
				}
			}
			return s;
		}
		
		/// <summary>
		/// The case order follows the index pattern: family index % 3, variant index / 3, and a
		/// speed fixed by family. Any index outside 0 to 8 throws.
		/// </summary>
		public static string SurvivalDecription(int index, int playerIndex)
		{
			ShipDescription description;
			switch (index)
			{
				// playerIndex is passed along to CreateSurvivalMain, whose text does not depend on
				// it.
				case 0: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("aggressive", 0, playerIndex), Speed = 3 }; break;
				case 1: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("balanced", 0, playerIndex), Speed = 2 }; break;
				case 2: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("power", 0, playerIndex), Speed = 1 }; break;
				case 3: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("aggressive", 1, playerIndex), Speed = 3 }; break;
				case 4: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("balanced", 1, playerIndex), Speed = 2 }; break;
				case 5: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("power", 1, playerIndex), Speed = 1 }; break;
				case 6: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("aggressive", 2, playerIndex), Speed = 3 }; break;
				case 7: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("balanced", 2, playerIndex), Speed = 2 }; break;
				case 8: description = new ShipDescription { GeneralDescription = CreateSurvivalMain("power", 2, playerIndex), Speed = 1 }; break;
				default: throw new Exception("no such ship");
			}
			return CreateSurvivalString(description);
		}
		
		/// <summary>
		/// Formats the text, then a blank line, then a speed line, for example "...\n\nSpeed:
		/// fast".
		/// </summary>
		private static string CreateSurvivalString(ShipDescription description)
		{
			return description.GeneralDescription+'\n'+'\n'+"Speed: " + GetSpeed(description);
		}
		
		/// <summary>
		/// Story indexes 0 to 2 each stand for one pilot, with speeds 3, 2 and 1 to match the
		/// family of the same index; any other index throws.
		/// </summary>
		public static string StoryModeDecription(int index)
		{
			ShipDescription description;
			switch (index)
			{
				case 0: description = new ShipDescription { GeneralDescription = "Ken\n\nThough an unquestionably talented pilot, the aggressive temper of Ken has gotten him in trouble more than once during his lifetime. After getting kicked out of flight school for assaulting a superior officer, John still recognized Ken's potential and immediately recruited him for project Saviors. Ken's temper is also reflected in his fighting style and he prefers his ship to be fast and direct. This way he can get in the face of his enemies quickly and destroy them before they have a chance to react.", Speed = 3 }; break;
				case 1: description = new ShipDescription { GeneralDescription = "Jonas\n\nBeing the son of John, Jonas's career as part of project Saviors seemed to be decided for him already before birth. Throughout Jonas' life, John has tried to create a perfect pilot by teaching him all aspects of combat that exist. While this approach has made Jonas a universally capable pilot, it has also created a 'jack of all trades' kind of approach to combat without any specific strengths. For this reason, Jonas prefers his ship to be perfectly balanced to eliminate all possible weaknesses that could result from preferring one aspect of flying over others.", Speed = 2 }; break;
				case 2: description = new ShipDescription { GeneralDescription = "Mona\n\nWeapons have always been a passion for Mona. She enlisted for army at the age of eighteen to indulge her passion while also being able to help people. After an accident involving a bazooka and some grenades, one of her legs was rendered unusable. It seemed like Mona's dream could never become a reality but fortunately John saw her knowledge of weapons ideal for project Saviors and recruited her. While Mona is still uncomfortable flying a ship, her weapon expertise is never in question. Therefore, she prefers her ship slow and easy to fly while packing significant firepower that can destroy enemies without the need for extensive maneuvering.", Speed = 1 }; break;	
				default: throw new Exception("no such ship");
			}
			return CreateStoryString(description);
		}
		
		/// <summary>
		/// Chooses the body text by family name and variant, then appends that ship's weapon list.
		/// A family name or variant with no case leaves the text empty.
		/// </summary>
		private static string CreateSurvivalMain(string shipType, int type, int playerIndex)
		{
			string description = "";
			if (shipType == "aggressive")
			{
				switch (type)
				{
					case 0: description = "This ship is characterized by precise weapons and a high rate of fire. Homing missiles help with covering the narrow spread of fire.\n\nMastering the usage of homing missiles for taking down multiple enemies is critical for performing well with this type."; break;
					case 1: description = "High speed, focused front weapon and powerful bombs combined with multi power shot allow this ship type to be useful in all ranges and situations making it a very versatile ship.\n\nThe best playing style for this type depends on the situation. Use the variety of weapons to your advantage."; break;
					case 2: description = "Fast movement combined with powerful burst from both weapons makes it easy to take down priority targets with this ship. Weaker against large swarms of enemies.\n\nThe fast speed and high burst are ideal for moving around fast while taking down targets one by one"; break;
				}
				// This is called after the switch, because it appends to the text the switch has
				// just set.
				CreateWeaponDescription(ref description, shipType, type);
			}
			if (shipType == "balanced")
			{
				switch (type)
				{
					case 0: description = "A well rounded ship with no particular strenghts or weaknesses. Basic blasters provide steady firerate and damage while the rockets give the ship some needed burst for tough situations. \n\nNothing special about this type. Just blast the enemies away before they can get you."; break;
					case 1: description = "The high damage frontal focused weapons of this type makes it extremely effective against single targets. Destroying multiple assaults from the front might take some imagination though. \n\nThe best way to play this type is to use your concentrated firepower to destroy high priority targets fast."; break;
					case 2: description = "This ship is capable of extreme frontal burst damage with power shot and railgun. The spiraling shot helps in covering a larger area when needed. \n\nUse the burst of this type to destroy enemies fast before they have a chance to fire back."; break;
				}
				CreateWeaponDescription(ref description, shipType, type);
			}
			if (shipType == "power")
			{
				switch (type)
				{
					case 0: description = "This ship can easily cover a wide area with energy waves and multirockets. While this is often efficient, the slow movement speed of the particles can make it hard to hit the enemies accurately. \n\nSlow movement of energy waves allow this type to fire at incoming enemies while moving away from harm's way. Also moving forward or sideways while firing can create a concentrated mass of energy."; break;
					case 1: description = "The main strength of this ship is the dual pulse cannon which is used to rapidly deal damage to enemies. The weakened enemies can then be finished with either homing shot or the rockets. \n\nThis type heavily relies on the immense burst power of dual pulse cannons, so make those shots count."; break;
					case 2: description = "Wide coverage and decent burst damage with both weapons is ideal for taking down waves of enemies fast. The drawback is a slow rate of fire which is somewhat compensated by the swarm missiles. \n\nThis type is best played by safely hanging back, occasionally moving up close and blasting high priority targets with blaster shotgun and swarm missiles."; break;
				}
				CreateWeaponDescription(ref description, shipType, type);
			}
			
			// Reads the shared game-mode data. In story co-op, the whole text, weapon list
			// included, is replaced by a one-line family summary; this comes after the weapon
			// lists are appended, so the override wins.
			if(Raldevel.Story.GameData.GetData.GameMode == Story.GameModeEnum.StoryMode && Raldevel.Story.GameData.GetData.Coop)
			{
				if(shipType == "aggressive")
				{
					description = "Faster than lightning but also harder to control.";
				}
				if(shipType == "balanced")
				{
					description = "Well rounded ship for all your everyday shoot 'em up needs.";
				}
				if(shipType == "power")
				{
					description = "Slow and sluggish. Oh and powerful.";
				}
			}
			return description;
		}
		
		/// <summary>
		/// Appends the full three-weapon list after a blank line; a family or variant that has no
		/// case leaves the text unchanged.
		/// </summary>
		private static void CreateWeaponDescription(ref string description, string shipType, int type)
		{
			if (shipType == "aggressive")
			{
				switch (type)
				{
					case 0: description += "\n\nWeapons: Chain Blaster, Dual Chain Blaster, Homing Missiles"; break;
					case 1: description += "\n\nWeapons: Laser Gatling, Multi Power Shot, Bomb"; break;
					case 2: description += "\n\nWeapons: Burst Blaster, Triburster, Rockets"; break;
				}
			}
			if (shipType == "balanced")
			{
				switch (type)
				{
					case 0: description += "\n\nWeapons: Energy Blaster, Side Multi Blaster, Rockets"; break;
					case 1: description += "\n\nWeapons: Laser, Sprouter, Multirocket"; break;
					case 2: description += "\n\nWeapons: Power Shot, Spiraling Shot, Railgun"; break;
				}
			}
			if (shipType == "power")
			{
				switch (type)
				{
					case 0: description += "\n\nWeapons: Energy Waves, Side Energy Waves, Multirocket"; break;
					case 1: description += "\n\nWeapons: Homing Shot, Dual Pulse Cannon, Homing Missiles"; break;
					case 2: description += "\n\nWeapons: Blaster Shotgun, Side Homing Blaster, Swarm Rockets"; break;
				}
			}
		}
		
		/// <summary>
		/// Splits a variant's weapon list between two co-op players, with one newline before it.
		/// Player 1 gets the first and third weapons of the full list, player 2 gets the second and
		/// third, and any other player number adds nothing.
		/// </summary>
		private static void CreateCoopWeaponDescription(ref string description, string shipType, int type, int player)
		{
			if(player == 1)
			{
				if (shipType == "aggressive")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Chain Blaster, Homing Missiles"; break;
						case 1: description += "\nWeapons: Laser Gatling, Bomb"; break;
						case 2: description += "\nWeapons: Burst Blaster, Rockets"; break;
					}
				}
				if (shipType == "balanced")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Energy Blaster, Rockets"; break;
						case 1: description += "\nWeapons: Laser, Multirocket"; break;
						case 2: description += "\nWeapons: Power Shot, Railgun"; break;
					}
				}
				if (shipType == "power")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Energy Waves, Multirocket"; break;
						case 1: description += "\nWeapons: Homing Shot, Homing Missiles"; break;
						case 2: description += "\nWeapons: Blaster Shotgun, Swarm Rockets"; break;
					}
				}
			}
			if(player == 2)
			{
				if (shipType == "aggressive")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Dual Chain Blaster, Homing Missiles"; break;
						case 1: description += "\nWeapons: Multi Power Shot, Bomb"; break;
						case 2: description += "\nWeapons: Triburster, Rockets"; break;
					}
				}
				if (shipType == "balanced")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Side Multi Blaster, Rockets"; break;
						case 1: description += "\nWeapons: Sprouter, Multirocket"; break;
						case 2: description += "\nWeapons: Spiraling Shot, Railgun"; break;
					}
				}
				if (shipType == "power")
				{
					switch (type)
					{
						case 0: description += "\nWeapons: Side Energy Waves, Multirocket"; break;
						case 1: description += "\nWeapons: Dual Pulse Cannon, Homing Missiles"; break;
						case 2: description += "\nWeapons: Side Homing Blaster, Swarm Rockets"; break;
					}
				}
			}	
		}
		
		/// <summary>
		/// Exact float comparison works here because the ratings are set from the whole-number
		/// literals 1, 2 and 3; any other value gives an empty word.
		/// </summary>
		private static string GetSpeed(ShipDescription description)
		{
			string speed = "";
			if (description.Speed == 1)
			{
				speed = "slow";
			}
			else if (description.Speed == 2)
			{
				speed = "medium";
			}
			else if (description.Speed == 3)
			{
				speed = "fast";
			}
			return speed;
		}
		
		/// <summary>
		/// Uses the same layout as CreateSurvivalString, so story and survival text show the speed
		/// line the same way.
		/// </summary>
		private static string CreateStoryString(ShipDescription description)
		{
			return description.GeneralDescription+'\n'+'\n'+"Speed: " + GetSpeed(description);
		}
	}
}
