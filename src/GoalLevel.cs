/*
 * Holds one level's goals and serializes them as a row of goal elements, leaving each goal's
 * contents to Goal's own XML methods.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;

[Serializable]
public class GoalLevel : IXmlSerializable {

	/// <summary>
	/// Starts with three empty slots, and WriteXml calls into every slot.
	/// </summary>
	public Goal[] goals = new Goal[3];

	public GoalLevel() {}
	
	public void WriteXml(XmlWriter writer) {
		for (int i = 0; i < goals.Length; i++) {
			writer.WriteStartElement("goal");
			goals[i].WriteXml(writer);
			writer.WriteEndElement();
		}
	}
	
	public void ReadXml(XmlReader reader) {
		List<Goal> goalList = new List<Goal>();
		XmlReader levelReader = reader.ReadSubtree();
		while (levelReader.ReadToFollowing("goal")) {
			Goal newGoal = new Goal();
			newGoal.ReadXml(levelReader.ReadSubtree());
			goalList.Add(newGoal);
		}
		levelReader.Close();
		// Closing the subtree leaves the outer reader on this element's end tag, and Read steps
		// past it for the caller.
		reader.Read();
		goals = goalList.ToArray();
	}
	
	public XmlSchema GetSchema() {
		return null;
	}		
}
