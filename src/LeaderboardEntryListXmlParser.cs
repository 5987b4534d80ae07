/*
 * Turns a ranking response into leaderboard entries. The XML is scanned for elements named string,
 * each one's text is read as JSON, and its entries array becomes LeaderboardEntry objects. Parsing
 * is lazy and happens once, on the first read of Entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using JsonFx.Json;
using UnityEngine;

public class LeaderboardEntryListXmlParser
{
    /// <summary>
    /// Set only while Entries is parsed, so it reads 0 until Entries has been accessed.
    /// </summary>
    public int TotalNumberOfEntries;

    public LeaderboardEntryListXmlParser(string entriesXmlRepresentation)
    {
        this.entriesXmlRepresentation = entriesXmlRepresentation;
    }

    public List<LeaderboardEntry> Entries
    {
        get
        {
            if (entries == null)
                Parse();

            return entries;
        }
    }

    private void Parse()
    {
        // The list is created before any checks, so a null input yields an empty list and is not
        // parsed again.
        entries = new List<LeaderboardEntry>();

        if (entriesXmlRepresentation == null)
            return;

        XmlReader xmlReader = XmlReader.Create(new StringReader(entriesXmlRepresentation));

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
        // A text of exactly N is skipped, leaving the total and the entries untouched.
        if (entryElementString.Equals("N"))
            return;

        Dictionary<string, object> entryElement = JsonReader.Deserialize<Dictionary<string, object>>(entryElementString);

        // The casts need boxed int and string values, and a missing key or another type throws.
        // Each string element overwrites the total.
        TotalNumberOfEntries = (int) entryElement["range_max"];

        Array entriesArray = entryElement["entries"] as Array;

        if (entriesArray == null)
            return;

        foreach (object entryObject in entriesArray)
        {
            Dictionary<string, object> entryDictionary = entryObject as Dictionary<string, object>;
            if (entryDictionary == null)
                continue;

            LeaderboardEntry entry = new LeaderboardEntry();
            entry.Ranking = (int) entryDictionary["position"];
            entry.Score = (int) entryDictionary["score"];
            entry.UserId = (string) entryDictionary["user_id"];

            // user_name is the only optional field.
            if (entryDictionary.ContainsKey("user_name"))
                entry.UserName = (string) entryDictionary["user_name"];
            
            entries.Add(entry);
        }
    }

    private string ParseEntryElement(XmlReader reader)
    {
        // Steps the reader across the element's attributes so that the following Read moves into
        // its content.
        while (reader.MoveToNextAttribute())
        {}

        string entryJSONString = string.Empty;

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Text:
                    // Text nodes are joined until the first end tag, with each literal backslash-n
                    // pair turned into a platform newline.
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

    private string entriesXmlRepresentation;
    private List<LeaderboardEntry> entries;
}
