/*
 * Describes one test of live game state, picked by its type field and read from singleton managers
 * such as Player, ElderManager and LightingManager, plus a MonoBehaviour base class for goals. Met
 * checks one condition, ConditionsMet requires every condition in an array to hold, and ToString
 * gives readable text for it. WriteXml and ReadXml round-trip a condition through XML, storing
 * power-ups, characters, item zones and weather by name and turning each name back into an index
 * when read. CustomGoal holds a completion flag and a percentage, and subclasses override
 * ResetGoal and UpdateGoal to drive them.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System;

/// <summary>
/// Allow a level designer to create a custom class with embedded stats so that they can
/// create a custom goal for the player to attain
/// </summary>
/// 

[System.Serializable]
public class Condition : IXmlSerializable {
   /// <summary>
   /// ReadXml turns a type name into a value by its position in Enum.GetNames, so members must keep
   /// implicit values 0, 1, 2 in declaration order; WriteXml stores the member name, so renaming a
   /// member breaks saved XML.
   /// </summary>
   public enum Type {
      PlayerState,
      Height,
      Speed,
      Distance,
      Rotation,
      OverChasm,
      Powerup,
      BoostLevel,
      ElderChasing,
      SonicBoom,
      ElderDistance,
      Character,
      ItemZone,
      TimeOfDay,
      RunTime,
      Weather,
      AboveGrindRail,
   }
   public Type type; // the type of condition to be met
   /// <summary>
   /// Starts with one element; ReadXml replaces it with the states it finds, which may be none, and
   /// an empty array makes Met return false.
   /// </summary>
   public Player.PlayerState[] playerStates = new Player.PlayerState[1]; // the player state required for this goal (player must be in one of these states, so there can be multiple conditions in a goal where they are both set to player state but have different states)
   public MinMaxFloat height; // the min/max height of the player required for this goal
   public MinMaxFloat speed; // the min/max speed of the player required for this goal
   public MinMaxInt distance; // the min/max distance the player must travel to complete this goal
   /// <summary>
   /// Compared with Player.playerAngle, min exclusive and max inclusive, as most ranges in Met are.
   /// </summary>
   public MinMaxFloat rotation;
   public bool overChasm;
   /// <summary>
   /// Passed with the player's x position to TerrainManager.InChasm for the OverChasm check.
   /// </summary>
   public float clearance;
   [Powerup]
   public int powerupIndex;
   public bool powerupActive = true;
   public MinMaxFloat boostLevel;
   public bool elderChasing;
   public MinMaxFloat elderDistance;
   public bool sonicBoomActive;
   /// <summary>
   /// Bit mask of character indices: bit i set allows character i, so 5 (binary 101) allows
   /// characters 0 and 2.
   /// </summary>
   public int character;
   [ItemZone]
   public int itemZone;
   [Time]
   public float startTime, endTime;
   /// <summary>
   /// Saved to XML under start and end attributes rather than min and max.
   /// </summary>
   public MinMaxFloat runTime;
   [Weather]
   public int weather;

   /// <summary>
   /// XmlSerializer needs a public parameterless constructor to create the object before calling
   /// ReadXml.
   /// </summary>
   public Condition() {
   }


   // checks to see if the conditions for this goal are met
   public bool Met() {
      // Player state
      if( type == Type.PlayerState ) {
         // True if the current state equals any listed state; later matches only set the flag
         // again.
         bool foundMatch = false;
         for( int i = 0; i < playerStates.Length; i++ ) {
            if( Singleton<Player>.Instance.currentPlayerState == playerStates[i] ) {
               foundMatch = true;
            }
         }

         return foundMatch;
      }
      // Height
      else if( type == Type.Height ) {
         // Min is exclusive and max inclusive: with min 2 and max 5, a height of 2 fails and 5
         // passes.
         return Singleton<Player>.Instance.heightFromTerrain > height.min && Singleton<Player>.Instance.heightFromTerrain <= height.max;
      }
      // Speed
      else if( type == Type.Speed ) {
         return Singleton<Player>.Instance.currentMagnitude > speed.min && Singleton<Player>.Instance.currentMagnitude <= speed.max;
      }
      // Distance
      else if( type == Type.Distance ) {
         // Distance is measured as the player's world x position, not a separate travelled total.
         return Singleton<Player>.Instance.thisTrans.position.x > distance.min && Singleton<Player>.Instance.thisTrans.position.x <= distance.max;
      }
      // Rotation
      else if( type == Type.Rotation ) {
         return Singleton<Player>.Instance.playerAngle > rotation.min && Singleton<Player>.Instance.playerAngle <= rotation.max;
      }
      // OverChasm
      else if( type == Type.OverChasm ) {
         // overChasm chooses whether being over a chasm or not being over one satisfies the
         // condition.
         if( overChasm ) {
            return TerrainManager.InChasm( Singleton<Player>.Instance.thisTrans.position.x, clearance );
         } else {
            return !TerrainManager.InChasm( Singleton<Player>.Instance.thisTrans.position.x, clearance );
         }
      }
      // Powerup
      else if( type == Type.Powerup ) {
         if( powerupActive ) {
            // powerupIndex must be a valid index into timedPowerUps at the time Met runs.
            return Singleton<CollectableManager>.Instance.timedPowerUps[powerupIndex].isActive;
         } else {
            return !Singleton<CollectableManager>.Instance.timedPowerUps[powerupIndex].isActive;
         }
      }
      // BoostLevel
      else if (type == Type.BoostLevel) {
         // Boost level is the one range inclusive at both ends: with min 1 and max 3, both 1 and 3
         // pass.
         return Singleton<Player>.Instance.snowboard.currentBoostLevel >= boostLevel.min && Singleton<Player>.Instance.snowboard.currentBoostLevel <= boostLevel.max;
      }
      // SonicBoom
      else if (type == Type.SonicBoom) {
         if (sonicBoomActive) {
            // The sonic boom counts as active while its timer is above zero.
            return Singleton<Player>.Instance.sonicBoomTimer > 0;
         } else {
            return Singleton<Player>.Instance.sonicBoomTimer <= 0;
         }
      }
      // Elder chasing
      else if (type == Type.ElderChasing) {
         // The condition holds when the elder's chasing state matches the elderChasing field.
         return Singleton<ElderManager>.Instance.elderChasing == elderChasing;
      }
      // Elder distance
      else if (type == Type.ElderDistance) {
         // activeElder is read with no check, so this type assumes an elder is active when Met
         // runs.
         return Singleton<ElderManager>.Instance.activeElder.distanceFromPlayer > elderDistance.min && Singleton<ElderManager>.Instance.activeElder.distanceFromPlayer <= elderDistance.max;
      }
      // Character
      else if (type == Type.Character) {
         // Shifts a 1 to the current character's index and masks it: character 2 with mask 5 gives
         // 4 and 5 = 4, which passes.
         return ((1 << (int)Singleton<CharacterManager>.Instance.currentCharacter) & character) > 0;
      }
      // Item Zone
      else if (type == Type.ItemZone) {
         // Plain equality, so exactly one item zone satisfies the condition.
         return Singleton<ItemZoneManager>.Instance.playerZoneIndex == itemZone;
      }
      // Time of day
      else if (type == Type.TimeOfDay) {
         // With start 6 and end 18, a time of 6 fails and 18 passes.
         return Singleton<LightingManager>.Instance.currentTime > startTime && Singleton<LightingManager>.Instance.currentTime <= endTime;
      }
      // Run time
      else if (type == Type.RunTime) {
         return Singleton<StatsManager>.Instance.currentRun.runTime > runTime.min && Singleton<StatsManager>.Instance.currentRun.runTime <= runTime.max;
      }
      // Weather
      else if (type == Type.Weather) {
         // The chosen weather counts as present once its system's strength reaches 0.2.
         return Singleton<LightingManager>.Instance.weatherSystems[weather].strength >= 0.2f;
      }
      // Grind rail
      else if (type == Type.AboveGrindRail) {
         return Singleton<Player>.Instance.snowboard.aboveGrindRail;
      }

      // Reached only for a Type value outside the declared members, such as an integer cast to
      // Type.
      return false;
   }

   // checks to see if all conditions for completing a goal using this class are met
   public static bool ConditionsMet( Condition[] conditions ) {

      // Stops at the first failing condition, so later ones are not evaluated; an empty array
      // returns true.
      for( int i = 0; i < conditions.Length; i++ ) {
         if( !conditions[i].Met() ) {
            return false;
         }
      }

      return true;
   }

   /// <summary>
   /// Builds readable text for the condition from its fields, looking up power-up, character, zone
   /// and weather names in the managers.
   /// </summary>
   public override string ToString() {
      string conditionString = string.Empty;
      if( type == Type.PlayerState ) {
         conditionString += "player is ";
         for( int i = 0; i < playerStates.Length; i++ ) {
            // Puts commas between middle states and "or" before the last: A, B, C gives "player is
            // A, B or C", two states give "A or B".
            if( i > 0 && i != playerStates.Length - 1 ) {
               conditionString += ", ";
            } else if( i > 0 && i == playerStates.Length - 1 ) {
               conditionString += " or ";
            }

            conditionString += playerStates[i].ToString();
         }
      } else if( type == Type.Height ) {
         conditionString += string.Format( "player's height is between {0} and {1} meters", height.min, height.max );
      } else if( type == Type.Speed ) {
         conditionString += string.Format( "player's speed is between {0} and {1} mps", speed.min, speed.max );
      } else if( type == Type.Distance ) {
         conditionString += string.Format( "distance travelled is between {0} and {1} meters", distance.min, distance.max );
      } else if( type == Type.Rotation ) {
         conditionString += string.Format( "player's rotation is between {0} and {1} degrees", rotation.min, rotation.max );
      } else if (type == Type.OverChasm) {
         conditionString += string.Format("player {0} over chasm", overChasm ? "is" : "is NOT");
      } else if( type == Type.Powerup ) {
         // Reads the power-up name by powerupIndex, so CollectableManager must be set up before
         // ToString runs.
         conditionString += string.Format( "{0} {1} active", Singleton<CollectableManager>.Instance.timedPowerUps[powerupIndex].effectName, powerupActive ? "is" : "is NOT" );
      } else if( type == Type.BoostLevel ) {
         conditionString += string.Format("player's boost level is between {0} and {1}", boostLevel.min, boostLevel.max);
      } else if (type == Type.ElderChasing) {
         conditionString += string.Format("elder {0} chasing player", elderChasing ? "is" : "is NOT");
      } else if (type == Type.ElderDistance) {
         conditionString += string.Format("elder is between {0} and {1}m from player", elderDistance.min, elderDistance.max);
      } else if (type == Type.SonicBoom) {
         conditionString += string.Format("sonic boom {0} active", sonicBoomActive ? "is" : "is NOT");
      } else if (type == Type.Character) {
         conditionString += "playing as ";
         // Counts listed characters so "or " goes before each one after the first; each name is
         // followed by a space, e.g. "playing as X or Y ".
         int playableCharacterCount = 0;
         for (int i = 0; i < Singleton<CharacterManager>.Instance.characters.Length; i++) {
            if ((1 << i & character) > 0) {
               if (playableCharacterCount > 0) {
                  conditionString += "or ";
               }
               conditionString += Singleton<CharacterManager>.Instance.characters[i].characterStats.name + " ";

               playableCharacterCount++;
            }
         }
      } else if (type == Type.ItemZone) {
         conditionString += string.Format("player is in a {0} zone", Singleton<ItemZoneManager>.Instance.itemZones[itemZone].name);
      } else if (type == Type.TimeOfDay) {
         conditionString += string.Format("time of day is between {0} and {1}", Utilities.FormatTime(startTime), Utilities.FormatTime(endTime));
      } else if (type == Type.RunTime) {
         conditionString += string.Format("run time is between {0} and {1} seconds", runTime.min, runTime.max);
      } else if (type == Type.Weather) {
         conditionString += string.Format("weather is {0}", Singleton<LightingManager>.Instance.weatherSystems[weather].name);
      } else if (type == Type.AboveGrindRail) {
         conditionString += "player is above a grind rail";
      }
      return conditionString;
   }

   /// <summary>
   /// Writes a condition element with a type attribute, then the attributes or child elements that
   /// type uses; fields the type ignores are not written.
   /// </summary>
   public void WriteXml(System.Xml.XmlWriter writer) {
      writer.WriteStartElement("condition");
      writer.WriteAttributeString( "type", type.ToString() );

      if( type == Type.PlayerState ) {
         for( int i = 0; i < playerStates.Length; i++ ) {
            writer.WriteElementString( "state", playerStates[i].ToString() );
         }
      } else if( type == Type.Height ) {
         // Uses XmlConvert, matching the culture-invariant form that ReadContentAsFloat parses.
         writer.WriteAttributeString( "min", XmlConvert.ToString( height.min ) );
         writer.WriteAttributeString( "max", XmlConvert.ToString( height.max ) );
      } else if( type == Type.Speed ) {
         writer.WriteAttributeString( "min", XmlConvert.ToString(speed.min) );
         writer.WriteAttributeString( "max", XmlConvert.ToString(speed.max) );
      } else if( type == Type.Distance ) {
         // Distance bounds are integers, written with ToString and read back with
         // ReadContentAsInt.
         writer.WriteAttributeString( "min", distance.min.ToString() );
         writer.WriteAttributeString( "max", distance.max.ToString() );
      } else if( type == Type.Rotation ) {
         writer.WriteAttributeString( "min", XmlConvert.ToString(rotation.min) );
         writer.WriteAttributeString( "max", XmlConvert.ToString(rotation.max) );
      } else if( type == Type.OverChasm ) {
         // Booleans are written as "true" or "false", which ReadContentAsBoolean accepts.
         writer.WriteAttributeString( "over", overChasm ? "true" : "false" );
      } else if( type == Type.Powerup ) {
         // Storing the name rather than the index keeps saved XML valid if timedPowerUps is
         // reordered, but not if an effect is renamed.
         writer.WriteAttributeString( "name", Singleton<CollectableManager>.Instance.timedPowerUps[powerupIndex].effectName );
         writer.WriteAttributeString( "active", powerupActive ? "true" : "false" );
      } else if( type == Type.BoostLevel ) {
         writer.WriteAttributeString("min", XmlConvert.ToString(boostLevel.min));
         writer.WriteAttributeString("max", XmlConvert.ToString(boostLevel.max));
      } else if (type == Type.ElderChasing) {
         // The chasing flag is written and read, and Met compares against it.
         writer.WriteAttributeString("chasing", elderChasing ? "true" : "false");
      } else if (type == Type.SonicBoom) {
         writer.WriteAttributeString("active", sonicBoomActive ? "true" : "false");
      } else if (type == Type.ElderDistance) {
         writer.WriteAttributeString("min", XmlConvert.ToString(elderDistance.min));
         writer.WriteAttributeString("max", XmlConvert.ToString(elderDistance.max));
      } else if (type == Type.Character) {
         // One character element per set bit, checked only for bits below the number of
         // characters.
         for (int i = 0; i < Singleton<CharacterManager>.Instance.characters.Length; i++) {
            if ((1 << i & character) > 0) {
               writer.WriteElementString("character", Singleton<CharacterManager>.Instance.characters[i].characterStats.name);
            }
         }
      } else if (type == Type.ItemZone) {
         writer.WriteAttributeString("name", Singleton<ItemZoneManager>.Instance.itemZones[itemZone].name);
      } else if (type == Type.TimeOfDay) {
         writer.WriteAttributeString("start", XmlConvert.ToString(startTime));
         writer.WriteAttributeString("end", XmlConvert.ToString(endTime));
      } else if (type == Type.RunTime) {
         // Run time bounds go under start and end, which ReadXml reads into runTime.min and
         // runTime.max.
         writer.WriteAttributeString("start", XmlConvert.ToString(runTime.min));
         writer.WriteAttributeString("end", XmlConvert.ToString(runTime.max));
      } else if (type == Type.Weather) {
         writer.WriteAttributeString("name", Singleton<LightingManager>.Instance.weatherSystems[weather].name);
      }
      writer.WriteEndElement();
   }

   public void ReadXml(System.Xml.XmlReader reader) {
      // Moves one node forward from the serializer's wrapper, expected to reach the condition
      // element WriteXml writes, whose attributes are then read.
      reader.Read();

      if( reader.MoveToAttribute( "type" ) ) {
         string type = reader.ReadContentAsString();
         // Matches the name against the enum's names and casts the index found, which relies on
         // the sequential values of Type.
         string[] types = System.Enum.GetNames( typeof( Type ) );
         bool found = false;
         for( int i = 0; i < types.Length; i++ ) {
            if( type == types[i] ) {
               found = true;
               this.type = (Type)i;
               break;
            }
         }
         if( !found ) {
            // An unknown type is logged and reading stops, leaving every field as it was.
            XmlError( reader, "Incorrect condition Type" );
            return;
         }

         if( this.type == Type.PlayerState ) {
            System.Collections.Generic.List<Player.PlayerState> states = new System.Collections.Generic.List<Player.PlayerState>();
            // Collects each following state element; unknown state names are logged and skipped.
            while( reader.ReadToFollowing( "state" ) ) {
               string state = reader.ReadString();
               string[] stateNames = System.Enum.GetNames( typeof( Player.PlayerState ) );
               found = false;
               for( int i = 0; i < stateNames.Length; i++ ) {
                  if( state == stateNames[i] ) {
                     found = true;
                     states.Add( (Player.PlayerState)i );
                     break;
                  }
               }
               if( !found ) {
                  XmlError( reader, "Incorrect PlayerState" );
               }
            }
            // With no valid states the error is logged but the empty array is still stored.
            if( states.Count == 0 ) {
               XmlError( reader, "No player state elements found" );
            }
            this.playerStates = states.ToArray();
         } else if( this.type == Type.Height ) {
            // A missing attribute is only logged, since XmlError does not throw, so that field
            // keeps its previous value.
            if( reader.MoveToAttribute( "min" ) ) {
               this.height.min = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No min attribute found" );
            }
            if( reader.MoveToAttribute( "max" ) ) {
               this.height.max = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No max attribute found" );
            }
         } else if( this.type == Type.Speed ) {
            if( reader.MoveToAttribute( "min" ) ) {
               this.speed.min = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No min attribute found" );
            }
            if( reader.MoveToAttribute( "max" ) ) {
               this.speed.max = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No max attribute found" );
            }
         } else if( this.type == Type.Distance ) {
            if( reader.MoveToAttribute( "min" ) ) {
               this.distance.min = reader.ReadContentAsInt();
            } else {
               XmlError( reader, "No min attribute found" );
            }
            if( reader.MoveToAttribute( "max" ) ) {
               this.distance.max = reader.ReadContentAsInt();
            } else {
               XmlError( reader, "No max attribute found" );
            }
         } else if( this.type == Type.Rotation ) {
            if( reader.MoveToAttribute( "min" ) ) {
               this.rotation.min = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No min attribute found" );
            }
            if( reader.MoveToAttribute( "max" ) ) {
               this.rotation.max = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No max attribute found" );
            }
         } else if( this.type == Type.OverChasm ) {
            if( reader.MoveToAttribute( "over" ) ) {
               this.overChasm = reader.ReadContentAsBoolean();
            } else {
               XmlError( reader, "No over attribute found" );
            }
         } else if( this.type == Type.Powerup ) {
            // Resolves the power-up by name against the current timedPowerUps; if no name matches,
            // powerupIndex stays unchanged.
            if( reader.MoveToAttribute( "name" ) ) {
               string name = reader.ReadContentAsString();
               TimedPowerUp[] timedPowerups = Singleton<CollectableManager>.Instance.timedPowerUps;
               found = false;
               for( int i = 0; i < timedPowerups.Length; i++ ) {
                  if( name == timedPowerups[i].effectName ) {
                     found = true;
                     this.powerupIndex = i;
                     break;
                  }
               }
               if( !found ) {
                  XmlError( reader, "Incorrect powerup name" );
               }
            } else {
               XmlError( reader, "No name attribute found" );
            }
            if( reader.MoveToAttribute( "active" ) ) {
               this.powerupActive = reader.ReadContentAsBoolean();
            } else {
               XmlError( reader, "No active attribute found" );
            }
         } else if( this.type == Type.BoostLevel ) {
            if( reader.MoveToAttribute( "min" ) ) {
               this.boostLevel.min = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No min attribute found" );
            }
            if( reader.MoveToAttribute( "max" ) ) {
               this.boostLevel.max = reader.ReadContentAsFloat();
            } else {
               XmlError( reader, "No max attribute found" );
            }
         } else if (this.type == Type.ElderChasing) {
            if (reader.MoveToAttribute("chasing")) {
               this.elderChasing = reader.ReadContentAsBoolean();
            } else {
               XmlError(reader, "No chasing attribute found");
            }
         } else if (this.type == Type.SonicBoom) {
            if (reader.MoveToAttribute("active")) {
               this.sonicBoomActive = reader.ReadContentAsBoolean();
            } else {
               XmlError(reader, "No active attribute found");
            }
         } else if (this.type == Type.ElderDistance) {
            if (reader.MoveToAttribute("min")) {
               this.elderDistance.min = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No min attribute found");
            }
            if (reader.MoveToAttribute("max")) {
               this.elderDistance.max = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No max attribute found");
            }
         } else if (this.type == Type.Character) {
            // Clears the mask first so bits from an earlier read are not kept.
            character = 0;
            while (reader.ReadToFollowing("character")) {
               string name = reader.ReadString();
               Character[] playableCharacters = Singleton<CharacterManager>.Instance.characters;
               found = false;
               for (int i = 0; i < playableCharacters.Length; i++) {
                  if (name == playableCharacters[i].characterStats.name) {
                     found = true;
                     // Sets bit i, the layout Met, ToString and WriteXml use, with the shift count
                     // masked to 0–31.
                     character |= (1 << (i & 0x1F));
                     break;
                  }
               }
               if (!found) {
                  XmlError(reader, "Incorrect character name");
               }
            }
            // A mask still zero means no valid character element was read, which is logged.
            if (character == 0) {
               XmlError(reader, "No character elements found");
            }
         } else if (this.type == Type.ItemZone) {
            // Resolves the zone name to its index in itemZones; an unmatched name leaves itemZone
            // unchanged.
            if (reader.MoveToAttribute("name")) {
               string name = reader.ReadContentAsString();
               ItemZone[] itemZones = Singleton<ItemZoneManager>.Instance.itemZones;
               found = false;
               for (int i = 0; i < itemZones.Length; i++) {
                  if (name == itemZones[i].name) {
                     found = true;
                     itemZone = i;
                     break;
                  }
               }
               if (!found) {
                  XmlError(reader, "Incorrect zone name");
               }
            } else {
               XmlError(reader, "No name attribute found");
            }
         } else if (this.type == Type.TimeOfDay) {
            if (reader.MoveToAttribute("start")) {
               startTime = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No start attribute found");
            }
            if (reader.MoveToAttribute("end")) {
               endTime = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No end attribute found");
            }
         } else if (this.type == Type.RunTime) {
            // Reads the start and end attributes that WriteXml uses for run time.
            if (reader.MoveToAttribute("start")) {
               runTime.min = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No start attribute found");
            }
            if (reader.MoveToAttribute("end")) {
               runTime.max = reader.ReadContentAsFloat();
            } else {
               XmlError(reader, "No end attribute found");
            }
         } else if (this.type == Type.Weather) {
            // Resolves the weather name to its index in weatherSystems; an unmatched name leaves
            // weather unchanged.
            if (reader.MoveToAttribute("name")) {
               string name = reader.ReadContentAsString();
               WeatherSystem[] weatherSystems = Singleton<LightingManager>.Instance.weatherSystems;
               found = false;
               for (int i = 0; i < weatherSystems.Length; i++) {
                  if (name == weatherSystems[i].name) {
                     found = true;
                     weather = i;
                     break;
                  }
               }
               if (!found) {
                  XmlError(reader, "Incorrect weather name");
               }
            } else {
               XmlError(reader, "No weather name attribute found");
            }
         }

      } else {
         // Without a type attribute nothing else is read.
         XmlError( reader, "No type attribute found" );
      }
   }

   public XmlSchema GetSchema() {
      // Returning null is the usual IXmlSerializable answer when no schema is provided.
      return null;
   }

   /// <summary>
   /// Logs the error with the reader's line and position and returns; callers choose whether to
   /// keep reading.
   /// </summary>
   void XmlError( XmlReader reader, string errorMessage ) {
      IXmlLineInfo info = (IXmlLineInfo)reader;
      Debug.LogError( string.Format( "Error on line {0}, position {1}: {2}", info.LineNumber, info.LinePosition, errorMessage ) );
   }
}

/// <summary>
/// Base for goal components; subclasses call base.ResetGoal to clear the flag and percentage, then
/// reset their own counters, and update percentComplete and isComplete in UpdateGoal.
/// </summary>
[System.Serializable]
public class CustomGoal : MonoBehaviour {
   public bool isComplete; // has this goal been completed - once this is set to true the goal should no longer be monitored
   public int percentComplete; // how close the player is to meeting this goal as a percentage
   public string debugDescription; // a short description of this goal for debugging only

	// Reset goal
   public virtual void ResetGoal() {
      isComplete = false;
      percentComplete = 0;
   }

   // Update the goal status
   public virtual void UpdateGoal() {

   }

   // returns the description of this goal for debugging purposes only
   public string DebugDescription() {
      return debugDescription;
   }
}
