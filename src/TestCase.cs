/*
 * Builds a test case from a MiniJSON dictionary: names, optional fixture name, recorded display
 * size and tap records parsed from embedded XML. Static helpers parse one object or an array of
 * them.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestCase
{
    public string Id; 
    public string TestName; 
    public string TestGroup; 
    public string TestFixture; 
    public TapRecord[] TapRecords;
    public float DisplayWidth;
    public float DisplayHeight;
    
    public TestCase(IDictionary obj)
    {
        // Numbers are cast from Int64, so a value that is not an integer fails with
        // InvalidCastException.
        this.Id = ((Int64)obj["id"]).ToString();
        this.TestName = (string)obj["test_name"];
        this.TestGroup = (string)obj["test_group"];
        this.TestFixture = (string)obj["test_fixture"];
        this.TapRecords = TapRecord.loadFromXMLString((string)obj["tap_records"]);
        this.DisplayWidth = (Int64)obj["display_width"];
        this.DisplayHeight = (Int64)obj["display_height"];
    }
    
	// List<TestCase>にデシリアライズする

	public static List<TestCase> DeserializeListFromJson(string jsonStr) 
	{
		// The JSON text must be an array of objects; each element becomes one test case, in order.
		var rawObj = (IList)Json.Deserialize(jsonStr);
		var ret = new List<TestCase>();
		foreach (IDictionary obj in rawObj) {
			ret.Add(new TestCase(obj));
		}
		return ret;
	}
	
	public static TestCase DeserializeSingleFromJson(string jsonStr) 
	{
		var obj = (IDictionary)Json.Deserialize(jsonStr);
		return new TestCase(obj);
	}
}
