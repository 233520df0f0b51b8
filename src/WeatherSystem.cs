using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("WeatherSystem")]
public class WeatherSystem
{
    /// <summary>
    /// Each field is saved to XML unless marked XmlIgnore; scene references and the derived blend
    /// are marked.
    /// </summary>
    public string name;
    // multiplies the emission rate & base light modification percentage
    [Range(0, 1)]
    [XmlIgnore]
    public float strength;
    public Color buildingLightColor;
    public Color buildingFlareColor;
    [Time]
    public float buildingLightStartTime;
    [Time]
    public float buildingLightEndTime;
    public bool hasLightningStorm;
    /// <summary>
    /// Read together with hasLightningStorm.
    /// </summary>
    public float lightningStormMinStrength;
    public bool hasRainbow;

    //environmental objects
    [XmlIgnore]
    public WeatherGrid weatherGrid;
    [XmlIgnore]
    public LoopingSound ambientSounds;

    //base lighting for the system - crossfades between given colours
    [HideInInspector]
    [XmlIgnore]
    public LightScheme blendedScheme = new LightScheme();

    //true: lightshemes are weighted by the current second of day - false: lightschemes change in a cycle
    public bool weightByTime;
    [Array( ArrayOption.DefaultDrawer )]
    public LightScheme[] lightSchemes;
}
