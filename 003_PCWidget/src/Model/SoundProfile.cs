/*
 * Holds one sound profile: an ID, a display name, an EQ preset and axis, ten band gains, a
 * surround switch and a dynamic range compression mode. Every public setter passes its backing
 * field by ref to the base class's SetProperty, while the constructors write the fields directly.
 * The copy constructor duplicates all settings under a new ID.
 */
using System;
using PCWidget.Properties;
using PCWidget.Utility;

namespace PCWidget.Model;

public class SoundProfile : ObservableObject
{
    /// <summary>
    /// A GUID string when built by the parameterless or copy constructor. The (id, name)
    /// constructor keeps whatever it is given, and SoundProfileCollection.Load rewrites a missing
    /// or invalid ID into a GUID.
    /// </summary>
    private string profileID;
    private string profileName;
    private EQ_PRESET eqPreset;
    private EQ_AXIS eqAxis;

    /// <summary>
    /// Band gains start at 0 in every constructor except the copy constructor, which copies them.
    /// </summary>
    private int eqGain_31_5Hz;
    private int eqGain_63Hz;
    private int eqGain_125Hz;
    private int eqGain_250Hz;
    private int eqGain_500Hz;
    private int eqGain_1kHz;
    private int eqGain_2kHz;
    private int eqGain_4kHz;
    private int eqGain_8kHz;
    private int eqGain_16kHz;

    private bool surround;

    private DRC dynamicRangeCompression;

    public string ProfileID { get { return profileID; } set { SetProperty(ref profileID, value); } }
    public string ProfileName { get { return profileName; } set { SetProperty(ref profileName, value); } }

    public EQ_PRESET EQPreset { get { return eqPreset; } set { SetProperty(ref eqPreset, value); } }
    public EQ_AXIS EQAxis { get { return eqAxis; } set { SetProperty(ref eqAxis, value); } }
    public int EQGain_31_5Hz { get { return eqGain_31_5Hz; } set { SetProperty(ref eqGain_31_5Hz, value); } }
    public int EQGain_63Hz { get { return eqGain_63Hz; } set { SetProperty(ref eqGain_63Hz, value); } }
    public int EQGain_125Hz { get { return eqGain_125Hz; } set { SetProperty(ref eqGain_125Hz, value); } }
    public int EQGain_250Hz { get { return eqGain_250Hz; } set { SetProperty(ref eqGain_250Hz, value); } }
    public int EQGain_500Hz { get { return eqGain_500Hz; } set { SetProperty(ref eqGain_500Hz, value); } }
    public int EQGain_1kHz { get { return eqGain_1kHz; } set { SetProperty(ref eqGain_1kHz, value); } }
    public int EQGain_2kHz { get { return eqGain_2kHz; } set { SetProperty(ref eqGain_2kHz, value); } }
    public int EQGain_4kHz { get { return eqGain_4kHz; } set { SetProperty(ref eqGain_4kHz, value); } }
    public int EQGain_8kHz { get { return eqGain_8kHz; } set { SetProperty(ref eqGain_8kHz, value); } }
    public int EQGain_16kHz { get { return eqGain_16kHz; } set { SetProperty(ref eqGain_16kHz, value); } }

    public bool Surround { get { return surround; } set { SetProperty(ref surround, value); } }

    public DRC DynamicRangeCompression { get { return dynamicRangeCompression; } set { SetProperty(ref dynamicRangeCompression, value); } }

    public SoundProfile()
    {
        profileID = Guid.NewGuid().ToString();
        profileName = StringResources.STR_PROFILE_DEFAULT;
        eqPreset = EQ_PRESET.FLAT;
        eqAxis = EQ_AXIS.STANDARD;
    }
    /// <summary>
    /// Only the ID and name are set. Preset, axis and gains keep their type defaults, which need
    /// not be FLAT and STANDARD.
    /// </summary>
    public SoundProfile(string id, string name)
    {
        profileID = id;
        profileName = name;
    }

    /// <summary>
    /// Copies every field, including the name, so the copy shows the same name as its source; only
    /// the ID differs.
    /// </summary>
    public SoundProfile(SoundProfile profile)
    {
        profileID = Guid.NewGuid().ToString();
        profileName = profile.profileName;
        eqPreset = profile.eqPreset;
        eqAxis = profile.eqAxis;
        eqGain_31_5Hz = profile.eqGain_31_5Hz;
        eqGain_63Hz = profile.eqGain_63Hz;
        eqGain_125Hz = profile.eqGain_125Hz;
        eqGain_250Hz = profile.eqGain_250Hz;
        eqGain_500Hz = profile.eqGain_500Hz;
        eqGain_1kHz = profile.eqGain_1kHz;
        eqGain_2kHz = profile.eqGain_2kHz;
        eqGain_4kHz = profile.eqGain_4kHz;
        eqGain_8kHz = profile.eqGain_8kHz;
        eqGain_16kHz = profile.eqGain_16kHz;
        surround = profile.surround;
        dynamicRangeCompression = profile.dynamicRangeCompression;
    }

    /// <summary>
    /// Anything that formats a profile as text, such as a list with no item template, shows its
    /// name.
    /// </summary>
    public override string ToString()
    {
        return ProfileName;
    }
}
