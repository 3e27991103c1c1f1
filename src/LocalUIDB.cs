/*
 * Loads UI text for the current app language from a Json/LocalJson_ resource and serves it by key;
 * ParsingLocalText fills whichever instance DataManager.localization holds, not necessarily this
 * one.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TableInfo
{
    public string key;
    public string value;
}

public class LocalUIDB
{
    public TableInfo [] table;
    public Dictionary<string, string> _localUI = new Dictionary<string, string>();
    
    public void ParsingLocalText()
    {
        TextAsset _textAsset = (TextAsset)Resources.Load("Json/LocalJson_" + GameManager.instance.GetAppLanguage(), typeof(TextAsset));
        
        DataManager.localization.table = JsonMapper.ToObject<TableInfo[]>(_textAsset.text);
        
        DataManager.localization.LoadByLocalTxt();
    }
    
    public void LoadByLocalTxt()
    {
        _localUI.Clear();
        for (int i = 0; i < table.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so each key must appear once in the table.
            _localUI.Add(table[i].key, table[i].value);
        }
    }

    public string Get(string key)
    {
        if (_localUI.ContainsKey(key) == false)
        {
            return "Not exist Key : " + key;
        }

        return _localUI[key];    
    }
}
