/*
 * A Dictionary that Unity can serialize: before saving, it copies its entries into two parallel
 * lists, and after loading it rebuilds itself from them. DictionaryOfStringAndInt gives Unity a
 * non-generic concrete type for string-to-int maps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class DictionaryOfStringAndInt : SerializableDictionary<string, int>
{
}
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver //繼承Dictionary的類別，該類別具有
{
    [SerializeField]
    List<TKey> keys = new List<TKey>();  //字典序列化前先搞1個key與1個Value的列表

    [SerializeField]
    List<TValue> values = new List<TValue>();

    // save the dictionary to lists
    //在進行資料序列化前把Dictionary<key,value>分解成lit<key>與list<Value>，之後才能被Unity序列化器為資料做存檔的動作
    public void OnBeforeSerialize()
    {
        // The lists are cleared first so they hold only the current entries, each exactly once.
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)   //拆解Key跟Value
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    // load dictionary from lists
    public void OnAfterDeserialize()  //在進行資料反序列化後，把key與value組合成Dictionary的時候
    {
        // The dictionary is rebuilt from scratch so only entries loaded from the lists remain.
        Clear();

        // Lists of different lengths cannot be paired, so loading fails. A repeated key in the
        // lists makes Add throw instead.
        if (keys.Count != values.Count)
            throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));    

        for (int i = 0; i < keys.Count; i++)  //有錯誤的的話就做警告為了防止key與value有錯亂的這裡做確認，沒有問題的話在依序添加回來
            Add(keys[i], values[i]);                //添加元素到列表
    }
}
