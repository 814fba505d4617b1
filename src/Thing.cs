/*
 * Plain data for one random event: a description, whether it concerns the whole team or one cheer,
 * and three choices, each with a result and a result description. SomethingPanel shows the choices
 * and passes the chosen result text to GameManager.
 */
using UnityEngine;

public class Thing
{
    public enum ThingType
    {
        Whole,
        Individual
    }

    public int Id;
    public string Description;
    public ThingType ThisThingType;
    public string ThingDescripstion;

    public string FirstChoice;
    public string SecondChoice;
    public string ThirdChoice;

    public string FirstResult;
    public string SecondResult;
    public string ThirdResult;

    public string FirstResultDescription;
    public string SecondResultDescription;
    public string ThirdResultDescription;
    /// <summary>
    /// Arguments come as the three choices, then the three results, then the three result
    /// descriptions.
    /// </summary>
    public Thing(int id, string description,ThingType thingType,string thingDescription,string fc,string sc,string tc,string fr,string sr,string tr,string frd,string srd,string trd)
    {
        Id = id;
        Description = description;
        ThisThingType = thingType;
        ThingDescripstion = thingDescription;
        FirstChoice = fc;
        SecondChoice = sc;
        ThirdChoice = tc;
        FirstResult = fr;
        SecondResult = sr;
        ThirdResult = tr;
        FirstResultDescription = frd;
        SecondResultDescription = srd;
        ThirdResultDescription = trd;
    }
}
