/*
 * Parses a named fixture, a tap sequence replayed before a test case, from a MiniJSON dictionary.
 * It includes the display size and tap records read from embedded XML.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestFixture
{
    public string Id; 
    public string Name; 
    public TapRecord[] TapRecords;
    public float DisplayWidth;
    public float DisplayHeight;
    
    public TestFixture(IDictionary obj)
    {
        this.Id = ((Int64)obj["id"]).ToString();
        this.Name = (string)obj["name"];
        this.TapRecords = TapRecord.loadFromXMLString((string)obj["tap_records"]);
        this.DisplayWidth = (Int64)obj["display_width"];
        this.DisplayHeight = (Int64)obj["display_height"];
    }
    
	// List<TestFixture>にデシリアライズする

	public static List<TestFixture> DeserializeListFromJson(string jsonStr) 
	{
		// The JSON text must be an array of objects; each element becomes one fixture, in order.
		var rawObj = (IList)Json.Deserialize(jsonStr);
		var ret = new List<TestFixture>();
		foreach (IDictionary obj in rawObj) {
			ret.Add(new TestFixture(obj));
		}
		return ret;
	}
	
	public static TestFixture DeserializeSingleFromJson(string jsonStr) 
	{
		var obj = (IDictionary)Json.Deserialize(jsonStr);
		return new TestFixture(obj);
	}
}
