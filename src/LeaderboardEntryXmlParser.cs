/*
 * Reads a single user's leaderboard entry from a response. The text inside each element named
 * string is taken as a JSON object and mapped onto a LeaderboardEntry, and the last such element
 * wins. The parse runs on the first read of Entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using JsonFx.Json;
using UnityEngine;

public class LeaderboardEntryXmlParser
{
    public LeaderboardEntryXmlParser(string entryXmlRepresentation)
    {
        this.entryXmlRepresentation = entryXmlRepresentation;
    }

    public LeaderboardEntry Entry
    {
        get
        {
            // A null result is not remembered, so input that yields no entry is parsed again on
            // every read.
            if (entry == null)
                Parse();
            
            return entry;
        }
    }

    private void Parse()
    {
        // Null input leaves entry null, which LeaderboardController treats as failure.
        if (entryXmlRepresentation == null)
            return;

        XmlReader xmlReader = XmlReader.Create(new StringReader(entryXmlRepresentation));
        
        while (xmlReader.Read())
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                    TryParsingEntryElement(xmlReader);
                    break;
                default:
                    break;
            }
        }
    }

    private void TryParsingEntryElement(XmlReader reader)
    {
        if (!reader.Name.Equals("string"))
            return;

        string entryElementString = ParseEntryElement(reader);

        Dictionary<string, object> entryElement = JsonReader.Deserialize<Dictionary<string, object>>(entryElementString);

        entry = new LeaderboardEntry();
        // position, score and user_id must be present with int and string values or the casts
        // throw; user_name is optional.
        entry.Ranking = (int) entryElement["position"];
        entry.Score = (int) entryElement["score"];
        entry.UserId = (string) entryElement["user_id"];

        if (entryElement.ContainsKey("user_name"))
            entry.UserName = (string) entryElement["user_name"];
    }

    private string ParseEntryElement(XmlReader reader)
    {
        // Moves past the attributes so that reading continues inside the element.
        while (reader.MoveToNextAttribute())
        {}

        string entryJSONString = string.Empty;

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Text:
                    // Literal backslash-n pairs become platform newlines before the text reaches
                    // the JSON reader.
                    entryJSONString += reader.Value.Replace("\\n", Environment.NewLine);
                    break;
                case XmlNodeType.EndElement:
                    return entryJSONString;
                default:
                    break;
            }
        }
        return entryJSONString;
    }
    
    private string entryXmlRepresentation;
    private LeaderboardEntry entry;
}
