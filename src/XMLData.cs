/*
 * Converts XML attribute text into colours, strings, booleans, numbers, dates and vectors. Each
 * reader returns a default for a null attribute, and most also do for an empty value. The boolean,
 * number, date and vector readers log a parse failure with the attribute's name and value and
 * return the default instead of throwing.
 */
using System;
using System.Xml;
using UnityEngine;


public class XMLData
{
    /// <summary>
    /// Reads a hex RGB code with or without '#'. On a little-endian machine "#FF8000" becomes
    /// 0x00FF8000, whose bytes are 00 80 FF 00, so bytes 2, 1 and 0 give red 1, green about 0.5 and
    /// blue 0, with alpha always 1. An empty code gives white, and text that isn't hex throws,
    /// since nothing here catches it.
    /// </summary>
    private static Color ParseColour(string code)
    {
        if (code == string.Empty)
        {
            return Color.white;
        }
        
        byte[] bytes = BitConverter.GetBytes(int.Parse(code.Replace("#", string.Empty), System.Globalization.NumberStyles.HexNumber));        
        return new Color(bytes[2] / 255f, bytes[1] / 255f, bytes[0] / 255f, 1f);
    }
    
    /// <summary>
    /// Null gives white, and an empty value reaches ParseColour, which also gives white.
    /// </summary>
    public static Color ReadColour(XmlAttribute attrib)
    {
        if (attrib == null)
        {
            return Color.white;
        }
        return ParseColour(attrib.Value);
    }
 
    public static string ReadString(XmlAttribute attrib)
    {
        if (attrib == null)
        {
            return string.Empty;
        }
        return attrib.Value;
    }
    
    /// <summary>
    /// Boolean.Parse accepts "true" or "false" in any letter case, ignoring surrounding whitespace;
    /// anything else is logged and gives defaultValue.
    /// </summary>
    public static bool ReadBool(XmlAttribute attrib, bool defaultValue = false)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return defaultValue;
        }
        
        try
        {            
            return Boolean.Parse(attrib.Value);
        }
        catch (Exception ex)
        {            
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return defaultValue;
        }
    }
    
    public static float ReadFloat(XmlAttribute attrib, float defaultValue = 0)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return defaultValue;
        }
        
        try
        {            
            // The data is written with a decimal point, whatever the device's culture.
            return float.Parse(attrib.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch(Exception ex)
        {            
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return defaultValue;
        }
    }

    public static int ReadInt(XmlAttribute attrib, int defaultInt = 0)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return defaultInt;
        }
        
        try
        {            
            // Parses as a plain integer in the current culture, so "12" gives 12 while "1.5" is
            // logged and returns defaultInt.
            return Int32.Parse(attrib.Value);
        }
        catch(Exception ex)
        {            
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return defaultInt;
        }
    }
    
    public static DateTime ReadDateTime(XmlAttribute attrib, DateTime defaultDate)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return defaultDate;
        }
        
        try
        {            
            return DateTime.Parse(attrib.Value);
        }
        catch (Exception ex)
        {            
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return defaultDate;
        }
    }
    
    public static Vector3 ReadVector3(XmlAttribute attrib)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return Vector3.zero;
        }
        
        try
        {            
            // Drops the first and last characters as brackets and splits on commas, so
            // "(1.5,2,-3)" gives 1.5, 2 and -3. Fewer than three parts, or a one-character value,
            // throws an exception that is caught below and gives zero; extra parts are ignored.
            string[] segs = attrib.Value.Substring(1,attrib.Value.Length-2).Split(','); 
            float x = float.Parse(segs[0], System.Globalization.CultureInfo.InvariantCulture);
            float y = float.Parse(segs[1], System.Globalization.CultureInfo.InvariantCulture);
            float z = float.Parse(segs[2], System.Globalization.CultureInfo.InvariantCulture);
            return new Vector3(x,y,z);
        }
        catch (Exception ex)
        {            
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return Vector3.zero;
        }
    }
    
    public static Vector2 ReadVector2(XmlAttribute attrib)
    {
        if (attrib == null || attrib.Value == string.Empty)
        {
            return Vector2.zero;
        }
        
        try
        {
            // Uses the same bracket-and-comma format as ReadVector3 but takes only two parts, so
            // "(4,5,6)" reads as (4,5) and "(4)" falls back to zero.
            string[] segs = attrib.Value.Substring(1,attrib.Value.Length-2).Split(','); 
            float x = float.Parse(segs[0], System.Globalization.CultureInfo.InvariantCulture);
            float y = float.Parse(segs[1], System.Globalization.CultureInfo.InvariantCulture);            
            return new Vector2(x,y);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message + " : " + attrib.Name + " = " + attrib.Value);
            return Vector2.zero;
        }
    }   
}
