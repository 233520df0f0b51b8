/*
 * Tracks one player goal's progress and completion, and reads and writes it as XML. Progress
 * arrives by three paths. UpdateValue polls a stat or a custom goal component, TrickPerformed
 * steps through a sequence of trick bit masks, and TrickLanded counts a chain once it ends. Each
 * path feeds CheckProgress, which can start a countdown and calls Complete once progressValue
 * reaches targetValue. ResetGoal clears the completion state, and Complete acts only once per
 * reset. WriteXml and ReadXml map the same fields to attributes and child elements, resolving
 * zones, weather, powerups, tricks and custom goals by name against scene managers.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections;

using System.Collections.Generic;

[Serializable]
public class Goal : IXmlSerializable {

	/// <summary>
	/// Streak wipes accumulated progress whenever the conditions stop holding. AllTime keeps
	/// progress through ResetGoal and makes UpdateValue accumulate stat differences. Run and
	/// StatProfile differ only in the debug text here.
	/// </summary>
	public enum TimeFrame {Streak, Run, AllTime, StatProfile};
	/// <summary>
	/// UpdateValue returns at once for Manual goals, and TrickPerformed acts only on TrickPerformed
	/// goals.
	/// </summary>
	public enum Type {ValueReached, TrickPerformed, Manual, Custom};

	// inspector
	public string name = "Empty Goal";
	[Localize]
	public string localisedFlag = "goal_x_x";
	public bool displayCompleteMessage = true;
	public TimeFrame timeFrame = TimeFrame.Run;
	public Type type = Type.Manual;
	/// <summary>
	/// Read by ValueReached goals. ReadXml replaces it with a new StatValue whatever the type.
	/// </summary>
	public StatValue stat;
	[Trick]
	public int[] trickIndices = new int[0];
	/// <summary>
	/// When true, finishing the sequence only arms trickComplete and TrickLanded does the counting.
	/// When false, the finished sequence counts at once.
	/// </summary>
	public bool landingRequired = true;
	public int targetValue = 1;
	public int minChainMultiplier;
	public int minChainScore;
	/// <summary>
	/// When true, tricks that match neither the current nor the previous step leave trickStep where
	/// it is instead of restarting the sequence.
	/// </summary>
	public bool nonConsecutive;
	/// <summary>
	/// Cached mask built lazily by IgnoreTrick; a value of 0 means it is not built yet.
	/// </summary>
	private int ignoreTricks;
	public Condition[] conditions = new Condition[0];
	public CustomGoal customGoal;
	/// <summary>
	/// In seconds. When positive and targetValue is above 1, the first progress starts a countdown,
	/// and if it runs out before completion, progress drops back to zero.
	/// </summary>
	public float timeLimit;
	// dynamic
	[ReadOnly]
	public int progressValue;
	[ReadOnly]
	public float timer;
	[ReadOnly]
	public bool trickComplete;
	[ReadOnly]
	public int trickStep;
	[ReadOnly]
	public bool complete;
	[ReadOnly]
	public bool addedToLevel;

	// has this goal been completed, as a percentage?
	public int percentComplete {
		get {
			return (int)percentCompleteFloat;
		}
	}

	/// <summary>
	/// Complete goals always report 100. Manual goals, and Custom goals without a component, report
	/// 0.
	/// </summary>
	public float percentCompleteFloat {
		get {
			if (complete) 
				return 100f; 
			if (type == Type.ValueReached) 
				return (float)progressValue / (float)targetValue * 100f; 
			if (type == Type.TrickPerformed) 
				return (float)progressValue / (float)targetValue * 100f + (trickIndices.Length > 0 ? ((float)trickStep / (float)targetValue) / trickIndices.Length * 100f : 0f);
			if (type == Type.Custom && customGoal != null) 
				return customGoal.percentComplete; 
			return 0f;
		}
	}

	public bool conditionsMet {
		get {
			return Condition.ConditionsMet(conditions);
		}
	}

	/// <summary>
	/// ValueReached goals are polled first so the answer reflects the stat's latest value; other
	/// types just report the flag.
	/// </summary>
	public bool isComplete {
		get {
			if (type == Type.ValueReached) 
				UpdateValue();
			return complete;
		}
	}

	// reset the goal (but not progress, that is done at run start, via ResetAtRunStart)
	public void ResetGoal() {
		complete = false;
		if (type == Type.TrickPerformed) {
			trickComplete = false;
		} else if (type == Type.ValueReached) {
			stat.PreCache();
		} else if (type == Type.Custom && customGoal != null) {
			customGoal.ResetGoal();
		}

		// AllTime goals keep progressValue so it keeps adding up across runs.
		if (timeFrame != TimeFrame.AllTime) {
			progressValue = 0;
		}
	}

	/// <summary>
	/// Works in one of three modes. Custom goals delegate to their component. Goals with
	/// conditions, a time limit or AllTime add the stat's positive Difference while the conditions
	/// hold. All other goals copy the stat's current value straight into progressValue.
	/// </summary>
	public void UpdateValue() {
		if (type == Type.Manual || type == Type.TrickPerformed) 
			return;

		if (type == Type.Custom && customGoal != null) {
			customGoal.UpdateGoal();
			if (customGoal.isComplete) 
				Complete();
		} else if (conditions.Length > 0 || timeLimit > 0f || timeFrame == TimeFrame.AllTime) {
			int difference = stat.Difference;
			if (conditionsMet && difference > 0) {
				progressValue+=difference;
			} else if (!conditionsMet && timeFrame == TimeFrame.Streak) {
				progressValue = 0;
			}
		} else {
			// Example: a current stat value of 350 with targetValue 500 gives progressValue 350,
			// which is 70 percent.
			progressValue = stat.currentValue;
		}
		CheckProgress();
	}

	/// <summary>
	/// Example with sequence [A, B]: landing A moves the step to 1, and A again keeps it at 1
	/// because it matches the previous step. An unrelated C restarts at 0 unless nonConsecutive is
	/// set. B then brings the step to 2, which equals the length and finishes the sequence.
	/// </summary>
	public void TrickPerformed(int landedTrickIndex) {
		if (type == Type.TrickPerformed && trickIndices.Length > 0 && conditionsMet) {
			// Turns the score event index into the same bit form used by trickIndices.
			int landedTrickAsMask = 1 << landedTrickIndex;

			// Ignored tricks neither advance nor reset the sequence.
			if (IgnoreTrick(landedTrickAsMask)) 
				return;
			
			bool validNextTrick = (landedTrickAsMask & trickIndices[trickStep]) > 0; 
			// Only meaningful past the first step, since step 0 has no previous entry to repeat.
			bool validCurrentTrick = trickStep > 0 && ((landedTrickAsMask & trickIndices[trickStep - 1]) > 0); 

			if (validNextTrick) {
				trickStep++;
			} else if (!validCurrentTrick && !nonConsecutive) {
				trickStep = 0;
			}
			
			// The step restarts so the sequence can be performed again toward targetValue.
			if (trickStep >= trickIndices.Length) {
				trickStep = 0;
				if (landingRequired) {
					trickComplete = true;
				} else {
					progressValue++;
					CheckProgress();
				}
			}
		}
 	}

	/// <summary>
	/// Called when a chain ends, and always restarts the sequence. A successful chain counts once
	/// if the sequence was armed, or if the goal has no tricks and its conditions hold, and only
	/// when both chain thresholds are met. A failed chain disarms the sequence.
	/// </summary>
	public void TrickLanded(bool success = true, int achievedMultiplier = 0, int achievedPoints = 0) {
		trickStep = 0;
		bool trickRequirementsMet = trickIndices.Length > 0 && landingRequired && trickComplete;
		// With no tricks listed, any landed chain counts while the conditions hold ("Land any
		// chain" in the debug text).
		bool specialConditionsMet = trickIndices.Length <= 0 && conditionsMet;
		if (success && (trickRequirementsMet || specialConditionsMet) && achievedMultiplier >= minChainMultiplier && achievedPoints >= minChainScore) {
			trickComplete = false;
			progressValue++;
			CheckProgress();
		} else if (!success) {
			trickComplete = false;
		}
	}

	/// <summary>
	/// Builds ScoreManager's ignore mask with every bit this goal's sequence uses removed, so a
	/// goal can still require a trick that is normally ignored. If that result is 0, it is rebuilt
	/// on each call.
	/// </summary>
	private bool IgnoreTrick(int trickAsMask) {
		if (ignoreTricks == 0) {
			ignoreTricks = ScoreManager.Instance.ignoreTricks;
			for (int i = 0; i < trickIndices.Length; i++) {
				ignoreTricks &= (~trickIndices[i]);
			}
		} 
		return (trickAsMask & ignoreTricks) > 0;
	}

	private void CheckProgress() {
		// The countdown starts only for multi-count goals with some progress and no countdown
		// already running, which in practice means the first progress.
		if (targetValue > 1 && progressValue > 0 && timeLimit > 0f && timer <= 0f) {
			GoalManager.Instance.StartCoroutine(Timer());	
		}
	 	if (progressValue >= targetValue) {
	 		Complete();
	 	}
	}

	/// <summary>
	/// Runs on GoalManager, since Goal is not a MonoBehaviour and cannot host a coroutine itself.
	/// It counts down by frame time, zeroes progress on expiry, and exits once the goal completes.
	/// </summary>
	private IEnumerator Timer() {
		timer = timeLimit;
		while (timer > 0f && !complete) {
			timer -= Time.deltaTime;
			if (timer <= 0f) {
				progressValue = 0;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The complete flag guards the body, so the message and the count happen at most once until
	/// ResetGoal. The run's goalsCompleted counter sits inside the message branch, so it only
	/// increases when a message is shown.
	/// </summary>
	public virtual void Complete() {
		if (!complete) {
			complete = true;
			GoalManager.Instance.StopCoroutine(Timer());
			if(displayCompleteMessage && GuiGameplay.Instance != null) {
				string display = Localization.Exists(localisedFlag) ? Localization.Get(localisedFlag) : name;
				GuiGameplay.Instance.StartCoroutine(GuiGameplay.Instance.AnimateGoalMessage(display));
				StatsManager.Instance.currentRun.goalsCompleted++;
			}
		}
	}

	// text to display to player (goal as number)
	public override string ToString() {
		string text = Localization.Exists(localisedFlag) ? Localization.Get(localisedFlag) : name;
		if (!complete && percentComplete > 0 && percentComplete < 100) {
			// Arabic puts the percent sign before the number, for example "Name (%40)" rather than
			// "Name (40%)".
			string completeText = (Localization.language == "Arabic" ? "{0} (%{1})" : "{0} ({1}%)"); 
			return string.Format(completeText, text, percentComplete);
		} 
		return text;
	}

	/// <summary>
	/// An empty array counts as complete. The loop never stops early, so every ValueReached goal is
	/// updated even after an incomplete one is found.
	/// </summary>
	public static bool GoalsComplete(Goal[] goals, bool withUpdate = true) {
		// goals complete
		if (goals.Length > 0) {
			bool complete = true;
			for (int j = 0; j < goals.Length; j++) {
				if (withUpdate && goals[j].type == Type.ValueReached) {
					goals[j].UpdateValue();
				}
				if (!goals[j].complete) 
					complete = false;
			}
			return complete;
		}
		return true;
	}

	// text to display in dev menu (goal as more technical term)
	public string DebugDescription() {

		string debugText = string.Empty;

		if (type == Type.Manual) {
			debugText+= "------";
		} else if (type == Type.Custom) {
			if(customGoal != null) {
				debugText+= "Custom: " + customGoal.DebugDescription();
			}
		} else if (type == Type.ValueReached) {
			debugText+= string.Format("Reach {0} value of {1}", stat.type, targetValue.ToString("n0", LocalisationManager.currentCulture));
			if (stat.type == StatValue.Type.ItemZones) {
				debugText+= " for zone " + stat.itemZone.name;
			} else  if (stat.type == StatValue.Type.Weather) {
				debugText+= " for weather " + stat.weather.name;
			} else if (stat.type == StatValue.Type.Powerups) {
				if (stat.scope == StatValue.Scope.CurrentRun) {
					debugText+= " for powerup " + stat.powerup.effectName;
				} else {
					debugText+= " for any powerup";
				}
			}

		} else if (type == Type.TrickPerformed) {

			if (ScoreManager.Instance == null) {
				debugText+= "[Score manager not found]";
			} else if (trickIndices.Length > 0) {
				debugText+= "Perform ";
				for (int j = 0; j < trickIndices.Length; j++) {
					if (j > 0) 
						debugText+= " -> ";
					debugText+= "[";
					// A mask that exactly equals one of the generic constants is named as that
					// group; any other mask is split into its bits.
					if (trickIndices[j] == ScoreManager.Instance.genericFlip) {
						debugText+= "Generic Flip";
					} else if (trickIndices[j] == ScoreManager.Instance.genericGrind) {
						debugText+= "Generic Grind";
					} else if (trickIndices[j] == ScoreManager.Instance.genericBounce) {
						debugText+= "Generic Bounce";
					} else if (trickIndices[j] == ScoreManager.Instance.genericSmash) {
						debugText+= "Generic Smash";
					} else {
						int namesWritten = 0;
						// Every set bit adds its score event name, joined with "/", so mask 5
						// gives "name0/name2".
						for (int i = 0; i < ScoreManager.Instance.scoreEvents.Length; i++) {
							int trickAsMask = (1 << i);
							bool correctTrick = (trickAsMask & trickIndices[j]) > 0;
							if (correctTrick) {
								if (namesWritten > 0) 
									debugText+= "/";
								debugText+= ScoreManager.Instance.scoreEvents[i].name;
								namesWritten++;
							}
						}
					}
					debugText+= "]";
				}
				if (trickIndices.Length > 1) {
					debugText+= nonConsecutive ? " non consecutively" : " consecutively";
				}
				debugText+= targetValue == 1 ? string.Empty : " " + targetValue.ToString("n0", LocalisationManager.currentCulture) + " times";
				debugText+= landingRequired ? " (and land it)" : " (no landing required)";
				if (minChainMultiplier > 0 || minChainScore > 0) {
					debugText+= " with ";
					if (minChainMultiplier > 0) {
						debugText+= "a minumum chain multiplier of " + minChainMultiplier.ToString("n0", LocalisationManager.currentCulture);
					}
					if (minChainMultiplier > 0 && minChainScore > 0) {
						debugText+= " and ";
					}
					if (minChainScore > 0) {
						debugText+= "a minumum chain score of " + minChainScore.ToString("n0", LocalisationManager.currentCulture);
					}
				}
			} else {
				debugText+= "Land any chain";
				if (minChainMultiplier > 0 || minChainScore > 0) {
					debugText+= " with ";
					if (minChainMultiplier > 0) {
						debugText+= "a minumum multiplier of " + minChainMultiplier.ToString("n0", LocalisationManager.currentCulture);
					}
					if (minChainMultiplier > 0 && minChainScore > 0) {
						debugText+= " and ";
					}
					if (minChainScore > 0) {
						debugText+= "a minumum score of " + minChainScore.ToString("n0", LocalisationManager.currentCulture);						
					}
				}
				debugText+= targetValue == 1 ? string.Empty : " " + targetValue + " times";
			}

		} 

		// Conditions and the time frame are described only for stat and trick goals.
		if (type != Type.Custom && type != Type.Manual) {
			// conditions (common to all goal types)
			if (conditions.Length > 0) {
				debugText+= " while ";
				for (int i = 0; i < conditions.Length; i++) {
					if (i > 0) 
						debugText+= " AND ";
					debugText+= conditions[i].ToString();
				}
			}
			// time frame
			if (timeFrame == TimeFrame.Streak) {
				debugText+= " in an unbroken streak";
			} else if (timeFrame == TimeFrame.Run) {
				debugText+= " in one run";
			} else if (timeFrame == TimeFrame.AllTime) {
				debugText+= " across any number of runs";
			} else if (timeFrame == TimeFrame.StatProfile) {
				debugText+= " based on stat profile";
			}
			if (timeLimit > 0f) {
				debugText+= string.Format(" (with a time limit of {0} seconds)", timeLimit);
			}
		}

		return debugText;
	}

	/// <summary>
	/// Writes onto an element the caller has already opened. Values equal to ReadXml's defaults are
	/// left out: count appears only above 1, landingRequired only when false, nonConsecutive only
	/// when true, and the scores only when positive.
	/// </summary>
	public void WriteXml(XmlWriter writer) {
		writer.WriteAttributeString("name", name);
		writer.WriteAttributeString("timeFrame", timeFrame.ToString());
		writer.WriteAttributeString("type", type.ToString());
		if (timeLimit > 0f) {
			// Uses the XML number format, so the value round-trips with ReadContentAsFloat.
			writer.WriteAttributeString("timeLimit", XmlConvert.ToString(timeLimit));
		}
		if (type == Type.ValueReached) {
			writer.WriteStartElement("stat");
			writer.WriteAttributeString("name", stat.type.ToString());
			writer.WriteAttributeString("target", targetValue.ToString());
			writer.WriteEndElement();
			if (stat.type == StatValue.Type.ItemZones) {
				writer.WriteElementString("zone", stat.itemZone.name);			
			} else if (stat.type == StatValue.Type.Weather) {
				writer.WriteElementString("weather", stat.weather.name);			
			} else if (stat.type == StatValue.Type.Powerups) {
				writer.WriteElementString("powerup", stat.powerup.effectName);
			}
		} else if (type == Type.TrickPerformed) {
			writer.WriteStartElement("chain");
			if (minChainScore > 0) 
				writer.WriteAttributeString("minScore", minChainScore.ToString());
			if (minChainMultiplier > 0) 
				writer.WriteAttributeString("minMultiplier", minChainMultiplier.ToString());
			if (!landingRequired) 
				writer.WriteAttributeString("landingRequired", "false");
			if (nonConsecutive) 
				writer.WriteAttributeString("nonConsecutive", "true");
			if (targetValue > 1) 
				writer.WriteAttributeString("count", targetValue.ToString());
			// Each sequence entry becomes one trick element. A generic mask is written by name;
			// any other mask becomes the comma-joined ids of its set bits, which ReadXml splits on
			// commas.
			for (int j = 0; j < trickIndices.Length; j++) {		
				if (trickIndices[j] == ScoreManager.Instance.genericFlip) {
					writer.WriteElementString("trick", "genericFlip");
				} else if (trickIndices[j] == ScoreManager.Instance.genericGrind) {
					writer.WriteElementString("trick", "genericGrind");
				} else if (trickIndices[j] == ScoreManager.Instance.genericBounce) {
					writer.WriteElementString("trick", "genericBounce");
				} else if (trickIndices[j] == ScoreManager.Instance.genericSmash) {
					writer.WriteElementString("trick", "genericSmash");
				} else {
					writer.WriteStartElement("trick");
					int namesWritten = 0;
					for (int i = 0; i < ScoreManager.Instance.scoreEvents.Length; i++) {
						int trickAsMask = (1 << i);
						bool correctTrick = (trickAsMask & trickIndices[j]) > 0;
						if (correctTrick) {
							if (namesWritten > 0) 
								writer.WriteRaw(",");
							writer.WriteRaw(ScoreManager.Instance.scoreEvents[i].id);
							namesWritten++;
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			
		} else if (type == Type.Custom) {
			// The stored name is resolved again in ReadXml by GameObject.Find, so it must stay
			// unique in the scene.
			writer.WriteElementString("custom", customGoal.name);
		}
		// conditions (common to all goal types)
		if (conditions.Length > 0) {
			writer.WriteStartElement("conditions");
			for (int i = 0; i < conditions.Length; i++) {
				conditions[i].WriteXml(writer);
			}
			writer.WriteEndElement();
		}
	}
	
	/// <summary>
	/// Expects a reader positioned before the goal element, such as the subtree reader from
	/// GoalLevel; the first Read moves onto it. Each problem is logged through XmlError and parsing
	/// goes on, leaving that field as it was. Only a missing type attribute ends parsing early.
	/// </summary>
	public void ReadXml(XmlReader reader) {
		reader.Read();
		if (reader.MoveToAttribute("name")) {
			name = reader.ReadContentAsString();
		} else {
			XmlError(reader, "No goal name found");
		}

		if (reader.MoveToAttribute("timeFrame")) {
			string word = reader.ReadContentAsString();
			// Matches enum names exactly and case-sensitively, and uses the position as the value.
			// This holds because the enum declares no explicit values.
			string[] words = Enum.GetNames(typeof(TimeFrame));
			bool found = false;
			for (int i = 0; i < words.Length; i++) {
				if (word == words[i]) {
					found = true;
					timeFrame = (TimeFrame)i;
					break;
				}
			}
			if (!found) {
				XmlError(reader, "Incorrect TimeFrame");
			}
		} else {
			XmlError(reader, "No timeFrame attribute found");
		}

		if (reader.MoveToAttribute("type")) {
			string word = reader.ReadContentAsString();
			string[] words = Enum.GetNames(typeof(Type));
			bool found = false;
			for (int i = 0; i < words.Length; i++) {
				if (word == words[i]) {
					found = true;
					type = (Type)i;
					break;
				}
			}
			if (!found) {
				XmlError(reader, "Incorrect Type");
			}
		} else {
			XmlError(reader, "No type attribute found");
			// Returning here skips the stat, trick and condition parsing, so those fields keep
			// their previous values.
			return;
		}

		if (reader.MoveToAttribute("timeLimit")) {
			timeLimit = reader.ReadContentAsFloat();
		} else {
			timeLimit = 0f;
		}

		stat = new StatValue();
		if (type == Type.ValueReached) {
			// ReadToFollowing only moves forward, so child elements must appear in the order
			// WriteXml uses: stat, then zone, weather or powerup, then conditions.
			if (reader.ReadToFollowing("stat")) {
				if (reader.MoveToAttribute("name")) {
					string word = reader.ReadContentAsString();
					string[] words = Enum.GetNames(typeof(StatValue.Type));
					bool found = false;
					for (int i = 0; i < words.Length; i++) {
						if (word == words[i]) {
							found = true;
							stat.type = (StatValue.Type)i;
							break;
						}
					}
					if (!found) {
						XmlError(reader, "Incorrect StatValue.Type");
					}
				} else {
					XmlError(reader, "No name attribute found");
				}

				if (reader.MoveToAttribute("target")) {
					targetValue = reader.ReadContentAsInt();
				} else {
					XmlError(reader, "No target attribute found");
				}

				if (stat.type == StatValue.Type.ItemZones) {
					if (reader.ReadToFollowing("zone")) {
						// The name is turned into an index into ItemZoneManager's array at load
						// time, so that manager must already be set up.
						string zone = reader.ReadElementString();
						ItemZone[] itemZones = ItemZoneManager.Instance.itemZones;
						bool found = false;
						for (int i = 0; i < itemZones.Length; i++) {
							if (zone == itemZones[i].name) {
								found = true;
								stat.itemZoneIndex = i;
								break;
							}
						}
						if (!found) {
							XmlError(reader, "Incorrect zone name");
						}
					} else {
						XmlError(reader, "No zone element found");
					}
				} else if (stat.type == StatValue.Type.Weather) {
					if (reader.ReadToFollowing("weather")) {
						string weather = reader.ReadElementString();
						WeatherSystem[] weatherSystems = LightingManager.Instance.weatherSystems;
						bool found = false;
						for (int i = 0; i < weatherSystems.Length; i++) {
							if (weather == weatherSystems[i].name) {
								found = true;
								stat.weatherIndex = i;
								break;
							}
						}
						if (!found) {
							XmlError(reader, "Incorrect weather name");
						}
					} else {
						XmlError(reader, "No weather element found");
					}
				} else if (stat.type == StatValue.Type.Powerups) {
					if (reader.ReadToFollowing("powerup")) {
						string powerup = reader.ReadElementString();
						TimedPowerUp[] timedPowerUps = CollectableManager.Instance.timedPowerUps;
						bool found = false;
						for (int i = 0; i < timedPowerUps.Length; i++) {
							if (powerup == timedPowerUps[i].effectName) {
								found = true;
								stat.powerupIndex = i;
								break;
							}
						}
						if (!found) {
							XmlError(reader, "Incorrect powerup name");
						}
					} else {
						XmlError(reader, "No powerup element found");
					}
				}
			} else {
				XmlError(reader, "No stat element found");
			}
		} else if (type == Type.TrickPerformed) {
			if (reader.ReadToFollowing("chain")) {
				if (reader.MoveToAttribute("minScore")) {
					minChainScore = reader.ReadContentAsInt();
				} else {
					minChainScore = 0;
				}

				if (reader.MoveToAttribute("minMultiplier")) {
					minChainMultiplier = reader.ReadContentAsInt();
				} else {
					minChainMultiplier = 0;
				}

				if (reader.MoveToAttribute("landingRequired")) {
					landingRequired = reader.ReadContentAsBoolean();
				} else {
					landingRequired = true;
				}

				if (reader.MoveToAttribute("nonConsecutive")) {
					nonConsecutive = reader.ReadContentAsBoolean();
				} else {
					nonConsecutive = false;
				}

				if (reader.MoveToAttribute("count")) {
					targetValue = reader.ReadContentAsInt();
				} else {
					targetValue = 1;
				}

				List<int> trickList = new List<int>();
				// After MoveToAttribute the reader sits on an attribute. MoveToContent returns it
				// to the chain element, so the subtree limits the trick search to this chain.
				reader.MoveToContent();
				XmlReader newReader = reader.ReadSubtree();
				while (newReader.ReadToFollowing("trick")) {
					int tricks = 0;
					// The element text is split on commas, and every piece is ORed into one mask
					// for this sequence entry.
					string trick = newReader.ReadString();
					foreach (string individualTrick in trick.Split(new char[]{','})) {
						if (individualTrick == "genericFlip") {
							tricks |= ScoreManager.Instance.genericFlip;
						} else if (individualTrick == "genericGrind") {
							tricks |= ScoreManager.Instance.genericGrind;
						} else if (individualTrick == "genericBounce") {
							tricks |= ScoreManager.Instance.genericBounce;
						} else if (individualTrick == "genericSmash") {
							tricks |= ScoreManager.Instance.genericSmash;
						} else {
							ScoreEvent[] scoreEvents = ScoreManager.Instance.scoreEvents;
							bool found = false;
							for (int i = 0; i < scoreEvents.Length; i++) {
								if (individualTrick == scoreEvents[i].id) {
									found = true;
									// Sets the bit for event index i, matching the 1 << i that
									// WriteXml decodes.
									tricks |= (1 << (i & 0x1F));
									break;
								}
							}
							if (!found) {
								// An unknown id is logged, but the entry is still added with
								// whatever bits were found.
								XmlError(reader, "Incorrect trick name");
							}
						}
					}
					trickList.Add(tricks);
				}
				trickIndices = trickList.ToArray();
			} else {
				XmlError(reader, "No chain element found");
			}
		} else if (type == Type.Custom) {
			if (reader.ReadToFollowing("custom")) {
				GameObject customGoalObject = GameObject.Find(reader.ReadElementString());
				if (customGoalObject != null) {
					CustomGoal custom = customGoalObject.GetComponent<CustomGoal>();
					if (custom != null) {
						customGoal = custom;
					} else {
						XmlError(reader, "No custom goal script found");
					}
				} else {
					XmlError(reader, "No custom goal object found");
				}
			} else {
				XmlError(reader, "No custom element found");
			}
		}
		List<Condition> conditionList = new List<Condition>();
		// Scans the rest of the goal for condition elements, and each one is parsed from its own
		// subtree.
		while (reader.ReadToFollowing("condition")) {
			Condition newCondition = new Condition();
			newCondition.ReadXml(reader.ReadSubtree());
			conditionList.Add(newCondition);
		}
		conditions = conditionList.ToArray();
	}
	
	public XmlSchema GetSchema()
	{
		return null;
	}

	/// <summary>
	/// Logs the message with the reader's line and position; it does not throw, so the caller
	/// carries on.
	/// </summary>
	private void XmlError(XmlReader reader, string errorMessage) {
		IXmlLineInfo xmlInfo = reader as IXmlLineInfo;
		Debug.LogError(string.Format("Error on line {0}, position {1}: {2}", xmlInfo.LineNumber, xmlInfo.LinePosition, errorMessage));
	}
}
