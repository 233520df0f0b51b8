/*
 * Declares the pick modes and sub-item kinds used when selecting audio sub-items.
 */
using UnityEngine;
using Chronos;

public enum AudioPickSubItemMode{Disabled,Random,RandomNotSameTwice,Sequence,SequenceWithRandomStart, AllSimultaneously,TwoSimultaneously,StartLoopSequenceWithFirst,RandomNotSameTwiceOddsEvens }
public enum AudioSubItemType{Clip,Item}
