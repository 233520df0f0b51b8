/*
 * Describes one configured score event. Its array index is the bit position in Goal's trick masks,
 * and its id is the name used in goal XML.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;

[System.Serializable]
public class ScoreEvent {

	public enum Type {Trick, Event, Silent};

	public string name;
	public string id;
	public Type type;

	[Localize]
	public string eventMessage;
	public int scoreValue;
	public int scoreIncrementValue;
	public bool pulse = true;
}
