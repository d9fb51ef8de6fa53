/*
 * Holds data for one musical instrument: its name id, animation, achievement id, type and a played
 * flag. The constructor leaves instrumentNameClip and played at their defaults.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class MusicalInstrument
{
    public string nameId;
    public AudioClip instrumentNameClip;
    public string animationName;
    public bool specialAnimation;
    public string acchievementId;
    public bool played;
    public MusicalInstrumentType instrumentType;

    public MusicalInstrument(string nameId, string animationName, bool specialAnimation, string acchievementId, MusicalInstrumentType instrumentType)
    {
        this.nameId = nameId;
        this.animationName = animationName;
        this.specialAnimation = specialAnimation;
        this.acchievementId = acchievementId;
        this.instrumentType = instrumentType;
    }

    /// <summary>
    /// Returns a new list of the instruments of the given type in their original order, or an empty
    /// list if none match.
    /// </summary>
    public static List<MusicalInstrument> GetAllByType(List<MusicalInstrument> instruments, MusicalInstrumentType instrumentType)
    {
        List<MusicalInstrument> instrumentsByType = new List<MusicalInstrument>();
        instrumentsByType.AddRange(instruments.Where(instrument => instrument.instrumentType.Equals(instrumentType)));
        return instrumentsByType;
    }
}
