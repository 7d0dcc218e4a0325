/*
 * Stores one recorded tap and converts arrays of them to and from XML text with XmlSerializer.
 * Each tap holds the object path, time, anchor-relative position, anchor side and UI scale.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// タップの記録用クラス。
/// </summary>
public class TapRecord
{
	public string ObjectName;  // タップされたUnityオブジェクトのフルパス
	public double ElapsedSeconds;  // タップされた時刻
	public Vector2 Pos;  // タップされた座標
	public UIAnchor.Side Anchor;  // 座標指定に使われたAnchor
	public float Scale;  // 記録時のスケール

	/// <summary>
	/// XmlSerializer needs this parameterless constructor to rebuild records.
	/// </summary>
	public TapRecord() {}
	
	public TapRecord(string objectName, double elapsedSeconds, Vector2 pos, UIAnchor.Side anchor, float scale)
	{
		ObjectName = objectName;
		ElapsedSeconds = elapsedSeconds;
		Pos = pos;
		Anchor = anchor;
		Scale = scale;
	}
	
	// for serializing to XML document
	public static string serializeToXML (TapRecord[] records)
	{
		var writer = new System.IO.StringWriter();
        // The serializer is built from the array type, so the root element matches what
        // loadFromXMLString reads with typeof(TapRecord[]).
        XmlSerializer serializer = new XmlSerializer(records.GetType());
        
        serializer.Serialize(writer, records);
        return writer.ToString();
    }
	
	// from XML document to object
	public static TapRecord[] loadFromXMLString(string xmlText)
    {
        var reader = new StringReader(xmlText);
        var serializer = new XmlSerializer(typeof(TapRecord[]));
        var settings = new XmlReaderSettings();
        // With no resolver, the reader resolves no external resources named in the XML.
        settings.XmlResolver = null;
        using (var xmlReader = XmlReader.Create(reader, settings)) {
            return (TapRecord[])serializer.Deserialize(xmlReader);
        }
    }
}
